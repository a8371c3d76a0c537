/*
 * Drives the season standings screen: on entering the context it subscribes to the shared
 * standings view's UI events, caches that view and the user's current season, and shows the
 * standings of the league the user's team plays in. A change-league event flips which league is
 * shown and redraws; a back event unsubscribes and requests a back transition for the view's
 * primary device. Leave unsubscribes and drops the cached view, so the next Enter fetches it
 * again.
 */
using UnityEngine;
using GFContextLib;
using GFAsyncLib;
using GameFramework;
using GameFramework.debug;

namespace Game
{
    public class SeasonStandingComponent : MultiplayerManagerCallbackListenerComponent
    {
        SeasonStandingView seasonStandingView;
        Season currentSeason;

        public SeasonStandingComponent(GameFlowContextMgr.ContextUid prevContext) : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
			// Subscribe first so UI events raised while this screen is active reach OnUICallback;
			// the matching removals are in Leave and in the back-navigation case.
			UIScreenFactory.SeasonStandingViewInstance.OnUIScreenViewEvent += new UIScreenView.UIScreenViewEvent(OnUICallback);
			base.Enter(aActionTask);

            currentSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;

            if (seasonStandingView == null)
            {
                seasonStandingView = UIScreenFactory.SeasonStandingViewInstance;
            }

            //Judge which league standings to show initially
            seasonStandingView.ShowAmericanStandings = currentSeason.CurrentUserTeam.GetLeague() == eLeague.American;
            // The flag set just above is passed here, so the first view matches the user's team:
            // true when that team is in the American league, false otherwise.
            seasonStandingView.ShowStandings(ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason, seasonStandingView.ShowAmericanStandings);
        
            return AsyncTaskMgr.DoneInstance;
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
			UIScreenFactory.SeasonStandingViewInstance.OnUIScreenViewEvent -= new UIScreenView.UIScreenViewEvent(OnUICallback);	
			base.Leave(aActionTask);
			seasonStandingView = null;
            return AsyncTaskMgr.DoneInstance;
        }

        void OnUICallback(UIEventID eventId, object obj)
        { 
            switch (eventId)
			{
				case UIEventID.eNavBack:
                    UIScreenView uiScreenView = (UIScreenView)obj;
					GameFramework.Device primaryDevice = uiScreenView.PrimaryDevice;
                    // Unsubscribing before the transition stops further events from being handled;
                    // removing a handler that is no longer attached, as Leave then does, has no
                    // effect.
                    UIScreenFactory.SeasonStandingViewInstance.OnUIScreenViewEvent -= new UIScreenView.UIScreenViewEvent( OnUICallback );
                    ContextMgr.RequestContextBackTransition( 0, 0, (object)primaryDevice );
                    break;
				case UIEventID.eChangeLeague:
                    // The cached view is null after Leave, so it is fetched again before the
                    // toggle needs it.
                    if ( seasonStandingView == null )
                    {
                        seasonStandingView = UIScreenFactory.SeasonStandingViewInstance;
                    }
                    // Each change-league event alternates the flag and re-renders using the season
                    // cached in Enter.
                    seasonStandingView.ShowAmericanStandings = !seasonStandingView.ShowAmericanStandings;
                    UIScreenFactory.SeasonStandingViewInstance.ShowStandings( currentSeason, seasonStandingView.ShowAmericanStandings );
                    break;
            }
        }

        protected override GameFramework.Device GetDevice()
        {
			return UIScreenFactory.SeasonStandingViewInstance.PrimaryDevice;
        }
    }
}
