/*
 * Builds the main menu context from three components: the shared transition component, the base
 * MenuComponent that owns the screen, and MainMenuComponent, which is kept in a field.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class MainMenuContext : MenuContext
    {
        protected MainMenuComponent _mainMenuComponent;

        public MainMenuContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _mainMenuComponent = new MainMenuComponent();
            AddContextComponent(_mainMenuComponent);

            // Each dependency orders the first component before the second for that action, so
            // MainMenuComponent enters only after the screen exists and leaves before the screen
            // is hidden and destroyed.
            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _mainMenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _mainMenuComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
