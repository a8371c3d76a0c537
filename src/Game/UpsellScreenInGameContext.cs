/*
 * Builds the in-game upsell context from three components: an in-game transition, the inherited
 * MenuComponent and an UpsellScreenComponent made with prevContext. Four enter and leave
 * dependencies chain them in the order the summary gives.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The in-game transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class UpsellScreenInGameContext : MenuContext
    {
        protected UpsellScreenComponent _upsellScreenComponent;

        public UpsellScreenInGameContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            // Only this local holds the transition component, while the upsell component stays
            // reachable through the protected field.
            var transitionInGame = new TransitionInGameComponent();
            AddContextComponent(transitionInGame);

            _upsellScreenComponent = new UpsellScreenComponent(prevContext);
            AddContextComponent(_upsellScreenComponent);

            // The first component in each pair completes the action before the second.
            AddContextComponentDependency(GFContextAction.eEnter, transitionInGame, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _upsellScreenComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _upsellScreenComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionInGame);
        }
    }
}
