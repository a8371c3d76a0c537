/*
 * Builds the lineup-modification context from a main-menu transition component, the base menu
 * component and a lineup component handed the previous context id.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class ModifyLineupContext : MenuContext
    {
        /// <summary>
        /// Protected, so derived contexts can reach the lineup component; the transition component
        /// stays a local.
        /// </summary>
        protected ModifyLineupComponent _modifyLineupComponent;

        public ModifyLineupContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _modifyLineupComponent = new ModifyLineupComponent(prevContext);
            AddContextComponent(_modifyLineupComponent);

            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _modifyLineupComponent);
            // The two leave dependencies repeat the enter ones with their arguments swapped, which
            // gives the reversed leaving order.
            AddContextComponentDependency(GFContextAction.eLeave, _modifyLineupComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
