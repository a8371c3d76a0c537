using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using GFContextLib;
using GFAsyncLib;
using GameFramework;

namespace Game
{
    /// <summary>
    /// Screen shown before a match starts. Enter returns a master task that finishes once the
    /// session is flagged as ended and Run terminates it, or when continue or an all-AI setup
    /// terminates it directly.
    /// </summary>
    public class GameReadyComponent : GFContextComponent
    {
        #region Member variables

        private List<global::GameFramework.Device> _deviceThatHasSelected = new List<global::GameFramework.Device>();
        private GFMasterAsyncTask _prepareGameTask = null;
        private bool _sessionEnded = false;
        private bool _disconnected = false;

        private float _targetTime = 0f;

        private bool _closing = false;

        private float _lastRunTime = -1;
        #endregion

        #region Constructors

        public GameReadyComponent()
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntering)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether local players are observers or not.
        /// </summary>
        private bool IsObserver
        {
            get { return GetMainUserDevice() == Device.LocalUserCount; }
        }

        #endregion


        #region GFContextComponent Overrides

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            // settting this here seems useless since Run isn't even called at this point, 
            // but there is an odd ordering of things on return from MLB.tv and things aren't
            // initialized as one might expect, resulting in a crash. This fixes it though (and can't be tested without the full flow)
            _sessionEnded = false;
            _disconnected = false;

            // A fresh task per entry; Run and the continue handler only act while this is
            // non-null, and Leave clears it.
            _prepareGameTask = new GFMasterAsyncTask(AsyncTaskMgr);

            ManagerSingleton<BootManager>.Instance.OnForceContextEnd += OnForceContextEnd;
            ((MenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;

            // Demo mode may proceed without a ready session. Any other mode without one only flags
            // the session as ended, so the next Run closes the screen without setting up pitchers.
            if (!ManagerSingleton<GlobalData>.Instance.Session.IsReady && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Demo)
            {
                // If we don't have a session at this point, boot, as something has errored
                //  In the past, this only happened when someone tried to hot join and didn't; now, this could occur when:
                //  A) Post-game autoremote when quitting
                //  B) When a device disconnects quick enough to get caught in this code
                OnForceContextEnd();
            }
            else
            {
                InitScreen();
            }

            base.Enter(aActionTask);

            return _prepareGameTask;
        }

        protected override void Run(float aDeltaTime)
        {
            if (_prepareGameTask != null)
            {
                // Set by the GameReady popup's feedback, by a forced context end, or straight away
                // by InitScreen when the game is not being continued.
                if (_sessionEnded) //Done Popup
                {
                    _closing = false;
                    // Cleared before terminating so later frames do not terminate the task again.
                    _sessionEnded = false;
                    // This task must be terminated regardless of authority status
                    //  prior to this line, a user with authority would not be terminating the task; now,
                    //  the user with authority merely forced the session to end, which in turn causes the task to terminate
                    _prepareGameTask.TerminateTask(true);
                }
            }

            base.Run(aDeltaTime);
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            // Base Leave runs first, then handlers are detached so no callback from the boot
            // manager or popup reaches a component that has left.
            base.Leave(aActionTask);

            _closing = false;

            ManagerSingleton<BootManager>.Instance.OnForceContextEnd -= OnForceContextEnd;
            _lastRunTime = -1f;

            ((MenuContext)Context).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;

            _deviceThatHasSelected.Clear();
            _prepareGameTask = null;
            _sessionEnded = false;
            // Re-enables substitution presses on every exit from this screen.
            ManagerSingleton<BallGameModel>.Instance.IsSubstitutionButtonPressAllowed = true;

            return AsyncTaskMgr.DoneInstance;
        }
        #endregion // GFContextComponent Overrides

        protected void DisplayPopup(PopupTransitionMap.ePopupTransition popupType)
        {
            PopupFlowContextMgr flowContext = ContextSystem.GetContextMgr<PopupFlowContextMgr>();

            // The popup is requested on behalf of the session's main user, so the session must
            // have a main user here.
            global::GFContextLib.GFContextMgr.ContextTransition transitionInstance = flowContext.RequestContextTransition(1u, (uint)popupType, ManagerSingleton<GlobalData>.Instance.Session.MainUser.Device, true);

            ((MenuContext)Context).PopupUserFeedbackComponent.RunTransition(transitionInstance, popupType); // This function cache popupType.
        }

        protected void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, Device device)
        {
            switch (transitionId)
            {
                // Only the GameReady popup ends the session; feedback from other popups, such as
                // quit requests, is ignored.
                case PopupTransitionMap.ePopupTransition.GameReady:
                    _sessionEnded = true;
                    break;
            }
        }

