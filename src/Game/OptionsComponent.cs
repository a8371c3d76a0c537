/*
 * Runs the options screen. On Enter it fills the shared options view with steppers, sliders and
 * buttons taken from the session user's stored options, and it subscribes to view, popup and
 * roster-update events; Leave removes those subscriptions and registrations again. Change
 * callbacks apply audio at once and set _aSettingHasChanged. SaveOptions later reads the values
 * back from the view into the user's options and saves them. Run then watches the saving flags and
 * ends the context. A roster check runs RosterUpdateTask in a coroutine with this component as its
 * listener, and its requests and results come back as popups that are handled in OnPopupFeedback.
 */
using UnityEngine;
using System.Collections;
using GFAsyncLib;
using GFContextLib;
using Game.EventData;

namespace Game
{
	//=========================================================================
	public class OptionsComponent : GFContextComponent, IRosterUpdateListener
	{
		/// <summary>
		/// CountStart and CountEnd are the bounds of the init and save loops: CountStart aliases
		/// the first member and CountEnd follows the last, so with three sliders the loops visit 0,
		/// 1 and 2. A new member must go before CountEnd and needs a case in every switch over this
		/// enum.
		/// </summary>
		public enum eOptionSlider
		{
			MusicVolume,
			SfxVolume,
			VoiceVolume,

			CountEnd,
			CountStart = MusicVolume
		}

		/// <summary>
		/// The init and save loops visit these members in declaration order. A new stepper needs a
		/// case in InitOptionSteppers and in SaveOptionSteppers, and must be unregistered in Leave.
		/// </summary>
		public enum eOptionStepper
		{
			FavoriteTeam,
			FieldingType,
			FieldingScheme,
			FlyBallIndicator,
			CpuDifficulty,

			CountEnd,
			CountStart = FavoriteTeam
		}

		/// <summary>
		/// CheckDownloadableRosters and ViewControllerScheme values are stored as Uid on their
		/// button data. Selection handling casts the Uid back to this enum, so reordering the
		/// members changes which action a button triggers.
		/// </summary>
		public enum eOptionButton
		{
			ResetOnboarding,
			CheckDownloadableRosters,
			ViewControllerScheme,

			CountEnd,
			CountStart = ResetOnboarding
		}

		/// <summary>
		/// The stepper is set by casting the stored enum to an int, and the chosen position is cast
		/// back on save. The position of each entry therefore stands for the enum value of the same
		/// number.
		/// </summary>
		private CommonButtonData[] _fieldingTypeStepperData = 
		new CommonButtonData[]	
        {
			new CommonButtonData
            {
                Label = UILocalization.kFieldingControlTypeManual
            },
			new CommonButtonData
            {
                Uid = (int)eFielderControlType.Assisted,
                Label = UILocalization.kFieldingControlTypeAssisted
            },
			new CommonButtonData
            {
                Uid = (int)eFielderControlType.Automatic,
                Label = UILocalization.kFieldingControlTypeAutomatic
            }
        };

		/// <summary>
		/// As with the fielding type list, the entry positions are read as eFielderControlScheme
		/// values, both when shown and when saved.
		/// </summary>
		private CommonButtonData[] _fieldingSchemeStepperData = 
		new CommonButtonData[]	
        {
			new CommonButtonData
            {
                Label = UILocalization.kFieldingControlSchemeClassic
            },
			new CommonButtonData
            {
                Uid = (int)eFielderControlScheme.Modern,
                Label = UILocalization.kFieldingControlSchemeModern
            }
        };

		/// <summary>
		/// Entry positions map to eBallHeightIndicator values. In Ranked or Friendly games outside
		/// the main menu, the stepper is forced onto the Classic entry.
		/// </summary>
		private CommonButtonData[] _flyBallIndicatorStepperData = 
		new CommonButtonData[]	
        {
			new CommonButtonData
            {
                Label = UILocalization.kIndicatorOff
            },
			new CommonButtonData
            {
                Uid = (int)eBallHeightIndicator.Classic,
                Label = UILocalization.kIndicatorClassic
            },
			new CommonButtonData
            {
                Uid = (int)eBallHeightIndicator.Static,
                Label = UILocalization.kIndicatorStatic
            }
        };

		/// <summary>
		/// Entry positions map to eAiDifficulty values. In Ranked games outside the main menu, the
		/// stepper shows the Medium entry instead of the stored value.
		/// </summary>
		private CommonButtonData[] _cpuDifficultyStepperData = 
		new CommonButtonData[]	
        {
			new CommonButtonData
            {
                Label = UILocalization.kDifficultyEasy
            },
			new CommonButtonData
            {
                Uid = (int)eAiDifficulty.Medium,
                Label = UILocalization.kDifficultyMedium
            },
			new CommonButtonData
            {
                Uid = (int)eAiDifficulty.Hard,
                Label = UILocalization.kDifficultyHard
            }
        };

		private CommonButtonData _resetOnboardingButtonData =
			new CommonButtonData
			{
				Label = UILocalization.kResetOnboarding,
				LabelButton = UILocalization.kResetOnboardingButton
			};

		private CommonButtonData _viewControllerSchemeButtonData =
			new CommonButtonData
			{
				Uid = (int)eOptionButton.ViewControllerScheme,
				Label = UILocalization.kViewControllerScheme,
				LabelButton = UILocalization.kViewControllerSchemeButton
			};

		private CommonButtonData _checkDownloadableRostersButtonData =
			new CommonButtonData
			{
				Uid = (int)eOptionButton.CheckDownloadableRosters,
				Label = UILocalization.kCheckDownloadableRosters,
				LabelButton = UILocalization.kCheckDownloadableRostersButton
			};

