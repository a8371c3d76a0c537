/*
 * Prepares a match before play. On enter, the in-game transition runs first, then the menu, then
 * the game-ready component, then initialization, and last a transit component that moves the game
 * flow to the in-game context. On leave, the ready component comes before the menu and the menu
 * comes before the transition.
 */
using UnityEngine;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class InGameSetupContext : MenuContext
    {
        GameReadyComponent mGameReady;
        GameInitializationComponent mGameInitializationComponent;
        TransitToComponent mSwitchToNextContext;
        public InGameSetupContext(GFAsyncTaskMgr aAsyncTaskMgr, string uiLayerName, UIScreenID uiScreenId )
            :base(aAsyncTaskMgr, uiLayerName, uiScreenId)
        {
            var transitionMainMenus = new TransitionInGameComponent();
            AddContextComponent(transitionMainMenus);

            mGameReady = new GameReadyComponent();
            AddContextComponent(mGameReady);

            mGameInitializationComponent = new GameInitializationComponent();
            AddContextComponent(mGameInitializationComponent);

            mSwitchToNextContext = new TransitToComponent(GameFlowContextMgr.ContextUid.eInGameContext, false);
            AddContextComponent(mSwitchToNextContext);

            AddContextComponentDependency(GFContextAction.eEnter, transitionMainMenus, MenuComponent);
            AddContextComponentDependency(GFContextAction.eEnter, MenuComponent, mGameReady);

            // Without an initialization component, the ready component would lead straight to the
            // transit step.
            if (mGameInitializationComponent == null)
            {
                AddContextComponentDependency(GFContextAction.eEnter, mGameReady, mSwitchToNextContext);
            }
            else
            {
                AddContextComponentDependency(GFContextAction.eEnter, mGameReady, mGameInitializationComponent);
                AddContextComponentDependency(GFContextAction.eEnter, mGameInitializationComponent, mSwitchToNextContext);
            }
            // The leave chain includes neither the initialization component nor the transit
            // component.
            AddContextComponentDependency(GFContextAction.eLeave, mGameReady, MenuComponent);
            AddContextComponentDependency(GFContextAction.eLeave, MenuComponent, transitionMainMenus);
        }
    }
}
