using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// Shows the loading screen; the loading itself is done by the components that request this
    /// context, which end it when they are done.
    /// </summary>
    public class LoadingContext : MenuContext
    {
        public LoadingContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
        }
    }
}
