/*
 * Drives the ball game flow through the Intro, Reset, RestoreInProgressGame, Play,
 * BetweenHalfInning and Outro states. Start hooks OnExecute to the simulation's pre-logic tick and
 * subscribes to the model's setup-completed and forfeit events. It then stops the machine, so the
 * machine only starts once setup completes. On each tick OnExecute receives pending events, tries
 * transitions and runs the current state. CreateTransitions registers which transition ids each
 * state may take, and CheckAndExecuteTransition maps an id to a condition built from received
 * events and model flags, plus a ChangeState to the target state type.
 */
using System;
using UnityEngine;

namespace Game
{
    public class BallGameStateMachine : StateMachine, IBallGameStateMachine
    {
        #region Nested Classes / Enums

        /// <summary>
        /// The values are distinct bit flags, cast to int and used as transition ids; All covers
        /// the low 16 bits.
        /// </summary>
        private enum eTransitions
        {
            Instantiation = 1,

            Intro = 1 << 1,

            Outro = 1 << 2,

            BetweenHalfInning = 1 << 3,

            Reset = 1 << 4,

            Destruction = 1 << 5,

            Play = 1 << 6,

            RestoreInProgressGame = 1 << 7,

            All = 0xFFFF
        }

        #endregion

        #region Private Members

        [SerializeField]
        private Sellaria_EventReceiver _eventReceiver;
        private OnBallGameStateChange _onStateChange;

        // Set in OnGameForfeit when a forfeit is being responded to locally and flow must end.
        private bool _endGameflowOnForfeit;

        #endregion Private Members

        #region Protected / Private Methods

        protected override void Start()
        {
            base.Start();

            // Executer is null when no valid SimulationManager exists, and then OnExecute is never
            // hooked, so this machine is never ticked.
            if (Executer != null)
            {
                Executer.OnPreLogic += OnExecute;
            }

            ManagerSingleton<BallGameModel>.Instance.OnSetupCompleted += OnSetupCompleted;
            ManagerSingleton<BallGameModel>.Instance.OnGameForfeit += OnGameForfeit;

            //The machine must be started after the State machine is completely done with the Start
            //so OnSetupCompleted can start it.
            StopStateMachine();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The model is checked with IsValid before unsubscribing, because the singleton may no
            // longer exist at teardown.
            Reset();

            if (Executer != null)
            {
                Executer.OnPreLogic -= OnExecute;
            }

            if (ManagerSingleton<BallGameModel>.IsValid())
            {
                ManagerSingleton<BallGameModel>.Instance.OnSetupCompleted -= OnSetupCompleted;
                ManagerSingleton<BallGameModel>.Instance.OnGameForfeit -= OnGameForfeit;
            }
        }

        private void OnSetupCompleted()
        {
            // A network observer begins in Reset instead of the configured start state, so it
            // skips Intro.
            if (Model.IsNetworkObserver)
            {
                SetStartState(typeof(BallGameStateReset));
            }

            StartStateMachine();
        }

        private void OnGameForfeit()
        {
            // Only a network observer reacts here: the machine is restarted with Outro as its
            // start state, which abandons whatever state was current.
            if (Model.IsNetworkObserver)
            {
                _endGameflowOnForfeit = true;

                SetStartState<BallGameStateOutro>();
                RestartStateMachine();
            }
        }

        /// <summary>
        /// Each call lists the transition ids allowed out of one state. For example, Play may go to
        /// Reset, Outro or BetweenHalfInning, while RestoreInProgressGame may only go to Play.
        /// Outro and Destruction get no entries here.
        /// </summary>
        protected override void CreateTransitions()
        {
            SetTransitions<BallGameStateIntro>( (int)eTransitions.Outro, (int)eTransitions.Reset, (int)eTransitions.RestoreInProgressGame);
            SetTransitions<BallGameStateBetweenHalfInning>( (int)eTransitions.Outro, (int)eTransitions.Reset);
            SetTransitions<BallGameStatePlay>( (int)eTransitions.Reset, (int)eTransitions.Outro, (int)eTransitions.BetweenHalfInning);
            SetTransitions<BallGameStateReset>( (int)eTransitions.Outro, (int)eTransitions.Destruction, (int)eTransitions.Play);
            SetTransitions<BallGameStateRestoreInProgressGame>( (int)eTransitions.Play );
        }

