/*
 * Builds the league leaders menu context from a main-menu transition component and a leaders
 * component that is told which game-flow context came before it. Enter chains transition, menu,
 * leaders; leave reverses that chain.
 */
using UnityEngine;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class LeagueLeadersContext : MenuContext
    {
        protected LeagueLeadersComponent _leagueLeadersComponent;

        public LeagueLeadersContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId, GameFlowContextMgr.ContextUid prevContext)
            : base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            TransitionMainMenusComponent transitionMainMenus = new TransitionMainMenusComponent();
            AddContextComponent(transitionMainMenus);

            // The caller's previous game-flow context goes straight to the leaders component; the
            // context itself keeps no copy of it.
            _leagueLeadersComponent = new LeagueLeadersComponent(prevContext);
            AddContextComponent(_leagueLeadersComponent);

            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, _leagueLeadersComponent);
            AddContextComponentDependency(GFContextAction.eLeave, _leagueLeadersComponent, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