        private void HandleQuitClick(Device fromDevice)
        {
            // Ranked games get their own quit request popup; every other mode uses the standard
            // one.
            PopupTransitionMap.ePopupTransition id = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked ? PopupTransitionMap.ePopupTransition.PauserQuitRankedSession : PopupTransitionMap.ePopupTransition.QuitGame;
            DisplayPopup(id);
        }

        private void ClosePopup()
        {
            if (ContextSystem.GetContextMgr<PopupFlowContextMgr>().CurrentContextUid != 0)
            {
                ContextSystem.GetContextMgr<PopupFlowContextMgr>().RequestContextEnd();
            }
        }

        private void OnUICallback(UIEventID eventId, System.Object obj)
        {
            switch (eventId)
            {
                case UIEventID.eNavContinue:
                    // Continue is ignored once the task is done or cleared, and also while the
                    // game mode is still the enum default.
                    if (_prepareGameTask != null && !_prepareGameTask.IsDone)
                    {
                        if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != default(eGameMode))
                        {
                            UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric, true);
                            _prepareGameTask.TerminateTask(true);
                        }
                    }
                    break;

                case UIEventID.eNavQuit:
                    HandleQuitClick((global::GameFramework.Device)obj);
                    break;
                case UIEventID.eForfeitRankedMatch:
                    ManagerSingleton<BallGameModel>.Instance.ForceForfeit(BallGameModel.eForfeitType.ExceedPauseTimerLimit, false);
                    break;
                default:
                    break;
            }
        }

        private void InitScreen()
        {
            _deviceThatHasSelected.Clear();

            GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;

            LineupCard homeLineup = gameSetup.GetLineupCard(TeamSide.Home);
            LineupCard awayLineup = gameSetup.GetLineupCard(TeamSide.Away);

            ManagerSingleton<AudioScripts>.Instance.MusicGameIntro.Play();

            // Check if it is AI simulation
            if ((gameSetup.GetUser(TeamSide.Home).Device == global::GameFramework.Device.Ai) &&
                (gameSetup.GetUser(TeamSide.Away).Device == global::GameFramework.Device.Ai))
            {
                // Get PlayerData in starting lineup
                PlayerData homeStarter = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(homeLineup.RosterType).GetPlayer(homeLineup.GetAvailablePitchers()[0].PlayerId);
                // Set the starter for home 
                homeLineup.ReplacePitcher(homeStarter, gameSetup.GetTeam(TeamSide.Home));

                // Get PlayerData in starting lineup
                PlayerData awayStarter = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(awayLineup.RosterType).GetPlayer(awayLineup.GetAvailablePitchers()[0].PlayerId);
                // Set the starter for away
                awayLineup.ReplacePitcher(awayStarter, gameSetup.GetTeam(TeamSide.Away));

                // Finished
                _prepareGameTask.TerminateTask(true);
            }
            else if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != default(eGameMode) && !ManagerSingleton<GlobalData>.Instance.GameSetup.IsContinuingGameInProgress)
            {
                // Human-involved new games use the pitcher indices stored in the game setup. These
                // must be valid positions in AllPitchers, or indexing throws. A game being
                // continued keeps its current pitchers.
                PlayerData homeStarter = homeLineup.AllPitchers[ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamPitcherIndex];
                PlayerData awayStarter = awayLineup.AllPitchers[ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamPitcherIndex];
                homeLineup.ReplacePitcher(homeStarter, gameSetup.GetTeam(TeamSide.Home));
                awayLineup.ReplacePitcher(awayStarter, gameSetup.GetTeam(TeamSide.Away));
            }

            // Only a continued game waits for the player: the screen wipe finishes first, then the
            // GameReady popup appears, and its feedback ends the session. Every other path ends
            // the session on the next Run.
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.IsContinuingGameInProgress)
            {
                ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0f, BladeScreenWipe.eWipeState.Outro, () =>
                {
                    DisplayPopup(PopupTransitionMap.ePopupTransition.GameReady);
                });
            }
            else
            {
                _sessionEnded = true;
            }
        }

        /// <summary>
        /// Gets the main user's device.
        /// </summary>
        /// <returns>The main user's device.</returns>
        private global::GameFramework.Device GetMainUserDevice()
        {
            // Context.UserData must hold a Device here; any other type makes the cast throw.
            return (global::GameFramework.Device)Context.UserData;
        }

        private void OnForceContextEnd()
        {
            _sessionEnded = true;
        }
    }
}
