/*
 * Shows the postseason bracket. Enter subscribes to the view's UI events and the context's popup
 * feedback, tells the view whether the user's team is at home, and draws the matchup graph; Leave
 * unsubscribes and clears the initialized flag. Back goes to the season hub. Picking the first
 * choice on either final-state popup goes to the main menu.
 */
using System;
using GFContextLib;
using GFAsyncLib;

namespace Game
{
	public class PostSeasonComponent : MultiplayerManagerCallbackListenerComponent
	{
		#region Properties
		GlobalData GlobalData
		{
			get { return ManagerSingleton<GlobalData>.Instance; }
		}
		#endregion
		
		/// <summary>
		/// Makes SetInfo run once per entry, so the debug refresh redraws the graph but does not
		/// resend the home flag.
		/// </summary>
		private bool _viewIsInitialized;
		private SimulationUtilities _debugMenu;
	
		#region Fields
		public PostSeasonComponent(GameFlowContextMgr.ContextUid previousContext) 
			: base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
		{
			// Whenever the simulation utilities invoke this callback, it refreshes the screen info
			// and redraws the graph.
			_debugMenu = new SimulationUtilities(() =>
			{
				UpdatePostseasonInfo();
				InitGraph();
			});
		}
		bool _shouldShowSignOutPopup;
		#endregion

		#region Overrides

		protected override GFAsyncTask Enter(uint aActionTaskUid)
		{
			_shouldShowSignOutPopup = false;
			UIScreenFactory.PostSeasonViewInstance.OnUIScreenViewEvent += OnUICallback;
			((PostSeasonContext)Context).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;
			base.Enter(aActionTaskUid);
			UpdatePostseasonInfo();
			InitGraph();

			return AsyncTaskMgr.DoneInstance;
		}

		protected override void Run(float deltaTime)
		{				
			base.Run(deltaTime);		
		}
	
		protected override GFAsyncTask Leave(uint aActionTaskUid)
		{
			_viewIsInitialized = false;
			UIScreenFactory.PostSeasonViewInstance.OnUIScreenViewEvent -= OnUICallback;
			((PostSeasonContext)Context).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;
			base.Leave(aActionTaskUid);
			
			Clean();
			
			return AsyncTaskMgr.DoneInstance;
		}
		
		private void Clean()
		{
			_viewIsInitialized = false;
		}

		protected void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, GameFramework.Device device)
		{
			if (transitionId == PopupTransitionMap.ePopupTransition.FullSeasonFinalState && popupData.Type == PopupButtonData.eButtonType.Choice1)
			{
				ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eMainMenuContext, device: device);
			}
			else if (transitionId == PopupTransitionMap.ePopupTransition.PostSeasonFinalState && popupData.Type == PopupButtonData.eButtonType.Choice1)
			{
				ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eMainMenuContext, device: device);
			}
			else
			{
				// Any other answer re-attaches the UI handler.
				UIScreenFactory.PostSeasonViewInstance.OnUIScreenViewEvent += OnUICallback;
			}
		}

		private void UpdatePostseasonInfo()
		{
			Postseason postseason = GlobalData.Session.MainUser.GameProgress.ActivePostseason;
			PostseasonSeries userSeries = postseason.GetUserSeries();
			bool userHomeTeam = true;
			// userHomeTeam stays true unless the user qualified and is not in a completed World
			// Series. In that case it is false when the user is eliminated or has no series;
			// otherwise it is true only if the home team for game index GamesPlayed is the user's
			// team.
			if(postseason.IsUserQualified && !(postseason.GetUserSeries().Level == ePostseasonLevel.WorldSeries && postseason.GetUserSeries().IsComplete))
				userHomeTeam = userSeries != null && !postseason.IsUserEliminated ? userSeries.GetTeam(TeamSide.Home, userSeries.GamesPlayed) == postseason.CurrentUserTeam : false;
			if (!_viewIsInitialized)
			{
				UIScreenFactory.PostSeasonViewInstance.SetInfo(userHomeTeam);
				_viewIsInitialized = true;
			}
		}

		private bool IsPostSeasonComplete()
		{
			Postseason postseason = GlobalData.Session.MainUser.GameProgress.ActivePostseason;
			// True when the user missed the postseason, was eliminated, or has finished the World
			// Series.
			return !postseason.IsUserQualified || postseason.IsUserEliminated || 
			(postseason.GetUserSeries().Level == ePostseasonLevel.WorldSeries && postseason.GetUserSeries().IsComplete);
		}
		
		private void InitGraph()
		{
			Postseason postseason = GlobalData.Session.MainUser.GameProgress.ActivePostseason;
			UIScreenFactory.PostSeasonViewInstance.DrawMatchUp(postseason);
		}

		private void OnUICallback(UIEventID eventId, object obj)
		{
			switch (eventId)
			{
				case UIEventID.eNavBack:
					UIScreenView view = (UIScreenView)obj;
					GameFramework.Device device = view.PrimaryDevice;
					// Detached before the transition so further view events are ignored while the
					// hub loads.
					UIScreenFactory.PostSeasonViewInstance.OnUIScreenViewEvent -= OnUICallback;
					ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eSeasonHubContext, device: device);
					break;
			}
		}
		#endregion

		protected override GameFramework.Device GetDevice()
		{
			return UIScreenFactory.PostSeasonViewInstance.PrimaryDevice;
		}
	}
}
