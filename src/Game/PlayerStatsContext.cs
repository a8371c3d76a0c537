/*
 * Builds the player stats screen on top of MenuContext, placing the base MenuComponent between a
 * main-menu transition and a PlayerStatsComponent. The stats component receives prevContext.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// The main-menu transition enters first, then the menu, then the screen's component;
    /// leaving runs in reverse.
    /// </summary>
    public class PlayerStatsContext : MenuContext
    {
        protected PlayerStatsComponent _playerStatsComponent;

        public PlayerStatsContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _playerStatsComponent = new PlayerStatsComponent(prevContext);
            AddContextComponent(_playerStatsComponent);

            // Each call orders its first component before its second for that action, and these
            // four pairs alone produce the sequence the class summary describes.
            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _playerStatsComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _playerStatsComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
