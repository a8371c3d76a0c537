/*
 * Builds a main-menu context from three components: a main-menu transition, the inherited
 * MenuComponent and an XblaMainMenuComponent. Paired enter and leave dependencies chain them in
 * the order the summary gives.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class XblaMainMenuContext : MenuContext
    {
        protected XblaMainMenuComponent _xblaMainMenuComponent;

        public XblaMainMenuContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            // Only this local holds the transition component, while XblaMainMenuComponent stays
            // reachable through the protected field.
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _xblaMainMenuComponent = new XblaMainMenuComponent();
            AddContextComponent(_xblaMainMenuComponent);

            // The first component in each pair completes the action before the second.
            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _xblaMainMenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _xblaMainMenuComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
