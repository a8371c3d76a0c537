/*
 * Menu component base that reacts to multiplayer session events by showing popups and requesting
 * context changes. Enter subscribes to popup feedback and to MultiplayerManager's popup and
 * roster-permission events, and Leave removes them; _enterWasDone lets Run act only between the
 * two. Each frame, Run reads GlobalData's in-game multiplayer flags and handles the first one that
 * is set, or else checks sign-in state when inputs are locked or a subclass asks for it. Popups go
 * out through DisplayPopUp, and the player's answer comes back through GenericPopupFeedback, which
 * may join or drop a session, continue a pending connection or answer a stored roster callback.
 * Subclasses supply GetDevice and may override the virtual handlers.
 */
using System;
using UnityEngine;
using GFContextLib;
using GFAsyncLib;

namespace Game {
    public abstract class MultiplayerGlobalDataListenerComponent : GFContextComponent {
        private bool _enterWasDone = false;
        /// <summary>
        /// Set once a sign-in loss has been handled, so Run does not call
        /// HandleGenericDisconnection again every frame; Enter and Leave clear it, and subclasses
        /// can read it.
        /// </summary>
        protected bool _disconnectionFromLiveDetected = false;
        /// <summary>
        /// True between DeactivateInputs and ReactivateInputs; while it is true, Run checks sign-in
        /// first and unlocks the inputs if sign-in was lost.
        /// </summary>
        private bool _isInputLocked = false;
        /// <summary>
        /// Callback from the latest AskPermissionRosterUpdate, answered later by
        /// GenericPopupFeedback; it is not cleared after use, so it stays in place until the next
        /// request replaces it.
        /// </summary>
        private Action<bool> rosterUpdateResponseCallback;
        private float lastTime;

        public MultiplayerGlobalDataListenerComponent(GFContextComponent.ActionTaskCount taskCount, GFContextRunScope aRunScope = 0)
            : base(taskCount, aRunScope) {
        }

