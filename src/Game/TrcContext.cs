/*
 * Builds a menu context that adds a TrcComponent of its own next to the menu's component and ties
 * their enter and leave steps together.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The menu enters before the screen's component and leaves after it.
    /// </summary>
    public class TrcContext : MenuContext
    {
        protected TrcComponent _trcComponent;

        public TrcContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            _trcComponent = new TrcComponent();
            AddContextComponent(_trcComponent);

            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _trcComponent);
            // The arguments are swapped from the enter rule, so leaving runs in the opposite
            // order.
            AddContextComponentDependency(GFContextAction.eLeave, _trcComponent, MenuComponent);
        }
    }
}