        public override bool CheckAndExecuteTransition(int transitionId)
        {
            // Once Destruction has been recorded, every transition id is refused and the flow
            // stays where it is.
            if (Model.State == eBallGameState.Destruction)
            {
                return false;
            }
            else
            {
                switch (transitionId)
                {
                    case (int)eTransitions.Intro:
                        return CheckAndExecuteTransition_Intro();
                    case (int)eTransitions.Outro:
                        return CheckAndExecuteTransition_Outro();
                    case (int)eTransitions.BetweenHalfInning:
                        return CheckAndExecuteTransition_BetweenHalfInning();
                    case (int)eTransitions.Reset:
                        return CheckAndExecuteTransition_Reset();
                    case (int)eTransitions.Destruction:
                        return CheckAndExecuteTransition_Destruction();
                    case (int)eTransitions.Play:
                        return CheckAndExecuteTransition_Play();
                    case (int)eTransitions.RestoreInProgressGame:
                        return CheckAndExecuteTransition_RestoreInProgressGame();
                    default:
                        return false;
                }
            }
        }

        private void OnExecute(float deltaTime)
        {
            // A dummy model skips the whole tick: no events are received, no transitions are tried
            // and no state is executed.
            if (Model.IsDummy)
            {
                return;
            }

            // Events are gathered first because most transition checks read the receiver's event
            // flags.
            EventReceiver.ReceiveEvents();

            ExecuteTransitions();
            Execute(deltaTime);
        }

        #region Transition

        private bool CheckTransitionIntro()
        {
            if (EventReceiver.CheckEvent(BallGameEventList.eEvents.Initialized))
            {
                return true;
            }

            return false;
        }

        private bool CheckTransitionOutro()
        {
            // Any game-over type other than GameIsNotOver, including QuitGame and forfeits, leads
            // to Outro.
            return (Model.GameOverType != BallGameModel.eGameOverType.GameIsNotOver);
        }

