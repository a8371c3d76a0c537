/*
 * Builds the leaderboard menu context from a main-menu transition component, the inherited menu
 * component and a leaderboard component. Enter chains transition, menu, leaderboard; leave runs
 * the same chain backwards.
 */
using UnityEngine;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class LeaderboardContext : MenuContext
    {
        protected LeaderboardComponent _leaderboardComponent;

        public LeaderboardContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            _leaderboardComponent = new LeaderboardComponent();
            AddContextComponent(_leaderboardComponent);

            // Each call links one pair, so each three-step chain needs two calls per action.
            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _leaderboardComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _leaderboardComponent, MenuComponent );
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