		/// <summary>
		/// Set by OnResolutionStepperValueChanged alongside _aSettingHasChanged.
		/// </summary>
		private bool _aResolutionSettingHasChanged = false;
		/// <summary>
		/// Set by every change callback and by confirming a button action. SaveOptions does nothing
		/// while it is false, so an untouched screen is not saved. Enter resets it to false.
		/// </summary>
		private bool _aSettingHasChanged = false;
		/// <summary>
		/// True while the voice slider sits exactly at 0 or 1, and false once it moves between
		/// them.
		/// </summary>
		private bool _heldAtZeroOrOneHundred = false;

		/// <summary>
		/// Built once by InitFavoriteTeamStepper, with one entry per team in sorted order.
		/// </summary>
		private CommonButtonData[] _favoriteTeamStepperData;
		private CommonButtonData[] _resolutionSelectionStepperData;

		/// <summary>
		/// True while an options save or a roster update is in flight. Run waits for it to clear
		/// before ending the context.
		/// </summary>
		private bool _currentlySaving = false;
		/// <summary>
		/// True while game-progress data is being saved (onboarding reset or roster update). Run
		/// checks it after _currentlySaving to decide whether an options save still has to follow.
		/// </summary>
		private bool _currentlySavingGameProgress = false;
		/// <summary>
		/// Set by SaveOptions. Run returns early until it is true, so Run only acts after a save
		/// has begun.
		/// </summary>
		private bool _quitOnLoadFinish = false;
		/// <summary>
		/// Not reset by Enter or Leave, so the team list is built only once for each instance of
		/// this component.
		/// </summary>
		private bool _favoriteTeamStepperInitialized = false;

		/// <summary>
		/// Set when a roster download starts, so that OnDownloadTaskEnd ends the context only for a
		/// download this screen began, and only once.
		/// </summary>
		private bool _waitingForRosterDownload = false;

		/// <summary>
		/// Filled from Screen.resolutions by PopulateResolutionSelectionData. Each stepper entry's
		/// Uid is its index in this array.
		/// </summary>
		private Resolution[] _resolutions;

		private OptionsType _optionsType;
		/// <summary>
		/// The device whose options are being edited, taken from Context.UserData in InitScreen.
		/// Leave sets it to Invalid.
		/// </summary>
		private GameFramework.Device _currentDevice;
		/// <summary>
		/// Only the main user may change the audio sliders, fly-ball indicator, CPU difficulty and
		/// favorite team. Other devices see those controls disabled.
		/// </summary>
		private bool _isMainUser;

		/// <summary>
		/// Entry positions correspond to eWindowMode values, as with the other stepper lists.
		/// </summary>
		private CommonButtonData[] _windowModeStepperData = 
		new CommonButtonData[]	
        {
			new CommonButtonData
            {
                Label = UILocalization.kWindowModeFullscreen
            },
			new CommonButtonData
            {
                Uid = (int)eWindowMode.Windowed,
                Label = UILocalization.kWindowModeWindowed
            }
        };

		/// <summary>
		/// The options type picks which controls are active: main menu or pause menu. It is kept
		/// for the life of the component.
		/// </summary>
		public OptionsComponent(OptionsType optionsType) : base(
			new ActionTaskCount( 0, 0, 1, 1, 0, 0 ), GFContextRunScope.eRunWhenActive )
		{
			_optionsType = optionsType;
		}

		/// <summary>
		/// Shorthand for the GlobalData singleton, which holds the session users and the current
		/// game setup.
		/// </summary>
		private GlobalData GlobalData
		{
			get { return ManagerSingleton<GlobalData>.Instance; }
		}
		
		//=============================================================================
		protected override GFAsyncTask Enter( uint aActionTask )
		{
			// Each subscription made here is removed in Leave. Without that, a second Enter would
			// add a second handler, and every event would be handled twice.
			UIScreenFactory.OptionsViewInstance.OnUIScreenViewEvent += OnUICallback;

			// InitScreen reads Context.UserData as the device, so it must run after the context
			// has its user data.
			InitScreen();

			_aSettingHasChanged = false;
			_currentlySaving = false;
			_currentlySavingGameProgress = false;
			_quitOnLoadFinish = false;

			((OptionsContext)Context).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;

			// RosterUpdateTask.OnResult is static, so results from any roster task reach this
			// handler for as long as the component is entered.
			RosterUpdateTask.OnResult += HandleRosterUpdateTaskOnResult;

			return AsyncTaskMgr.DoneInstance;
		}

		/// <summary>
		/// Shows the saving icon with its label, then ticks a RosterUpdateTask once per frame with
		/// Time.deltaTime until its status stops being Running. After that it hides the icon,
		/// clears both saving flags and calls onFinishCallback if one was given. Passing this as
		/// the listener routes permission requests and download notices back to this component.
		/// </summary>
		private IEnumerator RunRosterUpdateTask(System.Action onFinishCallback)
		{
			_currentlySavingGameProgress = true;
			_currentlySaving = true;
			// Requires an object tagged UIIndependantMenu with an IndependantMenuView child.
			// Without it, mv is null and the next line throws.
			var mv = GameObject.FindGameObjectWithTag( "UIIndependantMenu" ).GetComponentInChildren<IndependantMenuView>();
			mv.RequestSavingIcon( true );
			var loadingIcon = mv.SavingIcon.GetComponentInChildren<LoadingIcon>();
			loadingIcon.ShowLoadingLabel = true;

			var t = new RosterUpdateTask( this, false );

			GameFramework.Task.Status status = GameFramework.Task.Status.Running;
			// Yielding null waits one frame between ticks, so the task advances once per rendered
			// frame.
			while ( status == GameFramework.Task.Status.Running )
			{
				status = t.Execute( Time.deltaTime );
				yield return null;
			}

			loadingIcon.ShowLoadingLabel = false;
			mv.RequestSavingIcon( false );
			_currentlySavingGameProgress = false;
			_currentlySaving = false;

			// A null callback is allowed; the check skips the call.
			if ( onFinishCallback != null )
				onFinishCallback();
		}

