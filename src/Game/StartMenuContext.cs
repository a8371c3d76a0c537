/*
 * Builds the start menu's context from three components, the main-menu transition, the inherited
 * menu component and the start-screen component, and ties them together with paired dependencies
 * per context action.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class StartMenuContext : MenuContext
    {
        protected StartMenuComponent _startMenuComponent;

        public StartMenuContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            // The callback ignores whether start was selected, so nothing reaches this context
            // through it.
            _startMenuComponent = new StartMenuComponent(startSelected => { });
            AddContextComponent(_startMenuComponent);

            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _startMenuComponent);
            // The leave pairs name the same components as the enter pairs, in reverse.
            AddContextComponentDependency(GFContextAction.eLeave, _startMenuComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
