/*
 * Builds the saved rosters list context, handing the previous context and the list mode to a
 * ManageRosterListComponent beside the base screen component and the shared transition component.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class ManageRosterListContext : MenuContext
    {
        protected ManageRosterListComponent _manageRosterListComponent;

        public ManageRosterListContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext, ManageRosterListView.eScreenMode screenMode)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _manageRosterListComponent = new ManageRosterListComponent(prevContext, screenMode);
            AddContextComponent(_manageRosterListComponent);

            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            // The list component looks up the screen in its Enter and unsubscribes from it in its
            // Leave, so it must enter after MenuComponent creates the screen and leave before
            // MenuComponent destroys it.
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _manageRosterListComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _manageRosterListComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
