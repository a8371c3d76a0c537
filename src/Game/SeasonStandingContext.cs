/*
 * Sets up the standings screen's context with the same three-component layout as the season hub: a
 * main-menu transition, the inherited menu component and a SeasonStandingComponent built with the
 * previous context's id.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class SeasonStandingContext : MenuContext
    {
        protected SeasonStandingComponent _seasonStandingComponent;

        public SeasonStandingContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            // Only this component receives prevContext; the context keeps a protected reference to
            // it for subclasses.
            _seasonStandingComponent = new SeasonStandingComponent(prevContext);
            AddContextComponent(_seasonStandingComponent);

            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _seasonStandingComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _seasonStandingComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