		/// <summary>
		/// Stores the caller's callback so that OnPopupFeedback can answer it once the user picks
		/// an option. The four listed reasons all open the same download confirm popup. For any
		/// other reason the callback is still stored, but no popup is shown.
		/// </summary>
		public void AskPermissionRosterUpdate( eRosterUpdateReason reason, System.Action<bool> userResponseCallback )
		{
			rosterUpdateResponseCallback = userResponseCallback;

			switch ( reason )
			{
			case eRosterUpdateReason.NoLocalRoster:
			case eRosterUpdateReason.CorruptedLocalRoster:
			case eRosterUpdateReason.InvalidLocalRosterFormat:
			case eRosterUpdateReason.CheckForNewRoster:
				var mv = UIScreenFactory.OptionsViewInstance;
				mv.ShowRosterDownloadConfirmPopup();
				break;
			}
		}

		/// <summary>
		/// The download popup stays up until OnDownloadTaskEnd ends the context.
		/// </summary>
		public void OnRosterDownloadStart( DownloadFileTask downloadTask )
		{
			_waitingForRosterDownload = true;
			DisplayPopup( PopupTransitionMap.ePopupTransition.RosterDownloading );
		}

		public void OnVersionVerificationStart( DownloadFileTask downloadTask )
		{
		}

		/// <summary>
		/// Clearing the flag before RequestContextEnd means a second end notice does not request
		/// the end again.
		/// </summary>
		public void OnDownloadTaskEnd()
		{
			if ( _waitingForRosterDownload )
			{
				_waitingForRosterDownload = false;
				ContextMgr.RequestContextEnd();
			}
		}

		/// <summary>
		/// Maps each roster update result to a feedback popup. IncompatibleRoster and Error both
		/// show the failure popup, and results not listed show nothing.
		/// </summary>
		private void HandleRosterUpdateTaskOnResult( eRosterUpdateResult result, eRosterUpdateError error, bool isRosterValid, int deviceId, int rosterVersion, int downloadedRosterSizeKB )
		{
			switch ( result )
			{
			case eRosterUpdateResult.RosterUpdated:
				DisplayPopup( PopupTransitionMap.ePopupTransition.RosterUpdated );
				break;
			case eRosterUpdateResult.NoUpdateNeeded:
				DisplayPopup( PopupTransitionMap.ePopupTransition.NoRosterUpdateNeeded );
				break;
			case eRosterUpdateResult.IncompatibleRoster:
				DisplayPopup( PopupTransitionMap.ePopupTransition.RosterUpdateFailed );
				break;
			case eRosterUpdateResult.DownloadCancelled:
				DisplayPopup( PopupTransitionMap.ePopupTransition.CancelRosterDownload );
				break;
			case eRosterUpdateResult.Error:
				DisplayPopup( PopupTransitionMap.ePopupTransition.RosterUpdateFailed );
				break;
			}
		}

		//=============================================================================
		protected override GFAsyncTask Leave( uint aActionTask )
		{
			// Removing a handler that nav back has already removed leaves the event unchanged, so
			// this runs without error after eNavBack.
			UIScreenFactory.OptionsViewInstance.OnUIScreenViewEvent -= OnUICallback;

			// Fresh delegates built from the same method on the same instance compare equal to the
			// ones registered in InitOptionSliders. That equality is what lets the view find and
			// remove them.
			UIScreenFactory.OptionsViewInstance.UnregisterOnSliderValueChangedMobile(OptionsComponent.eOptionSlider.MusicVolume, new UISettingSlider.ValueChanged(OnMusicVolumeChanged), new UIProgressBar.OnDragFinished(OnMusicVolumeChangeFinish));
			UIScreenFactory.OptionsViewInstance.UnregisterOnSliderValueChangedMobile(OptionsComponent.eOptionSlider.SfxVolume, new UISettingSlider.ValueChanged(OnSfxVolumeChanged), new UIProgressBar.OnDragFinished(OnSfxVolumeChangeFinish));

			UIScreenFactory.OptionsViewInstance.UnregisterOnSliderValueChangedMobile(OptionsComponent.eOptionSlider.VoiceVolume, new UISettingSlider.ValueChanged(OnVoiceVolumeChanged), new UIProgressBar.OnDragFinished(OnVoiceVolumeChangeFinish));

			UIScreenFactory.OptionsViewInstance.UnregisterOnStepperValueChanged( OptionsComponent.eOptionStepper.FavoriteTeam, new UIStepper.ValueChanged( OnStepperValueChanged ) );
			UIScreenFactory.OptionsViewInstance.UnregisterOnStepperValueChanged( OptionsComponent.eOptionStepper.FieldingType, new UIStepper.ValueChanged( OnStepperValueChanged ) );
			UIScreenFactory.OptionsViewInstance.UnregisterOnStepperValueChanged( OptionsComponent.eOptionStepper.FieldingScheme, new UIStepper.ValueChanged( OnStepperValueChanged ) );
			UIScreenFactory.OptionsViewInstance.UnregisterOnStepperValueChanged( OptionsComponent.eOptionStepper.FlyBallIndicator, new UIStepper.ValueChanged( OnStepperValueChanged ) );
			UIScreenFactory.OptionsViewInstance.UnregisterOnStepperValueChanged( OptionsComponent.eOptionStepper.CpuDifficulty, new UIStepper.ValueChanged( OnStepperValueChanged ) );

			// Invalid marks that no device is bound until the next Enter reads one from the
			// context.
			_currentDevice = GameFramework.Device.Invalid;
			_isMainUser = false;

			_currentlySaving = false;
			_currentlySavingGameProgress = false;
			_quitOnLoadFinish = false;

			((OptionsContext)Context).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;

			RosterUpdateTask.OnResult -= HandleRosterUpdateTaskOnResult;

			return AsyncTaskMgr.DoneInstance;
		}

