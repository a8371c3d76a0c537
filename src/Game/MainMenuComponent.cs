/*
 * Drives the front-end main menu. It builds the top-level Exhibition, Season, PostSeason and
 * Online buttons and their sub-menus, turns selections into game-mode setup and context
 * transitions, and routes popup answers back into that flow. Enter subscribes to multiplayer, UI,
 * input, popup-feedback and roster-update events, and Leave removes that same set, so the handlers
 * fire only while the context is active. _mainSection records which section's sub-menu is open and
 * decides how sub-menu picks and back input are read. Entering Online first runs a roster update
 * coroutine whose results and popup answers set canEnterOnlineMenu before the Online sub-menu may
 * appear. Run polls every frame to sync the leaderboards prompt, track the options popup, and back
 * out of Online when the main user is signed out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameFramework.debug.control;
using GFContextLib;
using GFAsyncLib;
using Game.EventData;

namespace Game
{
	/// <summary>
	/// Most game state lives in shared singletons such as GlobalData, so the fields here only track
	/// menu position, options popup progress, the online gate and the pending roster answer
	/// handler.
	/// </summary>
	public class MainMenuComponent : MultiplayerManagerCallbackListenerComponent, IRosterUpdateListener
	{
		/// <summary>
		/// Values 0 to 3 are also button Uids and the order in which SetMainMenu builds buttons.
		/// CountEnd bounds that loop, and NoSelection (-1) means no sub-menu is open.
		/// </summary>
		public enum eMainMenuSection
		{
			CountStart = 0,
			Exhibition = CountStart,
			Season,
			PostSeason,
			Online,
			CountEnd,
			NoSelection = -1
		}
		
		private enum eFranchiseSubSection
		{
			CountStart = 0,
			NewFranchise = CountStart,
			ContinueFranchise,
			CountEnd,
		}

		/// <summary>
		/// Compared against Uids from the franchise sub-menu. Season (0) lines up with NewFranchise
		/// and PostSeason (1) with ContinueFranchise, which is how HandleSubMenuSelection reads a
		/// Season-section pick.
		/// </summary>
		private enum eSeasonSubSection
		{
			CountStart = 0,
			Season = CountStart,
			PostSeason,
			CountEnd
		}
		
		private enum ePostSesaonSubSection
		{
			CountStart = 0,
			NewPostSeason = CountStart,
			PostSeason,
			CountEnd,
		}
		
		private enum eOnlineSubSection
		{
			CountStart = 0,
			Friendly = CountStart,
			Ranked,
			CountEnd,
		}

		private enum eOptionsSubSection
		{
			CountStart = 0,
			Settings = CountStart,
			Achievements,
			Leaderboard,
			Download,
			CountEnd,
		}

		/// <summary>
		/// States of the tracker in Run. Triggered is set when the popup is requested, Open once
		/// the popup context is current, and Closed when it ends. Count is the idle state that Run
		/// ignores.
		/// </summary>
		public enum eOptionsPopupState
		{
			Triggered = 0,
			Open = 1,
			Closed = 2,
			Count = 3
		}

		/// <summary>
		/// Section whose sub-menu is shown, or NoSelection. It is set before a sub-menu is built
		/// because the Set...SubMenu methods pass it to the view, and HandleBackInput clears it.
		/// </summary>
		private eMainMenuSection _mainSection; 

		/// <summary>
		/// When false, SetMainMenu leaves out the Online button, and HandleBackInput shifts indices
		/// at or past Online down by one.
		/// </summary>
		private bool _hasOnlineButton;

		/// <summary>
		/// Starts at Count so Run's state machine stays idle until the options popup is opened.
		/// </summary>
		private eOptionsPopupState _optionsPopupState = eOptionsPopupState.Count;

		/// <summary>
		/// True until Enter finishes and again after Leave. While it is true, Run skips the sign-in
		/// loss check.
		/// </summary>
		private bool _initializing = true;

		private bool _signOutPopupOpened = false;
		
		/// <summary>
		/// Gate for showing the Online sub-menu. Enter resets it; a NoUpdateNeeded roster result or
		/// an answered RosterUpdated popup sets it.
		/// </summary>
		private bool canEnterOnlineMenu = false;
		/// <summary>
		/// Answer handler from the latest AskPermissionRosterUpdate call. It is invoked with true
		/// or false when a roster question popup returns a positive or negative answer.
		/// </summary>
		private System.Action<bool> rosterUpdateResponseCallback;

		/// <summary>
		/// Main user's franchise season, read through the GlobalData singleton on each access
		/// rather than cached in a field.
		/// </summary>
		private Season CurrentSeason
		{
			get
			{
				return ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;
			}
		}
		
		/// <summary>
		/// Main user's standalone postseason, read through the singleton on each access like
		/// CurrentSeason.
		/// </summary>
		private Postseason CurrentStandalonePostseason
		{
			get
			{
				return ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason;
			}
		}
		
		public MainMenuComponent() :
			base( new ActionTaskCount( 0, 0, 1, 1, 0, 0 ), GFContextRunScope.eRunWhenActive )
		{
			
		}
		
		/// <summary>
		/// Sets rich presence for device ids 0 to 3, marking only the main user's device as in
		/// menus; for example, with the main user on device 1, devices 0, 2 and 3 become idle. It
		/// then validates game and simulation state and clears any leftover online flag before
		/// wiring handlers.
		/// </summary>
		override protected GFAsyncTask Enter( uint aActionTask )
		{
			for (uint id = 0; id < 4; ++id)
			{
				if( id == (uint)ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device )
					Utils.SetPresenceMenus(id);
				else
					Utils.SetPresenceIdle(id);
			}

			ManagerSingleton<BallGameModel>.Instance.ValidateOutOfGame();
			ManagerSingleton<SimulationManager>.Instance.ValidateRegistration(3);
			ManagerSingleton<MultiplayerManager>.Instance.ResetOnlineGameFlag(); //fail-safe
			// The debug page added here is removed by DestroyNetworkDebugMenu in Leave.
			CreateNetworkDebugMenu();

			// Each subscription here has a matching removal in Leave. Handlers that detach
			// OnUICallback partway through a flow rely on a later popup answer or a context change
			// to restore or drop it.
			ManagerSingleton<MultiplayerManager>.Instance.onPlayerConnected += OnPlayerConnected;
			ManagerSingleton<MultiplayerManager>.Instance.onConnectedToServer += OnConnectedToServer;
			UIScreenFactory.MainMenuViewInstance.OnUIScreenViewEvent += OnUICallback;
			UIScreenViewMgr.Instance.FocusController.OnInputGenericReceived += OnInputGenericReceived;

			ManagerSingleton<FrontEndSceneManager>.Instance.SetFrontEndState(FrontEndSceneManager.eAnimationList.DoorsOpen, false);

			// InitScreen runs after the UI handlers are attached, so any sub-menu it opens already
			// has its selection path wired.
			InitScreen();

			// Stops the winning outro track if it is still playing. Menu music then starts only
			// when not already playing, so re-entering does not restart it.
			if((ManagerSingleton<AudioScripts>.Instance.IsMusicPlaying(ManagerSingleton<AudioScripts>.Instance.MusicGameOutroWin.AudioID) == true))
				ManagerSingleton<AudioScripts>.Instance.MusicGameOutroWin.Stop();

			if( !ManagerSingleton<AudioScripts>.Instance.IsMusicPlaying( ManagerSingleton<AudioScripts>.Instance.MusicMenus.AudioID ) )
				ManagerSingleton<AudioScripts>.Instance.MusicMenus.Play();
			
			base.Enter( aActionTask );

			((MenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;
			// OnResult is reached through the RosterUpdateTask type rather than an instance, so
			// this handler hears results from any roster update task until Leave removes it.
			RosterUpdateTask.OnResult += HandleRosterUpdateTaskOnResult;
			
			// Cleared on every entry, so the Online sub-menu needs a fresh roster check on each
			// visit.
			canEnterOnlineMenu = false;
		
			// Set last so Run's online sign-in check cannot act during setup.
			_initializing = false;
			
			return AsyncTaskMgr.DoneInstance;
		}
		
		/// <summary>
		/// Coroutine that steps a RosterUpdateTask once per frame with that frame's delta time
		/// until its status leaves Running. The saving icon and its loading label show meanwhile;
		/// afterwards both are hidden and onFinishCallback is called if one was given.
		/// </summary>
		private IEnumerator RunRosterUpdateTask(System.Action onFinishCallback)
		{
			var mv = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
			mv.RequestSavingIcon(true);

			var loadingIcon = mv.SavingIcon.GetComponentInChildren<LoadingIcon>();
			loadingIcon.ShowLoadingLabel = true;
			
			RosterUpdateTask t = new RosterUpdateTask(this, true);
			GameFramework.Task.Status status = GameFramework.Task.Status.Running;
			while(status == GameFramework.Task.Status.Running)
			{
				status = t.Execute(Time.deltaTime);
				yield return null; // Wait one frame
			}
			
			loadingIcon.ShowLoadingLabel = false;
			mv.RequestSavingIcon(false);
			
			if (onFinishCallback != null)
			{
				onFinishCallback();
			}
		}

		/// <summary>
		/// Stores the callback first, then shows a question popup chosen by reason; NoLocalRoster
		/// and CheckForNewRoster share one popup. OnPopupFeedback calls the stored callback once
		/// the answer arrives. Any other reason shows nothing and leaves the callback stored but
		/// uncalled.
		/// </summary>
		public void AskPermissionRosterUpdate(eRosterUpdateReason reason, System.Action<bool> userResponseCallback)
		{
			rosterUpdateResponseCallback = userResponseCallback;
			switch (reason)
			{
			case eRosterUpdateReason.NoLocalRoster:
			case eRosterUpdateReason.CheckForNewRoster:
				DisplayPopup(PopupTransitionMap.ePopupTransition.AskRosterUpdate);
				break;
			case eRosterUpdateReason.CorruptedLocalRoster:
				DisplayPopup(PopupTransitionMap.ePopupTransition.AskRosterUpdateCorrupted);
				break;
			case eRosterUpdateReason.InvalidLocalRosterFormat:
				DisplayPopup(PopupTransitionMap.ePopupTransition.AskRosterUpdateInvalid);
				break;
			}
		}

		/// <summary>
		/// Shows the downloading popup when the task starts fetching the roster.
		/// </summary>
		public void OnRosterDownloadStart(DownloadFileTask downloadTask)
		{
			DisplayPopup(PopupTransitionMap.ePopupTransition.RosterDownloading);
		}
		
		public void OnVersionVerificationStart(DownloadFileTask downloadTask)
		{
			
		}
		
		public void OnDownloadTaskEnd()
		{
			
		}
		
		
		/// <summary>
		/// Maps a finished roster update to its outcome. NoUpdateNeeded opens the online gate at
		/// once, while RosterUpdated only shows a popup; the gate then opens when OnPopupFeedback
		/// receives that popup's answer. Errors split on whether the server was offline, and every
		/// other failure uses the failed popup.
		/// </summary>
		void HandleRosterUpdateTaskOnResult(eRosterUpdateResult result, eRosterUpdateError error, bool isRosterValid, int deviceId, int rosterVersion, int downloadedRosterSizeKB)
		{
			switch (result)
			{
			case eRosterUpdateResult.NoUpdateNeeded:
				canEnterOnlineMenu = true;
				break;
			case eRosterUpdateResult.RosterUpdated:
				DisplayPopup(PopupTransitionMap.ePopupTransition.RosterUpdated);
				break;
			case eRosterUpdateResult.IncompatibleRoster:
				DisplayPopup(PopupTransitionMap.ePopupTransition.RosterUpdateFailed);
				break;
			case eRosterUpdateResult.DownloadCancelled:
				DisplayPopup(PopupTransitionMap.ePopupTransition.CancelRosterDownload);
				break;			
			case eRosterUpdateResult.Error:
				if(error == eRosterUpdateError.RosterServerOffline)
					DisplayPopup(PopupTransitionMap.ePopupTransition.RosterServerOffline);
				else
					DisplayPopup(PopupTransitionMap.ePopupTransition.RosterUpdateFailed);
				break;
			}
		}
		
		/// <summary>
		/// Undoes what Enter set up. Every handler Enter attached is removed, and _initializing
		/// goes back to true so Run's sign-in check stays off until the next Enter completes.
		/// </summary>
		override protected GFAsyncTask Leave( uint aActionTask )
		{
			base.Leave( aActionTask );
			_initializing = true;

			ManagerSingleton<MultiplayerManager>.Instance.onConnectedToServer -= OnConnectedToServer;
			ManagerSingleton<MultiplayerManager>.Instance.onPlayerConnected -= OnPlayerConnected;

			DestroyNetworkDebugMenu();
			UIScreenFactory.MainMenuViewInstance.OnUIScreenViewEvent -= OnUICallback;
			UIScreenViewMgr.Instance.FocusController.OnInputGenericReceived -= OnInputGenericReceived;
			((MenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;
			RosterUpdateTask.OnResult -= HandleRosterUpdateTaskOnResult;

			return AsyncTaskMgr.DoneInstance;
		}
		
		/// <summary>
		/// Requests popup context transition 1 with the popup id for the main user's device. The
		/// feedback component then runs it, and the answer comes back through OnPopupFeedback.
		/// </summary>
		protected void DisplayPopup(PopupTransitionMap.ePopupTransition popupType)
		{
            var transition = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(1, (uint)popupType, ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device);
            ((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(transition, popupType);
        }

		/// <summary>
		/// Receives the answer for each popup this component ran and moves the menu flow on. Roster
		/// questions forward the answer to the stored callback, overwrite warnings chain into the
		/// roster size popup, and the roster size popup starts franchise or postseason setup.
		/// </summary>
		protected void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, GameFramework.Device device)
		{
            switch(transitionId)
            {
            case PopupTransitionMap.ePopupTransition.RosterUpdated:
                canEnterOnlineMenu = true;
                break;
            
            case PopupTransitionMap.ePopupTransition.AskRosterUpdate:
            case PopupTransitionMap.ePopupTransition.AskRosterUpdateCorrupted:
            case PopupTransitionMap.ePopupTransition.AskRosterUpdateInvalid:
                // A positive answer first prepares the view for the roster list screen, which
                // RosterUpdateCallback checks so the Online sub-menu does not open behind it.
                // Button types other than positive or negative call nothing.
                if (popupData.Type == PopupButtonData.eButtonType.PositiveAnswer)
                {
                    if (rosterUpdateResponseCallback != null)
                    {
                        UIScreenFactory.MainMenuViewInstance.PrepForTransitionToRosterListScreen();
                        rosterUpdateResponseCallback(true);
                    }
                }
                else if (popupData.Type == PopupButtonData.eButtonType.NegativeAnswer)
                {
                    if (rosterUpdateResponseCallback != null)
                    {
                        rosterUpdateResponseCallback(false);
                    }
                }
                break;
            case PopupTransitionMap.ePopupTransition.NewSeasonOverwriteWarning:
            case PopupTransitionMap.ePopupTransition.NewPostseasonOverwriteWarning:
                if (popupData.Type == PopupButtonData.eButtonType.PositiveAnswer)
                {
                    // Confirming an overwrite chains straight into the roster size choice for the
                    // device that answered.
                    PopupTransitionMap.ePopupTransition chooseRosterType = PopupTransitionMap.ePopupTransition.NewSeasonChooseRosterSize;
			        GFContextMgr.ContextTransition popupTransition = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(1, (uint)chooseRosterType, device);
			        ((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(popupTransition, chooseRosterType);
                }
                else
                {
                    // The selection handler was detached before the warning was shown. Declining
                    // must reattach it and reactivate focus for the menu to respond again.
                    UIScreenFactory.MainMenuViewInstance.OnUIScreenViewEvent += OnUICallback;
                    UIScreenViewMgr.Instance.FocusController.Activate();
                }
                break;
            case PopupTransitionMap.ePopupTransition.NewSeasonChooseRosterSize:
                // Choice1 sets a 25-player roster and Choice2 a 16-player one. Any other
                // non-Cancel type keeps the current RosterSize but still continues below.
                if (popupData.Type == PopupButtonData.eButtonType.Choice1)
                {
                    //25
                    ManagerSingleton<GlobalData>.Instance.RosterSize = 25;
                }
                else if  (popupData.Type == PopupButtonData.eButtonType.Choice2)
                {
                    //16
                    ManagerSingleton<GlobalData>.Instance.RosterSize = 16;
                }

                if (popupData.Type != PopupButtonData.eButtonType.Cancel)
                {
                    // Franchise mode goes to context 61 and Postseason to context 62. Any other
                    // game mode stays here without a transition.
                    if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise)
                    {
                        ContextMgr.RequestContextTransition(61, 0, device);
                    }
                    else if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason)
                    {
                        ContextMgr.RequestContextTransition(62, 0, device);
                    }
                }
                else
                {
                    // Cancel only reattaches the selection handler that was detached before the
                    // popup.
                    UIScreenFactory.MainMenuViewInstance.OnUIScreenViewEvent += OnUICallback;
                }
                break;
            }
        }
		
		/// <summary>
		/// Ranked mode gets the ranked-session quit popup; every other mode gets the plain quit
		/// popup.
		/// </summary>
		private void HandleQuitClick(GameFramework.Device fromDevice)
		{
            PopupTransitionMap.ePopupTransition popupType = (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked) ? PopupTransitionMap.ePopupTransition.PauserQuitRankedSession : PopupTransitionMap.ePopupTransition.QuitGame;
            DisplayPopup( popupType );
		}
		
		/// <summary>
		/// Runs each frame while active. It syncs the leaderboards prompt, advances the options
		/// popup tracker, and backs out of the Online section when the main user is no longer
		/// signed in.
		/// </summary>
		override protected void Run( float aDeltaTime )
		{
			base.Run( aDeltaTime );

			// 25353 - [Marketing] All the Menus Online (except Main menu) are not shown if Leaderboards is not accessible
			// there's a delay when the popup is closed and the function Utils.CanDisplayLeaderboards() returns true
			// so the only way to update the display of the Leaderboards button is by checking if the option is visible
			// whenever its needed to be visible but it isn't or in the opposite, when its not visible but should appear
			if(UIScreenFactory.MainMenuViewInstance.IsLeaderboardsButtonVisible && !Utils.CanDisplayLeaderboards())
				UIScreenFactory.MainMenuViewInstance.SetLeaderboardPromptStatus(false);
			else if(!UIScreenFactory.MainMenuViewInstance.IsLeaderboardsButtonVisible && Utils.CanDisplayLeaderboards())
				UIScreenFactory.MainMenuViewInstance.SetLeaderboardPromptStatus(true);
			
			// Example: opening options sets Triggered; when the popup uid goes from 0 to nonzero
			// the state becomes Open, and menu music keeps playing. When the uid returns to 0 the
			// state becomes Closed. On the next frame the controller screen flag is checked once
			// and the state drops back to Count.
			switch(_optionsPopupState)
			{
			case eOptionsPopupState.Triggered:
				if (ContextSystem.GetContextMgr<PopupFlowContextMgr>().CurrentContextUid != 0)
					_optionsPopupState = eOptionsPopupState.Open;
				break;
			case eOptionsPopupState.Open:
				// Check for Options Open
				if( !ManagerSingleton<AudioScripts>.Instance.IsMusicPlaying( ManagerSingleton<AudioScripts>.Instance.MusicMenus.AudioID ) )
					ManagerSingleton<AudioScripts>.Instance.MusicMenus.Play();
				if (ContextSystem.GetContextMgr<PopupFlowContextMgr>().CurrentContextUid == 0)
					_optionsPopupState = eOptionsPopupState.Closed;
				break;
			case eOptionsPopupState.Closed:
				// Check Transition to controller setup screen when exiting popup
				if(UIScreenFactory.MainMenuViewInstance.TransitionToControllerScreen)
					ContextMgr.RequestContextTransition(16, 0, GetDevice());
				// Reset to idle whether or not a transition was requested, so Closed acts only
				// once per popup.
				_optionsPopupState = eOptionsPopupState.Count;
				break;
			}
			
			// Only checked while Online is selected and the session and main user exist. The
			// sign-in query comes after those null checks, so it is skipped when either is
			// missing.
			if( _mainSection == eMainMenuSection.Online && ManagerSingleton<GlobalData>.Instance.Session != null
			   && ManagerSingleton<GlobalData>.Instance.Session.MainUser != null 
			   && !Core.IsUserSignedIn((uint)ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device, true)
			   && !_initializing && !_initializing)
			{
				HandleInternetDisconnectionOnOnlineSection();
			}
		}
		
		/// <summary>
		/// Rebuilds the main button list, then picks focus and any sub-menu from the previous
		/// context uid, so returning from a mode lands back on its section. Uids 7 and 9 return to
		/// Season, 22 to PostSeason or Season depending on game mode, and 25 to PostSeason. Uid 5
		/// or any other uid focuses Exhibition.
		/// </summary>
		private void InitScreen()
		{
			// Cleared first, so cases that only focus a main button leave no sub-menu marked open.
			_mainSection = eMainMenuSection.NoSelection; 
			SetMainMenu();
			switch (ContextMgr.PreviousContextUid)
			{
			case 5:
                UIScreenFactory.MainMenuViewInstance.FocusMainMenu((int)eMainMenuSection.Exhibition);
				break;
			case 7:
			case 9:
				_mainSection = eMainMenuSection.Season;
				// With an initialized season the sub-menu opens focused on index 0. Without one,
				// only the Season button is focused.
				if(CurrentSeason.Initialized)
				{
					SetFranchiseSubMenu(eFranchiseSubSection.CountStart);
				}
				else
				{
                    UIScreenFactory.MainMenuViewInstance.FocusMainMenu((int)eMainMenuSection.Season);
				}
				break;
			// Postseason mode reopens the PostSeason sub-menu on its continue entry. Any other
			// mode reopens the franchise sub-menu on ContinueFranchise.
			case 22:
                if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason)
                {
                    _mainSection = eMainMenuSection.PostSeason;
                    SetPostSeasonSubMenu(ePostSesaonSubSection.PostSeason);
                }
                else
                {
                    _mainSection = eMainMenuSection.Season;
                    SetFranchiseSubMenu(eFranchiseSubSection.ContinueFranchise);
                }
                break;
			case 25:
                    _mainSection = eMainMenuSection.PostSeason;
                    if(CurrentStandalonePostseason.Initialized)
				    {
					    SetPostSeasonSubMenu(ePostSesaonSubSection.CountStart);
				    }
				    else
				    {
                        UIScreenFactory.MainMenuViewInstance.FocusMainMenu((int)eMainMenuSection.PostSeason);
				    }
				break;
			default:
                UIScreenFactory.MainMenuViewInstance.FocusMainMenu((int)eMainMenuSection.Exhibition);
				break;
			}
		}
		
		/// <summary>
		/// Label for a main button. CountStart has the same value as Exhibition, and NoSelection or
		/// CountEnd yield null.
		/// </summary>
		private string GetMainMenuButtonLabel(eMainMenuSection section)
		{
			switch(section)
			{
			case eMainMenuSection.CountStart:
				return UILocalization.kExhibitionLabel;
			case eMainMenuSection.Online:
				return UILocalization.kOnlineLabel;
			case eMainMenuSection.Season:
				return UILocalization.kSeasonLabel;
			case eMainMenuSection.PostSeason:
				return UILocalization.kPostSeasonTitle;
			}
			
			return null;
		}
		
		/// <summary>
		/// Description for a main button, with the same cases and null fallback as
		/// GetMainMenuButtonLabel.
		/// </summary>
		private string GetMainMenuSectionDescription(eMainMenuSection section)
		{
			switch(section)
			{
			case eMainMenuSection.CountStart:
				return UILocalization.kExhibitionDescription;
			case eMainMenuSection.Online:
				return UILocalization.kOnlineDescription;
			case eMainMenuSection.Season:
				return UILocalization.kSeasonDescription;
			case eMainMenuSection.PostSeason:
                return UILocalization.kPostSeasonFinalStateDescription;
			}
			
			return null;
		}
		
		
		private void OnInputGenericReceived(UIFocusController.GenericInputs input, bool isDown, GameFramework.Device device)
		{
		}

        /// <summary>
        /// Dispatches main menu view events; obj carries a different payload for each event. It is
        /// the view for eNavBack, ItemSelectionData for selections, and the requesting device for
        /// eShowLeaderboards and eOpenGameOptions.
        /// </summary>
        private void OnUICallback(UIEventID eventId, object obj)
        {
            switch (eventId)
            {
            case UIEventID.eIntroAnimationComplete:
                // After the intro animation the rate-the-app popup is offered; ShowIfNeeded
                // decides whether it appears.
                RateMyAppPopup rateMyApp = new RateMyAppPopup(Context, ((MainMenuContext)Context).PopupUserFeedbackComponent);
                rateMyApp.ShowIfNeeded();
                break;
            case UIEventID.eNavBack:
                UIScreenView view = (UIScreenView)obj;
                HandleBackInput(view.PrimaryDevice);
                break;
            case UIEventID.eItemSelection:
                ItemSelectionData eItemSelectionData = (ItemSelectionData)obj;
                CommonButtonData data = eItemSelectionData.Object as CommonButtonData;
                HandleMainMenuSelection(data, eItemSelectionData.Device);
                break;
            case UIEventID.eSubMenuItemSelection:
                ItemSelectionData eSubMenuItemSelectionData = (ItemSelectionData)obj;
                CommonButtonData subMenuData = eSubMenuItemSelectionData.Object as CommonButtonData;
                HandleSubMenuSelection(subMenuData, eSubMenuItemSelectionData.Device);
                break;
            case UIEventID.eShowLeaderboards:
                // Each rejection below clears TransferingToLeaderboards so the view is not left
                // waiting for a transition that will not come.
                GameFramework.Device callerDevice = (GameFramework.Device)obj;            
                if (!Core.IsUserSignedIn((uint)callerDevice, true))
                {
                    UIScreenFactory.MainMenuViewInstance.TransferingToLeaderboards = false;
                    return;
                }
                else if (!Core.IsVersionUpdated())
                {
                    UIScreenFactory.MainMenuViewInstance.TransferingToLeaderboards = false;
                    return;
                }
                else if (Core.IsRestrictedByParentalControl(6))
                {
                    Core.MessageBox(UILocalization.kOnlineDisabledTitle, UILocalization.kOnlineDisabledParentalControls);
                    UIScreenFactory.MainMenuViewInstance.TransferingToLeaderboards = false;
                    return;
                }
                // The handler is detached before leaving for context 14, so no further menu events
                // are handled during the transition.
                UIScreenFactory.MainMenuViewInstance.OnUIScreenViewEvent -= OnUICallback;
                ContextMgr.RequestContextTransition(14, 0, (GameFramework.Device)callerDevice);
                break;
            case UIEventID.eOpenGameOptions:
                // Load options popup
                _optionsPopupState = eOptionsPopupState.Triggered;
                // With the tracker in Run set to Triggered, the prompts are hidden first. Popup
                // context 3 opens and the open sound plays only once hiding completes.
                ManagerSingleton<PromptsManager>.Instance.Hide(delegate
                {
                    ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(3, 0, (GameFramework.Device)obj, true);
                    UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eOpen);
                });
                break;
            }
        }
		
		/// <summary>
		/// Back closes an open sub-menu and refocuses its main button; only when no sub-menu is
		/// open does back leave through context 34. Without an Online button, sections at or after
		/// Online shift down one: _mainSection Online (3) focuses index 2, while PostSeason (2)
		/// stays at 2.
		/// </summary>
		private void HandleBackInput(GameFramework.Device fromDevice)
		{
			if( _mainSection != eMainMenuSection.NoSelection && UIScreenFactory.MainMenuViewInstance.SubMenuClosed == false )
			{
				int adjustedIndex = (!_hasOnlineButton && _mainSection >= eMainMenuSection.Online) ? (int)(_mainSection - 1) : (int)_mainSection;// if no online button, re-adjust the offset of the exiting secitons verusus the selection made
				UIScreenFactory.MainMenuViewInstance.ClearSubMenu();
				UIScreenFactory.MainMenuViewInstance.FocusMainMenu( adjustedIndex );
				_mainSection = eMainMenuSection.NoSelection;
			}
			else
			{
				ContextMgr.RequestContextTransition(34, 0, fromDevice);
			}
		}
		
		/// <summary>
		/// Handles a main button by its Uid, which equals its eMainMenuSection value. Exhibition
		/// sets up and leaves at once. Season and PostSeason open their sub-menu when saved
		/// progress exists; otherwise they start a new run through the roster size popup.
		/// </summary>
		private void HandleMainMenuSelection(CommonButtonData dataSelected, GameFramework.Device device)
		{
			switch(dataSelected.Uid)
			{
			case (int)eMainMenuSection.Exhibition:
				// Exhibition does not set _mainSection because it leaves via context 5 straight
				// away.
				ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode = eGameMode.Exhibition;
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Exhibition.EnableAutosave();
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Exhibition.ResetGameInProgress();
				ContextMgr.RequestContextTransition(5, 0, device);
				break;
			case (int)eMainMenuSection.Season:
				_mainSection = (eMainMenuSection)dataSelected.Uid;
				if(CurrentSeason.Initialized)
				{
					SetFranchiseSubMenu(eFranchiseSubSection.ContinueFranchise);
				}
				else
				{
					// Without an initialized season, franchise setup starts here and goes directly
					// to the roster size popup, skipping the overwrite warning that the sub-menu
					// path shows.
					ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode = eGameMode.Franchise;
					ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.EnableAutosave();
					ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.ResetGameInProgress();

                    // The handler stays detached while the popup is up. On Cancel, OnPopupFeedback
                    // reattaches it.
                    UIScreenFactory.MainMenuViewInstance.OnUIScreenViewEvent -= OnUICallback;
                    PopupTransitionMap.ePopupTransition popupType = PopupTransitionMap.ePopupTransition.NewSeasonChooseRosterSize;
                    GFContextMgr.ContextTransition popupTransition = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(1, (uint)popupType, device);
                    ((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(popupTransition, popupType);
				}
				break;
			case (int)eMainMenuSection.PostSeason:
				_mainSection = (eMainMenuSection)dataSelected.Uid;
				// An existing standalone postseason opens the sub-menu focused on its continue
				// entry.
				if(CurrentStandalonePostseason.Initialized)
				{
					SetPostSeasonSubMenu(ePostSesaonSubSection.PostSeason);
				}
				else
				{
                    // As with Season, setup starts here and the flow goes straight to the roster
                    // size popup, with the handler detached until an answer arrives.
                    UIScreenFactory.MainMenuViewInstance.OnUIScreenViewEvent -= OnUICallback;
                    ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode = eGameMode.Postseason;
                    ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.EnableAutosave();
                    ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.ResetGameInProgress();
                    PopupTransitionMap.ePopupTransition popupType = PopupTransitionMap.ePopupTransition.NewSeasonChooseRosterSize;
                    GFContextMgr.ContextTransition popupTransition = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(1, (uint)popupType, device);
                    ((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(popupTransition, popupType);
				}
				break;
			case (int)eMainMenuSection.Online:
				SelectOnlineSubmenu(device);
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// A Unity coroutine that yields 0 resumes on the next frame. Ranked mode is set and
		/// context 10 requested only after that one-frame delay.
		/// </summary>
		System.Collections.IEnumerator DelayTransitionToRanked(GameFramework.Device device)
		{
			// Wait a bit for the animations to finish
			yield return 0;
            ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode = eGameMode.Ranked;
			ContextMgr.RequestContextTransition(10, 0, device);    
		}
		
		/// <summary>
		/// Sub-menu Uids are positions in the sub-menu built for _mainSection, so the same Uid
		/// means different things in each section.
		/// </summary>
		private void HandleSubMenuSelection(CommonButtonData dataSelected, GameFramework.Device device)
		{	
			switch(_mainSection)
			{
			case eMainMenuSection.Season:
				// For Season, the handler is detached and franchise mode, autosave and progress
				// reset are applied before the choice is looked at. Both paths therefore leave
				// menu events unhandled until a popup answer or a transition.
				UIScreenFactory.MainMenuViewInstance.OnUIScreenViewEvent -= OnUICallback;
				ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode = eGameMode.Franchise;
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.EnableAutosave();
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.ResetGameInProgress();
				switch(dataSelected.Uid)
				{
				// Uid 0, the new franchise entry, shows the overwrite warning first. Uid 1, the
				// continue entry, goes to context 22.
				case (int)eSeasonSubSection.Season:
                    PopupTransitionMap.ePopupTransition popupType = PopupTransitionMap.ePopupTransition.NewSeasonOverwriteWarning;
                    GFContextMgr.ContextTransition popupTransition = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(1, (uint)popupType, device);
                    ((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(popupTransition, popupType);
					break;
				case (int)eSeasonSubSection.PostSeason:
					ContextMgr.RequestContextTransition(22, 0, device);
					break;
				}
				break;
			case eMainMenuSection.Online:
				// Access is checked again at selection time, so a user who lost access after the
				// sub-menu opened is stopped here.
				if (!CheckProfileOnlineAccess(device))
					return;
				switch(dataSelected.Uid)
				{
				case (int)eOnlineSubSection.Friendly:
					ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode = eGameMode.Friendly;
					SendFriendInvite();
					break;
				case (int)eOnlineSubSection.Ranked:
					UIScreenFactory.MainMenuViewInstance.OnUIScreenViewEvent -= OnUICallback;
					ManagerSingleton<GlobalData>.Instance.StartCoroutine(DelayTransitionToRanked(device));
					break;
				}
				break;
			case eMainMenuSection.PostSeason:
				// Postseason mode, autosave and reset are applied for both choices. Only the
				// new-postseason path detaches the handler before its warning popup.
				ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode = eGameMode.Postseason;
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.EnableAutosave();
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.ResetGameInProgress();
				switch(dataSelected.Uid)
				{
				case (int)ePostSesaonSubSection.NewPostSeason:
					UIScreenFactory.MainMenuViewInstance.OnUIScreenViewEvent -= OnUICallback;
                    PopupTransitionMap.ePopupTransition popupType = PopupTransitionMap.ePopupTransition.NewPostseasonOverwriteWarning;
                    GFContextMgr.ContextTransition popupTransition = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(1, (uint)popupType, device);
                    ((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(popupTransition, popupType);
					break;
				case (int)ePostSesaonSubSection.PostSeason:
					ContextMgr.RequestContextTransition(22, 0, device);
					break;
				}
				break;
			}
		}
		
		/// <summary>
		/// Opens Online in two steps. After the access checks pass, a roster update runs as a
		/// coroutine, and RosterUpdateCallback decides at its end whether the Online sub-menu
		/// appears.
		/// </summary>
		void SelectOnlineSubmenu(GameFramework.Device device)
		{
			if (!CheckProfileOnlineAccess(device))
				return;

			ManagerSingleton<GlobalData>.Instance.GameSetup.RosterDownloadCompletePoupupString = UILocalization.kRosterUpdateResultChooseActive;
			ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(RunRosterUpdateTask(RosterUpdateCallback));
		}
		
		void RosterUpdateCallback()
		{
			// Catches when the transition is asynchronous or when download rosterTask popup is enabled, we need to cancel the continue to the next state, otherwise will enter automatically when coming back from the rosterList screen
			if(!UIScreenFactory.MainMenuViewInstance.TransitionToRosterListScreen && canEnterOnlineMenu && Singleton<GameContentAcessibilityManager>.Instance.IsOnlinePlayAllowed)
			{
				// Online becomes the current section only when all three checks pass; otherwise
				// the main menu stays as it was.
				_mainSection =  eMainMenuSection.Online;
				SetOnlineSubmenu(eOnlineSubSection.CountStart);            
			}
		}
		
		/// <summary>
		/// Runs the checks in order and stops at the first failure: sign-in, version, parental
		/// control (which shows a message box), then multiplayer permission. It returns true only
		/// when all four pass.
		/// </summary>
		private bool CheckProfileOnlineAccess(GameFramework.Device device)
		{
			if (!CheckUserSignedIn(device))
				return false;
			
			if (!Core.IsVersionUpdated())
				return false;
			
			if (Core.IsRestrictedByParentalControl(6))
			{
				Core.MessageBox(UILocalization.kOnlineDisabledTitle, UILocalization.kOnlineDisabledParentalControls);
				return false;
			}
			
			if (!Core.IsMultiplayerAllowed(device))
				return false;
			
			return true;
		}
		
		/// <summary>
		/// When the device's user is not signed in, the not-signed-in title and message are passed
		/// to DisplaySignInMessage before returning false.
		/// </summary>
		bool CheckUserSignedIn(GameFramework.Device device)
		{
            if (!Core.IsUserSignedIn((uint)device, true))
			{
				DisplaySignInMessage(UILocalization.kNotSignedIn, UILocalization.kNotSignedInNoOnlineSignInNow);
				return false;
			}
			return true;
		}
		
		void DisplaySignInMessage(string title, string message)
		{
		}

		/// <summary>
		/// Finished when the user is eliminated, or when the user's current series is the World
		/// Series and it is complete.
		/// </summary>
		bool IsStandalonePostSeasonFinished()
		{
			return CurrentStandalonePostseason.IsUserEliminated || (CurrentStandalonePostseason.GetUserSeries().Level == ePostseasonLevel.WorldSeries && CurrentStandalonePostseason.GetUserSeries().IsComplete);
		}
		
		/// <summary>
		/// A franchise counts as finished only when the regular season is complete and the user
		/// either missed the postseason, was eliminated, or completed the World Series.
		/// </summary>
		bool IsSeasonFinished()
		{
			return CurrentSeason.Completed && 
					(!CurrentSeason.Postseason.IsUserQualified || 
						CurrentSeason.Postseason.IsUserEliminated || 
						(CurrentSeason.Postseason.GetUserSeries().Level == ePostseasonLevel.WorldSeries && CurrentSeason.Postseason.GetUserSeries().IsComplete)
				 	);
		}
        
        /// <summary>
        /// Continuing needs an initialized postseason that has started a game. An initialized one
        /// with no game started keeps the continue entry locked.
        /// </summary>
        bool CanContinueStandalonePostSeason()
        {
            return CurrentStandalonePostseason.Initialized && CurrentStandalonePostseason.GameHasStarted;
        }
		
		/// <summary>
		/// Unlike the postseason check, an initialized season alone is enough to continue.
		/// </summary>
		bool CanContinueSeason()
		{
			return CurrentSeason.Initialized;
		}
        
        /// <summary>
        /// Builds one button per section from CountStart up to CountEnd, skipping Online when
        /// _hasOnlineButton is false, which yields three buttons with Uids 0, 1 and 2. In trial
        /// mode, Online and Season are created locked.
        /// </summary>
        void SetMainMenu()
        {
            List <CommonButtonData> mainMenuList = new List<CommonButtonData>();
		    for (int i = (int)eMainMenuSection.CountStart; i < (int)eMainMenuSection.CountEnd; ++i)
		    {
                if (_hasOnlineButton || i != (int)eMainMenuSection.Online)   
                {
		            CommonButtonData menuButtonData = new CommonButtonData()
		            {
			            Uid = i,
			            Label = GetMainMenuButtonLabel((eMainMenuSection)i),
			            Description = GetMainMenuSectionDescription((eMainMenuSection)i),
                        IsLocked = Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode ? ((i == (int)eMainMenuSection.Online) || (i == (int)eMainMenuSection.Season)) : false,
		            };
			        mainMenuList.Add(menuButtonData);
                }
            }
			UIScreenFactory.MainMenuViewInstance.SetMainMenuDB(mainMenuList);
		}
		
		/// <summary>
		/// Builds the two franchise entries and passes them to the view's
		/// WaitForIntroThenAnimateSubMenu coroutine, with franchiseSubSection as the entry to
		/// focus. The new entry is always unlocked; its description comes from
		/// GetPostseasonDescriptionString with the new-franchise text as fallback. The continue
		/// entry is locked unless CanContinueSeason.
		/// </summary>
		private void SetFranchiseSubMenu(eFranchiseSubSection franchiseSubSection)
		{
            List<CommonButtonData> seasonList = new List<CommonButtonData>();
			for (int i = (int)eFranchiseSubSection.CountStart; i < (int)eFranchiseSubSection.CountEnd; ++i)
			{
				string label = string.Empty;
				string description = string.Empty;
				// Entries start locked, and each case sets its real state.
				bool isLocked = true;
				switch((eFranchiseSubSection)i)
				{
				case eFranchiseSubSection.ContinueFranchise:
					label = UILocalization.kContinueFranchise;
					description = UILocalization.kContinueFranchiseDescription;
					isLocked = CanContinueSeason() ? false : true;
					break;
				case eFranchiseSubSection.CountStart:
					label = UILocalization.kNewFranchiseLabel;
					description = GetPostseasonDescriptionString(UILocalization.kNewFranchiseDescription);
					isLocked = false;
					break;
				}

				CommonButtonData buttonData = new CommonButtonData()
				{
					Uid = i,
					Label = label,
					Description = description,
					IsLocked = isLocked
				};
				seasonList.Add(buttonData);
			}
            ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(UIScreenFactory.MainMenuViewInstance.WaitForIntroThenAnimateSubMenu(_mainSection, seasonList, (int)franchiseSubSection));
		}
		
		/// <summary>
		/// Same pattern for the standalone postseason. The new entry is unlocked with no
		/// description. The continue entry is locked unless a started postseason exists, and its
		/// text shows either a finished message or the next opponent.
		/// </summary>
		private void SetPostSeasonSubMenu(ePostSesaonSubSection subSection)
		{
            List<CommonButtonData> postseasonList = new List<CommonButtonData>();
			for (int i = (int)ePostSesaonSubSection.CountStart; i < (int)ePostSesaonSubSection.CountEnd; ++i)
			{
				string label = string.Empty;
				string description = string.Empty;
				bool isLocked = true;
				switch((ePostSesaonSubSection)i)
				{
				case ePostSesaonSubSection.PostSeason:
					label = UILocalization.kFullPostSeasonLabel;
					description = GetPostseasonDescriptionString(UILocalization.kFullPostSeasonDescription);
					isLocked = CanContinueStandalonePostSeason() ? false : true;
					break;
				case ePostSesaonSubSection.CountStart:
					label = UILocalization.kNewPostSeasonLabel;
					description = string.Empty;
					isLocked = false;
					break;
				}

				CommonButtonData buttonData = new CommonButtonData()
				{
					Uid = i,
					Label = label,
					Description = description,
					IsLocked = isLocked
				};
				postseasonList.Add(buttonData);
			}
            ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(UIScreenFactory.MainMenuViewInstance.WaitForIntroThenAnimateSubMenu(_mainSection, postseasonList, (int)subSection));
		}

		/// <summary>
		/// Describes the saved franchise: the default text when none exists, a finished message
		/// when IsSeasonFinished holds, otherwise the opponent in the home or away format.
		/// </summary>
		private string GetSeasonDescriptionString(string defaultValue)
		{
			if(CanContinueSeason())
			{
				if(IsSeasonFinished())
				{
					return UILocalization.kFullSeasonFinished;
				}
				else
				{
					eTeam myTeam, comp;
					TeamSide teamSide;
					// In the franchise postseason, the opponent is whichever series team is not
					// the user's: if the user holds home-field advantage the other team is chosen,
					// else the home-field team. The side comes from which team GetTeam reports as
					// home at index GamesPlayed, for example GetTeam(Home, 2) after two games.
					if(CurrentSeason.Postseason.Initialized)
					{
						PostseasonSeries series = CurrentSeason.Postseason.GetUserSeries();
						myTeam = CurrentSeason.Postseason.CurrentUserTeam;
						comp = (series.HomeFieldAdvantageTeam == myTeam) ? series.OtherTeam : series.HomeFieldAdvantageTeam;
						teamSide = (series.GetTeam(TeamSide.Home, series.GamesPlayed) == myTeam) ? TeamSide.Home : TeamSide.Away;
					}
					else
					{
						// In the regular season, the next scheduled game decides the side and
						// CompTeam is the opponent.
						GameSchedule nextGame = CurrentSeason.NextGame;
						myTeam = CurrentSeason.CurrentUserTeam;
						comp = CurrentSeason.CompTeam;
						teamSide = (nextGame.HomeTeam == myTeam) ? TeamSide.Home : TeamSide.Away;
					}
					// The opponent's team name is uppercased before it goes into the chosen format
					// string.
					return string.Format(teamSide == TeamSide.Home ? UILocalization.kFullSeasonExistingDataDescriptionFormat : UILocalization.kFullSeasonExistingDataAwayDescriptionFormat, ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(comp).Name.ToUpper());
				}
			}
			return defaultValue;
		}
		
		/// <summary>
		/// Standalone-postseason version of the same text: default when nothing can be continued,
		/// finished message when done, otherwise the opponent and side from the user's current
		/// series, picked as in GetSeasonDescriptionString.
		/// </summary>
		private string GetPostseasonDescriptionString(string defaultValue)
		{
			if(CanContinueStandalonePostSeason())
			{
				if(IsStandalonePostSeasonFinished())
				{
					return UILocalization.kFullPostSeasonFinished;
				}
				else
				{
					PostseasonSeries series = CurrentStandalonePostseason.GetUserSeries();
					eTeam myTeam = CurrentStandalonePostseason.CurrentUserTeam;
					eTeam comp = (series.HomeFieldAdvantageTeam == myTeam) ? series.OtherTeam : series.HomeFieldAdvantageTeam;
					TeamSide teamSide = (series.GetTeam(TeamSide.Home, series.GamesPlayed) == myTeam) ? TeamSide.Home : TeamSide.Away;
					return string.Format(teamSide == TeamSide.Home ? UILocalization.kFullSeasonExistingDataDescriptionFormat : UILocalization.kFullSeasonExistingDataAwayDescriptionFormat, ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(comp).Name.ToUpper());
				}
			}
			return defaultValue;
		}
		
		/// <summary>
		/// Builds the Friendly and Ranked entries, both unlocked, and animates them in with
		/// onlineSubSection focused.
		/// </summary>
		private void SetOnlineSubmenu(eOnlineSubSection onlineSubSection)
		{	
            List<CommonButtonData> onlineList = new List<CommonButtonData>();
			for (int i = (int)eOnlineSubSection.CountStart; i < (int)eOnlineSubSection.CountEnd; ++i)
			{
				string label = string.Empty;
				string description = string.Empty;
				bool isLocked = false;
				switch((eOnlineSubSection)i)
				{
				case eOnlineSubSection.CountStart:
					label = UILocalization.kFriendlyMatchLabel;
					description = UILocalization.kFriendlyMatchDescription;
					isLocked = false;
					break;
				case eOnlineSubSection.Ranked:
					label = UILocalization.kRankedMatchLabel;
					description = UILocalization.kRankedMatchDescription;
					isLocked = false;
					break;
				}
				
				CommonButtonData buttonData = new CommonButtonData()
				{
					Uid = i,
					Label = label,
					Description = description,
					IsLocked = isLocked
				};
				onlineList.Add(buttonData);
			}
            ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(UIScreenFactory.MainMenuViewInstance.WaitForIntroThenAnimateSubMenu(_mainSection, onlineList, (int)onlineSubSection));
		}
		
		/// <summary>
		/// When a peer connects, menu events and input are detached and the flow moves on to
		/// context 10 for a ranked game or 11 otherwise. The device comes from Context.UserData.
		/// </summary>
		private void OnPlayerConnected()
		{    
            UIScreenFactory.MainMenuViewInstance.OnUIScreenViewEvent -= OnUICallback;
            UIScreenViewMgr.Instance.FocusController.OnInputGenericReceived -= OnInputGenericReceived;
            if (MultiplayerManager.IsRankedGame)
                ContextMgr.RequestContextTransition(10, 0, (GameFramework.Device)Context.UserData);
			else
                ContextMgr.RequestContextTransition(11, 0, (GameFramework.Device)Context.UserData);
        }
		
		/// <summary>
		/// Handles a server connection the same way as OnPlayerConnected, so either multiplayer
		/// event leads to the same transition.
		/// </summary>
		private void OnConnectedToServer()
		{
            UIScreenFactory.MainMenuViewInstance.OnUIScreenViewEvent -= OnUICallback;
            UIScreenViewMgr.Instance.FocusController.OnInputGenericReceived -= OnInputGenericReceived;
            if (MultiplayerManager.IsRankedGame)
                ContextMgr.RequestContextTransition(10, 0, (GameFramework.Device)Context.UserData);
			else
                ContextMgr.RequestContextTransition(11, 0, (GameFramework.Device)Context.UserData);
		}

        /// <summary>
        /// Starts hosting a friendly match. The busy icon is shown, host success and failure
        /// handlers are attached, and menu focus stays off until one of them fires.
        /// </summary>
        private void SendFriendInvite()
        {
            IndependantMenuView mv =  GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
            mv.ShowFetchingLeaderboardIcon(true);
            ManagerSingleton<MultiplayerManager>.Instance.onHostConnected += OnHostCreationDone;
            ManagerSingleton<MultiplayerManager>.Instance.onHostFailed += OnHostFailed;
            UIScreenViewMgr.Instance.FocusController.Deactivate();
			ManagerSingleton<MultiplayerManager>.Instance.HostFriendlyMatch();
		}

        /// <summary>
        /// Each host handler removes both subscriptions, so only the first outcome is handled. Here
        /// focus is restored, this user is marked as the lobby creator, and context 11 is
        /// requested.
        /// </summary>
        private void OnHostCreationDone()
        {
            GameFramework.debug.Log.Network("MainMenuComponent.OnHostCreationDone");

            IndependantMenuView mv =  GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
            mv.ShowFetchingLeaderboardIcon(false);
            ManagerSingleton<MultiplayerManager>.Instance.onHostConnected -= OnHostCreationDone;
            ManagerSingleton<MultiplayerManager>.Instance.onHostFailed -= OnHostFailed;
            UIScreenViewMgr.Instance.FocusController.Activate();

            ManagerSingleton<GlobalData>.Instance.GameSetup.IsFriendlyLobbyCreator = true;
            ContextMgr.RequestContextTransition(11, 0, (GameFramework.Device)Context.UserData);
        }

        /// <summary>
        /// Undoes the same setup as OnHostCreationDone, but shows the host-failed popup instead of
        /// leaving the menu.
        /// </summary>
        private void OnHostFailed()
        {
            GameFramework.debug.Log.Network("MainMenuComponent.OnHostFailed");
            IndependantMenuView mv =  GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
            mv.ShowFetchingLeaderboardIcon(false);
            ManagerSingleton<MultiplayerManager>.Instance.onHostConnected -= OnHostCreationDone;
            ManagerSingleton<MultiplayerManager>.Instance.onHostFailed -= OnHostFailed;
            UIScreenViewMgr.Instance.FocusController.Activate();
            DisplayPopUp(PopupTransitionMap.ePopupTransition.HostConnectionFailed, GameFramework.Device.Invalid);
        }

        /// <summary>
        /// Reports the main menu view's primary device, which Run passes for the controller screen
        /// transition.
        /// </summary>
        protected override GameFramework.Device GetDevice()
        {
            return UIScreenFactory.MainMenuViewInstance.PrimaryDevice;
        }

        /// <summary>
        /// Run calls this each frame while the user is signed out in Online. An open popup is ended
        /// first and the rest waits for a later frame; otherwise the busy icon is hidden, back
        /// input is replayed for the main user, and the sign-in message is shown. With a sub-menu
        /// open, HandleBackInput sets NoSelection, which stops Run from calling this again.
        /// </summary>
        void HandleInternetDisconnectionOnOnlineSection()
		{
			if(ContextSystem.GetContextMgr<PopupFlowContextMgr>().CurrentContextUid != 0)
			{
				ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();
			}
			else
			{
                IndependantMenuView mv =  GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
                mv.ShowFetchingLeaderboardIcon(false);
				HandleBackInput(ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device);
                DisplaySignInMessage(UILocalization.kNotSignedIn, UILocalization.kNotSignedInNoOnlineSignInNow);
			}
		}



        #region Network Debug Menu

        /// <summary>
        /// Debug page exposing the MultiplayerManager instance, created in Enter and removed in
        /// Leave.
        /// </summary>
        private ObjectPage networkDebugMenuPage;

        private void CreateNetworkDebugMenu()
        {
            networkDebugMenuPage = new ObjectPage("Network", ManagerSingleton<MultiplayerManager>.Instance);
            ManagerSingleton<GameFramework.debug.DebugMenu>.Instance.Add(networkDebugMenuPage);
        }

        /// <summary>
        /// Removes the page and also hides the debug menu, so it does not stay on screen after the
        /// menu context leaves.
        /// </summary>
        private void DestroyNetworkDebugMenu()
        {
            ManagerSingleton<GameFramework.debug.DebugMenu>.Instance.Remove(networkDebugMenuPage);
            ManagerSingleton<GameFramework.debug.DebugMenu>.Instance.Hide();
        }

        #endregion
    }
}