        /// <summary>
        /// Requires the owning Context to be a MenuContext, because the popup feedback component is
        /// read through that cast. Every subscription here must be matched by a removal in Leave,
        /// otherwise the handlers stay attached to the static MultiplayerManager events after the
        /// component has left.
        /// </summary>
        protected override GFAsyncTask Enter(uint aActionTask) {
            _enterWasDone = true;
            _disconnectionFromLiveDetected = false;

            ((MenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted += this.GenericPopupFeedback;
            MultiplayerManager.OnDisplayPopup += new Action<PopupTransitionMap.ePopupTransition, GameFramework.Device>(DisplayPopUp);
            MultiplayerManager.OnAskPermissionRosterUpdate += new Action<eRosterUpdateReason, Action<bool>>(AskPermissionRosterUpdate);

            return base.Enter(aActionTask);
        }

        protected override GFAsyncTask Leave(uint aActionTask) {
            _enterWasDone = false;
            _disconnectionFromLiveDetected = false;
            ((MenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted -= this.GenericPopupFeedback;
            // Removing a freshly built delegate works because C# delegate removal matches on
            // target and method, not on the delegate instance.
            MultiplayerManager.OnDisplayPopup -= new Action<PopupTransitionMap.ePopupTransition, GameFramework.Device>(DisplayPopUp);
            MultiplayerManager.OnAskPermissionRosterUpdate -= new Action<eRosterUpdateReason, Action<bool>>(AskPermissionRosterUpdate);

            return base.Leave(aActionTask);
        }
				
        /// <summary>
        /// Returns true only when a dedicated popup was shown for the error, and only
        /// TooManyConnectedPlayers has one; on false, callers show their own generic popup instead.
        /// </summary>
        protected bool ShowPopupForConnectionError(ConnectionError errorCode)
        {
                switch(errorCode) {
                case (ConnectionError.TooManyConnectedPlayers):
                    DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlySessionIsFull);
                    return true;

                default:
                    // Nothing to do.
                    break;
                }
                return false;
        }

        /// <summary>
        /// Runs when a popup finishes, through the onTransitionCompleted subscription made in
        /// Enter; the switch chooses by which popup it was and, for question popups, by the button
        /// that was picked.
        /// </summary>
        protected virtual void GenericPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, GameFramework.Device device) {
            switch (transitionId) {
            case PopupTransitionMap.ePopupTransition.FriendlyInviteAccepted: {
                    // Answer to the popup shown by GenericPlayerConnected: yes continues to the
                    // lobby with the join barrier skipped, and any other button marks the
                    // connection as cancelled and tears it down.
                    if (popupData.Type == PopupButtonData.eButtonType.PositiveAnswer) {
                        // 1) Confirm yes
                        // Skip join barrier (Already deal the barrier with the popup)
                        ManagerSingleton<MultiplayerManager>.Instance.SkipBarrier = true;
                        this.GenericConnectedToServer();
                    }
                    else {
                        //2) Confirm no
                        ManagerSingleton<GlobalData>.Instance.DisconnectionStatus = GlobalData.eDisconnectionStatus.CancelConnection;
                        ManagerSingleton<MultiplayerManager>.Instance.StartDestroyConnection();
                    }
                    break;
                }

            case PopupTransitionMap.ePopupTransition.FriendlyAcceptInvite: {
                    // Answer to the popup shown by CompleteGenericOnInviteAccept while connected
                    // in Ranked mode: yes joins the invited session and locks inputs until a
                    // connect or fail handler calls ReactivateInputs, and no just drops the
                    // pending invite.
                    if (popupData.Type == PopupButtonData.eButtonType.PositiveAnswer) {
                        ManagerSingleton<GlobalData>.Instance.DisconnectionStatus = GlobalData.eDisconnectionStatus.InviteAccepted;
                        ManagerSingleton<MultiplayerManager>.Instance.JoinSession();
                        DeactivateInputs();
                    }
                    else {
                        ManagerSingleton<MultiplayerManager>.Instance.ClearInviteUserIndex();
                    }
                    break;
                }

            // Both sign-in loss popups lead back to the main menu through the overridable
            // DeconnectionForNoServices.
            case PopupTransitionMap.ePopupTransition.NoInternet:
            case PopupTransitionMap.ePopupTransition.NeedAccesToOnlineService: {
                    DeconnectionForNoServices();
                    break;
                }

            case PopupTransitionMap.ePopupTransition.AskRosterUpdate:
            case PopupTransitionMap.ePopupTransition.AskRosterUpdateCorrupted:
            case PopupTransitionMap.ePopupTransition.AskRosterUpdateInvalid:
                // Only PositiveAnswer and NegativeAnswer reach the stored callback; any other
                // button type leaves the roster request unanswered.
                if (popupData.Type == PopupButtonData.eButtonType.PositiveAnswer) {
                    if (rosterUpdateResponseCallback != null) {
                        rosterUpdateResponseCallback(true);
                    }
                }
                else if (popupData.Type == PopupButtonData.eButtonType.NegativeAnswer) {
                    if (rosterUpdateResponseCallback != null) {
                        rosterUpdateResponseCallback(false);
                    }
                }
                break;

            case PopupTransitionMap.ePopupTransition.RosterUpdated:
                // Which roster screen opens depends on which main menu view exists and has asked
                // for it, with the main menu view checked first; if neither asked, nothing
                // happens. DefaultToDownloadRoster is set before either request is made.
                if (UIScreenFactory.MainMenuViewInstance != null && UIScreenFactory.MainMenuViewInstance.TransitionToRosterListScreen) {
                    ManagerSingleton<GlobalData>.Instance.GameSetup.DefaultToDownloadRoster = true;
                    ContextMgr.RequestContextTransition(
                        (uint)GameFlowContextMgr.ContextUid.eManageRosterlistNewFranchiseModeContext,
                        0,
                        this.GetDevice(),
                        true );
                }
                else if (UIScreenFactory.XblaMainMenuViewInstance != null && UIScreenFactory.XblaMainMenuViewInstance.TransitionToRosterListScreen) {
                    ManagerSingleton<GlobalData>.Instance.GameSetup.DefaultToDownloadRoster = true;
                    ContextMgr.RequestContextTransition(
                        (uint)GameFlowContextMgr.ContextUid.eManageRosterListLoadDeleteContext,
                        0,
                        this.GetDevice(),
                        true );
                }
                break;

            default:
                //Nothing to do
                break;
            }
        }


        /// <summary>
        /// Stores the callback before the popup is displayed, so the answer to this popup goes to
        /// this caller. Any other reason value shows no popup but still replaces the stored
        /// callback.
        /// </summary>
        public void AskPermissionRosterUpdate(eRosterUpdateReason reason, Action<bool> userResponseCallback) {
            rosterUpdateResponseCallback = userResponseCallback;

            switch (reason) {
            case eRosterUpdateReason.NoLocalRoster:
            case eRosterUpdateReason.CheckForNewRoster:
                DisplayPopUp(PopupTransitionMap.ePopupTransition.AskRosterUpdate);
                break;

            case eRosterUpdateReason.CorruptedLocalRoster:
                DisplayPopUp(PopupTransitionMap.ePopupTransition.AskRosterUpdateCorrupted);
                break;

            case eRosterUpdateReason.InvalidLocalRosterFormat:
                DisplayPopUp(PopupTransitionMap.ePopupTransition.AskRosterUpdateInvalid);
                break;
            }
        }

        /// <summary>
        /// Default reaction to the NoInternet and NeedAccesToOnlineService popups: request the main
        /// menu context on this component's device.
        /// </summary>
        protected virtual void DeconnectionForNoServices() {
            // back to main menu
            ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition(
                    (uint)GameFlowContextMgr.ContextUid.eMainMenuContext,
                    0,
                    GetDevice(),
                    true
                );
        }

        #region Inputs

        /// <summary>
        /// Locks UI focus and shows the fetching icon while a join is in progress. Expects a
        /// GameObject tagged UIIndependantMenu with an IndependantMenuView below it;
        /// ReactivateInputs undoes each of these steps.
        /// </summary>
        protected virtual void DeactivateInputs() {
            _isInputLocked = true;
            UIScreenViewMgr.Instance.FocusController.Lock();
            IndependantMenuView independantView = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
            independantView.ShowFetchingLeaderboardIcon(true);
        }

        protected virtual void ReactivateInputs() {
            _isInputLocked = false;
            UIScreenViewMgr.Instance.FocusController.Unlock();
            IndependantMenuView independantView = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
            independantView.ShowFetchingLeaderboardIcon(false);
        }
        #endregion

        /// <summary>
        /// Device used for popups and context requests whenever no other device is given.
        /// </summary>
        protected abstract GameFramework.Device GetDevice();

        /// <summary>
        /// Check if we are disconnected from multiplayer during the ingame contexts and do generic things if needed
        /// </summary>
        protected override void Run(float deltaTime) {
            // Nothing is checked until Enter has run. The flags are handled in a fixed priority
            // (failure, then server connection, then player connection, then invite), and at most
            // one is handled per frame; ResetIngameMultiplayerFlags then runs after every branch
            // except the early return on a lost sign-in.
            if (_enterWasDone) {
                if (ManagerSingleton<GlobalData>.Instance.ConnectionFailedWhileInGame) {
                    // The flag carries no error code, so Unknown is passed;
                    // ShowPopupForConnectionError then returns false, and the generic unavailable
                    // popup appears.
                    this.GenericOnFailedToConnect(ConnectionError.Unknown);
                }
                else if (ManagerSingleton<GlobalData>.Instance.ConnectedToServerWhileInGame) {
                    this.GenericConnectedToServer();
                }
                else if (ManagerSingleton<GlobalData>.Instance.PlayerConnectedWhileInGame) {
                    this.GenericPlayerConnected();
                }
                else if (ManagerSingleton<GlobalData>.Instance.InviteWasAcceptedWhileInGame) {
                    this.GenericOnInviteAccept();
                }
                else {
                    // if user inputs were locked in a previous context we should unlock them and check he's still connected
                    if (_isInputLocked) {
                        // With inputs still locked from an earlier join attempt, a lost sign-in
                        // unlocks them and runs the disconnection handling; the return skips the
                        // flag reset for this frame.
                        if (!Core.IsUserSignedIn(((uint)GetDevice()), true)) {
                            ReactivateInputDueToDisconnection();
                            return;
                        }
                    }

                    // This check is off unless a subclass turns it on through
                    // ShouldCheckIfConnected, and _disconnectionFromLiveDetected limits it to one
                    // handling per entry.
                    if (ShouldCheckIfConnected() && !_disconnectionFromLiveDetected && !Core.IsUserSignedIn(((uint)GetDevice()), true)) {
                        HandleGenericDisconnection();
                    }
                    else if (deltaTime > lastTime + 500) {
                        lastTime = deltaTime;
                    }
                }
                ManagerSingleton<GlobalData>.Instance.ResetIngameMultiplayerFlags();
            }
        }

        /// <summary>
        /// Marks the disconnection as handled and lets the subclass react through
        /// DisconnectedFromLive. If a popup is already open, it is only closed and no main menu
        /// request is made. Otherwise it shows NoInternet when the sign-in check with false as its
        /// second argument passes, or NeedAccesToOnlineService when it fails, and then requests the
        /// main menu.
        /// </summary>
        protected virtual void HandleGenericDisconnection() {
            _disconnectionFromLiveDetected = true;
            DisconnectedFromLive();
            bool bNoInternet = false;
            
            // pop up if no active popup exists
            if (ContextSystem.GetContextMgr<PopupFlowContextMgr>().CurrentContextUid != (uint)GFContextMgr.ContextUid.Invalid) {
                // simply close the current pop up
                ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();
            } else {
                bNoInternet = true;
                if (Core.IsUserSignedIn(((uint)GetDevice()), false)) {
                    DisplayPopUp(PopupTransitionMap.ePopupTransition.NoInternet);
                }
                else {
                    DisplayPopUp(PopupTransitionMap.ePopupTransition.NeedAccesToOnlineService);
                }
            }

            if ( bNoInternet )
            {
                // back to main menu
                ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition(
                        (uint)GameFlowContextMgr.ContextUid.eMainMenuContext,
                        0,
                        GetDevice(),
                        true
                    );
            }
        }
        
        protected virtual void ReactivateInputDueToDisconnection() {
            ReactivateInputs();
            HandleGenericDisconnection();
        }

        protected virtual void DisconnectedFromLive() {
        }

        /// <summary>
        /// Returns false here, so Run's sign-in check stays off unless a subclass overrides this.
        /// </summary>
        protected virtual bool ShouldCheckIfConnected() {
            return false;
        }

        /// <summary>
        /// Unlocks inputs that a join attempt locked, then shows FriendlySessionUnavailable unless
        /// a dedicated popup was already shown for the error code.
        /// </summary>
        protected virtual void GenericOnFailedToConnect(ConnectionError errorCode) {
            ReactivateInputs();

            // display failed to connect popup
            if (!ShowPopupForConnectionError(errorCode)) {
                DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlySessionUnavailable);
            }
        }

        /// <summary>
        /// In Demo mode the running race is left for the main menu instead of the friendly lobby.
        /// </summary>
        protected virtual void GenericConnectedToServer() {
            ReactivateInputs();
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Demo) {
                // exit running Race - not really a diconnection
                ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition(
                    (uint)GameFlowContextMgr.ContextUid.eMainMenuContext,
                    0,
                    GetDevice(),
                    true
                );
            }
            else {
                // go to multiplayer lobby
                ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition(
                    (uint)GameFlowContextMgr.ContextUid.eFriendlyModeContext,
                    0,
                    GetDevice(),
                    true
                );
            }
        }

