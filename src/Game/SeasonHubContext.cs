/*
 * Builds the season hub screen's context from the menu component supplied by MenuContext plus two
 * more: a main-menu transition and a SeasonHubComponent that receives the previous context's id.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class SeasonHubContext : MenuContext
    {
        protected SeasonHubComponent _seasonHubComponent;

        public SeasonHubContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _seasonHubComponent = new SeasonHubComponent(prevContext);
            AddContextComponent(_seasonHubComponent);

            // Each call names the component that goes first, then the one that waits for it; the
            // leave calls reverse the enter pairs.
            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _seasonHubComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _seasonHubComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
