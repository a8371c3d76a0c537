/*
 * Runs the post-game stats screen and picks where the game flow goes next. Enter subscribes to the
 * view's UI events and the context's popup feedback, and Leave removes both. A save-on-exit event
 * saves Franchise and Postseason progress first and leaves from the save callback; other modes
 * leave at once. Leaving advances the season or bracket, clears the autosave and chooses the next
 * context by game mode. Demo games exit by themselves after a timer, and a lost Friendly
 * connection shows a disconnection popup.
 */
using GFAsyncLib;
using GFContextLib;
using GameFramework;
using GameFramework.SaveGame;
using UnityEngine;

namespace Game
{
	public class PostGameStatsComponent : MultiplayerGlobalDataListenerComponent
	{
		#region Private Fields
		
		/// <summary>
		/// How long a Demo game stays on this screen before returning to the main menu.
		/// </summary>
		const float kDelayBeforeExit			= 3f; // seconds
		Task _showRateMyAppPopupTask		= null;
		/// <summary>
		/// Latches the Friendly disconnection check so the popup shows at most once per entry;
		/// Enter clears it.
		/// </summary>
		bool _disconnected;
		/// <summary>
		/// Set only in Demo mode, where it is also the enter task, so entry completes once the
		/// timer and the exit request have run.
		/// </summary>
		TaskToAsyncTaskAdapter				_delayBeforeExitTask;
		#endregion

		
		#region Constructors
		/// <summary>
		/// Runs while entering as well as entered, so Run can advance the Demo exit timer, which is
		/// the enter task, before entry completes.
		/// </summary>
		public PostGameStatsComponent() 
			:base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered | GFContextRunScope.eRunWhenEntering)
		{
		}
		#endregion
		
		protected override void Run(float deltaTime)
		{
			base.Run(deltaTime);
			
			// The flag is set even when the popup is skipped, which happens when the game already
			// ended by a disconnection forfeit or the disconnect came between game over and the
			// newspaper.
			if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly && !MultiplayerManager.IsConnected && !_disconnected)
			{
				_disconnected = true;
				if (ManagerSingleton<BallGameModel>.Instance.ForfeitType != BallGameModel.eForfeitType.Disconnected 
					&& ManagerSingleton<GlobalData>.Instance.DisconnectionStatus != GlobalData.eDisconnectionStatus.BetweenGameOverAndNewsPaper)
				{
					DisplayPopup(PopupTransitionMap.ePopupTransition.FriendlyDualDisconnectionNewsPaper);
				}
			}

			if (_showRateMyAppPopupTask != null && _showRateMyAppPopupTask.Execute(deltaTime) == Task.Status.Succeeded)
			{
				_showRateMyAppPopupTask = null;
			}
			
