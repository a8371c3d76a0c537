using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// Holds the session component, which loads the profiles of the device given on entry.
    /// </summary>
    public class SessionContext : GFContext
    {
        protected SessionComponent _sessionComponent;

        public SessionContext(GFAsyncTaskMgr aAsyncTaskMgr, Session session) : base(aAsyncTaskMgr)
        {
            _sessionComponent = new SessionComponent(session);
            AddContextComponent(_sessionComponent);
        }
    }
}
