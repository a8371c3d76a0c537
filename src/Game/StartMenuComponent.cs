/*
 * Runs a start screen. On entry it resets its display flags and, if the session is not ready yet,
 * starts the session flow on the first input device. It then loads startup data in a coroutine,
 * and the completion callback chooses one of three things: a continue-previous-game prompt, the
 * intro animation, or the doors-open state. Run polls each frame and turns the start button on
 * once the session is ready and the view's animation has finished. Leaving goes through
 * GoToNextMenu. It either transitions at once or stores the target in _storedNextContext, which a
 * later connection callback or popup result then uses to finish the transition.
 */
namespace Game
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class StartMenuComponent : MultiplayerManagerCallbackListenerComponent
    {
        private const string _kUITag = "UIIndependantMenu";
        private const GameFlowContextMgr.ContextUid kNoTransitionContext = 0;
        /// <summary>
        /// Stays Invalid until Enter or a start press assigns a device, so CanCheckForDevice
        /// reports false before then.
        /// </summary>
        private GameFramework.Device _mainDevice = GameFramework.Device.Invalid;
        private bool _showGameInProgressPopup;
        private bool _startMenuCameraBackAnimComplete;
        private bool _isSessionReady;
        private Vector3 _defaultSaveIconPosition;
        private IndependantMenuView menuView;
        private bool _waitBeforeTransition;
        private bool _isStartupDataLoaded;
        private bool _isLeaving;
        /// <summary>
        /// eNoContext means no transition is waiting. GoToNextMenu sets it while an invite is
        /// pending, and GenericOnConnectedToSomeone and OnPopupFeedback read it.
        /// </summary>
        private GameFlowContextMgr.ContextUid _storedNextContext;
        private bool _inPopup;
        private bool _continuePopupShown;
        private bool _sessionLoading;
        private bool _startButtonDisplayed;
        private bool _showStartButton;
        /// <summary>
        /// Null means no autosave was chosen. ResetDisplaySetup clears it on every Enter, and
        /// CheckForGameInprogress fills it.
        /// </summary>
        private AutosaveGameType _latestGameInProgress;
        /// <summary>
        /// Set while RunLoadGameInProgressTask waits for its load callback. CheckForGameInprogress
        /// does nothing while it is set.
        /// </summary>
        private bool _loadingInProgress;
        private bool _saveInProgress;

        public event System.Action<bool> OnStartSelected = delegate { };

        /// <summary>
        /// The supplied callback receives false from LoadStartupData and true when the player
        /// presses continue.
        /// </summary>
        public StartMenuComponent(System.Action<bool> onStartSelected) : base(new GFContextLib.GFContextComponent.ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextLib.GFContextRunScope.eRunWhenEntered)
        {
            this.OnStartSelected += onStartSelected;
        }

        protected override bool CanCheckForDevice()
        {
            return (this._mainDevice != GameFramework.Device.Invalid);
        }

        /// <summary>
        /// Picks the autosave with the newest SaveTime among Exhibition, Franchise and
        /// StandalonePostseason, checked in that order. The first one with an autosave is taken
        /// outright because the running time starts null. Later ones replace it only if strictly
        /// newer, so on a tie the earlier one in the order wins. Example: Exhibition at 10:00 and
        /// Franchise at 11:00 gives Franchise. If none has an autosave, the field keeps its
        /// previous value.
        /// </summary>
        private void CheckForGameInprogress()
        {
            if (ManagerSingleton<GlobalData>.Instance.Session.IsReady && !this._loadingInProgress)
            {
                AutosaveGameType type;
                DateTime? nullable = null;
                if ((type = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Exhibition).HasAutoSave && (!nullable.HasValue || (nullable.HasValue && (type.SaveTime > nullable.Value))))
                {
                    this._latestGameInProgress = type;
                    nullable = new DateTime?(this._latestGameInProgress.SaveTime);
                }
                if ((type = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise).HasAutoSave && (!nullable.HasValue || (nullable.HasValue && (type.SaveTime > nullable.Value))))
                {
                    this._latestGameInProgress = type;
                    nullable = new DateTime?(this._latestGameInProgress.SaveTime);
                }
                if ((type = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason).HasAutoSave && (!nullable.HasValue || (nullable.HasValue && (type.SaveTime > nullable.Value))))
                {
                    this._latestGameInProgress = type;
                    nullable = new DateTime?(this._latestGameInProgress.SaveTime);
                }
            }
        }

        protected override void DeactivateInputs()
        {
        }

        private void DisplayAutoSavePopUp()
        {
            // When saving is not allowed, nothing is shown and _inPopup is left unchanged.
            if (Session.IsSaveAllowed)
            {
                this.menuView.RequestSavingIcon(true);
                this._inPopup = true;
                PopupTransitionMap.ePopupTransition saveIconExplained = PopupTransitionMap.ePopupTransition.SaveIconExplained;
                // The popup's result comes back through OnPopupFeedback. For SaveIconExplained
                // that only runs PopupCleanup, which hides the icon and restores its position.
                GFContextLib.GFContextMgr.ContextTransition nextContextTransition = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(1, (uint) saveIconExplained, this._mainDevice, true);
                (base.Context as StartMenuContext).PopupUserFeedbackComponent.RunTransition(nextContextTransition, saveIconExplained);
            }
        }

        protected override void Run(float aDeltaTime)
        {
            base.Run(aDeltaTime);
            if (this.SessionLoaded)
            {
                // _showStartButton is forced true on every ready frame unless the continue prompt
                // was started, which keeps the button hidden while that prompt is active.
                if (!this._continuePopupShown)
                {
                    this._showStartButton = true;
                }
                this._sessionLoading = false;
                // _startButtonDisplayed limits this to one activation per entry, because
                // ResetDisplaySetup clears it on Enter. IsAnimationComplete delays the button
                // until the screen's animation ends.
                if ((!this._startButtonDisplayed && this._showStartButton) && UIScreenFactory.StartMenuViewInstance.IsAnimationComplete)
                {
                    this._startButtonDisplayed = true;
                    UIScreenFactory.StartMenuViewInstance.SetStartButtonActive(true);
                }
            }
        }

        /// <summary>
        /// Restores the per-entry display state so a second Enter starts like the first, with the
        /// start button allowed and no autosave chosen.
        /// </summary>
        private void ResetDisplaySetup()
        {
            this._startButtonDisplayed = false;
            this._showStartButton = true;
            this._continuePopupShown = false;
            this._sessionLoading = false;
            this._showGameInProgressPopup = false;
            this._latestGameInProgress = null;
        }

        protected override GFAsyncLib.GFAsyncTask Enter(uint actionTaskUid)
        {
            this.ResetDisplaySetup();
            this._isLeaving = false;
            this._isStartupDataLoaded = false;
            this._isSessionReady = false;
            // _showGameInProgressPopup is set only here, so the autosave check runs only when this
            // screen is entered before the session is ready.
            if (!this.SessionLoaded)
            {
                this._showGameInProgressPopup = true;
                this._sessionLoading = true;
                this._mainDevice = GameFramework.Device.UnityInputDevice1;
                // The session records device 1 as its starting device until a start press replaces
                // it in OnUICallback.
                ManagerSingleton<GlobalData>.Instance.Session.StartingDevice = this._mainDevice;
                // Subscribes first so the session's ready or failure events arrive here, then
                // requests the session context.
                this.RegisterSessionResultCallback();
                SessionContextMgr contextMgr = ContextSystem.GetContextMgr<SessionContextMgr>();
                contextMgr.RequestContextTransition(1, 0, this._mainDevice, true);
            }
            // Startup is complete only when LoadStartupData has run and the session is ready;
            // either one alone is not enough.
            System.Func<bool> finish = () => this._isStartupDataLoaded && this.SessionLoaded;
            // The completion delegate reads the flags set above and the autosave chosen by
            // CheckForGameInprogress.
            ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(base.LoadData(new System.Action(this.LoadStartupData), finish, delegate {
                if (this._showGameInProgressPopup)
                {
                    this._showGameInProgressPopup = false;
                    this.CheckForGameInprogress();
                }
                ManagerSingleton<AudioScripts>.Instance.MusicTheme.Play();
                // A found autosave takes priority over the intro. The start button is suppressed,
                // the doors open without the intro, and the load coroutine decides whether the
                // force-continue prompt appears. Without an autosave, the intro plays if it has
                // not been seen. Otherwise the doors open and the camera-back state counts as
                // done.
                if (!this._continuePopupShown && (this._latestGameInProgress != null))
                {
                    this._continuePopupShown = true;
                    this._showStartButton = false;
                    this._latestGameInProgress.EnableAutosave();
                    ManagerSingleton<FrontEndSceneManager>.Instance.SetFrontEndState(FrontEndSceneManager.eAnimationList.DoorsOpen, false);
                    ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(this.RunLoadGameInProgressTask(this._latestGameInProgress, this.GetDevice(), PopupTransitionMap.ePopupTransition.ForceContinuePreviousGame, GameFlowContextMgr.ContextUid.eMainMenuContext));
                }
                else if (!ManagerSingleton<GlobalData>.Instance.HasPlayedIntroSequence)
                {
                    UIScreenFactory.StartMenuViewInstance.SetFullScreenCurtain(false);
                    ManagerSingleton<FrontEndSceneManager>.Instance.SetFrontEndState(FrontEndSceneManager.eAnimationList.Intro, true);
                }
                else
                {
                    UIScreenFactory.StartMenuViewInstance.SetFullScreenCurtain(false);
                    ManagerSingleton<FrontEndSceneManager>.Instance.SetFrontEndState(FrontEndSceneManager.eAnimationList.DoorsOpen, false);
                    this._startMenuCameraBackAnimComplete = true;
                }
            }));
            return base.Enter(actionTaskUid);
        }

        protected override GameFramework.Device GetDevice()
        {
            return this._mainDevice;
        }

        /// <summary>
        /// A connection only moves the screen on when GoToNextMenu stored a target context;
        /// otherwise it is ignored here.
        /// </summary>
        protected override void GenericOnConnectedToSomeone()
        {
            if (this._storedNextContext != GameFlowContextMgr.ContextUid.eNoContext)
            {
                IndependantMenuView componentInChildren = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
                componentInChildren.ShowFetchingLeaderboardIcon(false);
                this._isLeaving = true;
                base.GenericOnConnectedToSomeone();
            }
        }

        protected override void GenericOnFailedToConnect(ConnectionError errorCode)
        {
            // When the base class does not show an error-specific popup, this generic unavailable
            // popup is used. Its result is handled like the other error popups in OnPopupFeedback.
            if (!base.ShowPopupForConnectionError(errorCode))
            {
                this.DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlySessionUnavailableAutoDecline, GameFramework.Device.Invalid);
            }
        }

        /// <summary>
        /// Caches the menu view and the save icon's starting position, which PopupCleanup and
        /// GoToNextMenu restore later. It also subscribes the UI and popup handlers that Leave
        /// removes. _isStartupDataLoaded is set last, so the finish predicate in Enter turns true
        /// only after this setup is done.
        /// </summary>
        private void LoadStartupData()
        {
            ManagerSingleton<SimulationDataManager>.Instance.InitRosters();
            this.OnStartSelected(false);
            this._inPopup = false;
            this._waitBeforeTransition = false;
            this._storedNextContext = GameFlowContextMgr.ContextUid.eNoContext;
            this.menuView = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
            this._defaultSaveIconPosition = this.menuView.SavingIcon.transform.position;
            UIScreenFactory.StartMenuViewInstance.OnUIScreenViewEvent += new UIScreenView.UIScreenViewEvent(this.OnUICallback);
            (base.Context as StartMenuContext).PopupUserFeedbackComponent.onTransitionCompleted += new System.Action<PopupTransitionMap.ePopupTransition, PopupButtonData, GameFramework.Device>(this.OnPopupFeedback);
            UIScreenFactory.StartMenuViewInstance.SetStartButtonActive(false);
            this._isStartupDataLoaded = true;
        }

        /// <summary>
        /// Removes the UI and popup subscriptions added in LoadStartupData. Clearing menuView makes
        /// PopupCleanup and GoToNextMenu skip their view updates once the screen is left.
        /// </summary>
        protected override GFAsyncLib.GFAsyncTask Leave(uint actionTaskUid)
        {
            this._inPopup = false;
            UIScreenFactory.StartMenuViewInstance.OnUIScreenViewEvent -= new UIScreenView.UIScreenViewEvent(this.OnUICallback);
            base.Leave(actionTaskUid);
            (base.Context as StartMenuContext).PopupUserFeedbackComponent.onTransitionCompleted -= new System.Action<PopupTransitionMap.ePopupTransition, PopupButtonData, GameFramework.Device>(this.OnPopupFeedback);
            this.menuView = null;
            return base.Leave(actionTaskUid);
        }

        private void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, GameFramework.Device device)
        {
            // After an error popup, the pending invite flag is reset. If GoToNextMenu was waiting
            // on the invite, the stored context is entered now, so the player still reaches the
            // menu they chose.
            if ((((transitionId == PopupTransitionMap.ePopupTransition.MissingPrivileges) || (transitionId == PopupTransitionMap.ePopupTransition.ParentalControlEnabled)) || ((transitionId == PopupTransitionMap.ePopupTransition.FriendlyCannotAcceptWhileTrial) || (transitionId == PopupTransitionMap.ePopupTransition.FriendlySessionUnavailableAutoDecline))) || (transitionId == PopupTransitionMap.ePopupTransition.ParentalControlEnabled))
            {
                ManagerSingleton<GlobalData>.Instance.ResetOutgameInviteFlag();
                if (this._storedNextContext != GameFlowContextMgr.ContextUid.eNoContext)
                {
                    IndependantMenuView componentInChildren = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
                    componentInChildren.ShowFetchingLeaderboardIcon(false);
                    this._isLeaving = true;
                    base.ContextMgr.RequestContextTransition((uint) this._storedNextContext, 0, this._mainDevice, true);
                }
            }
            else if (transitionId == PopupTransitionMap.ePopupTransition.ForceContinuePreviousGame)
            {
                // Declining clears the game in progress, saves an empty GameInProgress, and then
                // goes to the Xbla main menu once that save's callback fires. Accepting sets the
                // game mode from the autosave, prepares it, and requests the context with uid 0x11
                // on the device that answered.
                if (popupData.Type == PopupButtonData.eButtonType.NegativeAnswer)
                {
                    this._latestGameInProgress.ResetGameInProgress();
                    ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(this.RunResetGameInProgressTask(this._latestGameInProgress, device));
                }
                else if (popupData.Type == PopupButtonData.eButtonType.PositiveAnswer)
                {
                    ManagerSingleton<GlobalData>.Instance.GameSetup.DoStartupDownloadRosterCheck = false;
                    UIScreenFactory.StartMenuViewInstance.ContinuingGame = true;
                    ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode = this._latestGameInProgress.GameMode;
                    this._latestGameInProgress.PrepareGame(true);
                    base.ContextMgr.RequestContextTransition(0x11, 0, device, true);
                }
                // The curtain is lifted after either answer to the continue prompt.
                UIScreenFactory.StartMenuViewInstance.SetFullScreenCurtain(false);
            }
            else if (transitionId == PopupTransitionMap.ePopupTransition.SaveIconExplained)
            {
            }
            // Runs for every transition id, including ones no branch above matches.
            this.PopupCleanup();
        }

        /// <summary>
        /// Both session outcomes only unsubscribe, so each registration handles at most one result.
        /// </summary>
        private void OnSessionReady()
        {
            this.RemoveSessionResultCallback();
        }

        private void OnStorageSelectionFailure()
        {
            this.RemoveSessionResultCallback();
        }

        private void OnUICallback(UIEventID eventId, object obj)
        {
            // UI events are ignored while _showStartButton is false, which is the case during the
            // continue prompt.
            if (this._showStartButton)
            {
                switch (eventId)
                {
                    case UIEventID.eNavContinue:
                        // The event payload is the device that pressed continue, and it becomes
                        // the main device for the rest of the flow.
                        this._mainDevice = (GameFramework.Device) obj;
                        ManagerSingleton<GlobalData>.Instance.Session.StartingDevice = this._mainDevice;
                        ManagerSingleton<FrontEndSceneManager>.Instance.SetFrontEndState(FrontEndSceneManager.eAnimationList.CameraBack, false);
                        UIScreenFactory.StartMenuViewInstance.SetStartButtonActive(false);
                        this.OnStartSelected(true);
                        this.TransitionToXblaMenu();
                        break;

                    case UIEventID.eStartMenuCameraBackAnimComplete:
                        this._startMenuCameraBackAnimComplete = true;
                        break;

                    case UIEventID.eStadiumIntroFinished:
                        // The flag is set and saved before the popup is shown, so the explanation
                        // appears once per user progress data, even if the popup is left early.
                        if (!ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.HasAutosavePopupBeenShown)
                        {
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.HasAutosavePopupBeenShown = true;
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveGameProgressData();
                            this.DisplayAutoSavePopUp();
                        }
                        break;
                }
            }
        }

        private void PopupCleanup()
        {
            this._inPopup = false;
            if (this.menuView != null)
            {
                this.menuView.RequestSavingIcon(false);
                this.menuView.SavingIcon.transform.position = this._defaultSaveIconPosition;
            }
        }

        protected override void ReactivateInputs()
        {
        }

        private void RegisterSessionResultCallback()
        {
            // Removing first keeps exactly one subscription of each handler when Enter runs again;
            // removing a delegate that was never added is a no-op in C#.
            this.RemoveSessionResultCallback();
            ManagerSingleton<GlobalData>.Instance.Session.OnReady += new Session.Ready(this.OnSessionReady);
            ManagerSingleton<GlobalData>.Instance.Session.OnStorageSelectionFailure += new System.Action(this.OnStorageSelectionFailure);
        }

        private void RemoveSessionResultCallback()
        {
            ManagerSingleton<GlobalData>.Instance.Session.OnReady -= new Session.Ready(this.OnSessionReady);
            ManagerSingleton<GlobalData>.Instance.Session.OnStorageSelectionFailure -= new System.Action(this.OnStorageSelectionFailure);
        }

        /// <summary>
        /// Shows the saving icon with its loading label, starts the load, and yields each frame
        /// until the load callback clears _loadingInProgress. If the loaded data holds a game in
        /// progress and a popup was requested, the game mode is set and that popup is shown.
        /// Otherwise the curtain is lifted and the start button is allowed again, and Run then
        /// displays it.
        /// </summary>
        private IEnumerator RunLoadGameInProgressTask(AutosaveGameType autosaveObj, GameFramework.Device device, PopupTransitionMap.ePopupTransition continuePoppup, GameFlowContextMgr.ContextUid nextContext)
        {
            IndependantMenuView mv = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
            mv.RequestSavingIcon(true);
            LoadingIcon loadingIcon = mv.SavingIcon.GetComponentInChildren<LoadingIcon>();
            loadingIcon.ShowLoadingLabel = true;
            this._loadingInProgress = true;
            autosaveObj.LoadGameProgress(delegate {
                this._loadingInProgress = false;
            });
            // The loop ends only when the load callback clears the flag.
            while (this._loadingInProgress)
            {
                yield return null;
            }
            loadingIcon.ShowLoadingLabel = false;
            mv.RequestSavingIcon(false);
            if (autosaveObj.HasGameInProgress && (continuePoppup != PopupTransitionMap.ePopupTransition.None))
            {
                ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode = autosaveObj.GameMode;
                GFContextLib.GFContextMgr.ContextTransition contextTransition = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(1, (uint) continuePoppup, this._mainDevice, true);
                (base.Context as StartMenuContext).PopupUserFeedbackComponent.RunTransition(contextTransition, continuePoppup);
            }
            else
            {
                UIScreenFactory.StartMenuViewInstance.SetFullScreenCurtain(false);
                this._showStartButton = true;
            }
        }

        /// <summary>
        /// Overwrites the autosave with an empty GameInProgress, waits for the save callback, then
        /// hides the icon and leaves for the Xbla main menu.
        /// </summary>
        private IEnumerator RunResetGameInProgressTask(AutosaveGameType autosaveObj, GameFramework.Device device)
        {
            IndependantMenuView mv = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
            mv.RequestSavingIcon(true);
            LoadingIcon loadingIcon = mv.SavingIcon.GetComponentInChildren<LoadingIcon>();
            loadingIcon.ShowLoadingLabel = true;
            this._saveInProgress = true;
            autosaveObj.SaveGameProgress(new GameInProgress(), delegate {
                this._saveInProgress = false;
            }, false);
            while (this._saveInProgress)
            {
                yield return null;
            }
            loadingIcon.ShowLoadingLabel = false;
            mv.RequestSavingIcon(false);
            this.TransitionToXblaMenu();
        }

        private void TransitionToXblaMenu()
        {
            this.GoToNextMenu(GameFlowContextMgr.ContextUid.eXblaMainMenuContext);
        }

        /// <summary>
        /// Chooses between leaving at once and waiting on multiplayer. When waiting, the target is
        /// kept in _storedNextContext and the fetching icon is shown. GenericOnConnectedToSomeone
        /// or the error-popup branch of OnPopupFeedback later completes the move.
        /// </summary>
        private void GoToNextMenu(GameFlowContextMgr.ContextUid nextContext)
        {
            if (this.menuView != null)
            {
                this.PopupCleanup();
                this.menuView.SavingIcon.transform.position = this._defaultSaveIconPosition;
            }
            // With an out-of-game invite and an existing connection, control passes to the base
            // connection handling. Otherwise a join is attempted, unless one is already being
            // processed.
            if (ManagerSingleton<GlobalData>.Instance.HasReceivedOutgameInvite)
            {
                if (MultiplayerManager.IsConnected)
                {
                    base.GenericOnConnectedToSomeone();
                }
                else
                {
                    if (!ManagerSingleton<MultiplayerManager>.Instance.IsProcessingJoin)
                    {
                        if (!Core.IsUserSignedIn((uint) this._mainDevice, true))
                        {
                        }
                        // When the version check fails, the screen moves to nextContext right away
                        // and returns before anything is stored, so no invite wait happens.
                        if (!Core.IsVersionUpdated())
                        {
                            base.ContextMgr.RequestContextTransition((uint) nextContext, 0, this._mainDevice, true);
                            return;
                        }
                        // A parental-control block shows a popup instead of joining. Its result
                        // reaches OnPopupFeedback, which then uses the context stored just below.
                        if (Core.IsRestrictedByParentalControl(6))
                        {
                            this.DisplayPopUp(PopupTransitionMap.ePopupTransition.ParentalControlEnabled, GameFramework.Device.Invalid);
                        }
                        else if (Core.IsMultiplayerAllowed(this._mainDevice))
                        {
                            ManagerSingleton<MultiplayerManager>.Instance.JoinSession();
                        }
                    }
                    this._storedNextContext = nextContext;
                    IndependantMenuView componentInChildren = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
                    componentInChildren.ShowFetchingLeaderboardIcon(true);
                }
            }
            else if (ManagerSingleton<MultiplayerManager>.Instance.IsInviteInProcess)
            {
                this._storedNextContext = nextContext;
                IndependantMenuView view2 = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
                view2.ShowFetchingLeaderboardIcon(true);
            }
            else
            {
                // Plain path with no invite: the fetching icon is hidden, _isLeaving is set, and
                // the transition is requested at once.
                IndependantMenuView view3 = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
                view3.ShowFetchingLeaderboardIcon(false);
                this._isLeaving = true;
                base.ContextMgr.RequestContextTransition((uint) nextContext, 0, this._mainDevice, true);
            }
        }

        /// <summary>
        /// True only when a session exists and reports ready; a missing session counts as not
        /// loaded rather than throwing.
        /// </summary>
        private bool SessionLoaded
        {
            get
            {
                return ((ManagerSingleton<GlobalData>.Instance.Session != null) && ManagerSingleton<GlobalData>.Instance.Session.IsReady);
            }
        }
    }
}
