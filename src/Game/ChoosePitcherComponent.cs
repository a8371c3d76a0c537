/*
 * Runs the choose-pitcher screen and waits for roster downloads before it is shown. Enter passes
 * LoadData three callbacks: one that builds a RosterBundleLoadTask for both teams' bundles, a
 * predicate on trackedBundleLoadStatus, and one that displays the view. Each frame, Run advances
 * the load task and copies its status into trackedBundleLoadStatus, which is what lets the
 * predicate become true. Run also watches for a lost online connection. OnUICallback turns screen
 * events into roster setup, popups and context transitions, and OnPopupFeedback acts on the
 * buttons pressed in those popups. Leave removes both event subscriptions and drops the load task.
 */
using UnityEngine;
using System.Collections;

using GameFramework;
using GameFramework.debug;
using static GameFramework.Task;
using GFAsyncLib;
using GFContextLib;


namespace Game
{
    /// <summary>
    /// We need to load the roster assets before going into the choose pitcher screen.
    /// We can't load these while in lineup screen because one device might load it
    /// faster than the other, but we need to see the assets load when changing batting order.
    /// </summary>
    public class ChoosePitcherComponent : MultiplayerManagerCallbackListenerComponent
    {
        // Used when getting off line to navigate back to the right thing
        protected GameFlowContextMgr.ContextUid _prevContext;
        /// <summary>
        /// Latch so that a lost connection is handled once per entry. Enter clears it.
        /// </summary>
        bool _hasDisconnected = false;
        /// <summary>
        /// Set by Leave so that Run stops reacting to a dropped connection while the screen is
        /// being left.
        /// </summary>
        bool _isLeaving = false;

        // Functionality to wait until client roster is downloaded before continuing
        private RosterBundleLoadTask rosterBundleLoadingTask;
        /// <summary>
        /// Last status read from rosterBundleLoadingTask. It is shared between Run, which writes
        /// it, and the LoadData predicate, which reads it.
        /// </summary>
        private Status trackedBundleLoadStatus;

        /// <summary>
        /// prevContext decides which popups are shown and where Back and Change Lineup lead.
        /// </summary>
        public ChoosePitcherComponent(GameFlowContextMgr.ContextUid prevContext) :
            base(new GFContextComponent.ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenActive)
        {
            _prevContext = prevContext;
        }

        /// <summary>
        /// Both paths end with the view displayed. The download path displays it later, from the
        /// coroutine.
        /// </summary>
        protected override GFAsyncTask Enter(uint aActionTask)
        {
            // The flags are reset on every entry, because the same component can be entered again
            // after an earlier Leave.
            _hasDisconnected = false;
            _isLeaving = false;

            // If this game is using Rosterpedia assets, check if we're downloading the rosters before going into the screen
            if (RosterUtils.HasDownloadableRoster)
            {
                // The initial roster load happens as soon as the sim manager background mgr is done.
                // To avoid a potential nasty race condition, we'll wait to make sure that's done before
                // we re-init.
                ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine(
                    LoadData(() =>
                    {
                        // Set to Running before the task exists so the predicate keeps returning
                        // false until Run reports a different status.
                        trackedBundleLoadStatus = Status.Running;

                        // One task loads both rosters. It is created with the home team's bundle,
                        // and the away team's bundle is added next.
                        rosterBundleLoadingTask =
                            new RosterBundleLoadTask(
                                BundleUtils.GetTeamRosterAssetBundle(ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Home)));
                        rosterBundleLoadingTask.AddBundle(BundleUtils.GetTeamRosterAssetBundle(ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Away)));

                    },
                    () => { return trackedBundleLoadStatus != Status.Running; },
                    () =>
                    {
                        // Display happens only in this callback, so the screen is not shown until
                        // the predicate has allowed the coroutine to go on.
                        UIScreenFactory.ChoosePitcherViewInstance.Display();
                    }));
            }
            else
            {
                // With no downloadable roster there is nothing to wait for, so the view is shown
                // at once.
                UIScreenFactory.ChoosePitcherViewInstance.Display();
            }

