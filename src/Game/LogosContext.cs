using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The logos context has no screen and no component of its own.
    /// </summary>
    public class LogosContext : GFContext
    {
        public LogosContext(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr)
        {
        }
    }
}
