/*
 * Runs the season hub screen for Franchise and standalone Postseason play. Enter subscribes to UI
 * and popup events and starts two chained LoadData coroutines on SimulationDataManager. The first
 * fixes the screen state and, for an unfinished season, starts loading both teams' roster bundles,
 * which Run drives each frame. Once that status is no longer Running, the second runs
 * LoadStartupData; when startup data is ready and no user save is in progress, it loads the screen
 * and closes the front-end doors. UI selections then prepare games, advance seasons or open
 * popups, whose answers arrive in OnPopupFeedback.
 */
using System;
using GFContextLib;
using GFAsyncLib;

namespace Game
{
	public class SeasonHubComponent : MultiplayerManagerCallbackListenerComponent
	{
		#region Fields
		
		protected GameFlowContextMgr.ContextUid _prevContext;

		/// <summary>
		/// Recomputes the screen state and redraws, replaying the intro animation only when the
		/// state changed.
		/// </summary>
		SimulationUtilities _debugMenu = new SimulationUtilities(() =>
		{
			SeasonHubView.eScreenState originalscreenState = UIScreenFactory.SeasonHubViewInstance.ScreenState;
			UIScreenFactory.SeasonHubViewInstance.DetermineScreenState();
			UIScreenFactory.SeasonHubViewInstance.RedrawView();
			if (originalscreenState != UIScreenFactory.SeasonHubViewInstance.ScreenState) 
			{
				UIScreenFactory.SeasonHubViewInstance.PlayIntroAnim();
			}
		});
		
		bool _isStartupDataLoaded;
		bool _shouldShowSignOutPopup;
		RosterBundleLoadTask rosterBundleLoadingTask;
		/// <summary>
		/// Holds the roster load status that the first coroutine's condition reads. It is set to
		/// Succeeded at once when the season or postseason is finished, so no bundles are loaded.
		/// </summary>
		GameFramework.Task.Status trackedBundleLoadStatus;
		/// <summary>
		/// Captured in the first loading stage and read later by LoadStartupData.
		/// </summary>
		SeasonHubView.eScreenState _screenState;
		#endregion

		#region Constructors
		public SeasonHubComponent(GameFlowContextMgr.ContextUid prevContext)
			:base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenActive)
		{
			_prevContext = prevContext;
		}

		#endregion

		#region Override
		protected override GFAsyncTask Enter(uint aActionTaskUid)
		{
			_shouldShowSignOutPopup	= false;
			_isStartupDataLoaded = false;
			UIScreenFactory.SeasonHubViewInstance.OnUIScreenViewEvent += OnUICallback;
			((SeasonHubContext)Context).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;

			ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(LoadData(() =>
			{
				// Set to Running before the bundle task exists, so the condition below waits until
				// Run reports a result.
				trackedBundleLoadStatus = GameFramework.Task.Status.Running;
				UIScreenFactory.SeasonHubViewInstance.DetermineScreenState();
				_screenState = UIScreenFactory.SeasonHubViewInstance.ScreenState;

				if (_screenState != SeasonHubView.eScreenState.PostSeasonFinished && _screenState != SeasonHubView.eScreenState.SeasonFinished)
				{
					ISeason activeSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
					// A single task loads the home team's roster bundle, with the away team's
					// added to it.
					rosterBundleLoadingTask = new RosterBundleLoadTask(GameFramework.BundleUtils.GetTeamRosterAssetBundle(activeSeason.HomeTeam));
					rosterBundleLoadingTask.AddBundle(GameFramework.BundleUtils.GetTeamRosterAssetBundle(activeSeason.AwayTeam));
				}
				else 
				{
					trackedBundleLoadStatus = GameFramework.Task.Status.Succeeded;
				}
			},
			() =>
			{
				return trackedBundleLoadStatus != GameFramework.Task.Status.Running;
			},
			() =>
			{
				// Starts only after the roster bundles finish; the screen loads once startup data
				// is set and any user save has completed.
				ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(LoadData(LoadStartupData,
					() => { return _isStartupDataLoaded && !ManagerSingleton<GlobalData>.Instance.Session.MainUser.IsSavingUserData; },
					() => 
					{
						UIScreenFactory.SeasonHubViewInstance.LoadScreen();
						ManagerSingleton<FrontEndSceneManager>.Instance.SetFrontEndState(FrontEndSceneManager.eAnimationList.DoorsClose, false); 
					}));
			}));
		
			// The method returns a finished task, so entry does not wait for the coroutines.
			base.Enter(aActionTaskUid);
			
			return AsyncTaskMgr.DoneInstance;
		}
		
