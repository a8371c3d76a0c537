/*
 * Builds the context for the post-season screen. The constructor adds a main-menu transition
 * component and a post-season component next to the inherited MenuComponent, then orders the three
 * for entering and leaving.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class PostSeasonContext : MenuContext
    {
        protected PostSeasonComponent _postSeasonComponent;

        /// <summary>
        /// prevContext goes only to the post-season component. The context keeps no copy of it.
        /// </summary>
        public PostSeasonContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _postSeasonComponent = new PostSeasonComponent(prevContext);
            AddContextComponent(_postSeasonComponent);

            // The first component of each pair acts before the second. Each leave pair mirrors an
            // enter pair, so edit both when changing the order, or leaving stops being the reverse
            // of entering.
            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _postSeasonComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _postSeasonComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
