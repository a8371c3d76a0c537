/*
 * Builds the roster editing context, passing the previous context and the global roster flag to a
 * ManageRostersComponent placed beside the base screen component and the shared transition
 * component.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class ManageRostersContext : MenuContext
    {
        protected ManageRostersComponent _manageRostersComponent;

        public ManageRostersContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext, bool isGlobalRosters)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _manageRostersComponent = new ManageRostersComponent(prevContext, isGlobalRosters);
            AddContextComponent(_manageRostersComponent);

            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            // ManageRostersComponent sets up the view in Enter and drops its handlers in Leave, so
            // it has to run after MenuComponent creates the screen and before MenuComponent
            // destroys it.
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _manageRostersComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _manageRostersComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
