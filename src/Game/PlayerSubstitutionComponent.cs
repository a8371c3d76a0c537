/*
 * Runs one player-substitution screen as a context component, covering single pitcher or batter
 * swaps and the two-sided "pitchers of the day" pick. Enter sets up the HUD, subscribes to view,
 * boot, multiplayer and popup events, builds the screen through InitScreen, and returns
 * _substitutionTask; the context stays entered until some path calls TerminateTask on it. Run
 * polls the flags set by callbacks (_sessionEnded, _disconnected), ticks the auto-select pulse and
 * drives the one-second selection timer. UI events turn picks into lineup replacements and close
 * the menu, online after a short delay. Leave undoes every subscription and resets the shared
 * fields.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

using GFContextLib;
using GFAsyncLib;
using Game.EventData;

namespace Game
{
    /// <summary>
    /// Context component whose lifetime is tied to _substitutionTask; every exit path ends in
    /// TerminateTask, and Leave clears per-entry state so the same instance can be entered again.
    /// </summary>
    public class PlayerSubstitutionComponent : MultiplayerGlobalDataListenerComponent
    {
        /// <summary>
        /// Seconds between AutoSelectFrame pulses in Run, measured from _lastRunTime; for example,
        /// with _lastRunTime at 10.0, the pulse fires on the first frame after 10.5 and restarts
        /// the wait from that time.
        /// </summary>
        private const float kAutoSelectionSpeed = 0.5f;
        /// <summary>
        /// Length in seconds of each TimerTask step built by UpdateTimer; every completed step
        /// calls OnTimerFinished once, so the selection times below are counted in steps of this
        /// length.
        /// </summary>
        private const float kOnlineDeltaTime = 1f;
        /// <summary>
        /// Number of one-second steps a friendly match allows before OnTimerFinished forces the
        /// focused choice.
        /// </summary>
        private const float kFriendlySelectionTime = 30f;
        /// <summary>
        /// In friendly play the countdown stays hidden until this many steps have passed; with 30
        /// steps in total, it appears with 10 seconds left.
        /// </summary>
        private const float kFriendlyDelayBeforeVisibleTimer = 20f;
        /// <summary>
        /// Number of one-second steps allowed in ranked play before the focused choice is forced.
        /// </summary>
        private const float kRankedSelectionTime = 8f;

        /// <summary>
        /// The substitution type fixes the shape of Context.UserData that GetMainUserDevice and
        /// InitScreen read: a bare device for DoublePitcher, otherwise an object array.
        /// </summary>
        public PlayerSubstitutionComponent(PlayerSubtitutionType substitutionType)
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextLib.GFContextRunScope.eRunWhenEntering)
        {
            _substitutionType = substitutionType;

            // Looked up once at construction, so a GameObject tagged "UIIndependantMenu" with an
            // IndependantMenuView below it must exist by then; every timer and forfeit call in
            // this class goes through this reference.
            _independantMenuView = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
        }

        /// <summary>
        /// Count of finished timer steps in OnTimerFinished; it is compared against the selection
        /// time and reset to 0 only in Leave.
        /// </summary>
        private float _currentTime = 0;
        /// <summary>
        /// Time of the last auto-select pulse; -1 turns the pulse off until SetPlayerSelectionMenu
        /// stores Time.time.
        /// </summary>
        private float _lastRunTime = -1;
        /// <summary>
        /// Devices that have already made a pick during this entry; repeat picks from the same
        /// device are ignored, and DoublePitcher ends when two are listed.
        /// </summary>
        private List<GameFramework.Device> _deviceThatHasSelected = new List<GameFramework.Device>();
        /// <summary>
        /// Current one-step timer sequence that Run executes each frame; null means no countdown is
        /// running.
        /// </summary>
        private GameFramework.Task _timerTask;
        private PlayerSubtitutionType _substitutionType;
        /// <summary>
        /// Master task returned from Enter; terminating it ends the context, and Leave sets it to
        /// null, which is why Run checks it before acting.
        /// </summary>
        private GFMasterAsyncTask _substitutionTask;
        /// <summary>
        /// Set by OnForceContextEnd and consumed on the next Run, which terminates the task from
        /// the update loop instead of inside the callback.
        /// </summary>
        private bool _sessionEnded = false;
        /// <summary>
        /// Latches so the disconnection popup is shown only once, and also makes Run drop the
        /// running timer.
        /// </summary>
        private bool _disconnected = false;

        private float _targetTime;
        /// <summary>
        /// True while CloseSubstitutionMenuCoroutine is waiting; it blocks a second coroutine, and
        /// clearing it from elsewhere makes the waiting coroutine skip its own termination.
        /// </summary>
        private bool _closing = false;

        private bool _wasRightCameraVisible;
        private bool _wasLeftCameraVisible;
        private bool _wasPitcherInformationVisible;

        IndependantMenuView _independantMenuView;

        /// <summary>
        /// True when the main device from Context.UserData equals
        /// GameFramework.Device.LocalUserCount; it decides who substitutes, who runs the ranked
        /// countdown and which prompts are shown.
        /// </summary>
        private bool IsObserver
        {
            get
            {
                return this.GetMainUserDevice() == GameFramework.Device.LocalUserCount;
            }
        }

        /// <summary>
        /// Returns _substitutionTask unfinished, so the caller waits on it; the task is created
        /// before InitScreen because InitScreen can terminate it right away (both sides AI).
        /// </summary>
        protected override GFAsyncTask Enter(uint aActionTask)
        {
            // Set before any screen setup so the view already knows its role when InitScreen and
            // CompleteCreation configure it.
            UIScreenFactory.PlayerSubstitutionViewInstance.IsObserver = IsObserver;

            // Show HUD;
            HUDView _HUDView = UIScreenFactory.HUDMenuViewInstance;

            // We don't want to show the HUD if we come from the scoreboard, since the HUD is supposed to be already hidden;
            if (_substitutionType == PlayerSubtitutionType.Pitcher && ManagerSingleton<CameraManager>.Instance.CurrentMode == CameraMode.Scoreboard)
            {
                // A pitcher change entered from the scoreboard camera keeps the HUD off and skips
                // the panel and onboarding changes below.
                _HUDView.uiObject.SetActive(false);
            }
            // Usual HUD and track update
            else
            {
                _HUDView.uiObject.SetActive(true);
                // Recorded before the panels are changed below.
                _wasPitcherInformationVisible = _HUDView.GetCurrentPitcherInformationsVisibility();

                // Forced pitching sub needing replacement delay, we want to hide the players until the replacement is delayed.
                if (ManagerSingleton<BallGameModel>.Instance.ForcedPitcherSub)
                {
                    // A forced pitcher change hides both the pitcher and batter panels instead of
                    // showing the pitcher information.
                    _HUDView.PlayScreenAnimation(HUDVariables.eAnimationControllerType.CurrentPitcherPanel, HUDVariables.eAnimationList.Hidden);
                    _HUDView.PlayScreenAnimation(HUDVariables.eAnimationControllerType.CurrentBatterPanel, HUDVariables.eAnimationList.Hidden);
                }
                else
                {
                    _HUDView.SetCurrentPitcherInformationsVisibility(true);
                }

                // Hidden only on this branch, though Leave reactivates it on every exit.
                ManagerSingleton<OnboardingPanel>.Instance.gameObject.SetActive(false);
            }



            // Reset on every entry, because earlier entries may have left these latched.
            _sessionEnded = false;
            _disconnected = false;

            _substitutionTask = new GFAsyncLib.GFMasterAsyncTask(AsyncTaskMgr);

            // Lets an external forced end set _sessionEnded, which Run then acts on.
            ManagerSingleton<BootManager>.Instance.OnForceContextEnd += OnForceContextEnd;

            UIScreenFactory.PlayerSubstitutionViewInstance.OnUIScreenViewEvent += OnUICallback;
            
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
            {
                // The opponent timer events are subscribed only in ranked play, and Leave
                // unsubscribes them under the same mode check.
                ManagerSingleton<MultiplayerManager>.Instance.onRankedOpponentTimerOver += OnRankedOpponentTimerOver;
                ManagerSingleton<MultiplayerManager>.Instance.onRankedOpponentTimerUpdate += OnRankedOpponentTimerUpdate;
            }
            (Context as MenuContext).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;

            // If the session is not ready outside demo mode, the screen is never built; the flag
            // raised here makes the first Run terminate the task.
            if (!ManagerSingleton<GlobalData>.Instance.Session.IsReady && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Demo)
            {
                OnForceContextEnd();
            }
            else
            {
                InitScreen();
            }

            // The forfeit prompt event comes from the shared independent menu, so it is
            // unsubscribed in Leave to avoid stacking handlers across entries.
            _independantMenuView.onShowForfeitPrompt += ShowForfeitPrompt;

            // The base Enter result is discarded; the caller waits on _substitutionTask.
            base.Enter(aActionTask);
            return _substitutionTask;
        }

        /// <summary>
        /// Accepting an invite while a disconnection status is pending marks this screen
        /// disconnected, which stops the timer in Run and suppresses the dual-disconnection popup.
        /// </summary>
        protected override void GenericOnInviteAccept()
        {
            base.GenericOnInviteAccept();

            if (ManagerSingleton<GlobalData>.Instance.DisconnectionStatus != GlobalData.eDisconnectionStatus.None){
                _disconnected = true;
            }
        }

        /// <summary>
        /// Order matters each frame: pending session end, online disconnection check, invalid
        /// roster check, auto-select pulse, then the timer step.
        /// </summary>
        protected override void Run(float aDeltaTime)
        {
            // A session end raised during Enter or by the boot manager is handled here, on the
            // update loop.
            if (_sessionEnded && _substitutionTask != null)
            {
                // Edge case happening during the last opponent pitcher substitution if the opponent chooses someone that cannot pitch we exit with this pitcher that cannot pitch.
                // This code will replace him with a valid replacement
                if(_substitutionType == PlayerSubtitutionType.Pitcher && UIScreenFactory.PlayerSubstitutionViewInstance.IsForcedSubstitution)
                {
                    // Takes the first available pitcher of the defense, so at least one must be
                    // available at this point.
                    List<RBITeam.PitcherInfo> pitcherList = ManagerSingleton<BallGameModel>.Instance.GetDefenseLineup().GetAvailablePitchers();
                    PlayerData replacement = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(ManagerSingleton<BallGameModel>.Instance.GetDefenseLineup().RosterType).GetPlayer(pitcherList[0].PlayerId);
                    ManagerSingleton<BallGameModel>.Instance.ReplacePitcher(replacement);
                }

                // Clearing _closing here also makes a waiting close coroutine skip its own
                // TerminateTask.
                _closing = false;
                _sessionEnded = false;

                // _substitutionTask stays non-null until Leave, so the checks further down in this
                // frame can still pass.
                _substitutionTask.TerminateTask();
            }

            // Only the two-sided pitcher pick polls the connection here; single substitutions get
            // no popup from this method.
            if(_substitutionType == PlayerSubtitutionType.DoublePitcher)
            {
                if((ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly || ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked))
                {
                    // A lost connection with a still-ready session and a live task shows one
                    // popup, chosen by mode, and latches _disconnected.
                    if(!MultiplayerManager.IsConnected && ManagerSingleton<GlobalData>.Instance.Session.IsReady && _substitutionTask != null)
                    {
                        if (!_disconnected)
                        {
                            _disconnected = true;

                            PopupTransitionMap.ePopupTransition popupId = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly ? 
                                                                              PopupTransitionMap.ePopupTransition.FriendlyDualDisconnectionInGame : PopupTransitionMap.ePopupTransition.RankedSessionDualDisconnected;

                            DisplayPopup(popupId);
                        }
                    }
                }

            }

            // An invalid roster type ends the context, requests a game-flow transition carrying
            // the main user's device and the storage-removed popup, and clears the pause-menu
            // return so that screen is not restored.
            if(ManagerSingleton<GlobalData>.Instance.Session.IsReady && ManagerSingleton<GlobalData>.Instance.GameSetup.IsRosterTypeInvalid() && _substitutionTask != null)
            {
                _disconnected = true;

                ManagerSingleton<BootManager>.Instance.ForceContextEnd();
                ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition(4, 0, new object[]{
						            ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device,
						            PopupTransitionMap.ePopupTransition.StorageDeviceRemoved
					            });
                ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().PreviousContextUid = 0;

                _substitutionTask.TerminateTask();
            }

            // The pulse stays off while _lastRunTime is -1, then fires at most once per
            // kAutoSelectionSpeed and restarts its own wait from that time.
            if(_lastRunTime > 0 && Time.time - _lastRunTime > kAutoSelectionSpeed)
            {
                _lastRunTime = Time.time;
                UIScreenFactory.PlayerSubstitutionViewInstance.AutoSelectFrame();
            }

            // Advances the current timer step; when a step completes, OnTimerFinished may replace
            // _timerTask or set it to null during this call.
            if (_timerTask != null)
            {
                _timerTask.Execute(aDeltaTime);

                // After a disconnection the countdown is dropped, and nothing in this class
                // restarts it.
                if (_disconnected)
                {
                    _timerTask = null;
                }
            }

            base.Run(aDeltaTime);
        }
        
        protected override void GenericConnectedToServer()
        {
            // Host migration wasn't successfull. 2nd host not here in time.
            // Displaying of the popup is handled by Actions.OnConnectionLostToServer.
            ManagerSingleton<BootManager>.Instance.ForceContextEnd();

            base.GenericConnectedToServer();
        }

        /// <summary>
        /// Undoes Enter regardless of how the task ended, and completes at once by returning
        /// AsyncTaskMgr.DoneInstance.
        /// </summary>
        protected override GFAsyncTask Leave(uint aActionTask)
        {
            base.Leave(aActionTask);

            // Clearing this first makes any close coroutine that is still waiting see the cancel
            // and return early, since EnterStatus will then read eLeaving.
            _closing = false;

            UIScreenFactory.PlayerSubstitutionViewInstance.OnUIScreenViewEvent -= OnUICallback;
            ManagerSingleton<BootManager>.Instance.OnForceContextEnd -= OnForceContextEnd;

            // Stops the auto-select pulse so it cannot fire on a later entry before a new menu is
            // built.
            _lastRunTime = -1;

            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
            {
                // In ranked play the countdown keeps running when leaving toward a non-zero
                // previous context (for example the full-substitutions screen) while the session
                // is ready; friendly always stops it.
                if (ContextMgr.PreviousContextUid == 0 || !ManagerSingleton<GlobalData>.Instance.Session.IsReady){
                    StopRankedTimer();
                }

                ManagerSingleton<MultiplayerManager>.Instance.onRankedOpponentTimerOver -= OnRankedOpponentTimerOver;
                ManagerSingleton<MultiplayerManager>.Instance.onRankedOpponentTimerUpdate -= OnRankedOpponentTimerUpdate;
            }
            else if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly)
            {
                StopRankedTimer();
            }

            (Context as MenuContext).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;

            // Clears picks so the duplicate check and the two-pick count start fresh on the next
            // entry.
            _deviceThatHasSelected.Clear();

            _substitutionTask = null;
            _sessionEnded = false;
            _timerTask = null;
            _currentTime = 0;

            // Re-allows the in-game substitution button on every exit.
            ManagerSingleton<BallGameModel>.Instance.IsSubstitutionButtonPressAllowed = true;

            _independantMenuView.onShowForfeitPrompt -= ShowForfeitPrompt;

            ManagerSingleton<OnboardingPanel>.Instance.gameObject.SetActive(true);

            return this.AsyncTaskMgr.DoneInstance;
        }

        /// <summary>
        /// A PreviousContextUid of 0 is treated as having entered straight from gameplay rather
        /// than through the pause menu.
        /// </summary>
        private bool CameFromIngame()
        {
            return ContextMgr.PreviousContextUid == 0;
        }

        /// <summary>
        /// Opens the generic popup context with the popup type as its argument, then gives the
        /// transition to PopupUserFeedbackComponent, whose completion event reaches
        /// OnPopupFeedback.
        /// </summary>
        protected void DisplayPopup(PopupTransitionMap.ePopupTransition popupType)
        {
            GFContextMgr.ContextTransition popup = ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextTransition((uint)PopupFlowContextMgr.ContextUid.eGenericPopupContext
                                                                    , (uint)popupType, ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device);
            (Context as MenuContext).PopupUserFeedbackComponent.RunTransition(popup, popupType);
        }

        /// <summary>
        /// Handles the answers to the popups opened by DisplayPopup, grouped by the popup type that
        /// produced the answer.
        /// </summary>
        protected void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, GameFramework.Device device)
        {
            switch (transitionId)
            {
                case PopupTransitionMap.ePopupTransition.QuitGame:
                case PopupTransitionMap.ePopupTransition.PauserQuitRankedSession:
                    // Only the positive (confirm) answer acts; any other button simply dismisses
                    // the quit prompt.
                    if (popupData.Type == PopupButtonData.eButtonType.PositiveAnswer) // Yes: we want to quit "Are you sure ?"
                    {
                        // End friendly game if quit during in game;
                        if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly)
                        {
                            // A friendly quit sends the game flow back to the main menu, and tells
                            // the other peer only when still connected and the answering device is
                            // not LocalUserCount.
                            ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eMainMenuContext
                                                                                                        , (uint)0, ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device);

                            if (MultiplayerManager.IsConnected && device != GameFramework.Device.LocalUserCount)
                            {
                                ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_PlayerSubstitution_OpponentLeft", RPCMode.Others);
                            }
                        }
                        // Player left during a ranked game;
                        else if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
                        {
                            // A ranked quit requires a connection and a device other than
                            // LocalUserCount; without them only the pause-menu reset and
                            // termination below happen.
                            if (MultiplayerManager.IsConnected && device != GameFramework.Device.LocalUserCount)
                            {
                                ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_PlayerSubstitution_OpponentLeft", RPCMode.Others);

                                // The disconnection status and StopRankedMatch are applied one
                                // frame later, after the RPC and the post-game transition request
                                // made in this frame.
                                ManagerSingleton<GlobalData>.Instance.StartCoroutine(DelayDisconnection(device));

                                ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition((uint)GameFlowContextMgr.ContextUid.ePostGameStatsContext, (uint)0, device);
                            }
                        }

                        // We don't want to go back to PauseMenu;
                        ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().PreviousContextUid = 0;
                        // The task must still be live here, because Leave sets it to null.
                        _substitutionTask.TerminateTask();
                    }
                    break;

                case PopupTransitionMap.ePopupTransition.FriendlySessionUnavailable:
                case PopupTransitionMap.ePopupTransition.FriendlyDualDisconnectionInGame:
                case PopupTransitionMap.ePopupTransition.RankedSessionDualDisconnected:
                case PopupTransitionMap.ePopupTransition.UserLoseRankedSession:
                case PopupTransitionMap.ePopupTransition.RankedSessionLostByOpponent:
                    // Session-loss popups all end the same way: hide the timer, force the context
                    // end, and return to the main menu on the answering device.
                    _independantMenuView.SetRankedTimerVisibility(false);
                    ManagerSingleton<BootManager>.Instance.ForceContextEnd();
                    ContextSystem.GetContextMgr<GameFlowContextMgr>().RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eMainMenuContext, 0, device);
                    break;

                case PopupTransitionMap.ePopupTransition.RankedSessionQuittedByOpponent:
                    // The opponent quitting only ends this screen; no transition is requested
                    // here.
                    ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().PreviousContextUid = 0; // We don't want to go back to PauseMenu;
                    _substitutionTask.TerminateTask();
                    break;
            }
        }

        /// <summary>
        /// Ranked play uses its own quit-confirmation popup type, and every other mode uses the
        /// generic quit popup.
        /// </summary>
        private void HandleQuitClick(GameFramework.Device fromDevice)
        {
            PopupTransitionMap.ePopupTransition popupId = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked ? PopupTransitionMap.ePopupTransition.PauserQuitRankedSession : PopupTransitionMap.ePopupTransition.QuitGame;
            DisplayPopup(popupId);
        }

        /// <summary>
        /// Ends the popup context only when one is current, so it is harmless to call when no popup
        /// is open.
        /// </summary>
        private void ClosePopup()
        {
            // If we were displaying a popup, close it;
            if (ContextSystem.GetContextMgr<PopupFlowContextMgr>().CurrentContextUid != (uint)GFContextMgr.ContextUid.Invalid)
            {
                ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();
            }
        }

        /// <summary>
        /// Runs on GlobalData's MonoBehaviour, so it still completes after this context has left.
        /// </summary>
        IEnumerator DelayDisconnection(GameFramework.Device device)
        {
            yield return null;
            ManagerSingleton<GlobalData>.Instance.DisconnectionStatus = GlobalData.eDisconnectionStatus.RequestedByUserInRanked;
            ManagerSingleton<MultiplayerManager>.Instance.StopRankedMatch();
        }

        /// <summary>
        /// Receives every event from the substitution view; the payload type in obj depends on the
        /// event ID.
        /// </summary>
        private void OnUICallback(UIEventID eventId, System.Object obj)
        {
            switch (eventId)
            {
                case UIEventID.eLeaderboardShowGamerCard:
                    ManagerSingleton<MultiplayerManager>.Instance.ShowGamerCard((GameFramework.Device)obj);
                    break;

                case UIEventID.eItemSelection:
                    ItemSelectionData data = (ItemSelectionData)obj;
                    PlayerSubstitutionData selectionData = data.Object as PlayerSubstitutionData;
                    GameFramework.Device fromDevice = data.Device;

                    // Each device may pick only once per entry, so repeated confirm presses do
                    // nothing.
                    if (_deviceThatHasSelected.Contains(fromDevice))
                    {
                        return;
                    }
                    
                    _deviceThatHasSelected.Add(fromDevice);
                    
                    // In the two-sided pick, the picking device updates its own lineup: the home
                    // user's device updates the home card, and any other device updates the away
                    // card.
                    if(_substitutionType == PlayerSubtitutionType.DoublePitcher)
                    {
                        // We need to replace the pitcher for the player that has made the selection;
                        if (fromDevice == ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(TeamSide.Home).Device)
                        {
                            ManagerSingleton<BallGameModel>.Instance.HomeLineupCard.ReplacePitcher(selectionData.Data,ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Home));
                        }
                        else
                        {
                            ManagerSingleton<BallGameModel>.Instance.AwayLineupCard.ReplacePitcher(selectionData.Data,ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Away));
                        }

                        // Locks that device's menu after its pick while the other side is still
                        // choosing.
                        UIScreenFactory.PlayerSubstitutionViewInstance.DisableMenuNavigation(fromDevice);

                        // The second distinct device ends the screen; for example, home picks
                        // (count 1) and then away picks (count 2) terminates.
                        if (_deviceThatHasSelected.Count == 2)
                        {
                            _independantMenuView.SetRankedTimerVisibility(false);
                            _substitutionTask.TerminateTask();
                        }
                    }
                    else
                    {
                        // The observer side applies no substitution locally and only closes its
                        // menu.
                        if (!IsObserver)
                        {
                            // Substitute;
                            SubstitutePlayer(selectionData.Data);
                        }

                        // The friendly countdown is hidden once a pick is made, while the ranked
                        // one keeps running until Leave decides.
                        if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly)
                        {
                            _independantMenuView.SetRankedTimerVisibility(false);
                        }

                        // Ranked timer continue counting
                        CloseSubstitutionMenu();
                    }
                    break;

                case UIEventID.eNavContinue:
                    // In the two-sided pick, Continue ends the screen early when the task is still
                    // live and the mode is not Exhibition.
                    if (_substitutionTask != null && !_substitutionTask.IsDone && _substitutionType == PlayerSubtitutionType.DoublePitcher && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Exhibition)
                    {
                        UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric, true);
                        _substitutionTask.TerminateTask();
                    }
                    break;

                case UIEventID.eNavBack:
                    // Player substitution can't get cancele
                    if(_substitutionType != PlayerSubtitutionType.DoublePitcher)
                    {
                        CloseSubstitutionMenu();
                    }
                    break;

                case UIEventID.eNavQuit:
                    HandleQuitClick((GameFramework.Device)obj);
                    break;

                case UIEventID.eForfeitRankedMatch:
                    // Forfeits through the model, using the pause-limit forfeit type.
                    ManagerSingleton<BallGameModel>.Instance.ForceForfeit(BallGameModel.eForfeitType.ExceedPauseTimerLimit, false);
                    break;

                case UIEventID.eGotoFullSubstitutions:
                    // The full substitution screen is reachable only in offline games.
                    if (!MultiplayerManager.IsOnlineGame)
                    {
                        GotoFullSubstitutions(obj);
                    }
                    break;
            }
        }

        /// <summary>
        /// Hands off to the pause menu's full-substitutions screen: it hides the HUD, requests the
        /// transition for the requesting device, then ends this context.
        /// </summary>
        private void GotoFullSubstitutions(object obj)
        {
            // Hide players HUD
            HUDView _HUDView = UIScreenFactory.HUDMenuViewInstance;
            _HUDView.HideAllPlayerAttributeCallouts();

            _HUDView.uiObject.SetActive(false);

            PauseMenuFlowContextMgr.ContextUid destination = PauseMenuFlowContextMgr.ContextUid.eFullSubstitutionsFromQuickSubsContext;

            //Launch pause menu full substitutions;
            ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().RequestContextTransition((uint)destination, 0, (GameFramework.Device)obj);
            ClosePopup();
            // Unsubscribed here, and again in Leave, so no more view events reach this component
            // while the transition runs.
            UIScreenFactory.PlayerSubstitutionViewInstance.OnUIScreenViewEvent -= OnUICallback;
            _substitutionTask.TerminateTask();
        }

        /// <summary>
        /// Closes the menu after a pick or Back; online games entered from gameplay close after a
        /// delay, every other case closes right away.
        /// </summary>
        private void CloseSubstitutionMenu()
        {
            UIScreenFactory.HUDMenuViewInstance.HideAllPlayerAttributeCallouts();
            ClosePopup();

            if (CameFromIngame() && (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked || ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly))
            {
                // _closing prevents a second delayed close from starting while one is already
                // waiting.
                if (!_closing)
                    ManagerSingleton<BallGameModel>.Instance.StartCoroutine(CloseSubstitutionMenuCoroutine());
            }
            else
            {
                UIScreenFactory.PlayerSubstitutionViewInstance.OnUIScreenViewEvent -= OnUICallback;
                _substitutionTask.TerminateTask();
            }
        }

        /// <summary>
        /// Runs on BallGameModel's MonoBehaviour; it blocks input and focus, waits until
        /// _targetTime, then ends the context unless _closing was cleared in the meantime.
        /// </summary>
        private IEnumerator CloseSubstitutionMenuCoroutine()
        {
            _targetTime = Time.time + UIConfig.TimeDelayOnMenuCloseOnline;
            UIScreenFactory.PlayerSubstitutionViewInstance.DeactivateInputs();
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            _closing = true;

            // Looks up the menu view again instead of using the cached _independantMenuView, then
            // shows the fetching icon while the close waits.
            IndependantMenuView menuView = GameObject.FindGameObjectWithTag("UIIndependantMenu").GetComponentInChildren<IndependantMenuView>();
            menuView.ShowFetchingLeaderboardIcon(true);

            // Leaves the loop early when Leave or Run clears _closing; otherwise it waits the full
            // online close delay.
            while (_closing && Time.time < _targetTime)
            {
                yield return null;
            }

            // this can happen if you got interrupted (like accepting an invite while the game is
            // in the process of delaying the close of the menu) and you ended up closing
            // the menu due to that interruption
            if (UIScreenFactory.PlayerSubstitutionViewInstance == null || this.EnterStatus == GFContextEnterStatus.eLeaving)
            {
                yield break;
            }

            menuView.ShowFetchingLeaderboardIcon(false);

            // Focus and termination are skipped when the close was cancelled while waiting.
            if (_closing)
            {
                UIScreenFactory.PlayerSubstitutionViewInstance.OnUIScreenViewEvent -= OnUICallback;

                UIScreenViewMgr.Instance.FocusController.Activate();
                _substitutionTask.TerminateTask();
            }
        }

        /// <summary>
        /// Applies the pick to the model for single substitutions; DoublePitcher picks are handled
        /// in OnUICallback instead.
        /// </summary>
        private void SubstitutePlayer(PlayerData playerData)
        {
            if (_substitutionType == PlayerSubtitutionType.Pitcher)
            {
                ManagerSingleton<BallGameModel>.Instance.ReplacePitcher(playerData);
            }
            else if (_substitutionType == PlayerSubtitutionType.Batter)
            {
                ManagerSingleton<BallGameModel>.Instance.ReplaceBatter(playerData);
            }
        }

        /// <summary>
        /// Every side sees the ranked timer, but only the observer side starts the countdown.
        /// </summary>
        private void StartRankedTimer()
        {
            _independantMenuView.SetRankedTimerVisibility(true);

            if (IsObserver)
            {
                _independantMenuView.StartRankedTimer();
            }
        }

        /// <summary>
        /// Hides the timer and the forfeit warning for everyone, but only the observer side stops
        /// the countdown.
        /// </summary>
        private void StopRankedTimer()
        {
            _independantMenuView.SetRankedTimerVisibility(false);
            _independantMenuView.SetForfeitMessageVisibility(false);

            if (IsObserver)
            {
                _independantMenuView.StopRankedTimer();
            }
        }

        /// <summary>
        /// Builds the screen for the current substitution type; it can terminate the task
        /// immediately, so it must run after _substitutionTask exists.
        /// </summary>
        void InitScreen()
        {
            _deviceThatHasSelected.Clear();

            UIScreenFactory.PlayerSubstitutionViewInstance.DrivingDevice = GetMainUserDevice();
            UIScreenFactory.PlayerSubstitutionViewInstance.SetCurrentDateVisibility(false);
            // The independent timer starts visible only in ranked play; friendly play reveals it
            // later through OnTimerFinished.
            _independantMenuView.SetRankedTimerVisibility(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked);

            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly || ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
            {
                if(_substitutionType == PlayerSubtitutionType.DoublePitcher)
                {
                    // Only the online two-sided pick starts the local countdown: 30 steps for
                    // friendly, 8 for ranked.
                    UpdateTimer(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly ? Mathf.RoundToInt(kFriendlySelectionTime) : Mathf.RoundToInt(kRankedSelectionTime));
                }
            }

            string titleText;

            if (_substitutionType == PlayerSubtitutionType.DoublePitcher)
            {
                titleText = UILocalization.kPitcherSelection;
                GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
                LineupCard homeLineupCard = gameSetup.GetLineupCard(TeamSide.Home);
                LineupCard awayLineupCard = gameSetup.GetLineupCard(TeamSide.Away);

                ManagerSingleton<AudioScripts>.Instance.MusicGameIntro.Play();
                UIScreenFactory.PlayerSubstitutionViewInstance.SetSubstitutionType(_substitutionType, UIScreenFactory.PlayerSubstitutionViewInstance.PrimaryDevice);

                // When both sides are AI, each takes its first available pitcher, the view is
                // hidden and the screen ends, so both lineups need an available pitcher.
                if (gameSetup.GetUser(TeamSide.Home).Device == GameFramework.Device.Ai && gameSetup.GetUser(TeamSide.Away).Device == GameFramework.Device.Ai)
                {
                    PlayerData pitcherToUse = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(homeLineupCard.RosterType).GetPlayer(homeLineupCard.GetAvailablePitchers()[0].PlayerId);
                    homeLineupCard.ReplacePitcher(pitcherToUse, gameSetup.GetTeam(TeamSide.Home));
                    pitcherToUse = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(awayLineupCard.RosterType).GetPlayer(awayLineupCard.GetAvailablePitchers()[0].PlayerId);
                    awayLineupCard.ReplacePitcher(pitcherToUse, gameSetup.GetTeam(TeamSide.Away));
                    UIScreenFactory.PlayerSubstitutionViewInstance.uiObject.SetActive(false);
                    _substitutionTask.TerminateTask();
                }
                else
                {
                    // Outside Exhibition, the two-sided pick first preloads the pitchers named by
                    // GameSetup's pitcher indices and shows them as pitchers of the day.
                    if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Exhibition)
                    {
                        titleText = UILocalization.kTodaysPitchers;
                        int idx;
                        PlayerData homePitcher;
                        PlayerData awayPitcher;
                        int homeTeamGameCurrentSeason;
                        int awayTeamGameCurrentSeason;

                        // The Franchise regular season uses the season's games played for both
                        // teams, while Franchise postseason and other modes count per-team
                        // postseason games.
                        if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise
                                && !ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Postseason.Initialized)
                        {
                            homeTeamGameCurrentSeason = awayTeamGameCurrentSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GamesPlayed;
                        }
                        else
                        {
                            Postseason postseason = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise ? ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Postseason : ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason;

                            homeTeamGameCurrentSeason = postseason.GetTotalGamesPlayed(gameSetup.GetTeam(TeamSide.Home));
                            awayTeamGameCurrentSeason = postseason.GetTotalGamesPlayed(gameSetup.GetTeam(TeamSide.Away));
                        }

                        // The stored indices are used as positions in AllPitchers, so they must be
                        // within that list's range.
                        idx = ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamPitcherIndex;
                        homePitcher = homeLineupCard.AllPitchers[idx];
                        idx = ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamPitcherIndex;
                        awayPitcher = awayLineupCard.AllPitchers[idx];

                        // True only during the Franchise regular season, when the screen shows a
                        // game date.
                        bool isFranchiseMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise &&
                            !ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Postseason.Initialized;

                        UIScreenFactory.PlayerSubstitutionViewInstance.SetCurrentDateVisibility(isFranchiseMode);

                        if (isFranchiseMode)
                        {
                            List<GameSchedule> userSchedule = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.UserSchedule;
                            // GamesPlayed indexes the user schedule, so the date shown is the
                            // schedule entry right after the games already played.
                            DateTime currentDate = userSchedule[ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GamesPlayed].Date;
                            string dateString = GetFormatedDate(currentDate);

                            UIScreenFactory.PlayerSubstitutionViewInstance.SetCurrentDate(dateString);
                        }

                        // Walks the PlayingUser values from Player1 up to, but not including,
                        // Invalid, and fills each user's pitcher-of-day panel from that user's
                        // team side.
                        for (PlayingUser index = PlayingUser.Player1; index < PlayingUser.Invalid; ++index)
                        {
                            TeamSide side = gameSetup.GetTeamSide(index);
                            GameFramework.Device device = gameSetup.GetUser(side).Device;
                            eTeam team = gameSetup.GetTeam(side);
                            PlayerData pitcher = (side == TeamSide.Home) ? homePitcher : awayPitcher;
                            eRosterType rosterType = gameSetup.GetRosterType(side);

                            UIScreenFactory.PlayerSubstitutionViewInstance.SetPitcherOfDay(device, team, pitcher, rosterType);
                        }

                        // The preloaded pitchers are written to the lineup cards now, so they
                        // stand even if a side never picks.
                        homeLineupCard.ReplacePitcher(homePitcher, gameSetup.GetTeam(TeamSide.Home));
                        awayLineupCard.ReplacePitcher(awayPitcher, gameSetup.GetTeam(TeamSide.Away));

                        UIScreenFactory.PlayerSubstitutionViewInstance.SetPitcherOfDayInitialFocus();
                    }

                    UIScreenFactory.PlayerSubstitutionViewInstance.SetPrompts(_substitutionType, false);

                    // For Player1 or Player2 slots held by LocalUserCount or an AI device, the
                    // children of that panel's menu container are moved to Unity's layer 0.
                    if (gameSetup.GetUser(PlayingUser.Player1).Device == GameFramework.Device.LocalUserCount
                        || gameSetup.GetUser(PlayingUser.Player1).Device == GameFramework.Device.Ai)
                    {
                        Transform menuContainer = UIScreenFactory.PlayerSubstitutionViewInstance.uiObject.GetComponent<PlayerSubstitutionVariables>().PlayerSubstitutionPanel[0].MenuContainer.transform;
                        for (int i = 0; i < menuContainer.childCount; i++)
                        {
                            menuContainer.GetChild(i).gameObject.layer = 0; 
                        }
                    }
                    if (gameSetup.GetUser(PlayingUser.Player2).Device == GameFramework.Device.LocalUserCount
                        || gameSetup.GetUser(PlayingUser.Player2).Device == GameFramework.Device.Ai)
                    {
                        Transform menuContainer = UIScreenFactory.PlayerSubstitutionViewInstance.uiObject.GetComponent<PlayerSubstitutionVariables>().PlayerSubstitutionPanel[1].MenuContainer.transform;
                        for (int i = 0; i < menuContainer.childCount; i++)
                        {
                            menuContainer.GetChild(i).gameObject.layer = 0;
                        }
                    }

                }

                // The two-sided pick disables the Back input to match the eNavBack handling.
                UIScreenFactory.PlayerSubstitutionViewInstance.SetBackInput(false);
            }
            else
            {
                titleText = _substitutionType == PlayerSubtitutionType.Pitcher ? UILocalization.kPitcherSubstitution : UILocalization.kBatterSubstitution;

                // Single substitutions expect UserData as an array of the main device followed by
                // an optional PlayerData to preselect.
                object[] data = (object[])Context.UserData;
                GameFramework.Device mainUser = (GameFramework.Device)data[0];

                UIScreenFactory.PlayerSubstitutionViewInstance.SetSubstitutionType(_substitutionType, mainUser);

                PlayerData playerToSelect = data[1] != null ? (PlayerData)data[1] : null;

                SetPlayerSelectionMenu(mainUser, null, playerToSelect);
                // CompleteCreation runs when the InitializeMenu barrier completes.
                MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.InitializeMenu, CompleteCreation);
            }

            UIScreenFactory.PlayerSubstitutionViewInstance.SetScreenTitle(titleText);
        }

        /// <summary>
        /// Barrier callback that finishes the single-substitution prompts and starts the ranked
        /// countdown when entered from gameplay for a non-forced change.
        /// </summary>
        void CompleteCreation(System.Object obj)
        {
            if (_substitutionType != PlayerSubtitutionType.DoublePitcher)
            {
                if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly || ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
                {
                    UIScreenFactory.PlayerSubstitutionViewInstance.SetPrompts(_substitutionType, IsObserver);
                    UIScreenFactory.PlayerSubstitutionViewInstance.SetBackInput(true);
                }
                else
                {
                    UIScreenFactory.PlayerSubstitutionViewInstance.SetPrompts(_substitutionType, false);
                    UIScreenFactory.PlayerSubstitutionViewInstance.SetBackInput(true);
                }

                if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked && CameFromIngame())
                {
                    if (!UIScreenFactory.PlayerSubstitutionViewInstance.IsForcedSubstitution)
                    {
                        StartRankedTimer();
                    }
                }
            }

            // The && binds first: offline modes always complete creation, and Friendly or Ranked
            // complete only while connected.
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Ranked && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Friendly
                || MultiplayerManager.IsConnected)
            {
                UIScreenFactory.PlayerSubstitutionViewInstance.CompleteCreation();
            }
        }

        /// <summary>
        /// Starts one countdown step: a kOnlineDeltaTime timer followed by OnTimerFinished,
        /// executed by Run; the seconds value is only shown.
        /// </summary>
        private void UpdateTimer(int seconds)
        {
            _timerTask = new GameFramework.TaskSequence(new GameFramework.Task[] { new GameFramework.TimerTask(kOnlineDeltaTime/*tweakable*/, true), new GameFramework.DelegateTask(() => OnTimerFinished()) });
            _independantMenuView.SetRankedTimer(seconds, false);
        }

        /// <summary>
        /// Called after each step; it either forces the pick at the limit, schedules the next step
        /// while connected, or stops the countdown.
        /// </summary>
        private void OnTimerFinished()
        {
            _currentTime++;

            float selectionTime = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly ? kFriendlySelectionTime : kRankedSelectionTime;
            // Remaining whole seconds to show; for example, friendly at _currentTime 12 shows 30 -
            // 12 = 18.
            int time = Mathf.RoundToInt(selectionTime - _currentTime);

            if (_currentTime >= selectionTime)
            {
                // In single substitutions the observer does not force a pick at the limit, and
                // _timerTask is left unchanged.
                if (IsObserver && _substitutionType != PlayerSubtitutionType.DoublePitcher)
                {
                    return;
                }

                _timerTask = null;
                // Clamped so the time stays at the limit.
                _currentTime = selectionTime;
                _independantMenuView.SetRankedTimer(0, false);

                GameFramework.Device player = GetMainUserDevice();


                // The forced pick uses whatever button the main device has focused, mapped back to
                // a player ID; with no focus, nothing is selected.
                GameObject focusGameObject = UIScreenViewMgr.Instance.FocusController.GetFocus(player);
                
                if (focusGameObject != null)
                {
                    int playerId = UIScreenFactory.PlayerSubstitutionViewInstance.GetPlayerIdFromButton(player, focusGameObject);
                    UIScreenFactory.PlayerSubstitutionViewInstance.SetPlayerSelection(player, playerId);
                }
            }
            else if (MultiplayerManager.IsConnected)
            {
                // Only show timer when on substitution menu in friendly mode. Hides the timer because of pop up;
                if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly && _currentTime>= kFriendlyDelayBeforeVisibleTimer)
                {
                    _independantMenuView.SetRankedTimerVisibility(true);
                }

                UpdateTimer(time);
            }
            else
            {
                // If the connection is gone, the countdown stops and hides without forcing a pick.
                _timerTask = null;
                _currentTime = selectionTime;
                _independantMenuView.SetRankedTimerVisibility(false);
            }
        }

        /// <summary>
        /// Looks up a per-month localization key from the month number (for example, March gives
        /// "PlayerSubstitutionMonth_3") and formats the day of the month into it.
        /// </summary>
        private String GetFormatedDate(DateTime date)
        {
            string format = "PlayerSubstitutionMonth_" + date.Month;
            return string.Format(Localization.Get(format), date.Day);
        }

        /// <summary>
        /// Lists the substitutable players for the device's team, marks each one available or used,
        /// picks the player to preselect, and turns on the auto-select pulse.
        /// </summary>
        void SetPlayerSelectionMenu(GameFramework.Device device, LineupCard aLineupCard = null, PlayerData playerToSelect = null)
        {
            LineupCard lineupCard;
            List<PlayerData> allPlayers = new List<PlayerData>();
            List<PlayerData> availablePlayers = new List<PlayerData>();
            GameSetup gameSettup = ManagerSingleton<GlobalData>.Instance.GameSetup;

            // Any device other than the home user's device is treated as the away side.
            TeamSide teamSide = device == gameSettup.GetUser(TeamSide.Home).Device ? TeamSide.Home : TeamSide.Away;
            eTeam team = gameSettup.GetTeam(teamSide);
            eRosterType rosterType = gameSettup.GetRosterType(teamSide);

            if (_substitutionType == PlayerSubtitutionType.Pitcher || _substitutionType == PlayerSubtitutionType.DoublePitcher)
            {
                // A lineup card passed in wins; otherwise the current defense is used, so pitcher
                // mode always lists the fielding team.
                lineupCard = aLineupCard != null ? aLineupCard : ManagerSingleton<BallGameModel>.Instance.GetDefenseLineup();
                allPlayers = lineupCard.AllPitchers;
                List<RBITeam.PitcherInfo> availablePitcher = lineupCard.GetAvailablePitchers();

                for (int i = 0; i < availablePitcher.Count; ++i)
                {
                    // Available pitchers come as IDs and are resolved to PlayerData through the
                    // lineup's roster list before comparison.
                    PlayerData player = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(lineupCard.RosterType).GetPlayer(availablePitcher[i].PlayerId);
                    availablePlayers.Add(player);
                }
            }

            else if (_substitutionType == PlayerSubtitutionType.Batter)
            {
                // Batter mode lists the offense's bench players.
                lineupCard = ManagerSingleton<BallGameModel>.Instance.GetOffenseLineup();
                allPlayers = lineupCard.AllBenchPlayers;
                availablePlayers = lineupCard.GetAvailableBatters();
            }

            List<PlayerSubstitutionData> playerDataSorted = new List<PlayerSubstitutionData>();
            PlayerSubstitutionData currentPlayer = null;

            // The current pitcher is left out of the list, but the others keep their index in
            // allPlayers as their ID; for example, if index 2 is current, the list holds IDs 0, 1,
            // 3, and so on.
            for (int i = 0; i < allPlayers.Count; ++i)
            {
                PlayerSubstitutionData.ePlayerState playerState = GetPlayerStatus(allPlayers[i], availablePlayers);

                if(playerState != PlayerSubstitutionData.ePlayerState.Current)
                {
                    PlayerSubstitutionData playerToAdd = CreatePlayerData(i, allPlayers[i], team, playerState,rosterType);
                    playerDataSorted.Add(playerToAdd);

                    //Keep who we are looking for
                    if (playerState == PlayerSubstitutionData.ePlayerState.Available && playerToSelect != null && playerToSelect.Id == allPlayers[i].Id)
                    {
                        currentPlayer = playerToAdd;
                    }
                }
            }

            // Turns on Run's auto-select pulse for as long as this menu is up.
            _lastRunTime = Time.time; // Used to start a timer that will make us jump to the first available player while a player is selecting;

            PlayingUser user = device == ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(PlayingUser.Player1).Device ? PlayingUser.Player1 : PlayingUser.Player2;


            // Player2's panel is built with the preselected player, and Player1's panel without
            // it.
            if (user == PlayingUser.Player2)
            {
                UIScreenFactory.PlayerSubstitutionViewInstance.SetAISelectionMenu(user, device, team, playerDataSorted, currentPlayer);
            }
            else
            {
                UIScreenFactory.PlayerSubstitutionViewInstance.SetUserSelectionMenu(user, device,team, playerDataSorted);
            }

            // An AI device in the two-sided pick pulses AutoSelectFrame once more than the number
            // of available pitchers, all within this frame.
            if (_substitutionType == PlayerSubtitutionType.DoublePitcher && device == GameFramework.Device.Ai)
            {
                for (int i = 0; i < availablePlayers.Count + 1; ++i)
                {
                    UIScreenFactory.PlayerSubstitutionViewInstance.AutoSelectFrame();
                }
            }
        }

        /// <summary>
        /// Available if any entry in the available list has the same Id; otherwise Current if it is
        /// the same object as the model's current pitcher (checked in batter mode too); otherwise
        /// Used.
        /// </summary>
        PlayerSubstitutionData.ePlayerState GetPlayerStatus(PlayerData playerToExamine, List<PlayerData> availablePlayers)
        {
            for (int i = 0; i < availablePlayers.Count; ++i)
            {
                if (playerToExamine.Id == availablePlayers[i].Id)
                {
                    return PlayerSubstitutionData.ePlayerState.Available;
                }
            }

            if(ManagerSingleton<BallGameModel>.Instance.GetCurrentPitcherEntry() != null && playerToExamine == ManagerSingleton<BallGameModel>.Instance.GetCurrentPitcher())
            {
                return PlayerSubstitutionData.ePlayerState.Current;
            }

            return PlayerSubstitutionData.ePlayerState.Used;
        }

        /// <summary>
        /// Returns the entries of allPlayers that are not in availablePlayers, comparing references
        /// rather than Ids, in the original order.
        /// </summary>
        List<PlayerData> GetUsedPlayers(List<PlayerData> allPlayers, List<PlayerData> availablePlayers)
        {
            List<PlayerData> usedPlayers = new List<PlayerData>();

            for (int i = 0; i < allPlayers.Count; ++i)
            {
                bool isAvailable = false;

                for (int j = 0; j < availablePlayers.Count; ++j )
                {
                    if (allPlayers[i] == availablePlayers[j])
                    {
                        isAvailable = true;
                        break;
                    }
                }

                if (!isAvailable)
                {
                    usedPlayers.Add(allPlayers[i]);
                }
            }

            return usedPlayers;
        }

        /// <summary>
        /// Picks uniformly among pitchers whose natural position is StartingPitcher; the integer
        /// Random.Range gives 0 to count - 1, so at least one must exist.
        /// </summary>
        PlayerData GetRandomStartingPitcher(List<PlayerData> pitchers)
        {
            List<PlayerData> startingPitchers = new List<PlayerData>();

            for (int i = 0; i < pitchers.Count; ++i)
            {
                if (pitchers[i].NaturalPosition == eRBITeamPosition.StartingPitcher)
                {
                    startingPitchers.Add(pitchers[i]);
                }
            }

            return startingPitchers[UnityEngine.Random.Range(0, startingPitchers.Count)];
        }

        /// <summary>
        /// Reads the main device from UserData: the bare value for DoublePitcher, otherwise element
        /// 0 of the array.
        /// </summary>
        GameFramework.Device GetMainUserDevice()
        {
            GameFramework.Device device;
            if (_substitutionType == PlayerSubtitutionType.DoublePitcher)
            {
                // From jump context
                device = (GameFramework.Device)Context.UserData;
            }
            else
            {
                // From back context
                object[] data = (object[])Context.UserData;
                device = (GameFramework.Device)data[0];
            }

            return device;
        }

        /// <summary>
        /// Wraps a player for the view; the Id stored is the list index passed in, not the player's
        /// own Id.
        /// </summary>
        PlayerSubstitutionData CreatePlayerData(int playerId, PlayerData playerData, eTeam team, PlayerSubstitutionData.ePlayerState playerState, eRosterType rosterType)
        {
            PlayerSubstitutionData data = new PlayerSubstitutionData
            {
                Id = playerId,
                CurrentTeam = team,
                Data = playerData,
                State = playerState,
                IsBatter = _substitutionType == PlayerSubtitutionType.Batter,
                RosterType = rosterType
            };

            return data;
        }

        /// <summary>
        /// Only raises the flag, so the task is ended from Run on the update loop.
        /// </summary>
        void OnForceContextEnd()
        {
            _sessionEnded = true;
        }

        /// <summary>
        /// The opponent's countdown value is shown with the second SetRankedTimer argument set to
        /// true, where the local countdown passes false.
        /// </summary>
        void OnRankedOpponentTimerUpdate(int seconds)
        {
            _independantMenuView.SetRankedTimer(seconds, true);
        }

        /// <summary>
        /// When the opponent's timer runs out, the forfeit-risk message is shown until
        /// StopRankedTimer hides it.
        /// </summary>
        void OnRankedOpponentTimerOver()
        {
            _independantMenuView.SetForfeitMessage(UILocalization.kRanked_ForfeitRisk);
            _independantMenuView.SetForfeitMessageVisibility(true);
        }

        /// <summary>
        /// The base class gets its device from the view's primary device, not from
        /// Context.UserData.
        /// </summary>
        protected override GameFramework.Device GetDevice()
        {
            return UIScreenFactory.PlayerSubstitutionViewInstance.PrimaryDevice;
        }

        /// <summary>
        /// Turns on the view's forfeit prompt when the independent menu asks for it; this is
        /// subscribed only between Enter and Leave.
        /// </summary>
        private void ShowForfeitPrompt()
        {
            UIScreenFactory.PlayerSubstitutionViewInstance.SetForfeitPromptEnable(true);
        }
    }
}
