/*
 * Builds the context for the post-game stats screen. The constructor adds an in-game transition
 * component and the screen's own component next to the inherited MenuComponent, then links the
 * three with enter and leave dependencies.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The in-game transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class PostGameStatsContext : MenuContext
    {
        /// <summary>
        /// Kept in a protected field. The transition component is only a local of the constructor.
        /// </summary>
        protected PostGameStatsComponent _postGameStatsComponent;

        public PostGameStatsContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionInGame = new TransitionInGameComponent();
            AddContextComponent(transitionInGame);

            _postGameStatsComponent = new PostGameStatsComponent();
            AddContextComponent(_postGameStatsComponent);

            // In each pair the first component acts before the second. The leave pairs are the
            // enter pairs with their arguments swapped, so change them together.
            AddContextComponentDependency(GFContextAction.eEnter, transitionInGame, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _postGameStatsComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _postGameStatsComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionInGame);
        }
    }
}