        private bool CheckTransitionBetweenHalfInning()
        {
            // PlayCompleted leads here only when a new half-inning is due; otherwise the same
            // event feeds the Reset check.
            if (EventReceiver.CheckEvent(BallGameEventList.eEvents.PlayCompleted) && Model.SetupNewHalfInning)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// There are three routes to Reset: IntroCompleted when not resuming a saved game,
        /// BetweenHalfInningCompleted, or PlayCompleted with no new half-inning and the game not
        /// over. Because &amp;&amp; binds tighter than ||, the last three terms form a single
        /// clause. Example: PlayCompleted with SetupNewHalfInning false and GameOverType
        /// NormalEnding fails all three routes, leaving only the Outro check able to act.
        /// </summary>
        private bool CheckTransitionReset()
        {
            // For normal (not continue-in-progress game:
            if ((EventReceiver.CheckEvent(BallGameEventList.eEvents.IntroCompleted) && !ManagerSingleton<GlobalData>.Instance.GameSetup.IsContinuingGameInProgress) ||
                EventReceiver.CheckEvent(BallGameEventList.eEvents.BetweenHalfInningCompleted) ||
                EventReceiver.CheckEvent(BallGameEventList.eEvents.PlayCompleted) && !Model.SetupNewHalfInning && (Model.GameOverType == BallGameModel.eGameOverType.GameIsNotOver))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This is the counterpart of the first Reset route: IntroCompleted while continuing an
        /// in-progress game, and only when the game is not over.
        /// </summary>
        private bool CheckTransitionRestoreInProgressGame()
        {
            // For continuing in-progress game:
            if (EventReceiver.CheckEvent(BallGameEventList.eEvents.IntroCompleted) && ManagerSingleton<GlobalData>.Instance.GameSetup.IsContinuingGameInProgress && (Model.GameOverType == BallGameModel.eGameOverType.GameIsNotOver))
            {
                return true;
            }

            return false;
        }

        private bool CheckTransitionPlay()
        {
            // Play follows either a completed Reset or a completed restore, but never when the
            // game is over or a multiplayer session was aborted.
            if (Model.GameOverType == BallGameModel.eGameOverType.GameIsNotOver)
            {
                if (EventReceiver.CheckEvent(BallGameEventList.eEvents.ResetCompleted) || EventReceiver.CheckEvent(BallGameEventList.eEvents.RestoreInProgressGameCompleted))
                {
                    if (!Model.IsMultiplayerAborted)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool CheckTransitionDestruction()
        {
            // Depends only on the model's InUnsetup flag; no event is involved.
            return Model.InUnsetup;
        }

        #endregion

        #region Check and execute transitions
        private bool CheckAndExecuteTransition_Intro()
        {
            if (CheckTransitionIntro())
            {
                return ChangeState(typeof(BallGameStateIntro));
            }

            return false;
        }

        private bool CheckAndExecuteTransition_Outro()
        {
            if (CheckTransitionOutro())
            {
                return ChangeState(typeof(BallGameStateOutro));
            }

            return false;
        }

        private bool CheckAndExecuteTransition_BetweenHalfInning()
        {
            if (CheckTransitionBetweenHalfInning())
            {
                return ChangeState(typeof(BallGameStateBetweenHalfInning));
            }

            return false;
        }

        private bool CheckAndExecuteTransition_Reset()
        {
            if (CheckTransitionReset())
            {
                return ChangeState(typeof(BallGameStateReset));
            }

            return false;
        }
        private bool CheckAndExecuteTransition_RestoreInProgressGame()
        {
            if (CheckTransitionRestoreInProgressGame())
            {
                return ChangeState(typeof(BallGameStateRestoreInProgressGame));
            }

            return false;
        }
        private bool CheckAndExecuteTransition_Play()
        {
            if (CheckTransitionPlay())
            {
                return ChangeState(typeof(BallGameStatePlay));
            }

            return false;
        }

        private bool CheckAndExecuteTransition_Destruction()
        {
            if (CheckTransitionDestruction())
            {
                // Destruction has no state object. The model's state is set directly and the
                // simulation is paused, and from then on CheckAndExecuteTransition refuses every
                // id.
                Model.State = eBallGameState.Destruction;
                ManagerSingleton<SimulationManager>.Instance.SetPause(true);
                return true;
            }

            return false;
        }
        #endregion

        #endregion Protected / Private Methods

        #region Properties

        public BallGameModel Model
        {
            get
            {
                // Always the model singleton, not a reference held by this component.
                return ManagerSingleton<BallGameModel>.Instance;
            }
        }

        public Sellaria_EventReceiver EventReceiver
        {
            get
            {
                return _eventReceiver;
            }
        }

        public eBallGameState State
        {
            get
            {
                // Uninitialized is reported when there is no current state or the current state is
                // not a BallGameState.
                eBallGameState returnValue = eBallGameState.Uninitialized;

                BallGameState state = GetCurrentState() as BallGameState;

                if (state != null)
                {
                    returnValue = state.Type;
                }

                return returnValue;
            }
        }

        private bool IsMultiplayer
        {
            get
            {
                return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer;
            }
        }

        public IExecute Executer
        {
            get
            {
                // Returns null when the SimulationManager singleton is not valid; Start and
                // OnDestroy check for that before touching it.
                if (ManagerSingleton<SimulationManager>.IsValid())
                {
                    return ManagerSingleton<SimulationManager>.Instance;
                }

                return null;
            }
        }
        #endregion

    }

}
