/*
 * Drives the team selection screen for exhibition, franchise, standalone postseason, ranked and
 * friendly online play, and chooses the context that follows it. Enter wires the view's UI events
 * and popup results to this component and starts a coroutine that waits for the front-end doors to
 * close before InitScreen builds the team lists. OnUICallback collects each player's pick into
 * PlayersDataReady; OnMobilePlayersReady then writes teams, users and uniforms into
 * GlobalData.GameSetup and leaves through an outro coroutine. Run polls connection state every
 * frame for online modes and ticks the ranked search timeout, and Leave undoes Enter's
 * subscriptions.
 */
namespace Game
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Game.EventData;
    using GameFramework;
    using GameFramework.debug;
    using GameFramework.debug.control;
    using GFAsyncLib;
    using GFContextLib;
    using UnityEngine;
    using GFLog = GameFramework.debug.Log;

    /// <summary>
    /// Base class supplies the multiplayer callbacks (connection, invites, disconnection) that this
    /// class overrides near the end; _prevContext, set at construction, decides which branch each
    /// of them takes.
    /// </summary>
    public class TeamSelectComponent : MultiplayerManagerCallbackListenerComponent
    {
        /// <summary>
        /// Derived from _prevContext in Enter; drives which team lists InitScreen builds and where
        /// ReturnToPreviousContext goes.
        /// </summary>
        public enum TeamSelectMode
        {
            /// <summary>
            /// Left unchanged by Enter when _prevContext matches none of its cases, such as
            /// eSeasonModeContext.
            /// </summary>
            None, 
            Exhibition, 
            StartNewSeason,
            SeasonPreGame,
            OnlineRanked,
            OnlineFriendly
        }

        /// <summary>
        /// Innings for an exhibition game; InitScreen sets it to 3 in trial mode or through
        /// SetGameLength, and OnMobilePlayersReady copies it into GameSetup.NbInnings only in trial
        /// mode.
        /// </summary>
        protected int _inningCount = 9;
        protected const int _minInning = 1;
        protected const int _maxInning = 9;
        /// <summary>
        /// Game lengths picked by SetGameLength with _mobileGameLenghtPage as index: 0 gives 3, 1
        /// gives 6, 2 gives 9.
        /// </summary>
        protected readonly int [] kMobilePossibleInningCount = {3,6,9};
        protected const int kInningCountOnTrialGame = 3;

        /// <summary>
        /// Seconds handed to the TimerTask of the ranked search timeout built in
        /// StartRankedMatchProcess.
        /// </summary>
        protected const float kDelayBeforeTimeOut = 30.0f;

        private TeamSelectMode _teamSelectMode;
        /// <summary>
        /// Context the screen was entered from; it selects the mode, the team lists, the exit
        /// context and the multiplayer behaviour throughout.
        /// </summary>
        protected GameFlowContextMgr.ContextUid _prevContext;

        protected int _mobileGameLenghtPage;
        /// <summary>
        /// Stores the chosen eSeasonType as an int; ConfigureNewFranchise casts it back when
        /// setting up the franchise.
        /// </summary>
        protected int _seasonLengthIndex;

        /// <summary>
        /// Ranked search timeout; Run advances it only while it is non-null, so nulling it cancels
        /// the pending "no opponent" popup.
        /// </summary>
        protected Task _timeOutTask = null;

        /// <summary>
        /// Set by InitScreen, which cannot show a popup yet, and consumed by the next Run once
        /// setup is finished.
        /// </summary>
        private bool _shouldLeaveDueToError = false;
            
        /// <summary>
        /// Latches after the first disconnection handled in Run, so the disconnection popup is
        /// raised once per entry; Enter resets it.
        /// </summary>
        private bool _disconnected = false;
        /// <summary>
        /// Lets the host treat "not connected" as a disconnection only after a client has been seen
        /// connected at least once.
        /// </summary>
        private bool _hasClientConnected = false;
        private bool _leaving = false;
        /// <summary>
        /// Set when an invite is accepted from the ranked screen; it stops the ranked flow from
        /// sending its team or stopping the search and lets GenericOnConnectedToSomeone hand
        /// control to the base class.
        /// </summary>
        private bool _acceptedInviteWhileOnRanked = false;

        private ObjectPage networkRankedDebugMenuPage;

        /// <summary>
        /// Two slots, indexed by the PlayingUser cast to int, holding each player's confirmed pick;
        /// a null slot means that player is not ready. InitScreen reallocates it and Clean empties
        /// it.
        /// </summary>
        protected TeamSelectionData [] PlayersDataReady = new TeamSelectionData[2];

        private bool StartingNewSeason
        {
            get { return (TeamSelectMode.StartNewSeason == _teamSelectMode); }
        }

        private GlobalData GlobalData
        {
            get { return ManagerSingleton<GlobalData>.Instance; }
        }

        /// <summary>
        /// Only stores the previous context; all mode decisions are made later in Enter.
        /// </summary>
        public TeamSelectComponent(GameFlowContextMgr.ContextUid prevContext)
            : base(new GFContextComponent.ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
            _prevContext = prevContext;
        }

        /// <summary>
        /// Runs on every entry, so every per-visit flag is reset here before the view is wired up.
        /// </summary>
        protected override GFAsyncTask Enter(uint aActionTask)
        {
            _leaving = false;

            ManagerSingleton<MultiplayerManager>.Instance.SkipBarrier = false;
        
            _disconnected = false;
            _hasClientConnected = false;
            _shouldLeaveDueToError = false;
            // Cleared so the LoadData readiness check cannot pass until InitScreen sets it again.
            UIScreenFactory.TeamSelectionViewInstance.IsInitialized = false;
            _acceptedInviteWhileOnRanked = false;
            // Maps the entry context to a mode; both franchise and standalone postseason entry
            // points share StartNewSeason, and both of their display contexts share SeasonPreGame.
            switch (_prevContext) 
            {
                case GameFlowContextMgr.ContextUid.eExhibitionModeContext:
                    _teamSelectMode = TeamSelectMode.Exhibition;
                    break;
                case GameFlowContextMgr.ContextUid.eNewFranchiseContext: 
                case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonModeContext:
                    _teamSelectMode = TeamSelectMode.StartNewSeason;
                    break;
                case GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext:
                case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonSelectDisplayContext:
                    _teamSelectMode = TeamSelectMode.SeasonPreGame;
                    break;
                case GameFlowContextMgr.ContextUid.eRankedModeContext:
                    _teamSelectMode = TeamSelectMode.OnlineRanked;
                    break;
                case GameFlowContextMgr.ContextUid.eFriendlyModeContext:
                    _teamSelectMode = TeamSelectMode.OnlineFriendly;
                    break;
                default:
                    break;
            }
            
            // Each subscription here has a matching removal in Leave; DisplayPopup and several
            // exit paths remove the UI handler earlier to stop input while a popup or outro is
            // active.
            UIScreenFactory.TeamSelectionViewInstance.OnUIScreenViewEvent += OnUICallback;
            (Context as TeamSelectContext).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;

            // Only ranked play listens for these connection events and adds the network debug
            // page; Leave checks the same condition to undo both.
            if (_prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext)
            {
                // We need the other guest to have a team before we can proceed. Therefore, the next context must only be switched after having received a valid team
                ManagerSingleton<MultiplayerManager>.Instance.onPlayerConnected += this.OnPlayerConnected;
                ManagerSingleton<MultiplayerManager>.Instance.onConnectedToServer += this.OnConnectedToServer;

                CreateNetworkRankedDebugMenu();
            }

            // Doors are asked to close first; WaitForFrontEndSceneDoorsToClose holds the screen
            // setup until DoorsClosed becomes true.
            ManagerSingleton<FrontEndSceneManager>.Instance.SetFrontEndState(FrontEndSceneManager.eAnimationList.DoorsClose, false);
            
            base.Enter(aActionTask);

            ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(WaitForFrontEndSceneDoorsToClose());

            // Returns a finished task right away; the real setup continues in the coroutine
            // started just above.
            return AsyncTaskMgr.DoneInstance;
        }

        /// <summary>
        /// Polls once per frame until the doors are closed, then hands three delegates to LoadData:
        /// InitScreen to build the screen, a readiness test that needs textures loaded and
        /// IsInitialized (set at the end of InitScreen), and the intro animations.
        /// </summary>
        IEnumerator WaitForFrontEndSceneDoorsToClose()
	    {
            while (!ManagerSingleton<FrontEndSceneManager>.Instance.DoorsClosed)
            {
                yield return null;
            }
            ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(LoadData( delegate() { InitScreen(); }, delegate() { return ManagerSingleton<UITextureManager>.Instance.AssetsLoaded && UIScreenFactory.TeamSelectionViewInstance.IsInitialized; }, delegate() { UIScreenFactory.TeamSelectionViewInstance.PlayIntroAnimations(); }));
        }
        
        /// <summary>
        /// Mirrors Enter: sets _leaving so Run stops its online checks, removes every subscription
        /// Enter added, then clears the per-visit selection state.
        /// </summary>
        protected override GFAsyncTask Leave(uint aActionTask)
        {
            _leaving = true;

            UIScreenFactory.TeamSelectionViewInstance.OnUIScreenViewEvent -= OnUICallback;
            (Context as TeamSelectContext).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;

            if (_prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext)
            {
                ManagerSingleton<MultiplayerManager>.Instance.onPlayerConnected -= this.OnPlayerConnected;
                ManagerSingleton<MultiplayerManager>.Instance.onConnectedToServer -= this.OnConnectedToServer;

                DestroyNetworkRankedDebugMenu();
            }

            base.Leave(aActionTask);
            
            UIScreenFactory.TeamSelectionViewInstance.BothPlayersReady = true;

            Clean();

            return AsyncTaskMgr.DoneInstance;
        }

        /// <summary>
        /// Empties both player slots and drops any pending timeout so a later entry starts with no
        /// one ready.
        /// </summary>
        private void Clean()
        {
            for (int teamSide = 0; teamSide < 2; ++teamSide)
            {
                PlayersDataReady[teamSide] = null;
            }
            
            _timeOutTask = null;
        }

        /// <summary>
        /// Exit used by the season display contexts and others after a confirmed pick; every case
        /// except the exhibition one reads the device from the (int)TeamSide.Home slot of
        /// PlayersDataReady, so that slot must be filled.
        /// </summary>
        private void LeaveTeamSelectByContext()
        {
            switch (_prevContext)
            {
                case GameFlowContextMgr.ContextUid.eExhibitionModeContext:
                    UIScreenFactory.TeamSelectionViewInstance.BothPlayersReady = true;
                    ContextMgr.RequestContextTransition(17, 0, Context.UserData, true);
                    break;
                case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonModeContext: 
                    UIScreenFactory.TeamSelectionViewInstance.BothPlayersReady = true;
                    ContextMgr.RequestContextTransition(12, 0, PlayersDataReady[(int)TeamSide.Home].Device, true);
                    break;
                case GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext:
                    ContextMgr.RequestContextTransition(49, 0, PlayersDataReady[(int)TeamSide.Home].Device, true);
                    break;
                case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonSelectDisplayContext:
                    ContextMgr.RequestContextTransition(48, 0, PlayersDataReady[(int)TeamSide.Home].Device, true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Online checks and the timeout only run while the screen is set up and not leaving; the
        /// view's Execute and base.Run are called every frame regardless.
        /// </summary>
        protected override void Run(float aDeltaTime)
        {
            if (_leaving == false && UIScreenFactory.TeamSelectionViewInstance.SetupFinished == true)
            {
                // This MUST be done inside the Execute, in order to prevent an advance while the screen is out of focus
                if (_shouldLeaveDueToError == true)
                {
                    GFLog.Network("_shouldLeaveDueToError == true");
                    // Any open popup is closed before the error popup replaces it, and
                    // _disconnected is set so the checks below do not raise a second popup.
                    ClosePopUp();
                    _shouldLeaveDueToError = false;
                    // Disconnect First
                    _disconnected = true;
                    // By design, we reuse the popUp for waiting for an online game in Friendly Game
                    DisplayPopup(Core.IsUserSignedIn((uint)UIScreenFactory.TeamSelectionViewInstance.PrimaryDevice, checkMultiplayer: true) ? PopupTransitionMap.ePopupTransition.HostConnectionFailed : PopupTransitionMap.ePopupTransition.NeedAccesToOnlineService);
                }

                // Only for online game modes, and only until the first disconnection has been
                // handled this visit.
                if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode.IsOnline() && !_disconnected)
                {
                    // Losing multiplayer sign-in on this screen's device counts as a disconnection
                    // for host and guest alike.
                    if (!Core.IsUserSignedIn((uint)this.GetDevice(), checkMultiplayer: true))
                    {
                        _disconnected = true;
                        GFLog.Network("HandleFriendlyDisconnection 1");
                        HandleFriendlyDisconnection();
                    }
                    // If the host has been disconnected
                    else if (MultiplayerManager.IsHost)
                    {
                        if (!_hasClientConnected && MultiplayerManager.IsConnected)
                        {
                            _hasClientConnected = true;
                        }

                        // A host counts as disconnected only after it had a client; before that,
                        // IsConnected being false is the normal waiting state.
                        if (_hasClientConnected && !MultiplayerManager.IsConnected)
                        {
                            _disconnected = true;

                            // if we are not manually disconnecting, then we need to send a popup for the user every time and tell what happened
                            if (this.GlobalData.DisconnectionStatus == GlobalData.eDisconnectionStatus.None)
                            {
                                GFLog.Network("HandleFriendlyDisconnection 2");
                                HandleFriendlyDisconnection();
                            }
                            else
                            {
                                this.GlobalData.ResetDisconnectionType();
                            }
                        }
                    }
                    // If the Guest has been disconnected
                    else if (!MultiplayerManager.IsConnected && !MultiplayerManager.IsHost)
                    {
                        _disconnected = true;
                        if (this.GlobalData.DisconnectionStatus == GlobalData.eDisconnectionStatus.None)
                        {
                            GFLog.Network("HandleFriendlyDisconnection 3");
                            HandleFriendlyDisconnection();
                        }
                    }
                } 

                // Advances the ranked timeout by the frame time; once the sequence reports
                // Succeeded (timer done and the popup shown) it is dropped.
                if (_timeOutTask != null)
                {
                    Task.Status status = _timeOutTask.Execute(aDeltaTime);
                    if (status == Task.Status.Succeeded)
                    {
                        _timeOutTask = null;
                    }
                }
            }

            UIScreenFactory.TeamSelectionViewInstance.Execute();
            base.Run(aDeltaTime);
        }

        /// <summary>
        /// Called by the timeout's DelegateTask: stops the search and asks the player whether to
        /// retry, with the answer handled in OnPopupFeedback.
        /// </summary>
        protected void PopupNoOpponentFound()
        {
            this.StopRankedMatchProcess();
            // Display RankedOpponentNotFound
            this.DisplayPopup(PopupTransitionMap.ePopupTransition.RankedOpponentNotFound);
        }
        
        /// <summary>
        /// Removes the UI handler so the screen ignores input while the popup is open;
        /// OnPopupFeedback, subscribed to the feedback component in Enter, adds it back for answers
        /// that return to this screen.
        /// </summary>
        protected void DisplayPopup(PopupTransitionMap.ePopupTransition popupType)
        {
            UIScreenFactory.TeamSelectionViewInstance.OnUIScreenViewEvent -= OnUICallback;
            
            GFContextMgr.ContextTransition contextTransition =  ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition((uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)popupType, Context.UserData, true);
            (Context as TeamSelectContext).PopupUserFeedbackComponent.RunTransition(contextTransition, popupType);
        }

        /// <summary>
        /// The options popup is requested only after the prompts finish hiding, inside Hide's
        /// callback.
        /// </summary>
        protected void DisplayGameOptions(GameFramework.Device device)
        {
            ManagerSingleton<PromptsManager>.Instance.Hide(delegate()
            {
                ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition((uint)PopupFlowContextMgr.ContextUid.eGameOptionsPopupContext, 0, device, true);
            });
        }
        
        /// <summary>
        /// Flags the roster as modified and opens the lineup context that matches the entry
        /// context, using the (int)TeamSide.Home slot's device; other contexts do nothing.
        /// </summary>
        private void EnterModifyLineupContext()
        {
            ManagerSingleton<GlobalData>.Instance.ModifiedRoster = true;

            switch (_prevContext)
            {
                case GameFlowContextMgr.ContextUid.eSeasonModeContext:
                    ContextMgr.RequestContextTransition(41, 0, PlayersDataReady[(int)TeamSide.Home].Device, true);
                    break;

                case GameFlowContextMgr.ContextUid.eExhibitionModeContext:
                    ContextMgr.RequestContextTransition(40, 0, PlayersDataReady[(int)TeamSide.Home].Device, true);
                    break;

                case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonModeContext:
                    ContextMgr.RequestContextTransition(42, 0, PlayersDataReady[(int)TeamSide.Home].Device, true);
                    break;

                case GameFlowContextMgr.ContextUid.eNewFranchiseContext:
                    ContextMgr.RequestContextTransition(45, 0, PlayersDataReady[(int)TeamSide.Home].Device, true);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Exit sequence: input is blocked, the logo light coroutine runs to completion, the outro
        /// is started and polled each frame, and only then is the callback run.
        /// </summary>
        private IEnumerator DelayForOutroThenExit(Action callback)
        {
            UIScreenFactory.TeamSelectionViewInstance.BlockAllInput();

            yield return ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(UIScreenFactory.TeamSelectionViewInstance.PlayLogoLightAnimations());
            UIScreenFactory.TeamSelectionViewInstance.PlayOutroAnimations();

            while (UIScreenFactory.TeamSelectionViewInstance.OutroAnimFinished == false)
                yield return null;

            callback();
        }

        /// <summary>
        /// Does not start the outro itself; callers play it (or the view does), and this only waits
        /// for OutroAnimFinished before returning.
        /// </summary>
        private IEnumerator DelayForOutroThenReturn(object obj)
        {           
            while (UIScreenFactory.TeamSelectionViewInstance.OutroAnimFinished == false)
                yield return null;

            ReturnToPreviousContext(obj);
        }

        /// <summary>
        /// obj must be a UIScreenView, since its PrimaryDevice is passed with the transition. Both
        /// flags are raised before the transition so the view treats the screen as quitting.
        /// </summary>
        private void ReturnToPreviousContext(object obj)
        {
            UIScreenFactory.TeamSelectionViewInstance.BothPlayersReady = true;
            UIScreenFactory.TeamSelectionViewInstance.NeedToQuit = true;
            switch (_teamSelectMode)
        {
            case TeamSelectMode.SeasonPreGame:
                ContextMgr.RequestContextTransition(22, 0, (obj as UIScreenView).PrimaryDevice, true);
                break;

            default:
                // Clearing ShouldUse stops the next InitScreen from restoring the left and right
                // teams from the blackboard.
                TeamSelectionView.BlackboardData.ShouldUse = false;
                ManagerSingleton<FrontEndSceneManager>.Instance.SetFrontEndState(FrontEndSceneManager.eAnimationList.DoorsClose, false);
                ContextMgr.RequestContextTransition(4, 0, (obj as UIScreenView).PrimaryDevice, true);
                break;
        }
        }
        
        /// <summary>
        /// Forward exit once a valid selection is stored; offline cases pass the (int)TeamSide.Home
        /// slot's device, while friendly and ranked pass on the context's UserData.
        /// </summary>
        private void EnterNextContext()
        {
            ManagerSingleton<GlobalData>.Instance.ModifiedRoster = true;

            switch (_prevContext)
            {
                case GameFlowContextMgr.ContextUid.eExhibitionModeContext: 
                    {
                        // The exhibition setup takes the home slot's team, the main user's roster
                        // type and the existing exhibition roster size.
                        ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Exhibition.Setup(PlayersDataReady[(int)TeamSide.Home].TeamData.Team, GlobalData.Session.MainUser.Options.RosterType, ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Exhibition.RosterSize);
                        ContextMgr.RequestContextTransition(46, 0, PlayersDataReady[(int)TeamSide.Home].Device, true);
                        break;
                    }

                case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonModeContext:
                    ContextMgr.RequestContextTransition(22, 0, PlayersDataReady[(int)TeamSide.Home].Device, true);
                    break;

                case GameFlowContextMgr.ContextUid.eNewFranchiseContext: 
                    ContextMgr.RequestContextTransition(22, 0, PlayersDataReady[(int)TeamSide.Home].Device, true);
                    break;
                case GameFlowContextMgr.ContextUid.eFriendlyModeContext:
                    ContextMgr.RequestContextTransition(68, 0, Context.UserData, true);
                    break;
                case GameFlowContextMgr.ContextUid.eRankedModeContext:
                    ContextMgr.RequestContextTransition(67, 0, Context.UserData, true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reached from the SeasonLength popup; stores the choice, sets up the franchise with the
        /// home slot's team, then leaves through EnterNextContext, which for eNewFranchiseContext
        /// requests context 22.
        /// </summary>
        private void ConfigureNewFranchise(eSeasonType seasonLength)
        {
            _seasonLengthIndex = (int)(seasonLength);
            ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.Setup((eSeasonType)_seasonLengthIndex, PlayersDataReady[(int)TeamSide.Home].TeamData.Team, GlobalData.Session.MainUser.Options.RosterType, ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.RosterSize);
            EnterNextContext();
            
            UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eStartGame, true);
        }

        /// <summary>
        /// Receives the answer to every popup raised with DisplayPopup; each answer that keeps the
        /// player on this screen must re-add OnUICallback, because DisplayPopup removed it.
        /// </summary>
        protected void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, GameFramework.Device device)
        {
            switch (transitionId)
            {
                case PopupTransitionMap.ePopupTransition.SeasonLength:
                    // Choice1, Choice2 and Choice3 map to Full, Half and Short seasons; any other
                    // button type leaves the UI handler unsubscribed.
                    switch (popupData.Type)
                    {
                        case PopupButtonData.eButtonType.Choice1:
                            ConfigureNewFranchise(eSeasonType.Full);
                            break;
                        case PopupButtonData.eButtonType.Choice2:
                            ConfigureNewFranchise(eSeasonType.Half);
                            break;
                        case PopupButtonData.eButtonType.Choice3:
                            ConfigureNewFranchise(eSeasonType.Short);
                            break;
                        case PopupButtonData.eButtonType.Cancel:
                            UIScreenFactory.TeamSelectionViewInstance.OnUIScreenViewEvent += OnUICallback;
                            break;
                    }
                    break;
                case PopupTransitionMap.ePopupTransition.RankedOpponentNotFound:
                    switch (popupData.Type)
                    {
                        case PopupButtonData.eButtonType.PositiveAnswer:
                            // Retrying re-enables input and restarts the search with a fresh
                            // timeout.
                            UIScreenFactory.TeamSelectionViewInstance.OnUIScreenViewEvent += OnUICallback;
                            this.StartRankedMatchProcess();
                            break;
                        case PopupButtonData.eButtonType.NegativeAnswer:
                            // Giving up cancels the screen's coroutines, then waits for the outro
                            // started below before returning to the previous context.
                            ManagerSingleton<SimulationDataManager>.Instance.StopAllCoroutines();
                            ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(DelayForOutroThenReturn(UIScreenFactory.TeamSelectionViewInstance));
                            ManagerSingleton<GlobalData>.Instance.GameSetup.ResetTeamSelectionData();
                            UIScreenViewMgr.Instance.FocusController.Deactivate();

                            UIScreenFactory.TeamSelectionViewInstance.PlayOutroAnimations();

                            // DON'T TOUCH Context here
                            break;
                    }
                    break;
                case PopupTransitionMap.ePopupTransition.HostCloseFriendlySession:
                case PopupTransitionMap.ePopupTransition.FriendlySessionClosedByHost:
                case PopupTransitionMap.ePopupTransition.GuestQuitFriendlySession:
                case PopupTransitionMap.ePopupTransition.FriendlySessionQuittedByGuest:
                case PopupTransitionMap.ePopupTransition.FriendlySessionUnavailable:
                case PopupTransitionMap.ePopupTransition.FriendlySessionUnavailableAutoDecline:
                case PopupTransitionMap.ePopupTransition.FriendlyDualDisconnectionTeamSelect:
                case PopupTransitionMap.ePopupTransition.RankedDisconnectionInFrontEnd:
                    switch (popupData.Type)
                    {
                        case PopupButtonData.eButtonType.PositiveAnswer:
                            // The remote side is told only when an online game is still connected
                            // and both sides are synced; the bool tells it whether the host closed
                            // the session.
                            if (MultiplayerManager.IsOnlineGame && UIScreenFactory.TeamSelectionViewInstance.ArePlayerSynced && MultiplayerManager.IsConnected)
                            {
                                ManagerSingleton<MultiplayerManager>.Instance.networkView.RPC("RPC_TeamSelection_DisplayPopupFriendlySessionTerminated", RPCMode.Others, transitionId == PopupTransitionMap.ePopupTransition.HostCloseFriendlySession);
                            }
                            ManagerSingleton<MultiplayerManager>.Instance.SetHostTerminating();
                            // Runs on GlobalData rather than SimulationDataManager, whose
                            // coroutines DelayDisconnection itself stops.
                            ManagerSingleton<GlobalData>.Instance.StartCoroutine(DelayDisconnection(device, MultiplayerManager.IsHost));
                            break;
                        case PopupButtonData.eButtonType.NegativeAnswer:
                            // We wish to cancel the disconnection, thus we need to get back to the Team Selection Screen
                            UIScreenFactory.TeamSelectionViewInstance.OnUIScreenViewEvent += OnUICallback;
                            break;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Waits one frame, then tears down the connection, tagging the status as host- or
        /// guest-requested so Run's checks show no unexpected-disconnection popup, and leaves
        /// through the outro.
        /// </summary>
        private IEnumerator DelayDisconnection(GameFramework.Device device, bool isHost)
        {
            yield return null;

            var status = isHost ? GlobalData.eDisconnectionStatus.RequestedByHost : GlobalData.eDisconnectionStatus.RequestedByGuest;
            StopFriendlyConnection(status);
            
            UIScreenFactory.TeamSelectionViewInstance.BothPlayersReady = true;
            UIScreenFactory.TeamSelectionViewInstance.NeedToQuit = true;

            ManagerSingleton<SimulationDataManager>.Instance.StopAllCoroutines();
            ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(DelayForOutroThenReturn(UIScreenFactory.TeamSelectionViewInstance));
            ManagerSingleton<GlobalData>.Instance.GameSetup.ResetTeamSelectionData();
            UIScreenViewMgr.Instance.FocusController.Deactivate();

            UIScreenFactory.TeamSelectionViewInstance.PlayOutroAnimations();
        }

        /// <summary>
        /// Any earlier timeout is replaced, so each search gets a full kDelayBeforeTimeOut before
        /// PopupNoOpponentFound runs.
        /// </summary>
        private void StartRankedMatchProcess()
        {
            // Reset Process
            this._timeOutTask = new TaskSequence(new TimerTask(TeamSelectComponent.kDelayBeforeTimeOut, true), new DelegateTask(() =>
            {
                this.PopupNoOpponentFound();
            }));

            ManagerSingleton<MultiplayerManager>.Instance.StartRankedMatch((uint)ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device, 0, 100);
            UIScreenFactory.TeamSelectionViewInstance.ToggleSearch_RankedOpponent();
        }
        
        /// <summary>
        /// Clearing the timeout first keeps Run from raising the "no opponent" popup after the
        /// search is stopped.
        /// </summary>
        private void StopRankedMatchProcess()
        {
            this._timeOutTask = null;
            ManagerSingleton<MultiplayerManager>.Instance.StopRankedMatch();
            UIScreenFactory.TeamSelectionViewInstance.EndSearch_RankedOpponent();
        }

#region CallBacks

        /// <summary>
        /// Handler for the view's events; it is detached while popups or outros are active, so none
        /// of these cases run during those times.
        /// </summary>
        private void OnUICallback(UIEventID eventId, System.Object obj)
        {
            switch (eventId)
            {
                case UIEventID.ePlayerJoined:
                    var teamSelectionView = obj as TeamSelectionView;
                    Utils.SetPresenceMenus((uint)teamSelectionView.GetPlayingUserDevice(PlayingUser.Player2));
                    break;

                case UIEventID.eMobileTeamSelectNextPressed:
                {
                        OnMobilePlayersReady();
                    break;
                }

                case UIEventID.eTeamSideUpdated:
                {
                    // obj is an object array: element 0 holds the PlayingUser and element 1 the
                    // TeamSide, both unboxed as int.
                    var playingUser = (PlayingUser)(int)((System.Object[])obj)[0];
                    var teamSide = (TeamSide)(int)((System.Object[])obj)[1];

                    UIScreenFactory.TeamSelectionViewInstance.SetTeamSidePlayingUser(teamSide, playingUser);
                    break;
                }

                case UIEventID.eNavBack:
                {
                    NavigateBackward(obj);
                    break;
                }

                case UIEventID.eItemSelection:
                {
                        ItemSelectionData tsData = (ItemSelectionData)obj;
                        var selection = tsData.Object as TeamSelectionData;
                        // The slot is chosen by the selecting player, so a second pick by the same
                        // player replaces the first.
                        PlayersDataReady[(int)selection.PlayingUser] = selection;

                        // synchronize user's selected team locally. E.g: Used in offline friendly for displaying myTeam dialog when user is signed out.
                        if (selection.PlayingUser == PlayingUser.Player1)
                        {
                            ManagerSingleton<GlobalData>.Instance.userTeam = selection.TeamData.Team;
                        }

                        break;
                }

                // Rosters are synced for online play, so the screen exits through the outro and
                // then EnterNextContext.
                case UIEventID.eOnlineRostersSynced:
                {
                    //We can not disable the Callback since the screen takes care of it, we can disable CLICK though
                    UIScreenFactory.TeamSelectionViewInstance.OnUIScreenViewEvent -= OnUICallback;

                    ManagerSingleton<SimulationDataManager>.Instance.StopAllCoroutines();
                    ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(DelayForOutroThenExit(delegate() { EnterNextContext(); }));

                    UIScreenViewMgr.Instance.FocusController.Deactivate();
                    UIScreenFactory.TeamSelectionViewInstance.PlayOutroAnimations();
                    break;
                }

                case UIEventID.ePlayerUnready:
                {
                    var playingUser = (PlayingUser)(int)obj;
                    // Emptying the slot marks the player not ready; in ranked play the search
                    // stops too, unless an invite was accepted meanwhile.
                    PlayersDataReady[(int)playingUser] = null;
                        UISound.Play(UISound.SoundType.eBack, UISound.SoundEvent.eUnready, true);

                        if (this._prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext && !_acceptedInviteWhileOnRanked)
                        {
                            this.StopRankedMatchProcess();
                        }
                    break;
                }

                case UIEventID.eLeaderboardRequest:
                {
                    var device = (GameFramework.Device)(int)obj;
                    ContextMgr.RequestContextTransition(14, 0, device, true);

                    break;
                }

                case UIEventID.eOnlineWarningPopup:
                {
                    var popupType = (PopupTransitionMap.ePopupTransition)(int)obj;
                    DisplayPopup(popupType);
                    break;
                }

                case UIEventID.eOpenGameOptions:
                {
                    var device = (GameFramework.Device)(int)obj;
                    DisplayGameOptions(device);
                        UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eOpen, true);
                    break;
                }

                default:
                    break;
            }
        }

        /// <summary>
        /// Called when the next button is pressed; what "ready" needs depends on the entry context,
        /// and each successful case leaves the screen.
        /// </summary>
        private void OnMobilePlayersReady()
        {
            switch (_prevContext)
            {
                case GameFlowContextMgr.ContextUid.eExhibitionModeContext:
                {
                    // Exhibition needs both slots filled; otherwise only an error sound plays.
                    if (PlayersDataReady[0] != null && PlayersDataReady[1] != null)
                    {
                        ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectLeftTeam = PlayersDataReady[0].TeamData.Team;
                        ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectRightTeam = PlayersDataReady[1].TeamData.Team;

                        PlayingUser homePlayer = UIScreenFactory.TeamSelectionViewInstance.GetPlayingUserForTeamSide(TeamSide.Home);
                        PlayingUser awayPlayer = UIScreenFactory.TeamSelectionViewInstance.GetPlayingUserForTeamSide(TeamSide.Away);

                        // Reorders the two slots into [home, away] using the view's side
                        // assignment. Example: if Home belongs to Player2 and slot 0 holds
                        // Player1, the array becomes [slot 1, slot 0].
                        TeamSelectionData[] teamSelectionData = new TeamSelectionData[] { PlayersDataReady[0].PlayingUser == homePlayer ? PlayersDataReady[0] : PlayersDataReady[1], PlayersDataReady[0].PlayingUser == awayPlayer ? PlayersDataReady[0] : PlayersDataReady[1] };

                        for (int side = 0; side < 2; ++side)
                        {
                            // The blackboard keeps slot order (left and right), not home and away,
                            // so InitScreen can restore the same lineup on the next visit.
                            TeamSelectionView.BlackboardData.Teams[side] = PlayersDataReady[side].TeamData.Team;
                            TeamSelectionView.BlackboardData.UniformIndices[side] = PlayersDataReady[side].UniformSelectedIndex;
                        }
                        TeamSelectionView.BlackboardData.IsLeftSideHome = (homePlayer == PlayingUser.Player1);
                        TeamSelectionView.BlackboardData.ShouldUse = true;

                        eRosterType rosterType = _prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext ? eRosterType.Current : GlobalData.Session.MainUser.Options.RosterType;
                        if (_prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext || _prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext)
                        {
                            if (RosterUtils.HasDownloadableRoster)
                            {
                                rosterType = eRosterType.Current;
                            }
                            else
                            {
                                rosterType = eRosterType.Original;
                            }
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType = rosterType;
                        }

                        if (_prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext)
                        {
                            GFLog.UI("Ranked Team Selection");
                        }
                        else if (_prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext)
                        {
                            GFLog.UI("Friendly Team Selection");
                        }
                        else
                        {
                            GFLog.UI("Exhibition Team Selection");
                        }
                        GFLog.UI("-----------------------");

                        // The designated-hitter rule follows the home team and is applied to both
                        // sides.
                        var usesDH = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(teamSelectionData[(int)TeamSide.Home].TeamData.Team).UsesDH;
                        var isAlumniEnabled = Singleton<GameContentAcessibilityManager>.Instance.IsContentUnlocked(eUnlockableContentType.AlumniDLC);

                        for (TeamSide side = TeamSide.Home; (int)side < 2; ++side)
                        {
                            TeamSelectionData playerData = teamSelectionData[(int)side];
                            User user = this.GlobalData.Session.FindUser(playerData.Device);

                            ManagerSingleton<GlobalData>.Instance.GameSetup.SetUser(side, playerData.PlayingUser, user);
                            // Alumni content applies only to human players and only when the
                            // AlumniDLC content is unlocked.
                            ManagerSingleton<GlobalData>.Instance.GameSetup.SetTeam(side, playerData.TeamData.Team, rosterType, usesDH, playerData.Device != GameFramework.Device.Ai && isAlumniEnabled);

                            int uniformIndex = 0;

                            if (_prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext)
                            {
                                uniformIndex = (int)(playerData.TeamData.Team.IsAllStar() ? TeamSide.Home : side);
                            }
                            else
                            {
                                // All-star teams always use uniform entry 0; other teams use the
                                // player's pick, e.g. a pick of 2 selects UniformsData[2].
                                uniformIndex = playerData.TeamData.Team.IsAllStar() ? 0 : playerData.UniformSelectedIndex;
                            }

                            ManagerSingleton<GlobalData>.Instance.GameSetup.SetUniform(side, playerData.TeamData.UniformsData[uniformIndex].Uniform);

                            GFLog.UI("-->home Player: " + UIScreenFactory.TeamSelectionViewInstance.GetPlayingUserForTeamSide(TeamSide.Home));
                            GFLog.UI("-->away Player: " + UIScreenFactory.TeamSelectionViewInstance.GetPlayingUserForTeamSide(TeamSide.Away));

                            GFLog.UI("Team Side: " + side);
                            GFLog.UI("PlayingUser: " + playerData.PlayingUser);
                            GFLog.UI("Device: " + playerData.Device);
                            GFLog.UI("Team: " + playerData.TeamData.Team);
                            GFLog.UI("Uniform: " + playerData.TeamData.UniformsData[uniformIndex].Uniform);
                            GFLog.UI("\n");
                        }

                        ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode = _prevContext == GameFlowContextMgr.ContextUid.eExhibitionModeContext ? eGameMode.Exhibition : _prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext ? eGameMode.Ranked : eGameMode.Friendly;
                        // The trial's game length; the full version's is the one shown, as Game Options set it.
                        if (Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode)
                        {
                            // Outside trial mode NbInnings is left as Game Options set it.
                            ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings = _inningCount;
                        }
                        GFLog.UI("Inning Num: " + ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings);
                        GFLog.UI("Game Mode: " + ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode);

                        // Input is cut and running coroutines stopped before the outro exit, so no
                        // second press can start another exit.
                        UIScreenFactory.TeamSelectionViewInstance.OnUIScreenViewEvent -= OnUICallback;
                        ManagerSingleton<SimulationDataManager>.Instance.StopAllCoroutines();
                        ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(DelayForOutroThenExit(delegate () { EnterNextContext(); }));
                        UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eReady, true);
                    }
                    else
                    {
                        UISound.Play(UISound.SoundType.eError, UISound.SoundEvent.eGeneric, true);
                    }
                }
                    break;

                case GameFlowContextMgr.ContextUid.eNewFranchiseContext:
                    // Only the home slot is needed; the season length popup follows, and its
                    // answer continues in OnPopupFeedback.
                    if (PlayersDataReady[0] != null)
                    {
                        UIScreenFactory.TeamSelectionViewInstance.BothPlayersReady = true;
                        DisplayPopup(PopupTransitionMap.ePopupTransition.SeasonLength);
                    }
                    break;

                case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonModeContext:
            {
                if (PlayersDataReady[0] != null)
                {
                        // Clears any previous standalone postseason before setting up a new one
                        // for the picked team; this case leaves immediately without the outro.
                        GlobalData.Session.MainUser.GameProgress.StandalonePostseason.Clear();
                    GlobalData.Session.MainUser.GameProgress.StandalonePostseason.Setup(PlayersDataReady[0].TeamData.Team, ManagerSingleton<GlobalData>.Instance.RosterSize, GlobalData.Session.MainUser.Options.RosterType);
                    UIScreenFactory.TeamSelectionViewInstance.OnUIScreenViewEvent -= OnUICallback;
                        UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eReady, true);
                    EnterNextContext();
                }
            }
                    break;

                // All this ones must end up leaving the screen, so we can just unify this cases
                case GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext:
                case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonSelectDisplayContext:
            {
                        UIScreenFactory.TeamSelectionViewInstance.BothPlayersReady = true;
                        // The matchup comes from the active season rather than from the picks; the
                        // user is Player1 on their team's side and the AI is Player2 on the other.
                        var baseData = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
                        var usesDH = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(baseData.HomeTeam).UsesDH;
                    var isAlumniEnabled = Singleton<GameContentAcessibilityManager>.Instance.IsContentUnlocked(eUnlockableContentType.AlumniDLC);

                    var playerSide = baseData.CurrentUserTeam == baseData.HomeTeam ? TeamSide.Home : TeamSide.Away;
                    var otherSide = playerSide.OtherSide();

                    ManagerSingleton<GlobalData>.Instance.GameSetup.SetUser(playerSide, PlayingUser.Player1, ManagerSingleton<GlobalData>.Instance.Session.FindUser(ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device));
                    ManagerSingleton<GlobalData>.Instance.GameSetup.SetUser(otherSide, PlayingUser.Player2, ManagerSingleton<GlobalData>.Instance.Session.FindUser(GameFramework.Device.Ai));

                    // Only the user's uniform comes from slot 0's pick; slot 0 must be filled.
                    ManagerSingleton<GlobalData>.Instance.GameSetup.SetUniform(playerSide, PlayersDataReady[0].TeamData.UniformsData[PlayersDataReady[0].UniformSelectedIndex].Uniform);
                    var otherSelectedTeam = eTeam.None;
                    if (otherSide == TeamSide.Home)
                    {
                        otherSelectedTeam = baseData.HomeTeam;
                    }
                    else
                    {
                        otherSelectedTeam = baseData.AwayTeam;
                    }
                    // An all-star opponent uses the entry at (int)TeamSide.Home; any other
                    // opponent uses the entry matching its side.
                    int otherIndex = (int)((otherSelectedTeam.IsAllStar()) ? TeamSide.Home : otherSide);
                    ManagerSingleton<GlobalData>.Instance.GameSetup.SetUniform(otherSide, otherSelectedTeam.GetUniformMenuData(ManagerSingleton<SimulationDataManager>.Instance.UniformsBank)[otherIndex].Uniform);

                        var rosterType = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType;
                        // Alumni content is allowed only on the user's side.
                        ManagerSingleton<GlobalData>.Instance.GameSetup.SetTeam(TeamSide.Home, baseData.HomeTeam, rosterType, usesDH, isAlumniEnabled && playerSide == TeamSide.Home);
                    ManagerSingleton<GlobalData>.Instance.GameSetup.SetTeam(TeamSide.Away, baseData.AwayTeam, rosterType, usesDH, isAlumniEnabled && playerSide == TeamSide.Away);

                    UIScreenFactory.TeamSelectionViewInstance.OnUIScreenViewEvent -= OnUICallback;
                    ManagerSingleton<SimulationDataManager>.Instance.StopAllCoroutines();
                        ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(DelayForOutroThenExit(delegate { LeaveTeamSelectByContext(); }));
                        UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eReady, true);
            }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the screen's data: the two devices and names, the team lists for the mode,
        /// rotated so the last left and right teams come first, then the inning count and default
        /// side assignment.
        /// </summary>
        private void InitScreen()
        {
            PlayersDataReady = new TeamSelectionData[2];
            GameFramework.Device localPlayerDeviceId;
            GameFramework.Device otherPlayerDeviceId = GameFramework.Device.Invalid;

            string localPlayerName;
            string otherPlayerName;

            if (_prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext)
            {
                // Online modes use LocalUserCount as the device of the remote player.
                localPlayerDeviceId = (GameFramework.Device)Context.UserData;               
                otherPlayerDeviceId = GameFramework.Device.LocalUserCount;

                //if connection is not valid and we are not the host, then go back to the previous screen showing ES_Unavailable
                if (!MultiplayerManager.IsConnected && MultiplayerManager.IsOnlineGame && !MultiplayerManager.IsHost)
                {
                    // Blocks input, but the Enter does not support the call of the screen so we need to wait for the next update
                    _shouldLeaveDueToError = true;
                }

                localPlayerName = GetPlayerName(localPlayerDeviceId, PlayingUser.Player1);
                otherPlayerName = GetPlayerName(otherPlayerDeviceId, PlayingUser.Player2);
            }
            else if (_prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext)
            {
                localPlayerDeviceId = (GameFramework.Device)Context.UserData;
                otherPlayerDeviceId = GameFramework.Device.LocalUserCount;

                localPlayerName = GetPlayerName(localPlayerDeviceId, PlayingUser.Player1);
                otherPlayerName = GetPlayerName(otherPlayerDeviceId, PlayingUser.Player2);
            }
            else
            {
                localPlayerDeviceId = (GameFramework.Device)Context.UserData;
                // Offline modes have no second device, but the opponent is labelled as the CPU.
                otherPlayerDeviceId = GameFramework.Device.Invalid;

                localPlayerName = GetPlayerName(localPlayerDeviceId, PlayingUser.Player1);
                otherPlayerName = GetPlayerName(GameFramework.Device.Ai, PlayingUser.Player2);
            }

            List<TeamData> homeTeamsDB = new List<TeamData>();
            List<TeamData> awayTeamsDB = new List<TeamData>();

            switch (_teamSelectMode)
            {
                case TeamSelectMode.Exhibition:
                {
                    // Exhibition and friendly offer every team, all-star teams included; both
                    // sides start from one list.
                    homeTeamsDB = CreateTeamDB(eTeamExtension.GetAllTeams());
                    awayTeamsDB = homeTeamsDB;
                }
                    break;
                case TeamSelectMode.StartNewSeason:
                {
                    // A new season lets only the home side pick, from teams without all-stars; the
                    // away list stays empty.
                    homeTeamsDB = CreateTeamDB(eTeamExtension.GetAllTeamsExceptAllStars());
                    awayTeamsDB = new List<TeamData>();
                }
                    break;
                case TeamSelectMode.SeasonPreGame:
                {
                    var seasonData = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;

                    // Before a season game both lists hold one entry: the user's team and the
                    // opponent.
                    homeTeamsDB = new List<TeamData> { CreateTeamDataEntry(0, seasonData.CurrentUserTeam) };
                    awayTeamsDB = new List<TeamData> { CreateTeamDataEntry(0, seasonData.CompTeam) };
                }
                    break;
                case TeamSelectMode.OnlineRanked:
                    ManagerSingleton<GlobalData>.Instance.RosterSize = 25;
                    
                    homeTeamsDB = CreateTeamDB(eTeamExtension.GetAllTeamsExceptAllStars());
                    awayTeamsDB = homeTeamsDB;
                    break;
                case TeamSelectMode.OnlineFriendly:
                    homeTeamsDB = CreateTeamDB(eTeamExtension.GetAllTeams());
                    awayTeamsDB = homeTeamsDB;
                    break;
                default:
                    break;
            }

            // Restores the teams from the last confirmed exhibition pick when the blackboard is
            // marked in use.
            if (TeamSelectionView.BlackboardData.ShouldUse)
            {
                ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectLeftTeam = TeamSelectionView.BlackboardData.Teams[0];
                ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectRightTeam = TeamSelectionView.BlackboardData.Teams[1];
            }

            // Circular array
            // 0 - 1 - 2 - 3 => 2
            var indexLeft = homeTeamsDB.FindIndex(t =>((eTeam)t.Team == ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectLeftTeam));
            var indexRight = awayTeamsDB.FindIndex(t => ((eTeam)t.Team == ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectRightTeam));

            // Rotates each list so the remembered team comes first, e.g. [A,B,C,D] with C at index
            // 2 becomes [C,D,A,B]. When FindIndex returns -1, Skip keeps the whole list and Take
            // returns nothing, so the order stays as it was.
            var tmp1 = homeTeamsDB.Skip(indexLeft).ToList();
            var tmp2 = awayTeamsDB.Skip(indexRight).ToList();
            var tmp3 = homeTeamsDB.Take(indexLeft).ToList();
            var tmp4 = awayTeamsDB.Take(indexRight).ToList();

            homeTeamsDB = tmp1.Concat(tmp3).ToList();
            awayTeamsDB = tmp2.Concat(tmp4).ToList();

            UIScreenFactory.TeamSelectionViewInstance.Setup(UILocalization.kTeamSelection, _prevContext, homeTeamsDB, localPlayerDeviceId, localPlayerName, awayTeamsDB, otherPlayerDeviceId, otherPlayerName);
			
            if (_prevContext == GameFlowContextMgr.ContextUid.eExhibitionModeContext)
            {
                if (Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode)
                {
                    // A trial game always lasts 3 innings.
                    _inningCount = kInningCountOnTrialGame;
                }
                else
                {
                    // Outside trial mode the length comes from kMobilePossibleInningCount; the
                    // device argument is not read.
                    SetGameLength(GameFramework.Device.Invalid);
                }
            }
            else if (_prevContext == GameFlowContextMgr.ContextUid.eSeasonModeContext)
            {
                _seasonLengthIndex = 0;
            }

            UIScreenFactory.TeamSelectionViewInstance.NeedToQuit = false;
            // Default sides put Player2 on Home and Player1 on Away; in ranked play the connection
            // callbacks reassign them.
            UIScreenFactory.TeamSelectionViewInstance.SetTeamSidePlayingUser(TeamSide.Home, PlayingUser.Player2);
            UIScreenFactory.TeamSelectionViewInstance.SetTeamSidePlayingUser(TeamSide.Away, PlayingUser.Player1);
            // Setting this last lets the LoadData readiness check pass only after Setup has run.
            UIScreenFactory.TeamSelectionViewInstance.IsInitialized = true;
        }

        /// <summary>
        /// The AI device is named by the CPU label; every other device gets the P1 or P2 label of
        /// its playing user.
        /// </summary>
        private string GetPlayerName(GameFramework.Device device, PlayingUser playingUser)
        {
            string playerName = string.Empty;

            if (device == GameFramework.Device.Ai)
            {
                playerName = UILocalization.kCPUName;
            }
            else
            {
                playerName = ((playingUser == PlayingUser.Player1) ? UILocalization.kP1 : UILocalization.kP2);
            }
            return playerName;
        }

        /// <summary>
        /// Indexes kMobilePossibleInningCount with _mobileGameLenghtPage; an index outside 0 to 2
        /// throws IndexOutOfRangeException.
        /// </summary>
        private void SetGameLength(GameFramework.Device device)
        {
            _inningCount = kMobilePossibleInningCount[_mobileGameLenghtPage];
        }

        /// <summary>
        /// Returns the non-all-star teams sorted by name, followed by any of the all-star entries
        /// present in the input, in the order of all_star_teams.
        /// </summary>
        private List<TeamData> CreateTeamDB(List<eTeam> teamsToUse)
        {
            List<eTeam> all_star_teams = new List<eTeam> { eTeam.NormalTeamCount, eTeam.NL_AllStar };

            List<TeamData> teamsData = new List<TeamData>();
            
            for (int index = 0; index < teamsToUse.Count; ++index)
            {
                eTeam currentTeam = teamsToUse[index];
                if (currentTeam != eTeam.None && all_star_teams.Contains(currentTeam) == false)
                {
                    // The index given is the team's position in the input list, taken before
                    // sorting. Example: input [C, A, NL_AllStar] gives C (0) and A (1), sorted to
                    // A, C, then NL_AllStar added with index 2.
                    TeamData currentTeamData = CreateTeamDataEntry(index, currentTeam);
                    teamsData.Add(currentTeamData);
                }
            }

            teamsData = teamsData.OrderBy(team => team.TeamName).ToList<TeamData>();

            foreach (eTeam team in all_star_teams)
            {
                if (teamsToUse.Contains(team))
                {
                    // All-star entries get the current list length as their index, so they sit
                    // after every sorted team.
                    TeamData teamData = CreateTeamDataEntry(teamsData.Count, team);
                    teamsData.Add(teamData);
                }
            }
            return teamsData;
        }

        /// <summary>
        /// In trial mode every team except StLouis and Boston is marked forbidden; the logo path is
        /// the prefix, the team's abbreviation and the small-logo suffix.
        /// </summary>
        private TeamData CreateTeamDataEntry(int index, eTeam currentTeam)
        {
            bool isForbidden = false;
            if (Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode)
            {
                isForbidden = !(currentTeam == eTeam.StLouis || currentTeam == eTeam.Boston);
            }
            var teamData = new TeamData(index, currentTeam,
                                            ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(currentTeam),
                                            UIConfig.TeamLogoPrefixPath + ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(currentTeam).Abbreviation + UIConfig.TeamSmallLogoSuffixPath,
                                            currentTeam.GetUniformMenuData(ManagerSingleton<SimulationDataManager>.Instance.UniformsBank),
                                            isForbidden);
            return teamData;
        }

        //Called by the client, when the host informs him he is connected
        void OnPlayerConnected()
        {
            // Remote player on Home, local player on Away; OnConnectedToServer uses the opposite
            // assignment.
            UIScreenFactory.TeamSelectionViewInstance.SetTeamSidePlayingUser(TeamSide.Home, PlayingUser.Player2);
            UIScreenFactory.TeamSelectionViewInstance.SetTeamSidePlayingUser(TeamSide.Away, PlayingUser.Player1);

            // Started on GlobalData, outside SimulationDataManager's coroutines that other paths
            // stop.
            ManagerSingleton<GlobalData>.Instance.StartCoroutine(this.DelayConnection());
        }

        //Called by the host, when the client informs him he is connected
        void OnConnectedToServer()
        {
            // Local player on Home, remote player on Away.
            UIScreenFactory.TeamSelectionViewInstance.SetTeamSidePlayingUser(TeamSide.Home, PlayingUser.Player1);
            UIScreenFactory.TeamSelectionViewInstance.SetTeamSidePlayingUser(TeamSide.Away, PlayingUser.Player2);
            
            ManagerSingleton<GlobalData>.Instance.StartCoroutine(this.DelayConnection());
        }

        /// <summary>
        /// Waits one second, then sends the local team, main user name and uniform index to the
        /// other side by RPC. Nothing is sent once an invite has been accepted; slot 0 must hold
        /// the local pick by then.
        /// </summary>
        private IEnumerator DelayConnection()
        {
            yield return new WaitForSeconds(1.0f);

            if (this.PlayersDataReady == null || this._acceptedInviteWhileOnRanked)
            {
                yield break;
            }

            var playerTeam = this.PlayersDataReady[0].TeamData.Team;
            var gamerTag = Game.MenuComponent.GetMainUserName();
            var uniformIndex = this.PlayersDataReady[0].UniformSelectedIndex;

            ManagerSingleton<MultiplayerManager>.Instance.networkView.RPC("RPC_TeamSelection_SetRankedOpponentTeamSelection", RPCMode.Others, (int)playerTeam, gamerTag, uniformIndex);

            yield break;
        }

        /// <summary>
        /// Friendly sessions ask for confirmation first, with host and guest wording; other modes
        /// leave straight away, resetting the selection and returning once the outro finishes.
        /// </summary>
        private void NavigateBackward(object obj)
        {
            switch (_prevContext)
            {
                case GameFlowContextMgr.ContextUid.eFriendlyModeContext:
                    if (this.GlobalData.GameSetup.IsFriendlyLobbyCreator)
                    {
                        DisplayPopup(PopupTransitionMap.ePopupTransition.HostCloseFriendlySession);
                    }
                    else
                    {
                        DisplayPopup(PopupTransitionMap.ePopupTransition.GuestQuitFriendlySession);
                    }
                    break;
                default:
                    ManagerSingleton<SimulationDataManager>.Instance.StopAllCoroutines();
                    ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(DelayForOutroThenReturn(obj));

                    ManagerSingleton<GlobalData>.Instance.GameSetup.ResetTeamSelectionData();
                    break;
            }
        }

        /// <summary>
        /// The status is recorded only when a connection exists, before teardown begins, so Run can
        /// tell this requested disconnection from an unexpected one.
        /// </summary>
        private void StopFriendlyConnection(GlobalData.eDisconnectionStatus status)
        {
            if (MultiplayerManager.IsConnected)
            {
                this.GlobalData.DisconnectionStatus = status;
                ManagerSingleton<MultiplayerManager>.Instance.StartDestroyConnection();
            }
        }
#endregion //CallBacks

        /// <summary>
        /// The view's primary device is the one checked for sign-in in Run and
        /// HandleFriendlyDisconnection.
        /// </summary>
        protected override GameFramework.Device GetDevice()
        {
            return UIScreenFactory.TeamSelectionViewInstance.PrimaryDevice;
        }

        /// <summary>
        /// In friendly play only the guest passes the event to the base class; the host ignores it.
        /// In ranked play it is passed on only after an invite was accepted, and the screen is then
        /// marked as quitting.
        /// </summary>
        protected override void GenericOnConnectedToSomeone()
        {
            if (_prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext)
            {
                if (!MultiplayerManager.IsHost)
                {
                    base.GenericOnConnectedToSomeone();
                }
            }
            else if (_prevContext != GameFlowContextMgr.ContextUid.eRankedModeContext || this._acceptedInviteWhileOnRanked)
            {
                UIScreenFactory.TeamSelectionViewInstance.BothPlayersReady = true;
                UIScreenFactory.TeamSelectionViewInstance.NeedToQuit = true;
                base.GenericOnConnectedToSomeone();
            }
        }

        /// <summary>
        /// Outside ranked play input is restored and a popup explains the error, falling back to
        /// the auto-decline popup when no specific one is shown. In ranked play the invite flag is
        /// cleared so the ranked flow runs again.
        /// </summary>
        protected override void GenericOnFailedToConnect(ConnectionError errorCode)
        {
            if (_prevContext != GameFlowContextMgr.ContextUid.eRankedModeContext)
            {
                ReactivateInputs();            
                if (ShowPopupForConnectionError(errorCode) == false)
                {
                    DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlySessionUnavailableAutoDecline, GameFramework.Device.Invalid);
                }
            }
            else
            {
                this._acceptedInviteWhileOnRanked = false;
            }
        }

        /// <summary>
        /// In ranked play an invite is accepted only if the version is current, parental controls
        /// allow the online friends list, multiplayer is allowed and the game is not a trial; each
        /// refusal clears the pending invite.
        /// </summary>
        protected override void GenericOnInviteAccept()
        {
            GFLog.Network("TeamSelectComponent.GenericOnInviteAccept");
            var device = GameFramework.Device.Invalid;

            // icstead of redirecting the user without any notice, just prevent him from accepting the invite
            if (this._prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext)
            {
                if (!Core.IsVersionUpdated())
                {
                    ManagerSingleton<MultiplayerManager>.Instance.ClearInviteUserIndex();
                }
                else if (Core.IsRestrictedByParentalControl((int)ParentalControlCategory.eOnlineFriendsList))
                {
                    DisplayPopUp(PopupTransitionMap.ePopupTransition.ParentalControlEnabled, GameFramework.Device.Invalid);
                    ManagerSingleton<MultiplayerManager>.Instance.ClearInviteUserIndex();
                }
                else if (!Core.IsMultiplayerAllowed(device))
                {
                    ManagerSingleton<MultiplayerManager>.Instance.ClearInviteUserIndex();
                }
                else if (Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode)
                {
                    DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlyCannotAcceptWhileTrial, GameFramework.Device.Invalid);
                    ManagerSingleton<MultiplayerManager>.Instance.ClearInviteUserIndex();
                }
                else
                {
                    // Only sets the flag; GenericOnConnectedToSomeone then lets the base class
                    // handle the connection.
                    this._acceptedInviteWhileOnRanked = true;
                }
            }
            else
            {
                base.GenericOnInviteAccept();
            }
        }

        /// <summary>
        /// Connection checks run only for ranked play, and only after the view finishes setup.
        /// </summary>
        protected override bool ShouldCheckIfConnected()
        {
            return this._prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext && UIScreenFactory.TeamSelectionViewInstance.SetupFinished;
        }

        /// <summary>
        /// After the base handling, the ranked search and its timeout stop.
        /// </summary>
        protected override void DisconnectedFromLive()
        {
            base.DisconnectedFromLive();
            this.StopRankedMatchProcess();
        }

 #region HandlingDisconnectionWithPopUp/Redirection
        private void ClosePopUp()
        {
            ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();
        }

        /// <summary>
        /// Closes any popup, then picks one: signed in without multiplayer gives NoInternet, not
        /// signed in gives NeedAccesToOnlineService, and still signed in for multiplayer gives the
        /// dual-disconnection popup.
        /// </summary>
        private void HandleFriendlyDisconnection()
        {
            GFLog.Network("TeamSelectComponent.HandleFriendlyDisconnection");
            ClosePopUp();
            // if the host is signed out or if the host has no more internet acess
            if (!Core.IsUserSignedIn((uint)GetDevice(), checkMultiplayer: true))
            {
                if (Core.IsUserSignedIn((uint)GetDevice(), checkMultiplayer:false))
                {
                    DisplayPopUp(PopupTransitionMap.ePopupTransition.NoInternet, GameFramework.Device.Invalid);
                }
                else
                {
                    DisplayPopUp(PopupTransitionMap.ePopupTransition.NeedAccesToOnlineService, GameFramework.Device.Invalid);
                }
            }
            else
            {
                DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlyDualDisconnectionTeamSelect, GameFramework.Device.Invalid);
            }
        }

        /// <summary>
        /// Friendly play skips the base handling; its disconnections are handled by the checks in
        /// Run and HandleFriendlyDisconnection.
        /// </summary>
        protected override void HandleGenericDisconnection() 
        {
            GFLog.Network("TeamSelectComponent.HandleGenericDisconnection");

            if (_prevContext != GameFlowContextMgr.ContextUid.eFriendlyModeContext)
            {
                base.HandleGenericDisconnection();
            }
        }

#endregion HandlingDisconnectionWithPopUp/Redirection
        /// <summary>
        /// Marks the screen as quitting before requesting context 4 for this screen's device.
        /// </summary>
        protected override void DeconnectionForNoServices() 
        {
            UIScreenFactory.TeamSelectionViewInstance.BothPlayersReady = true;
            UIScreenFactory.TeamSelectionViewInstance.NeedToQuit = true;
            ContextMgr.RequestContextTransition(4, 0, GetDevice(), true); 
        }

        /// <summary>
        /// Adds a debug page on the MultiplayerManager during ranked play; Leave removes it through
        /// DestroyNetworkRankedDebugMenu.
        /// </summary>
        private void CreateNetworkRankedDebugMenu()
        {
            this.networkRankedDebugMenuPage = new ObjectPage("Network Ranked", ManagerSingleton<MultiplayerManager>.Instance);
		    ManagerSingleton<DebugMenu>.Instance.Add(networkRankedDebugMenuPage);
        }

        private void DestroyNetworkRankedDebugMenu()
        {
             // Removes the page added on entry and hides the menu in case it was open.
             ManagerSingleton<DebugMenu>.Instance.Remove(this.networkRankedDebugMenuPage);
             ManagerSingleton<DebugMenu>.Instance.Hide();
        }
    }
}