            // These subscriptions are made on both paths. Leave and the paths that move to another
            // screen remove them again.
            UIScreenFactory.ChoosePitcherViewInstance.OnUIScreenViewEvent += OnUICallback;
            (Context as ChoosePitcherContext).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;
            base.Enter(aActionTask);
            // Enter finishes at once and does not wait for the roster load. The load goes on
            // through the coroutine and Run.
            return AsyncTaskMgr.DoneInstance;
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            // Set before anything else so Run ignores connection state from here on.
            _isLeaving = true;
            UIScreenFactory.ChoosePitcherViewInstance.OnUIScreenViewEvent -= OnUICallback;
            (Context as ChoosePitcherContext).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;
            // Once the task is null, Run stops advancing it, and trackedBundleLoadStatus keeps its
            // last value.
            rosterBundleLoadingTask = null;

            base.Leave(aActionTask);
            return AsyncTaskMgr.DoneInstance;
        }

        // Update is called once per frame
        protected override void Run(float aDeltaTime)
        {
            // Reacts only in an online game whose connection has dropped, and only while the
            // screen is not being left and the drop has not already been handled.
            if (!_isLeaving && MultiplayerManager.IsOnlineGame && !MultiplayerManager.IsConnected && !_hasDisconnected)
            {
                // The latch is set before the status check, so neither branch runs a second time
                // during this entry.
                _hasDisconnected = true;
                // Only an unexpected drop shows a popup. A drop this side started itself
                // (RequestedByHost or RequestedByGuest) is just reset, because DelayDisconnection
                // already moves to the front end.
                if (ManagerSingleton<GlobalData>.Instance.DisconnectionStatus == GlobalData.eDisconnectionStatus.None)
                {
                    HandleDisconnection();
                }
                else
                {
                    ManagerSingleton<GlobalData>.Instance.ResetDisconnectionType();
                }
            }

            // The task exists only between the first LoadData callback and Leave.
            if (rosterBundleLoadingTask != null)
            {
                BundleUtils.DEBUG("Updating load task");
                // Execute is called once per frame with the frame time. For example, while the
                // download runs it keeps returning Running. The first different status is copied
                // across, and that releases the coroutine waiting in Enter.
                var loadStatus = rosterBundleLoadingTask.Execute(aDeltaTime);
                if (loadStatus != trackedBundleLoadStatus)
                {
                    BundleUtils.DEBUG("New download status from task: " + loadStatus);
                    trackedBundleLoadStatus = loadStatus;
                }
            }

            // The base Run is called after this component's own checks each frame.
            base.Run(aDeltaTime);
        }

        /// <summary>
        /// Ends any popup flow first, so the disconnection popup takes its place.
        /// </summary>
        void HandleDisconnection()
        {
            ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();
            // GetDevice gives the device whose user is checked. If the check with true fails but
            // the check with false passes, NoInternet is shown. If both fail,
            // NeedAccesToOnlineService is shown. If the check with true passes, the popup depends
            // on the mode this screen was entered from.
            if (!Core.IsUserSignedIn((uint)GetDevice(), true))
            {
                if (Core.IsUserSignedIn((uint)GetDevice(), false))
                {
                    DisplayPopUp(PopupTransitionMap.ePopupTransition.NoInternet, Device.Invalid);
                }
                else
                {
                    DisplayPopUp(PopupTransitionMap.ePopupTransition.NeedAccesToOnlineService, Device.Invalid);
                }
            }
            else
            {
                // Friendly sessions get their own message. Every other mode gets the ranked
                // front-end disconnection popup.
                if (_prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext)
                {
                    DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlyDualDisconnectionTeamSelect, Device.Invalid);
                }
                else
                {
                    DisplayPopUp(PopupTransitionMap.ePopupTransition.RankedDisconnectionInFrontEnd, Device.Invalid);
                }
            }
        }

        /// <summary>
        /// Subscribed in Enter to the popup feedback component's onTransitionCompleted. It receives
        /// the popup that was shown and the button that was pressed.
        /// </summary>
        protected void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, Device device)
        {
            switch (transitionId)
            {
                // Friendly Mode
                case PopupTransitionMap.ePopupTransition.GuestQuitFriendlySession:
                // These are the quit confirmations opened by Back in an online game. Only Choice1
                // acts, and only while still connected.
                case PopupTransitionMap.ePopupTransition.QuitRankedSession:
                    if (popupData.Type == PopupButtonData.eButtonType.Choice1)
                    {
                        if (MultiplayerManager.IsConnected)
                        {
                            if (MultiplayerManager.IsOnlineGame && MultiplayerManager.IsConnected)
                            {
                                string functionName = "RPC_ChoosePitcher_DisplayPopupSessionTerminated";
                                // Tells the other device that the session is ending. The
                                // disconnect itself is then run by a coroutine.
                                ManagerSingleton<MultiplayerManager>.Instance.SendRPC(functionName,
                                    RPCMode.Others, new object[] { transitionId == PopupTransitionMap.ePopupTransition.HostCloseFriendlySession });
                            }
                            // The host or guest role is read now and passed in, because
                            // DelayDisconnection uses it only after waiting a frame.
                            ManagerSingleton<GlobalData>.Instance.StartCoroutine(DelayDisconnection(device, MultiplayerManager.IsHost));
                        }
                    }
                    break;
                // Ranked Mode
                case PopupTransitionMap.ePopupTransition.FriendlySessionQuittedByGuest:
                case PopupTransitionMap.ePopupTransition.CouldntRetrieveSR:
                case PopupTransitionMap.ePopupTransition.RankedDisconnectionInFrontEnd:
                case PopupTransitionMap.ePopupTransition.FriendlySessionClosedByHost:
                case PopupTransitionMap.ePopupTransition.FriendlyDualDisconnectionTeamSelect:
                    // Each of these popups leads back to the main menu on Choice1. Any other
                    // button does nothing here.
                    if (popupData.Type == PopupButtonData.eButtonType.Choice1)
                    {
                        ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eMainMenuContext, 0, device);
                    }
                    break;
                // This popup is opened by Continue in modes that are not online.
                case PopupTransitionMap.ePopupTransition.AdvanceFromChoosePitcher:
                    switch (popupData.Type)
                    {
                        // Play Ball
                        case PopupButtonData.eButtonType.Choice1:
                        {
                            // Unsubscribes before the transition so that further screen events
                            // cannot start a second action.
                            UIScreenFactory.ChoosePitcherViewInstance.OnUIScreenViewEvent -= OnUICallback;
                            ManagerSingleton<GlobalData>.Instance.GameSetup.InitLineup();
                            // Clears this flag before the game starts.
                            TeamSelectionView.BlackboardData.ShouldUse = false;

                            // Save the roster we just picked
                            if(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Exhibition)
                            {
                                // Exhibition mode is the only mode that saves the picked roster
                                // and updates its autosave time. These changes come before the
                                // progress save below, so they are included in it.
                                ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Exhibition.LoadSavedRoster(true);
                                ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.UpdateAutosaveTime(eGameMode.Exhibition);
                            }

                            // Set flag that indicates we're leaving choose pitcher and going into
                            // a loading screen, or directly into the game. This mainly changes which
                            // track the sound manager uses.
                            UIScreenFactory.ChoosePitcherViewInstance.GoingIntoGame = true;

                            // Progress is saved before the transition is requested.
                            ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveGameProgressData();
                            UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eStartGame, true);
                            ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eInGameSetupContext, 0, device);
                        }
                            break;
                        // Change Lineup
                        case PopupButtonData.eButtonType.Choice2:
                            UIScreenFactory.ChoosePitcherViewInstance.OnUIScreenViewEvent -= OnUICallback;

                            // Each mode has its own lineup-change context. If the screen was
                            // entered from any other mode, no case matches and no transition is
                            // requested.
                            switch (_prevContext)
                            {
                                case GameFlowContextMgr.ContextUid.eSeasonModeContext:
                                    ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eSeasonChoosePitcherToModifyLineupContext, 0, device);
                                    break;
                                case GameFlowContextMgr.ContextUid.eExhibitionModeContext:
                                    ContextMgr.RequestContextTransition(
                                       (uint)GameFlowContextMgr.ContextUid.eExhibitionModifyLineupContext, 0, device);
                                    break;
                                case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonModeContext:
                                    ContextMgr.RequestContextTransition(
                                       (uint)GameFlowContextMgr.ContextUid.eStandAlonePostSeasonChoosePitcherToModifyLineupContext, 0, device);
                                    break;
                                case GameFlowContextMgr.ContextUid.eNewFranchiseModeContext:
                                // Both franchise entry points lead to the same lineup-change
                                // context.
                                case GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext:
                                    ContextMgr.RequestContextTransition(
                                       (uint)GameFlowContextMgr.ContextUid.eFranchiseChoosePitcherToModifyLineupContext, 0, device);
                                    break;
                            }
                            break;
                        // Cancel
                        default:
                            // Any button other than Choice1 or Choice2 is treated as cancel, and
                            // the view handles it.
                            UIScreenFactory.ChoosePitcherViewInstance.OnDialogCancelled();
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Started on GlobalData after the quit RPC is sent. The connection is torn down one frame
        /// later.
        /// </summary>
        IEnumerator DelayDisconnection(Device device, bool isHost)
        {
            Log.Network("ChoosePitcherComponent.DelayDisconnection");
            // In a Unity coroutine, yielding 0 resumes on the next frame.
            yield return 0;
            // The host records RequestedByHost and the guest records RequestedByGuest. Because the
            // status is no longer None, Run only resets it when it sees the connection drop, and
            // does not show a disconnection popup.
            GlobalData.eDisconnectionStatus disconnectionStatus = isHost ? GlobalData.eDisconnectionStatus.RequestedByHost : GlobalData.eDisconnectionStatus.RequestedByGuest;
            StopFriendlyConnection(disconnectionStatus);
            // The main menu is requested even if the connection was already gone and
            // StopFriendlyConnection did nothing.
            ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eMainMenuContext, 0, device);
        }

        void StopFriendlyConnection(GlobalData.eDisconnectionStatus status)
        {
            Log.Network("StopFriendlyConnection");
            // The status is written before teardown starts, so it is already set by the time
            // IsConnected turns false and Run checks it.
            if (MultiplayerManager.IsConnected)
            {
                ManagerSingleton<GlobalData>.Instance.DisconnectionStatus = status;
                ManagerSingleton<MultiplayerManager>.Instance.StartDestroyConnection();
            }
        }

        /// <summary>
        /// Handles events raised by the choose-pitcher view. Events whose obj is not a UIScreenView
        /// are ignored, and that view's PrimaryDevice is used for transitions.
        /// </summary>
        void OnUICallback(UIEventID eventId, object obj)
        {
            Log.Network("OnUICallback(" + eventId + ")");
            UIScreenView uiScreenView = obj as UIScreenView;
            if (uiScreenView != null)
            {
                Device device = uiScreenView.PrimaryDevice;

                switch (eventId)
                {
                    case UIEventID.eNavBack:
                        // Online, Back only opens a quit confirmation: GuestQuitFriendlySession
                        // for friendly mode and QuitRankedSession otherwise. The answer reaches
                        // OnPopupFeedback. Offline, Back returns to the previous context straight
                        // away.
                        if (MultiplayerManager.IsOnlineGame)
                        {
                            PopupTransitionMap.ePopupTransition transition =
                                (_prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext) ?
                                PopupTransitionMap.ePopupTransition.GuestQuitFriendlySession :
                                PopupTransitionMap.ePopupTransition.QuitRankedSession;
                            // The transition returned by the popup manager is passed to the
                            // feedback component, which reports the button choice back through
                            // onTransitionCompleted.
                            var newTransition =
                                ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition((uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)transition, Context.UserData);
                            (Context as ChoosePitcherContext).PopupUserFeedbackComponent.RunTransition(newTransition, transition);
                        }
                        else
                        {
                            UIScreenFactory.ChoosePitcherViewInstance.OnUIScreenViewEvent -= OnUICallback;
                            ContextMgr.RequestContextTransition((uint)_prevContext, 0, device);
                        }
                        break;
                    // Only the home team's DH rule is read, and it is used for both rosters.
                    case UIEventID.eNavContinue:
                        // Need to choose rosters based off of starting pitcher so we can populate available
                        // roster for next screens. Do home pitcher first so away team will be based off of
                        // that.
                        {
                            bool usesDH = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Home)).UsesDH;
                            RBITeam teamData = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Home),
                                ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(TeamSide.Home));

                            // Each team's roster is picked against the opposing starter's hand:
                            // the home roster uses the away pitcher's handedness, and the away
                            // roster uses the home pitcher's. Both use the same RosterSize.
                            RBITeam.RosterData rosterData = teamData.GetRosterData(usesDH, ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamPitcherHandedness,
                                ManagerSingleton<GlobalData>.Instance.RosterSize);
                            ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamRosterData = rosterData;

                            teamData = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Away),
                                ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(TeamSide.Away));

                            rosterData = teamData.GetRosterData(usesDH, ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamPitcherHandedness,
                                ManagerSingleton<GlobalData>.Instance.RosterSize);
                            ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamRosterData = rosterData;

                            // If friendly or ranked, notify the other device that our rosters are ready
                            if ((_prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext) ||
                                (_prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext))
                            {
                                // Online, the ranked timer is stopped, this side is marked ready
                                // and the other device is told by RPC. The game only moves on
                                // later, after the sync event.
                                UIScreenFactory.ChoosePitcherViewInstance.StopRankedTimer();
                                // We'll choose the lineup first using rosters, then try to sync it with the other device
                                UIScreenFactory.ChoosePitcherViewInstance.SetLocalRosterInited();
                                ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_ChoosePitcherRostersInited", RPCMode.Others);
                            }
                            else
                            {
                                // Offline, the next step is the AdvanceFromChoosePitcher popup,
                                // which is handled in OnPopupFeedback.
                                PopupTransitionMap.ePopupTransition transition = PopupTransitionMap.ePopupTransition.AdvanceFromChoosePitcher;
                                var newTransition = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition((uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)transition, null);
                                (Context as ChoosePitcherContext).PopupUserFeedbackComponent.RunTransition(newTransition, transition);
                            }
                        }
                        break;
                    case UIEventID.eOnlineRostersInited:
                        {
                            // As on Continue, the home team's DH rule decides what is sent to the
                            // opponent.
                            bool usesDH = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Home)).UsesDH;
                            UIScreenFactory.ChoosePitcherViewInstance.SendRosterToOpponent(usesDH);
                            break;
                        }
                    case UIEventID.eOnlineRostersSynced:
                        // Only friendly and ranked matches move on to the game setup after the sync;
                        // any other mode stays on this screen.
                        if (_prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext)
                        {
                            ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eInGameSetupContext, 0, device);
                        }
                        else if (_prevContext == GameFlowContextMgr.ContextUid.eRankedModeContext)
                        {
                            ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eInGameSetupContext, 0, device);
                        }
                        break;
                    case UIEventID.eOnlineWarningPopup:
                        {
                            // Friendly mode shows FriendlySessionQuittedByGuest. Any other mode
                            // shows RankedSessionQuittedByOpponent.
                            PopupTransitionMap.ePopupTransition transition =
                            (_prevContext == GameFlowContextMgr.ContextUid.eFriendlyModeContext) ?
                            PopupTransitionMap.ePopupTransition.FriendlySessionQuittedByGuest : PopupTransitionMap.ePopupTransition.RankedSessionQuittedByOpponent;
                            var newTransition = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition((uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext, (uint)transition, null);
                            (Context as ChoosePitcherContext).PopupUserFeedbackComponent.RunTransition(newTransition, transition);
                        }
                        break;
                    // Closes any open popup without changing the screen context.
                    case UIEventID.eClosePopups:
                        ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();
                        break;
                }
            }
        }

        /// <summary>
        /// HandleDisconnection uses this device for its sign-in checks.
        /// </summary>
        protected override Device GetDevice()
        {
            return UIScreenFactory.ChoosePitcherViewInstance.PrimaryDevice;
        }
    }
}