			// The adapter is executed here each frame and dropped once done; after about 3 seconds
			// of frames, OnExitTimerFinished requests the main menu.
			if (_delayBeforeExitTask != null && !_delayBeforeExitTask.IsDone)
			{
				_delayBeforeExitTask.Execute(deltaTime);
				if (_delayBeforeExitTask.IsDone)
					_delayBeforeExitTask = null;
			}
		}
		
		protected override GFAsyncTask Enter(uint actionTask)
		{
			GFAsyncTask enterTask = base.Enter(actionTask);
			_disconnected = false;
			
			UIScreenFactory.PostGameStatsViewInstance.OnUIScreenViewEvent += OnUICallback;
			((PostGameStatsContext)Context).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;
			_delayBeforeExitTask = null;
			if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Demo)
			{
				// In Demo mode the base entry task is replaced and not returned.
				_delayBeforeExitTask = new TaskToAsyncTaskAdapter(AsyncTaskMgr, new TaskSequence(
					new TimerTask(kDelayBeforeExit), new DelegateTask(() => { OnExitTimerFinished(); })));
				enterTask = _delayBeforeExitTask;
			}
			return enterTask;
		}
		
		protected override GFAsyncTask Leave(uint actionTask)
		{
			base.Leave(actionTask);
			
			UIScreenFactory.PostGameStatsViewInstance.OnUIScreenViewEvent -= OnUICallback;
			((PostGameStatsContext)Context).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;

			return AsyncTaskMgr.DoneInstance;
		}
		
		protected void DisplayPopup(PopupTransitionMap.ePopupTransition popupType)
		{
			// The popup context receives this context's UserData, and the feedback component
			// tracks the transition so OnPopupFeedback gets the answer.
			GFContextMgr.ContextTransition popup = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(
				PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)popupType, Context.UserData);
			((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(popup, popupType);
		}
		
		protected void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, GameFramework.Device device)
		{
			if (transitionId == PopupTransitionMap.ePopupTransition.FriendlyDualDisconnectionNewsPaper)
			{
				// Any answer to the disconnection popup unlocks continuing; the check keeps the
				// Friendly prompt bar from being built twice.
				if (!UIScreenFactory.PostGameStatsViewInstance.CanContinue)
				{
					UIScreenFactory.PostGameStatsViewInstance.CanContinue = true;
					UIScreenFactory.PostGameStatsViewInstance.CreatePromptBar(eGameMode.Friendly);
				}
			}
		}
		
		void OnUICallback(UIEventID eventId, object obj)
		{
			switch (eventId)
			{
				case UIEventID.eNavContinue:
					UIScreenFactory.PostGameStatsViewInstance.RemoveAllPrompts();
					UIScreenFactory.PostGameStatsViewInstance.LeavePostGameStats();
				break;
				case UIEventID.eGameSavedOnExitPostGame:
					if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise
					    || ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason)
					{
						SaveProgress();
					}
					else
					{
						LeavePostGameStats();
					}
				break;
			}			
		}

		void LeavePostGameStats()
		{
			Device device = UIScreenFactory.PostGameStatsViewInstance.PrimaryDevice;
			switch (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode)
			{
				case eGameMode.Demo:
					ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eMainMenuContext, device: device);
					break;
				case eGameMode.Exhibition:
					ResetAutosave();
					if(!GameContentAcessibilityManager.Instance.IsTrialMode)
					{
						ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eMainMenuContext, device: device);
					}
					else
					{
						// Show demo screen if the user is in trial mode
						ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eUpsellScreenInGameContext, device: device);
					}
					break;
				case eGameMode.Franchise:
					// Franchise advances the schedule before clearing the autosave and saving, so
					// both the saved progress and the Completed check see the advanced season.
					ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.SimToNextGame();
					ResetAutosave();
					ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveGameProgressData();
					if (ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Completed)
					{
						ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eFranchiseSeasonStandingContext,
						                                    device: device);
					}
					else
					{
						ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eSeasonHubContext,
						                                    device: device);
					}
					break;
				case eGameMode.Postseason:
					// Postseason follows the same order of advance, clear and save, then always
					// shows the brackets.
					ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.SimToNextGame();
					ResetAutosave();
					ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveGameProgressData();
					ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eStandAlonePostSeasonBracketsContext,
														device: device);
					break;
				case eGameMode.Ranked:
				    // Ranked returns to the mode menu (where online play is) whether or not the
				    // user is still signed in.
				    GameFlowContextMgr.ContextUid targetContext = Core.IsUserSignedIn((uint)GetDevice(), true) ? GameFlowContextMgr.ContextUid.eMainMenuContext : GameFlowContextMgr.ContextUid.eMainMenuContext;
					ContextMgr.RequestContextTransition(targetContext, device: device);
					break;
				case eGameMode.Friendly:
					ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eMainMenuContext, device: device);
					break;
			}
		}
		
		private void ResetAutosave()
		{
			// Acts only for Exhibition, Franchise and Postseason, and only when an active autosave
			// exists. It clears that autosave's game in progress and saves an empty GameInProgress
			// in its place.
			if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Exhibition ||
				ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise ||
				 ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason)
			{
				AutosaveGameType autosave = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveAutosaveGame;
				if (autosave != null)
				{
					autosave.ResetGameInProgress();
					autosave.SaveGameProgress(new GameInProgress(), null, false);
				}
			}
		}
		private void SaveProgress() 
		{
			User user = ManagerSingleton<GlobalData>.Instance.Session.MainUser;
			if (user.SaveFileGameProgress != null)
			{
				// The handler is attached before the save starts. With no save file, the screen is
				// left without saving.
				user.SaveFileGameProgress.OnSaveDone += OnSaveDone;
				user.SaveGameProgressData();
			}
			else
			{
				LeavePostGameStats();
			}
		}
		
		void OnSaveDone(Operation.eResult result, object context)
		{
			// Detaches itself so later saves don't trigger another leave; the result is not
			// checked, so a failed save still leaves the screen.
			ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveFileGameProgress.OnSaveDone -= OnSaveDone;
			
			LeavePostGameStats();
		}

		void OnExitTimerFinished()
		{
			// Passes no device, unlike the transitions in LeavePostGameStats.
			ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eMainMenuContext);
		}
		
		protected override Device GetDevice()
		{
			return UIScreenFactory.PostGameStatsViewInstance.PrimaryDevice;
		}
		
		protected override void GenericConnectedToServer ()
		{
			base.GenericConnectedToServer ();

			// After a reconnection, any open popup flow context is ended.
			if (ContextSystem.GetContextMgr<PopupFlowContextMgr>().CurrentContextUid != 0)
			{
				ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();
			}
		}
		
	}
}