        /// <summary>
        /// Outside Demo mode the player is asked first; the FriendlyInviteAccepted answer in
        /// GenericPopupFeedback then chooses between GenericConnectedToServer and tearing the
        /// connection down.
        /// </summary>
        protected virtual void GenericPlayerConnected() {
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Demo) {
                // exit running Race - not really a diconnection
                ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition(
                    (uint)GameFlowContextMgr.ContextUid.eMainMenuContext,
                    0,
                    GetDevice(),
                    true
                );
            }
            else {
                DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlyInviteAccepted);
            }
        }

        /// <summary>
        /// Checks run in order and the first match wins: Ranked while connected asks for
        /// confirmation; then a failed version check, parental control, missing multiplayer
        /// permission or trial mode each drop the invite, some with a popup. Only when all of these
        /// pass does it join the session. ResetOutgameInviteFlag runs on every path.
        /// </summary>
        private void CompleteGenericOnInviteAccept() {
            // Stays Invalid, so the trial popup falls back to GetDevice inside DisplayPopUp.
            GameFramework.Device primaryDevice = GameFramework.Device.Invalid;

            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked && MultiplayerManager.IsConnected) {
                DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlyAcceptInvite);
            }
            else if (!Core.IsVersionUpdated()) {
                ManagerSingleton<MultiplayerManager>.Instance.ClearInviteUserIndex();
            }
            else if (Core.IsRestrictedByParentalControl((int)Core.eParentalControlFeatures.Multiplayer)) {
                DisplayPopUp(PopupTransitionMap.ePopupTransition.ParentalControlEnabled);
                ManagerSingleton<MultiplayerManager>.Instance.ClearInviteUserIndex();
            }
            else if (!Core.IsMultiplayerAllowed(primaryDevice)) // as some parental control are blocking multiplayer lets check this.
            {
                ManagerSingleton<MultiplayerManager>.Instance.ClearInviteUserIndex();
            }
            else if (Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode) // Cannot accept invite if trial
            {
                DisplayPopUp(PopupTransitionMap.ePopupTransition.FriendlyCannotAcceptWhileTrial, primaryDevice);
                ManagerSingleton<MultiplayerManager>.Instance.ClearInviteUserIndex();
            }
            else {
                // In Demo mode the simulation is paused and the main menu is requested before
                // joining; otherwise inputs are locked unless the main user must change, and the
                // status is set to InviteAccepted.
                if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Demo) {
                    ManagerSingleton<SimulationManager>.Instance.SetPause(true);
                    // exit running Race - not really a diconnection
                    ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition(
                        (uint)GameFlowContextMgr.ContextUid.eMainMenuContext,
                        0,
                        GameFramework.Device.Invalid,
                        true
                    );
                }
                else {
                    if (!ManagerSingleton<MultiplayerManager>.Instance.IsMainUserChangeRequired()) {
                        DeactivateInputs();
                    }
                    ManagerSingleton<GlobalData>.Instance.DisconnectionStatus = GlobalData.eDisconnectionStatus.InviteAccepted;
                }
                ManagerSingleton<MultiplayerManager>.Instance.JoinSession();
            }

            ManagerSingleton<GlobalData>.Instance.ResetOutgameInviteFlag();
        }
        
        protected virtual void GenericOnInviteAccept() {
            this.CompleteGenericOnInviteAccept();
        }

        /// <summary>
        /// A None transition is ignored, and an Invalid device means the component's own
        /// device.
        /// </summary>
        protected void DisplayPopUp(PopupTransitionMap.ePopupTransition transition, GameFramework.Device device = GameFramework.Device.Invalid) {
            if (transition != PopupTransitionMap.ePopupTransition.None) {
                GameFramework.Device eDevice = (device == GameFramework.Device.Invalid) ? GetDevice() : device;
                // The popup id is passed as the transition argument of the generic popup context.
                // The returned transition goes to the feedback component, whose
                // onTransitionCompleted is wired to GenericPopupFeedback in Enter.
                GFContextMgr.ContextTransition transInfo = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition(
                    (uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext,
                    (uint)transition,
                    eDevice,
                    true);
                ((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(transInfo, transition);
            }
        }

        /// <summary>
        /// True in every game mode except Demo.
        /// </summary>
        protected virtual bool CanCheckForDevice() {
            return ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Demo;
        }
    }
}
