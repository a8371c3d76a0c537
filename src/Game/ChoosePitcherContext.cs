/*
 * Builds the choose-pitcher menu context by adding a main-menu transition component and a
 * ChoosePitcherComponent to the base MenuContext, then linking them with ordered enter and leave
 * dependencies. The previous context is passed only to the ChoosePitcherComponent.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class ChoosePitcherContext : MenuContext
    {
        protected ChoosePitcherComponent _choosePitcherComponent;

        public ChoosePitcherContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _choosePitcherComponent = new ChoosePitcherComponent(prevContext);
            AddContextComponent(_choosePitcherComponent);

            // MenuComponent comes from the base MenuContext. Each pair is an ordered link for one
            // action, and the two leave links are the enter links reversed.
            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _choosePitcherComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _choosePitcherComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
