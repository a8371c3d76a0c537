/*
 * Builds the newspaper screen context from a main-menu transition component, the base menu
 * component and a newspaper component that takes no constructor arguments.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class NewsPaperContext : MenuContext
    {
        /// <summary>
        /// Protected, so derived contexts can reach the newspaper component; the transition
        /// component stays a local.
        /// </summary>
        protected NewsPaperComponent _newsPaperComponent;

        public NewsPaperContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _newsPaperComponent = new NewsPaperComponent();
            AddContextComponent(_newsPaperComponent);

            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _newsPaperComponent);
            // The leave dependencies repeat the enter ones with their arguments swapped, which
            // gives the reversed leaving order.
            AddContextComponentDependency(GFContextAction.eLeave, _newsPaperComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