		/// <summary>
		/// Asks the popup flow manager for a generic popup transition of the given type on the main
		/// user's device, then runs it through the context's PopupUserFeedbackComponent. When that
		/// transition completes, the component calls OnPopupFeedback.
		/// </summary>
		protected void DisplayPopup( PopupTransitionMap.ePopupTransition popupType )
		{
			var transition = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition
				(
					(uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext,
					(uint)popupType,
					ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device,
					true
				);

			((OptionsContext)Context).PopupUserFeedbackComponent.RunTransition( transition, popupType );
		}

		/// <summary>
		/// Only the three roster-question popups are handled here. A positive or negative button
		/// answers the callback stored by AskPermissionRosterUpdate with true or false, and any
		/// other button type leaves it unanswered. The callback is not cleared after use.
		/// </summary>
		protected void OnPopupFeedback( PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, GameFramework.Device device )
		{
			switch( transitionId )
			{
				case PopupTransitionMap.ePopupTransition.AskRosterUpdate:
				case PopupTransitionMap.ePopupTransition.AskRosterUpdateCorrupted:
				case PopupTransitionMap.ePopupTransition.AskRosterUpdateInvalid:
					if ( popupData.Type == PopupButtonData.eButtonType.PositiveAnswer )
					{
						if ( rosterUpdateResponseCallback != null )
							rosterUpdateResponseCallback( true );
					}
					else if( popupData.Type == PopupButtonData.eButtonType.NegativeAnswer )
					{
						if ( rosterUpdateResponseCallback != null )
							rosterUpdateResponseCallback( false );
					}
				break;

			}
		}

		/// <summary>
		/// Set by AskPermissionRosterUpdate and invoked from OnPopupFeedback.
		/// </summary>
		private System.Action<bool> rosterUpdateResponseCallback;

		//=============================================================================
		protected override void Run( float aDeltaTime )
		{
			// Example: after nav back with a change, _quitOnLoadFinish and _currentlySaving are
			// both true. The first Run skips the middle block, clears _currentlySaving and ends
			// the context.
			if ( !_quitOnLoadFinish ) return;
			if ( !_currentlySaving && !_currentlySavingGameProgress ) return;

			// Reached when only a game-progress save is pending. If options also changed, the save
			// starts now and the context ends on a later frame; otherwise it ends below.
			if ( _currentlySavingGameProgress &&
				 !_currentlySaving )
			{
				_currentlySavingGameProgress = false;

				if (_aSettingHasChanged)
				{
					SaveOptions();
					return;
				}
			}

			_currentlySaving = false;
			ContextMgr.RequestContextEnd();
		}

		/// <summary>
		/// Resolves the device and main-user status before the init methods, because they read
		/// _currentDevice and _isMainUser. Focus is reset last, once every control has its final
		/// active state.
		/// </summary>
		private void InitScreen()
		{
			_currentDevice = (GameFramework.Device)Context.UserData;
			_isMainUser = _currentDevice == GlobalData.Session.MainUser.Device;

			UIScreenFactory.OptionsViewInstance.SetScreenState(_optionsType);
			UIScreenFactory.OptionsViewInstance.InitGameVersion();

			InitOptionSteppers();
			InitOptionSliders();
			InitOptionButtons();

			UIScreenFactory.OptionsViewInstance.ResetNavFocus();
		}

		private void InitOptionButtons()
		{
			for (int indSetting = (int)eOptionButton.CountStart; indSetting < (int)eOptionButton.CountEnd; indSetting++)
			{
				eOptionButton buttonId = (eOptionButton)indSetting;

				CommonButtonData buttonData;
				bool isActive = true;

				var hideControllerOptions = false;
				// Outside the pause menu this stays false, so the controller scheme button is
				// always offered from the main menu.
				if ( _optionsType == OptionsType.PauseMenuOptions )
					hideControllerOptions = GlobalData.GameSetup.GameMode == eGameMode.Friendly || GlobalData.GameSetup.GameMode == eGameMode.Ranked;

				switch (buttonId)
				{
					case eOptionButton.ResetOnboarding:
						buttonData = _resetOnboardingButtonData;
						// Shown only in the main menu, to the main user, and only when some
						// onboarding progress is recorded, since a zero completion means there is
						// nothing to reset.
						isActive = _optionsType == OptionsType.MainMenuOptions && _isMainUser 
                            && (GlobalData.Session.MainUser.GameProgress.OnboardingCompletion != 0
                                || GlobalData.Session.MainUser.GameProgress.OnboardingModernCompletion != 0);
						break;
					case eOptionButton.CheckDownloadableRosters:
						buttonData = _checkDownloadableRostersButtonData;
						isActive = _optionsType == OptionsType.MainMenuOptions;
						break;
					case eOptionButton.ViewControllerScheme:
						buttonData = _viewControllerSchemeButtonData;
						isActive = !hideControllerOptions;
						break;
					default:
						buttonData = null;
						isActive = true;
						break;
				}

				// The data is set before the active state, so a hidden button still holds its
				// label for a later Enter.
				UIScreenFactory.OptionsViewInstance.SetButtonData(buttonId, buttonData);
				UIScreenFactory.OptionsViewInstance.SetButtonActive(buttonId, isActive);
			}
		}

		private void InitOptionSteppers()
		{
			//We just need to load the teams once as they don't change.
			if (!_favoriteTeamStepperInitialized)
			{
				InitFavoriteTeamStepper();
				_favoriteTeamStepperInitialized = true;
			}

			OptionsComponent.eOptionStepper indSetting;
			for (int indSettingInt = (int)OptionsComponent.eOptionStepper.CountStart;
				indSettingInt < (int)OptionsComponent.eOptionStepper.CountEnd;
				indSettingInt++)
			{
				indSetting = (OptionsComponent.eOptionStepper)indSettingInt;

				string label;
				CommonButtonData[] buttonData;
				int currentIndex;
				bool isActive = true;
				UIStepper.ValueChanged callback = null;

				switch( indSetting )
				{
					case eOptionStepper.FieldingType:
						label = UILocalization.kFieldingControlType;
						buttonData = _fieldingTypeStepperData;
						// Fielding type and scheme are read from the user on the current device,
						// while the other steppers read the main user's options.
						currentIndex = (int)GlobalData.Session.FindUser( _currentDevice ).Options.FieldingControlType;
						// Outside the main menu, a change is allowed only at a valid substitution
						// moment and never in Ranked.
						isActive = _optionsType == OptionsType.MainMenuOptions || ( CanChangeFieldingType() && GlobalData.GameSetup.GameMode != eGameMode.Ranked );
						callback = OnStepperValueChanged;
						break;
					case eOptionStepper.FieldingScheme:
						label = UILocalization.kControlSchemeOption;
						buttonData = _fieldingSchemeStepperData;
						currentIndex = (int)GlobalData.Session.FindUser( _currentDevice ).Options.FieldingControlScheme;
						isActive = true;
						callback = OnStepperValueChanged;
						break;
					case eOptionStepper.FlyBallIndicator:
						// Friendly counts here too, so both online modes pin the indicator.
						var isRanked = GlobalData.GameSetup.GameMode == eGameMode.Ranked || GlobalData.GameSetup.GameMode == eGameMode.Friendly;
						var indicatorIndex = (int)GlobalData.Session.MainUser.Options.BallHeightIndicator;
						if ( _optionsType != OptionsType.MainMenuOptions && isRanked )
							indicatorIndex = (int)eBallHeightIndicator.Classic;
						label = UILocalization.kFlyBallIndicator;
						buttonData = _flyBallIndicatorStepperData;
						currentIndex = indicatorIndex;
						// Disabled in the pause menu during Ranked or Friendly, and for any user
						// other than the main user.
						isActive = !( _optionsType == OptionsType.PauseMenuOptions && isRanked ) && _isMainUser;
						callback = OnStepperValueChanged;
						break;
					case eOptionStepper.CpuDifficulty:
						var cpuDifficulty = (int)GlobalData.Session.MainUser.Options.CpuDifficulty;
						if ( _optionsType != OptionsType.MainMenuOptions && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked )
							cpuDifficulty = (int)eAiDifficulty.Medium;
						label = UILocalization.kCpuDifficulty;
						buttonData = _cpuDifficultyStepperData;
						currentIndex = cpuDifficulty;
						// The main user may change it in the main menu, or in the pause menu
						// outside Ranked.
						isActive = _isMainUser && ( _optionsType == OptionsType.MainMenuOptions || (_optionsType == OptionsType.PauseMenuOptions && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Ranked) );
						callback = OnStepperValueChanged;
						break;
					case eOptionStepper.FavoriteTeam:
						label = UILocalization.kFavoriteTeam;
						buttonData = _favoriteTeamStepperData;
						// The stepper works in sorted-team order, so the team is turned into its
						// position in the sorted list, and SaveOptionSteppers turns it back.
						currentIndex = eTeamExtension.GetSortIndexFromTeam(GlobalData.Session.MainUser.Options.FavoriteTeam);
						isActive = _optionsType == OptionsType.MainMenuOptions && _isMainUser;
						callback = OnStepperValueChanged;
						break;
					default:
						label = string.Empty;
						buttonData = null;
						currentIndex = -1;
						isActive = true;
						break;
				}

				// The default case registers a null callback; every stepper that exists has its
				// own case.
				UIScreenFactory.OptionsViewInstance.RegisterOnStepperValueChanged( indSetting, callback );
				UIScreenFactory.OptionsViewInstance.SetStepperData( indSetting, label, buttonData );
				UIScreenFactory.OptionsViewInstance.SetStepperValue( indSetting, currentIndex );
				UIScreenFactory.OptionsViewInstance.SetStepperActive( indSetting, isActive );
			}
		}

		/// <summary>
		/// Builds one entry per regular team. The labels come from the simulation data's team info,
		/// and each Uid is the team's position in the sorted list. That list must hold at least
		/// eTeam.NormalTeamCount teams, or the loop indexes past its end.
		/// </summary>
		private void InitFavoriteTeamStepper()
		{
			_favoriteTeamStepperData = new CommonButtonData[(int)eTeam.NormalTeamCount];
			System.Collections.Generic.List<eTeam> sortedTeamList = new System.Collections.Generic.List<eTeam>();
			sortedTeamList = eTeamExtension.GetAllTeamsOrderedExceptAllStars();

			for (int iTeam = 0; iTeam < (int)eTeam.NormalTeamCount; ++iTeam)
			{
				CommonButtonData buttonData = new CommonButtonData();
				buttonData.Uid = iTeam;
				buttonData.Label = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(sortedTeamList[iTeam]).Name;
				_favoriteTeamStepperData[iTeam] = buttonData;	
			}
		}

		/// <summary>
		/// Turns each available screen resolution into a stepper entry labelled width X height, for
		/// example "1920 X 1080", with its array index as the Uid.
		/// </summary>
		private void PopulateResolutionSelectionData()
		{
			_resolutions = Screen.resolutions;
			
			System.Collections.Generic.List<CommonButtonData> buttonData = new System.Collections.Generic.List<CommonButtonData>();
			for (int resIndex = 0; resIndex < _resolutions.Length; resIndex++)
			{
				buttonData.Add(
				new CommonButtonData
				{
					Uid = resIndex,
					Label = _resolutions[resIndex].width.ToString() + " X " + _resolutions[resIndex].height.ToString()
				});
			}
			_resolutionSelectionStepperData = buttonData.ToArray();
		}

		/// <summary>
		/// The main menu always allows it. In a game, it follows the ball game model's substitution
		/// timing check.
		/// </summary>
		private bool CanChangeFieldingType()
		{
			return (_optionsType == OptionsType.MainMenuOptions) || (ManagerSingleton< BallGameModel >.Instance.IsValidSubstitutionTiming);
		}

		/// <summary>
		/// All three volume sliders show the main user's stored values and are enabled only for the
		/// main user. Each registers a live change callback and a drag-finished callback, which
		/// Leave unregisters.
		/// </summary>
		private void InitOptionSliders()
		{
			eOptionSlider indSetting;
			for (int indSettingInt = (int)OptionsComponent.eOptionSlider.CountStart;
				indSettingInt < (int)OptionsComponent.eOptionSlider.CountEnd;
				indSettingInt++)
			{
				indSetting = (OptionsComponent.eOptionSlider)indSettingInt;

				string label;
				float value;
				bool isActive = true;
				UISettingSlider.ValueChanged onValueChangedCallback = null;
				UIProgressBar.OnDragFinished onDragFinishedCallback = null;

				switch (indSetting)
				{
				case eOptionSlider.MusicVolume:
					label = UILocalization.kMusicVolume;
					value = GlobalData.Session.MainUser.Options.MusicVolumeValue;
					isActive = _isMainUser;
					onValueChangedCallback = OnMusicVolumeChanged;
					onDragFinishedCallback = OnMusicVolumeChangeFinish;
					break;
				case eOptionSlider.SfxVolume:
					label = UILocalization.kSfxVolume;
					value = GlobalData.Session.MainUser.Options.SfxVolumeValue;
					isActive = _isMainUser;
					onValueChangedCallback = OnSfxVolumeChanged;
					onDragFinishedCallback = OnSfxVolumeChangeFinish;
					break;
				case eOptionSlider.VoiceVolume:
					label = UILocalization.kVoiceVolume;
					value = GlobalData.Session.MainUser.Options.VoiceVolumeValue;
					isActive = _isMainUser;
					onValueChangedCallback = OnVoiceVolumeChanged;
					onDragFinishedCallback = OnVoiceVolumeChangeFinish;
					break;
				default:
					label = string.Empty;
					value = 0f;
					isActive = true;
					break;
				}

				// The mobile registration takes both the per-move and the end-of-drag callbacks.
				UIScreenFactory.OptionsViewInstance.RegisterOnSliderValueChangedMobile(indSetting, onValueChangedCallback, onDragFinishedCallback);
				UIScreenFactory.OptionsViewInstance.SetSliderDescription(indSetting, label);
				UIScreenFactory.OptionsViewInstance.SetSliderValue(indSetting, value);
				UIScreenFactory.OptionsViewInstance.SetSliderActive(indSetting, isActive);
			}
		}

		/// <summary>
		/// Setting _quitOnLoadFinish and then _currentlySaving hands the exit over to Run, which
		/// ends the context on a later frame. Steppers and sliders are copied into the option
		/// objects before SaveOptionsData, so the save includes them.
		/// </summary>
		private void SaveOptions()
		{
			if ( !_aSettingHasChanged ) return;

			_quitOnLoadFinish = true;
			SaveOptionSteppers();
			SaveOptionSliders();

			// FindUser takes the edited device. Sliders and several steppers write to MainUser,
			// which for the main user is the same object.
			var user = GlobalData.Session.FindUser( _currentDevice );
			user.SaveOptionsData();
		
			_currentlySaving = true;
		}

		/// <summary>
		/// Reads every stepper's current position from the view and writes it into the matching
		/// user option, casting the position to that option's enum.
		/// </summary>
		private void SaveOptionSteppers()
		{
			eOptionStepper indSetting;
			for (int indInt = (int)eOptionStepper.CountStart;
				indInt < (int)eOptionStepper.CountEnd;
				indInt++)
			{
				indSetting = (eOptionStepper)indInt;

				// Values are read from the view; a value pinned in-game for Ranked or Friendly is
				// not stored over the user's setting.
				int newValue = UIScreenFactory.OptionsViewInstance.GetStepperValue(indSetting, false);

				switch (indSetting)
				{
				case eOptionStepper.FieldingType:
					// The value is stored on the edited device's user, matching where
					// InitOptionSteppers read it from.
					GlobalData.Session.FindUser( _currentDevice ).Options.FieldingControlType = (eFielderControlType)newValue;
					break;
				case eOptionStepper.FieldingScheme:
					GlobalData.Session.FindUser( _currentDevice ).Options.FieldingControlScheme = (eFielderControlScheme)newValue;
					break;
				case eOptionStepper.FlyBallIndicator:
					if ( !( _optionsType != OptionsType.MainMenuOptions && ( GlobalData.GameSetup.GameMode == eGameMode.Ranked || GlobalData.GameSetup.GameMode == eGameMode.Friendly ) ) )
						GlobalData.Session.MainUser.Options.BallHeightIndicator = (eBallHeightIndicator)newValue;
					break;
				case eOptionStepper.CpuDifficulty:
					// Applied to the running game so it takes effect at once, and stored unless
					// pinned for in-game Ranked.
					ManagerSingleton< BallGameModel >.Instance.DifficultyContext.Difficulty = newValue;
					if ( !( _optionsType != OptionsType.MainMenuOptions && GlobalData.GameSetup.GameMode == eGameMode.Ranked ) )
						GlobalData.Session.MainUser.Options.CpuDifficulty = (eAiDifficulty)newValue;
					break;
				case eOptionStepper.FavoriteTeam:
					// Converts the sorted-list position back to a team, reversing
					// GetSortIndexFromTeam in InitOptionSteppers.
					GlobalData.Session.MainUser.Options.FavoriteTeam = eTeamExtension.GetTeamFromSortIndex(newValue);
					break;
				}
			}
		}

		/// <summary>
		/// Copies the three volume sliders from the view into the main user's options. Audio was
		/// already applied live while the sliders moved.
		/// </summary>
		private void SaveOptionSliders()
		{
			eOptionSlider indSetting;
			for (int indInt = (int)eOptionSlider.CountStart;
				indInt < (int)eOptionSlider.CountEnd;
				indInt++)
			{
				indSetting = (eOptionSlider)indInt;

				float newValue = UIScreenFactory.OptionsViewInstance.GetSliderValue(indSetting);

				switch (indSetting)
				{
				case eOptionSlider.MusicVolume:
					GlobalData.Session.MainUser.Options.MusicVolumeValue = newValue;
					break;
				case eOptionSlider.SfxVolume:
					GlobalData.Session.MainUser.Options.SfxVolumeValue = newValue;
					break;
				case eOptionSlider.VoiceVolume:
					GlobalData.Session.MainUser.Options.VoiceVolumeValue = newValue;
					break;
				}
			}
		}

		/// <summary>
		/// Maps the slider onto a gamma value of newValue / 2 + 0.75. A slider value of 0.5 gives
		/// 1.0, and 0 gives 0.75. The value goes to the four named cameras, if a CameraManager
		/// exists, and then to every GammaCorrectionEffect in the scene.
		/// </summary>
		private void OnGammaSliderChanged( float newValue)
		{
			_aSettingHasChanged = true;

			float gammaMinimum = 0.75f;
			float actualValue = newValue / 2f + gammaMinimum;
			if( ManagerSingleton<CameraManager>.Instance != null)
			{
				ManagerSingleton<CameraManager>.Instance.GetCamera( CameraManager.CameraInstance.Main ).GetComponent<GammaCorrectionEffect>().Gamma = actualValue;
				ManagerSingleton<CameraManager>.Instance.GetCamera( CameraManager.CameraInstance.FirstBase ).GetComponent<GammaCorrectionEffect>().Gamma = actualValue;
				ManagerSingleton<CameraManager>.Instance.GetCamera( CameraManager.CameraInstance.ThirdBase ).GetComponent<GammaCorrectionEffect>().Gamma = actualValue;
				ManagerSingleton<CameraManager>.Instance.GetCamera( CameraManager.CameraInstance.Cutscene ).GetComponent<GammaCorrectionEffect>().Gamma = actualValue;
			}
			GammaCorrectionEffect[] cams = Object.FindObjectsOfType<GammaCorrectionEffect>();
			foreach( var v in cams )
				v.Gamma = actualValue;
		}

		/// <summary>
		/// Applies the music volume at once so the change is heard while dragging; it is stored
		/// only when SaveOptions runs.
		/// </summary>
		private void OnMusicVolumeChanged(float newValue)
		{
			_aSettingHasChanged = true;
			ManagerSingleton<AudioScripts>.Instance.SetCategoryVolume( AudioScripts.VolumeCategory.Music, newValue );
		}

		private void OnSfxVolumeChanged(float newValue)
		{
			_aSettingHasChanged = true;
			ManagerSingleton<AudioScripts>.Instance.SetCategoryVolume( AudioScripts.VolumeCategory.SFX, newValue );
		}

		private void OnVoiceVolumeChanged(float newValue)
		{
			_aSettingHasChanged = true;
			ManagerSingleton<AudioScripts>.Instance.SetCategoryVolume( AudioScripts.VolumeCategory.VO, newValue );

			// Exactly 0 or 1 counts as an end of the slider. Moving from 0.4 to 1 sets the flag,
			// staying at 1 keeps it set, and moving to 0.9 clears it.
			if( ( newValue == 1f || newValue == 0f ) && !_heldAtZeroOrOneHundred )
			{
				_heldAtZeroOrOneHundred = true;
			}
			else if( newValue != 1f && newValue != 0f )
			{
				_heldAtZeroOrOneHundred = false;
			}
		}

		private void OnGammaSliderChangeFinish()
		{
		}

		private void OnMusicVolumeChangeFinish()
		{
		}

		private void OnSfxVolumeChangeFinish()
		{
		}

		/// <summary>
		/// Plays the umpire voice line as a preview once the drag ends. The IsPlaying check stops
		/// repeated drags from restarting the line.
		/// </summary>
		private void OnVoiceVolumeChangeFinish()
		{
			if( ManagerSingleton<AudioScripts>.Instance.VoUmpirePlayBallSound.IsPlaying() == false )
			{
				ManagerSingleton<AudioScripts>.Instance.VoUmpirePlayBallSound.Play();
			}
		}

		private void OnStepperValueChanged()
		{
			_aSettingHasChanged = true;
		}

		private void OnResolutionStepperValueChanged()
		{
			_aSettingHasChanged = true;
			_aResolutionSettingHasChanged = true;
		}

		/// <summary>
		/// Dispatches view events. Nav back saves and leaves. Selecting a button either leaves for
		/// the controller screen or opens a confirm popup. Confirming that popup arrives here as
		/// eOptionConfirmYes, with the button id as the payload.
		/// </summary>
		private void OnUICallback(UIEventID eventId, object obj)
		{
			switch (eventId)
			{
				case UIEventID.eNavBack:
					SaveOptions();

					// When the defending player changes options from the pause menu, the fielding
					// dispatcher and onboarding panel reload the control scheme so the new
					// fielding settings apply to the running game.
					if( _optionsType == OptionsType.PauseMenuOptions && _currentDevice == GlobalData.GameSetup.GetUserDefense().Device )
					{
						ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.ResetControlScheme();
						ManagerSingleton<OnboardingPanel>.Instance.ResetControlScheme();
					}

					// Unsubscribing before the end request stops further view events from reaching
					// this component while the context closes.
					UIScreenFactory.OptionsViewInstance.OnUIScreenViewEvent -= OnUICallback;
					ContextMgr.RequestContextEnd();
					break;
				case UIEventID.eOptionConfirmYes:
					_aSettingHasChanged = true;
					// The payload must be a boxed int; any other boxed type makes this cast throw.
					eOptionButton buttonId = (eOptionButton)(int)obj;
					if ( buttonId == eOptionButton.ResetOnboarding )
					{
                        GlobalData.Session.MainUser.GameProgress.OnboardingCompletion = 0L;
                        GlobalData.Session.MainUser.GameProgress.OnboardingModernCompletion = 0L;
                        GlobalData.Session.MainUser.SaveGameProgressData();
						// Run sees this flag once _quitOnLoadFinish is set, so leaving the screen
						// waits for the progress save.
						_currentlySavingGameProgress = true;
						// Disabled at once because the completion values are now zero, which
						// matches the condition InitOptionButtons uses to hide it.
						UIScreenFactory.OptionsViewInstance.SetButtonActive(eOptionButton.ResetOnboarding, false);
					}
					else if (buttonId == eOptionButton.CheckDownloadableRosters)
					{
						if (UIScreenFactory.MainMenuViewInstance != null)
							UIScreenFactory.MainMenuViewInstance.PrepForTransitionToRosterListScreen();
						else if (UIScreenFactory.XblaMainMenuViewInstance != null)
							UIScreenFactory.XblaMainMenuViewInstance.PrepForTransitionToRosterListScreen();
	

						// The coroutine is hosted on the SimulationDataManager instance, so it
						// runs with that object's lifetime.
						ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine( RunRosterUpdateTask( null ));
					}
					break;
				case UIEventID.eOptionConfirmNo:
					break;
				case UIEventID.eItemSelection:

					ItemSelectionData data = (ItemSelectionData)obj;
					// data.Object must be a CommonButtonData; any other type leaves button null,
					// and the next line throws.
					var button = data.Object as CommonButtonData;
					if ( button.Uid == (int)eOptionButton.ViewControllerScheme )
					{
						if (UIScreenFactory.MainMenuViewInstance != null)
							UIScreenFactory.MainMenuViewInstance.PrepForTransitionToControllerScreen();
						else if (UIScreenFactory.XblaMainMenuViewInstance != null)
							UIScreenFactory.XblaMainMenuViewInstance.PrepForTransitionToControllerScreen();
						else if (UIScreenFactory.PauseMenuViewInstance != null)
							UIScreenFactory.PauseMenuViewInstance.PrepForTransitionToControllerScreen();

						// Saving, unsubscribing and ending follow the same order as nav back,
						// except for the control scheme reset.
						SaveOptions();
						UIScreenFactory.OptionsViewInstance.OnUIScreenViewEvent -= OnUICallback;
						ContextMgr.RequestContextEnd();
					}
					else 
					{
						// Uses the button's Uid as its eOptionButton id, and the confirm popup
						// passes the id back as the eOptionConfirmYes payload.
						UIScreenFactory.OptionsViewInstance.ShowConfirmPopup( (eOptionButton)button.Uid );
					}
					break;
			}
		}

		/// <summary>
		/// Calls SaveOptions and nothing more, so it is subject to the same _aSettingHasChanged
		/// check.
		/// </summary>
		private void SaveAndApply()
		{
			SaveOptions();
		}
	}
}