		protected override GFAsyncTask Leave(uint aActionTaskUid)
		{
			UIScreenFactory.SeasonHubViewInstance.OnUIScreenViewEvent -= OnUICallback;
			((SeasonHubContext)Context).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;
			// Clearing the task stops Run from executing it after leave.
			rosterBundleLoadingTask = null;			
			
			base.Leave(aActionTaskUid);
			
			return AsyncTaskMgr.DoneInstance;
		}

		protected override void Run(float aDeltaTime)
		{
			if (rosterBundleLoadingTask != null)
			{
				var status = rosterBundleLoadingTask.Execute(aDeltaTime);
				if (status != trackedBundleLoadStatus) trackedBundleLoadStatus = status;
			}
		
			base.Run(aDeltaTime);	
		}		
		#endregion
		
		#region Private and Protected

		void LoadStartupData()
		{
			// The active game in progress is marked not valid on every load, before either setup
			// branch runs.
			ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.UpdateAutosaveTime(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode);
			ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveGameInProgress.IsDataValid = false;
			// One-time setup for a new franchise: stats are initialized for the roster size, the
			// season is simulated to the user's first game and saved, and the flag is cleared so
			// later entries skip this.
			if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise && ManagerSingleton<GlobalData>.Instance.ShouldCreateSeasonData)
			{
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.InitStats(ManagerSingleton<GlobalData>.Instance.RosterSize);
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.SimToFirstUserGame();
				UIScreenFactory.SeasonHubViewInstance.DetermineScreenState();
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveGameProgressData();

				ManagerSingleton<GlobalData>.Instance.ShouldCreateSeasonData = false;
			}
			else if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason && ManagerSingleton<GlobalData>.Instance.ShouldCreatePostSeasonData)
			{
				// A new standalone postseason is marked started and saved once, then its flag is
				// cleared.
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GameHasStarted = true;
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveGameProgressData();

				ManagerSingleton<GlobalData>.Instance.ShouldCreatePostSeasonData = false;
			}

			// Uses the state captured in the first stage, not the one recomputed in the franchise
			// branch above.
			if (_screenState == SeasonHubView.eScreenState.InSeason || _screenState == SeasonHubView.eScreenState.InPostSeason)
				PrepareGame(false);

			UIScreenFactory.SeasonHubViewInstance.RedrawView();
			// Set last, so the second coroutine's condition passes only after the view has been
			// redrawn.
			_isStartupDataLoaded = true;
		}

		void OnUICallback(UIEventID eventId, object obj)
		{
			// Only cases that leave isFinished true request this transition at the end.
			GameFlowContextMgr.ContextUid targetContext = GameFlowContextMgr.ContextUid.eMainMenuContext;
			GameFramework.Device device	= UIScreenFactory.SeasonHubViewInstance.PrimaryDevice;
			bool isFinished = false;
			switch (eventId)
			{
				case UIEventID.eIntroAnimationComplete:
					// Offers the rate-app popup after the intro animation; no transition is
					// requested.
					RateMyAppPopup rateApp = new RateMyAppPopup(Context, ((SeasonHubContext)Context).PopupUserFeedbackComponent);
					rateApp.ShowIfNeeded();
					break;
				case UIEventID.eNavBack:
					targetContext = GameFlowContextMgr.ContextUid.eMainMenuContext;
					isFinished = true;
					break;
				case UIEventID.eNavContinue:
					targetContext = GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext;
					isFinished = true;
					break;
				case UIEventID.eItemSelection:
					EventData.ItemSelectionData itemSelected = (EventData.ItemSelectionData)obj;
					CommonButtonData selectedButton = (CommonButtonData)itemSelected.Object;
					
					// Buttons are matched by localization label (the view shows them upper-cased), and
					// the special labels are handled before the Uid-based navigation below.
					if (selectedButton.Label == UILocalization.kSeasonHubPlayGame.ToUpper())
					{
						// A game is prepared here only when no valid game in progress exists.
						if (!ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveGameInProgress.IsDataValid)
							PrepareGame(false);
						isFinished = true;
					}
					else if (selectedButton.Label == UILocalization.kAdvanceToPostseason.ToUpper())
					{
						Season season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;
						// The postseason is set up and saved before qualification is checked. Both
						// outcomes end at the standings; a user who did not qualify gets there
						// after answering the popup.
						season.SetupPostseason();
						ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveGameProgressData();
						isFinished = false;
						if (!season.Postseason.IsUserQualified)
						{
							// UI events are ignored while the popup is open; the popup's answer
							// leaves for the standings without re-attaching the handler.
							UIScreenFactory.SeasonHubViewInstance.OnUIScreenViewEvent -= OnUICallback;
							PopupTransitionMap.ePopupTransition transitionId = PopupTransitionMap.ePopupTransition.NotQualifiedForPostSeason;
							GFContextMgr.ContextTransition popup = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)transitionId, device);
							((SeasonHubContext)Context).PopupUserFeedbackComponent.RunTransition(popup, transitionId);
						}
						else
						{
							ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eFranchiseSeasonStandingContext, device: device);
						}
						break;
					}
					else if (selectedButton.Label == UILocalization.kAdvanceToSeason.ToUpper())
					{
						isFinished = false;
						Franchise franchise = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise;
						// Rolls over to a new season, simulates to the user's first game,
						// invalidates any game in progress, saves, and re-enters the season hub.
						franchise.SeasonRollover();
						franchise.CurrentSeason.SimToFirstUserGame();
						franchise.GameInProgress.IsDataValid = false;
						ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveGameProgressData();
						ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eSeasonHubContext, device: device);
						break;
					}

					// Any other button navigates by its Uid, using the device that made the
					// selection.
					isFinished = true;
					int selection = selectedButton.Uid;
					device = itemSelected.Device;
					targetContext = UIScreenFactory.SeasonHubViewInstance.GetNavigationTarget(selection);
					// Uid 0 with a valid game in progress opens the GameInProgress popup instead;
					// isFinished is cleared so no transition is requested.
					if (selection == 0 && ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveGameInProgress.IsDataValid) 
					{
						UIScreenFactory.SeasonHubViewInstance.OnUIScreenViewEvent -= OnUICallback;
						PopupTransitionMap.ePopupTransition transitionId = PopupTransitionMap.ePopupTransition.GameInProgress;
						GFContextMgr.ContextTransition popup = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)transitionId, device);
						((SeasonHubContext)Context).PopupUserFeedbackComponent.RunTransition(popup, transitionId);
						isFinished = false;
					}
						
					break;
			}
			if (isFinished)
			{
				ContextMgr.RequestContextTransition(targetContext, device: device);
			}
		}

		protected void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, GameFramework.Device device)
		{
			if (transitionId == PopupTransitionMap.ePopupTransition.GameInProgress)
			{
				switch (popupData.Type)
				{
					// Choice1 resumes the saved game and Choice2 prepares a fresh one and goes to
					// team select. Choice3 only re-attaches the UI handler that was detached when
					// the popup opened.
					case PopupButtonData.eButtonType.Choice1:
						PrepareGame(true);
						UIScreenFactory.SeasonHubViewInstance.GoingIntoGame = true;
						ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eInGameSetupContext, device: device);
						break;
					case PopupButtonData.eButtonType.Choice2:
						PrepareGame(false);
						ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext, device: device);
						break;
					case PopupButtonData.eButtonType.Choice3:
						UIScreenFactory.SeasonHubViewInstance.OnUIScreenViewEvent += OnUICallback;
						break;
					default:
						break;
				}
			}
			else if(transitionId == PopupTransitionMap.ePopupTransition.NotQualifiedForPostSeason)
			{
				ContextMgr.RequestContextTransition(GameFlowContextMgr.ContextUid.eFranchiseSeasonStandingContext, device: device);
			}
		}

		private void PrepareGame(bool continueGame)
		{
			ISeason activeSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
			GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;

			// Franchise mode loads the franchise roster; every other mode loads the standalone
			// postseason roster.
			if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise)
			{
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.LoadSavedRoster(false);
			}
			else 
			{
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.LoadSavedRoster(false);
			}
				
			// The third argument is true when the user's team is the home team.
			gameSetup.PrepareGame(activeSeason.HomeTeam, activeSeason.AwayTeam, activeSeason.CurrentUserTeam == activeSeason.HomeTeam, 9, continueGame);

		}
		
		protected override GameFramework.Device GetDevice()
		{
			return UIScreenFactory.SeasonHubViewInstance.PrimaryDevice;
		}
		
		#endregion
	}
}
