/*
 * Turns game-model events, per-frame logic ticks and the offense player's button presses into
 * commands for the base runners held in the model's RunnerCollection. On construction it
 * subscribes to play-reset and restore events, then to the per-play events and the executer's
 * OnLogic tick unless the local game is only a network observer. Each handler walks the active
 * runners, usually in collection order and sometimes reversed, and forwards the event to the
 * Runner or its RunnerController. Runners enter play through InitNewRunner, which attaches the
 * base-touch handler, and leave through RemoveRunner, which detaches it; touching home plate
 * scores the runner through RunValidator. Dispose must be called to drop every subscription,
 * because the model singleton keeps references to these handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class RunnerDispatcher : IDisposable
    {
        /// <summary>
        /// Starts with an empty lambda so Invoke in DispatchInputCommandReceived never meets a null
        /// delegate, even with no subscribers.
        /// </summary>
        public event Action<Runner> OnInputReceived = a => { };

        #region Private Members
        private IExecute _executer;
        /// <summary>
        /// Built in the constructor from the model and the official scorer; receives scored runs
        /// through SubmitRun and is ticked from Execute only while the model says dispatchers
        /// should run.
        /// </summary>
        private RunValidator _runValidator;


        /// <summary>
        /// Guards RegisterDelegates and UnregisterDelegates so that repeated calls from OnPlayReset
        /// neither add the handlers twice nor remove handlers that were never added.
        /// </summary>
        private bool _isRegistered;

        #endregion //Private Members

        #region Good variables to look at

        /// <summary>
        /// Read from the model singleton on every access instead of being cached, so it always
        /// reflects the model's current collection.
        /// </summary>
        private RunnerCollection _runnerCollection
        {
            get { return ManagerSingleton<BallGameModel>.Instance.RunnerCollection; }
        }

        private Baseball Baseball
        {
            get { return ManagerSingleton<BallGameModel>.Instance.Baseball; }
        }

        private Base[] Bases
        {
            get { return ManagerSingleton<BallGameModel>.Instance.Bases; }
        }

        #endregion

        #region Initialization
        /// <summary>
        /// The runnerCollection argument is not stored; every runner lookup goes through the model
        /// singleton.
        /// </summary>
        public RunnerDispatcher(IExecute executer, RunnerCollection runnerCollection, OfficialScorer officialScorer)
        {
            _executer = executer;

            // These two subscriptions are made even for observers, because OnPlayReset is where a
            // multiplayer client switches between observer and player registration.
            ManagerSingleton<BallGameModel>.Instance.OnPlayReset += OnPlayReset;
            ManagerSingleton<BallGameModel>.Instance.OnRestoreInProgressGame += OnRestoreInProgressGame;

            _runValidator = new RunValidator(ManagerSingleton<BallGameModel>.Instance, officialScorer);

            // Register the delegates unless we are only observing a network game
            if (!IsNetworkObserver)
            {
                RegisterDelegates();
            }
        }

        public bool IsNetworkObserver
        {
            get { return ManagerSingleton<BallGameModel>.Instance.IsNetworkObserver; }
        }

        private bool IsMultiplayer
        {
            get
            {
                return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer;
            }
        }

        /// <summary>
        /// Detaching from the model is skipped when the singleton is no longer valid, since the
        /// model may be torn down before this object; the validator and the registered delegates
        /// are released after that either way.
        /// </summary>
        public void Dispose()
        {
            if (ManagerSingleton<BallGameModel>.IsValid())
            {
                ManagerSingleton<BallGameModel>.Instance.OnPlayReset -= OnPlayReset;
                ManagerSingleton<BallGameModel>.Instance.OnRestoreInProgressGame -= OnRestoreInProgressGame;
            }

            _runValidator.Dispose();
            UnregisterDelegates();
        }

        /// <summary>
        /// Idempotent: a second call returns at once, so each model event gets at most one copy of
        /// each handler.
        /// </summary>
        private void RegisterDelegates()
        {
            if (_isRegistered)
            {
                return;
            }

            _isRegistered = true;
            ManagerSingleton<BallGameModel>.Instance.OnPickOffIntent += OnPickOffIntent;
            ManagerSingleton<BallGameModel>.Instance.OnBallDead += OnBallDead;
            ManagerSingleton<BallGameModel>.Instance.OnOut += OnOut;
            ManagerSingleton<BallGameModel>.Instance.OnOffenseEvent += OnOffenseEvent;
            ManagerSingleton<BallGameModel>.Instance.OnPitchStarted += OnPitchStarted;
            ManagerSingleton<BallGameModel>.Instance.OnBallCaught += OnBallCaught;
            ManagerSingleton<BallGameModel>.Instance.OnCatchFailed += OnCatchFailed;
            ManagerSingleton<BallGameModel>.Instance.OnFoulTip += OnFoulTip;
            ManagerSingleton<BallGameModel>.Instance.OnRunToNextBase += OnRunToNextBase;
            ManagerSingleton<BallGameModel>.Instance.OnReturnToPreviousBase += OnReturnToPreviousBase;
            ManagerSingleton<BallGameModel>.Instance.OnStealAttempt += OnStealAttempt;
            ManagerSingleton<BallGameModel>.Instance.OnBasesBallArrivelTimes += OnBasesBallArrivelTimes;
            ManagerSingleton<BallGameModel>.Instance.OnBetweenHalfInningStarted += OnBetweenHalfInningStarted;
            ManagerSingleton<BallGameModel>.Instance.OnOutroStarted += OnOutroStarted;
            ManagerSingleton<BallGameModel>.Instance.OnBallFellInPlay += OnBallFirstGroundBounce;
            ManagerSingleton<BallGameModel>.Instance.OnOverthrow += OnOverthrow;

            // Hooks Execute into the executer's logic tick, so per-frame input handling and the
            // run-check timer only run while registered.
            _executer.OnLogic += Execute;
        }

        private void UnregisterDelegates()
        {
            if (!_isRegistered)
            {
                return;
            }

            _isRegistered = false;

            // The model may already be gone during shutdown; the executer tick below is still
            // removed in that case.
            if (ManagerSingleton<BallGameModel>.IsValid())
            {
                ManagerSingleton<BallGameModel>.Instance.OnPickOffIntent -= OnPickOffIntent;
                ManagerSingleton<BallGameModel>.Instance.OnBallDead -= OnBallDead;
                ManagerSingleton<BallGameModel>.Instance.OnOut -= OnOut;
                ManagerSingleton<BallGameModel>.Instance.OnOffenseEvent -= OnOffenseEvent;
                ManagerSingleton<BallGameModel>.Instance.OnPitchStarted -= OnPitchStarted;
                ManagerSingleton<BallGameModel>.Instance.OnBallCaught -= OnBallCaught;
                ManagerSingleton<BallGameModel>.Instance.OnCatchFailed -= OnCatchFailed;
                ManagerSingleton<BallGameModel>.Instance.OnFoulTip -= OnFoulTip;
                ManagerSingleton<BallGameModel>.Instance.OnRunToNextBase -= OnRunToNextBase;
                ManagerSingleton<BallGameModel>.Instance.OnReturnToPreviousBase -= OnReturnToPreviousBase;
                ManagerSingleton<BallGameModel>.Instance.OnStealAttempt -= OnStealAttempt;
                ManagerSingleton<BallGameModel>.Instance.OnBasesBallArrivelTimes -= OnBasesBallArrivelTimes;
                ManagerSingleton<BallGameModel>.Instance.OnBetweenHalfInningStarted -= OnBetweenHalfInningStarted;
                ManagerSingleton<BallGameModel>.Instance.OnOutroStarted -= OnOutroStarted;
                ManagerSingleton<BallGameModel>.Instance.OnBallFellInPlay -= OnBallFirstGroundBounce;
                ManagerSingleton<BallGameModel>.Instance.OnOverthrow -= OnOverthrow;
            }
            _executer.OnLogic -= Execute;
        }

#endregion //Initialization

        /// <summary>
        /// Batted-in and retired runners are always made inactive, while runners still on base are
        /// removed only when the caller asks for it.
        /// </summary>
        public void CleanupRunners(bool removeRunnersOnBase)
        {
            ClearRunnersBattedIn();
            ClearRunnersRetired();

            if (removeRunnersOnBase)
            {
                RemoveAllRunners();
            }
        }

        /// <summary>
        /// Uses the current batter's lineup entry, so the batter appears as a runner on the given
        /// base.
        /// </summary>
        public void DebugAddPlayerToBase(eBaseType startingBase)
        {
            InitNewRunner(ManagerSingleton<BallGameModel>.Instance.GetCurrentBatterEntry(), ManagerSingleton<BallGameModel>.Instance.OffenseUniform, startingBase);
        }
        public void AddRunnerToBase(LineupCard.BatterEntry runner, eBaseType startingBase)
        {
            InitNewRunner(runner, ManagerSingleton<BallGameModel>.Instance.OffenseUniform, startingBase);
        }

        /// <summary>
        /// Interval in seconds between checks on whether idle runners should break for the next
        /// base after a hit.
        /// </summary>
        private const float _runnerCheckToRunTime = 1f;
        /// <summary>
        /// Starts at -1, so no countdown runs until a frame without a live hit has primed the timer
        /// to the interval.
        /// </summary>
        private float _runnerCheckToRunTimer = -1f;

        /// <summary>
        /// Per logic tick: reads the offense player's input, ticks the run validator, and at fixed
        /// intervals after a hit asks runners safe on a base whether to run.
        /// </summary>
        private void Execute(float deltaTime)
        {
            var offensiveUser = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense();
            // Input is read only when the offense device is neither Ai nor LocalUserCount.
            if (offensiveUser.Device != GameFramework.Device.Ai &&
                offensiveUser.Device != GameFramework.Device.LocalUserCount)
            {
                // Outside fielding mode the only possible input is a steal; once the ball is in
                // play, advance and return commands are read as well.
                if (!ManagerSingleton<BallGameModel>.Instance.FieldingMode)
                {
                    HandleBaseStealingInputs();
                }
                else
                {
                    HandleBaseRunningInputs();
                }
            }

            if (ManagerSingleton<BallGameModel>.Instance.DispatchersShouldRun)
            {
                _runValidator.Execute();
            }

            //Execute Delay
            if (ManagerSingleton<BallGameModel>.Instance.WasBallHit && ManagerSingleton<BallGameModel>.Instance.Baseball != null)
            {
                // With a hit ball the timer counts down from 1; when it crosses zero it is reset
                // to 1 before the check, so checks repeat about once a second for as long as the
                // ball stays in play.
                if (_runnerCheckToRunTimer > 0)
                {
                    _runnerCheckToRunTimer -= deltaTime;
                    if (_runnerCheckToRunTimer <= 0)
                    {
                        _runnerCheckToRunTimer = _runnerCheckToRunTime;

                        // -1 is passed on when neither case below applies.
                        float timeToCatchBall = -1f;
                        Fielder fielderToCatch = ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.FocusedFielder;
                        // A squared speed below 0.5 (actual speed under about 0.71) treats the
                        // ball as nearly stopped, so the closest fielder and that fielder's time
                        // to the end of the trajectory are used instead of the focused fielder.
                        if (ManagerSingleton<BallGameModel>.Instance.Baseball.Velocity.sqrMagnitude < 0.5f)
                        {
                            fielderToCatch = ManagerSingleton<BallGameModel>.Instance.FielderCollection.ClosestFielder(null);
                            timeToCatchBall = CatchCalculator.GetCatchTimeToEndTrajectory(fielderToCatch);
                        }
                        else if (fielderToCatch != null && fielderToCatch.Catch != null && fielderToCatch.Catch.CatchType == eCatchType.Chasing)
                        {
                            // Squared speeds are compared to avoid a square root; for example a
                            // fielder with max speed 7 (49) cannot catch up to a ball moving at 8
                            // (64), so the catch time becomes float.MaxValue.
                            if (ManagerSingleton<BallGameModel>.Instance.Baseball.Velocity.sqrMagnitude > (fielderToCatch.MovementManager.MaxMoveSpeed * fielderToCatch.MovementManager.MaxMoveSpeed))
                            {
                                //The fielder cannot outrun the ball
                                timeToCatchBall = float.MaxValue;
                            }
                        }

                        foreach (Runner runner in _runnerCollection.ActiveRunners)
                        {
                            // Only runners standing safely on a base are asked; runners already
                            // moving are left alone.
                            if (runner.IsSafeAtCurrentBase)
                            {
                                runner.RunnerController.CheckShouldRunWhileIdling(timeToCatchBall);
                            }
                        }
                    }
                }
            }
            else
            {
                // Whenever no hit ball is live, the timer is held at the full interval, so the
                // first check after a hit comes about one second later.
                _runnerCheckToRunTimer = _runnerCheckToRunTime;
            }
        }

        /// <summary>
        /// On a new batter, a runner for that batter is spawned at home plate, except on an
        /// observer client.
        /// </summary>
        public void OnPlayReset(bool newHalfInning, bool newBatter)
        {
            if (newBatter && !IsNetworkObserver)
            {
                InitNewRunner(ManagerSingleton<BallGameModel>.Instance.GetCurrentBatterEntry(), ManagerSingleton<BallGameModel>.Instance.OffenseUniform, eBaseType.ke_HomePlate);
            }

            // If we are a multiplayer, make sure we are connected as a player
            // or as an observer
            if (IsMultiplayer)
            {
                if (IsNetworkObserver)
                {
                    UnregisterDelegates();
                }
                else
                {
                    RegisterDelegates();
                }
            }
        }

        /// <summary>
        /// Calls the reset with both flags false: no runner is spawned, and only the multiplayer
        /// registration is synced.
        /// </summary>
        private void OnRestoreInProgressGame()
        {
            OnPlayReset(false, false);
        }

        #region Private Methods

        #region Runner Controls

        /// <summary>
        /// Takes the first inactive runner from the collection, so its pool must have one free; the
        /// base-touch handler is attached before activation.
        /// </summary>
        private void InitNewRunner(LineupCard.BatterEntry lineupEntry, UniformInfo uniform, eBaseType currentBase)
        {
            Runner newRunner = _runnerCollection.InactiveRunners.First();
            newRunner.OnBaseTouched += OnRunnerTouchedBase;
            newRunner.ActivateNewRunner(lineupEntry, uniform, currentBase);
        }
        
        /// <summary>
        /// Counterpart of InitNewRunner: detaches the base-touch handler so a removed runner can no
        /// longer trigger scoring, then sets the new state.
        /// </summary>
        public void RemoveRunner(Runner runner, Runner.eActiveState newState)
        {
            runner.OnBaseTouched -= OnRunnerTouchedBase;
            runner.ActiveState = newState;
        }
        #endregion Runner Controls

        #region Cleanup Methods

        /// <summary>
        /// Only the state is changed; within this class runners reach the batted-in and retired
        /// lists through RemoveRunner, which has already detached the base-touch handler.
        /// </summary>
        private void ClearRunnersFromList(List<Runner> runners)
        {
            for (int i = 0; i < runners.Count; i++)
            {
                runners[i].ActiveState = Runner.eActiveState.Inactive;
            }
        }

        private void ClearRunnersBattedIn()
        {
            ClearRunnersFromList(_runnerCollection.BattedInRunners.List());
        }

        private void ClearRunnersRetired()
        {
            ClearRunnersFromList(_runnerCollection.RetiredRunners.List());
        }
        #endregion //Cleanup Methods

        #endregion //Private Methods

        #region Event Listners

        #region Runner Collection Activation Events
        /// <summary>
        /// Every base touch is reported to the model; only a touch of home plate scores.
        /// </summary>
        private void OnRunnerTouchedBase(Runner runner, Base touchedBase)
        {
            ManagerSingleton<BallGameModel>.Instance.DispatchRunnerTouchedBase(runner, touchedBase.BaseType);

            if (touchedBase.BaseType == eBaseType.ke_HomePlate)
            {
                ScoreRunner(runner);
            }
        }

        /// <summary>
        /// The runner always leaves the active set as BattedIn; the happy face and the walk to the
        /// dugout are skipped when the model reports a home run.
        /// </summary>
        private void ScoreRunner(Runner runner)
        {
            RemoveRunner(runner, Runner.eActiveState.BattedIn);
            // Home Runs don't go back to dugout------------------------------------------
            if (!ManagerSingleton<BallGameModel>.Instance.IsBallHomeRun)
            {
                FacialAnimHelper.UpdateFacialMood(FacialAnimHelper.AnimType.Happy, runner);
                runner.GoBackToDugout(Character.eReturnToDugoutReason.RunScored);
            }
            // A run is submitted to the validator only while a play is active.
            if (ManagerSingleton<BallGameModel>.Instance.PlayActive)
            {
                _runValidator.SubmitRun(runner);
            }
        }

        private void OnOut(Runner runner, eOutType outType, int playOutCount)
        {
            // The rundown-ended event is dispatched before the runner is removed, while it is
            // still active.
            if (runner.IsInRunDown)
            {
                ManagerSingleton<BallGameModel>.Instance.DispatchRunDownEnded(runner);
            }

            FacialAnimHelper.UpdateFacialMood(FacialAnimHelper.AnimType.Frustrated, runner);

            // Retired runners stay in that state until CleanupRunners clears them.
            RemoveRunner(runner, Runner.eActiveState.Retired);
            runner.OutReason = outType;
            runner.GoBackToDugout(Character.eReturnToDugoutReason.Out);
        }

        private void RemoveAllRunners()
        {
            // Iterates a copied list from the reverse view, so changing states inside the loop
            // does not disturb the iteration.
            foreach (Runner runner in _runnerCollection.ActiveRunnersReverse.List())
            {
                RemoveRunner(runner, Runner.eActiveState.Inactive);
            }
        }

        /// <summary>
        /// Returns the first active runner, in collection order, whose next base matches, or null
        /// if none does.
        /// </summary>
        public Runner GetRunnerWithNextBase(eBaseType baseType)
        {
            foreach (Runner runner in _runnerCollection.ActiveRunners)
            {
                if (runner.NextBase.BaseType == baseType)
                {
                    return runner;
                }
            }

            return null;
        }

        /// <summary>
        /// First match in collection order, or null when no active runner is at that location.
        /// </summary>
        public Runner GetRunnerAtLocation(eBaseType baseType)
        {
            foreach (Runner runner in _runnerCollection.ActiveRunners)
            {
                if (runner.IsAtLocation(baseType))
                {
                    return runner;
                }
            }

            return null;
        }

        #endregion //Runner Collection Activation Events

        #region Runner Movement Events

        private void OnWalk()
        {
            AwardFirstBaseToBatter();
        }

        /// <summary>
        /// Reverse order moves the lead forced runners first, so each runner's next base is being
        /// vacated before the runner behind walks into it.
        /// </summary>
        private void AwardFirstBaseToBatter()
        {
            foreach (Runner runner in _runnerCollection.ActiveRunnersReverse)
            {
                if (runner.IsForcedOut)
                {
                    runner.WalkToNextBase();
                }
            }
        }

        /// <summary>
        /// Passes false, so the running decision does not test aggressiveness.
        /// </summary>
        public void OnBasesBallArrivelTimes()
        {
            UpdateRunnersTargetBase(false);
        }

        /// <summary>
        /// Packs the next bases of the non-batter runners into flags: next base second adds 1,
        /// third adds 2, home adds 4. For example, runners heading to second and to home give 1 + 4
        /// = 5.
        /// </summary>
        public RunnersOnBase GetRunnersOnBase()
        {
            int value = 0;
            foreach (Runner runner in _runnerCollection.ActiveRunners)
            {
                if (!runner.IsBatter)
                {
                    value += (1 * (runner.NextBase.BaseType == eBaseType.ke_SecondBase ? 1 : 0));
                    value += (2 * (runner.NextBase.BaseType == eBaseType.ke_ThirdBase ? 1 : 0));
                    value += (4 * (runner.NextBase.BaseType == eBaseType.ke_HomePlate ? 1 : 0));
                }
            }
            return (RunnersOnBase)value;
        }

        #endregion //Runner Movement Events

        #region Game State Events

        /// <summary>
        /// Both half-inning breaks and the outro clear the field in the same way.
        /// </summary>
        public void OnBetweenHalfInningStarted()
        {
            ForceRunnerToDugout();
        }

        private void OnOutroStarted()
        {
            ForceRunnerToDugout();
        }

        /// <summary>
        /// Every active runner is retired and sent to the dugout with no reason given.
        /// </summary>
        private void ForceRunnerToDugout()
        {
            foreach (Runner runner in _runnerCollection.ActiveRunners)
            {
                RemoveRunner(runner, Runner.eActiveState.Retired);
                runner.GoBackToDugout(Character.eReturnToDugoutReason.None);
            }
        }

        /// <summary>
        /// Each runner and its controller are told about the hit separately.
        /// </summary>
        public void OnBallHit(eHitType hitType)
        {
            foreach (Runner runner in _runnerCollection.ActiveRunners)
            {
                runner.OnBallHit(hitType);
                runner.RunnerController.OnBallHit(hitType);
            }
        }

        /// <summary>
        /// Each active runner is placed by the dead ball's free-base count counted from its
        /// starting base; landing on home plate with a nonzero count scores the runner, otherwise
        /// the runner is put on the target base and forced idle.
        /// </summary>
        private void OnBallDead(eDeadBallType deadBallType)
        {
            foreach (Runner runner in _runnerCollection.ActiveRunners)
            {
                uint baseCount = deadBallType.FreeBaseCount();
                eBaseType targetBase = ((eBaseType)runner.StartBase.Type).AddBases(baseCount);

                // A count of zero never scores, even when AddBases yields home plate, so a runner
                // starting at home is put back at home.
                bool scored = (targetBase == eBaseType.ke_HomePlate) && baseCount != 0;
                if (scored)
                {
                    ScoreRunner(runner);
                }
                else
                {
                    runner.CurrentBase = Bases[(int)targetBase];
                    runner.ForceIdle();
                }
            }

            // Runners already batted in during the play are replayed from their start base; those
            // whose award falls short of home are reactivated on that base, and the handler
            // removed by ScoreRunner is attached again.
            foreach (Runner m_BattedInRunner in _runnerCollection.BattedInRunners.List())
            {
                uint baseCount = deadBallType.FreeBaseCount();
                eBaseType targetBase = ((eBaseType)m_BattedInRunner.StartBase.Type).AddBases(baseCount);

                if (targetBase != eBaseType.ke_HomePlate)
                {
                    m_BattedInRunner.CurrentBase = Bases[(int)targetBase];
                    m_BattedInRunner.SetPosition_XZ(m_BattedInRunner.CurrentBase.GetXZPosition());
                    m_BattedInRunner.ForceIdle();

                    m_BattedInRunner.ActiveState = Runner.eActiveState.Active;
                    m_BattedInRunner.OnBaseTouched += OnRunnerTouchedBase;
                }
            }

            // The batter's award is handled last, after the other runners have been put on their
            // awarded bases.
            if (deadBallType.AwardFirstBaseToBatter(ManagerSingleton<BallGameModel>.Instance.CurrentBatter))
            {
                AwardFirstBaseToBatter();
            }
        }

        public void OnCatchFailed(bool isError, Fielder failedCatcher)
        {
            foreach (Runner runner in _runnerCollection.ActiveRunners)
            {
                // Only controllers that report themselves dispatchable receive the failed catch.
                if (runner.RunnerController.IsDispatchable)
                {
                    runner.RunnerController.OnCatchFailed(isError, failedCatcher);
                }
            }
        }

        /// <summary>
        /// Only walks are acted on; every other offense event is ignored here.
        /// </summary>
        public void OnOffenseEvent(eOffenseEvent offenseEvent, Runner runner, uint runnersOnBase)
        {
            if (offenseEvent == eOffenseEvent.Walk)
            {
                OnWalk();
            }
        }

        #endregion //Game State Events

        #region PlayBall RunningInput Events

        /// <summary>
        /// Runs only while a hit, pick-off play or steal is in progress, and never while a pick-off
        /// itself is set.
        /// </summary>
        public void UpdateRunnersTargetBase(bool testAggressiveness)
        {
            if ((ManagerSingleton<BallGameModel>.Instance.WasBallHit || ManagerSingleton<BallGameModel>.Instance.DuringPickOffPlay || ManagerSingleton<BallGameModel>.Instance.StealAttemptOngoing) && !ManagerSingleton<BallGameModel>.Instance.PickOff)
            {
                foreach (Runner runner in _runnerCollection.ActiveRunners)
                {
                    // A runner is only considered for running when its running mode is NextBase
                    // and its next base is open; its lead is then measured against the ball's
                    // arrival time there.
                    bool baseOpen = IsBaseOpen(runner, runner.NextBase.BaseType);
                    bool shouldRun = false;
                    if (runner.RunningMode == Runner.eRunningMode.NextBase && baseOpen)
                    {
                        float timeToTargetBase = ManagerSingleton<BallGameModel>.Instance.GetTimeForBallToArriveAtBase(runner.NextBase.BaseType);
                        float runnerLead = runner.GetRunnerLeadAtBase(runner.NextBase, false, timeToTargetBase);

                        shouldRun = runner.RunnerController.ShouldRun(runnerLead, testAggressiveness);
                    }

                    if (!runner.IsBatting && !runner.IsTagging && shouldRun)
                    {
                        // Even when the controller wants to run, the move is dispatched only once
                        // the ball has touched the ground or with more than one out.
                        if (ManagerSingleton<BallGameModel>.Instance.HasBallTouchedGround || ManagerSingleton<BallGameModel>.Instance.Outs > 1)
                        {
                            ManagerSingleton<BallGameModel>.Instance.DispatchRunToNextBase(runner, false, false, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Home plate is always open, as is first base for the batter; any other base is closed if
        /// another runner stands on it without a target other than that base, or is heading to it
        /// next.
        /// </summary>
        public bool IsBaseOpen(Runner runner, eBaseType theBase)
        {
            // First, do we have any responsibility to that base?
            // Do we have a runner running to that base (don't come out of the dugout)?
            bool baseIsOpen = true;
            if ((runner.IsBatter && theBase == eBaseType.ke_FirstBase) || theBase == eBaseType.ke_HomePlate)
            {
                return true;
            }

            foreach (Runner theRunner in _runnerCollection.ActiveRunners)
            {
                if (theRunner != runner)
                {
                    if (theRunner.CurrentBase.BaseType == theBase) // current base check
                    {
                        if (theRunner.TargetBase == null || theRunner.TargetBase == theRunner.CurrentBase) // if no target base then we can't leave base
                        {
                            baseIsOpen = false;
                            break;
                        }
                    }

                    if (theRunner.NextBase.BaseType == theBase) // next base check
                    {
                        baseIsOpen = false;
                    }
                }

                if (!baseIsOpen)
                {
                    break;
                }
            }

            return baseIsOpen;
        }

        public bool IsPreviousBaseOpen(Runner runner)
        {
            // A runner on home plate has nothing behind it, so the base is open; otherwise each
            // runner ranked below it by CompareStartBase must be headed, or moving, to a base
            // before this runner's base.
            if (runner.CurrentBase.Type != eThrowLocation.ke_HomePlate)
            {

                foreach (Runner theRunner in _runnerCollection.ActiveRunnersReverse)
                {
                    if (_runnerCollection.CompareStartBase(runner, theRunner) < 0)
                    {
                        bool isTargetingRunner = theRunner.NextBase.Type < runner.CurrentBase.Type;
                        bool isMovingTowardsRunner = theRunner.TargetBase != null && theRunner.TargetBase.Type < runner.CurrentBase.Type;

                        if (!isTargetingRunner && !isMovingTowardsRunner)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        bool BallWasHitAndNotCatched()
        {
            return Baseball.IsHit;
        }

        #endregion //PlayBall RunningInput Events

        #region StealManager Events

        /// <summary>
        /// previousRunner carries the runner from the previous iteration, so a runner is not sent
        /// to steal a base that the previous runner started on while still having no target base.
        /// </summary>
        public void OnPitchStarted()
        {
            Runner previousRunner = null;
            foreach (Runner theRunner in _runnerCollection.ActiveRunners)
            {
                if (previousRunner == null || previousRunner.StartBase != theRunner.NextBase || previousRunner.TargetBase != null)
                {
                    // The batter never steals; every other candidate asks its controller before a
                    // steal attempt is dispatched to its next base.
                    if (!theRunner.IsBatting && theRunner.RunnerController.ShouldSteal())
                    {
                        ManagerSingleton<BallGameModel>.Instance.DispatchStealAttempt((eBaseType)theRunner.NextBase.Type, theRunner, false);
                    }
                }
                previousRunner = theRunner;
            }
        }

        public void OnBallCaught(Fielder ballCatcher, CatchInfo catchInfo)
        {
            // Only the first catch of the ball in an active sacrifice play, in fielding mode,
            // tells runners that a fly ball was caught.
            if (ManagerSingleton<BallGameModel>.Instance.FieldingMode && ManagerSingleton<BallGameModel>.Instance.PlayActive && ManagerSingleton<BallGameModel>.Instance.SacrificeMode && Baseball.CatchCount == 1)
            {
                foreach (Runner theRunner in _runnerCollection.ActiveRunners)
                {
                    theRunner.RunnerController.OnFlyBallCaught();
                }
            }
        }

        private void OnBallFirstGroundBounce()
        {
            foreach (Runner theRunner in _runnerCollection.ActiveRunners)
            {
                if (theRunner.RunnerController.IsDispatchable)
                {
                    theRunner.RunnerController.OnBallTouchedGround();
                }
            }
        }

        /// <summary>
        /// The overthrow location and ball velocity are passed unchanged to each dispatchable
        /// controller.
        /// </summary>
        private void OnOverthrow(eThrowLocation throwLocation, Vector3 ballVelocity)
        {
            foreach (Runner theRunner in _runnerCollection.ActiveRunners)
            {
                if (theRunner.RunnerController.IsDispatchable)
                {
                    theRunner.RunnerController.OnOverthrow(throwLocation, ballVelocity);
                }
            }
        }
        #endregion //StealManager Events

        #region PlayManager Events

        public void OnFoulTip()
        {
            foreach (Runner theRunner in _runnerCollection.ActiveRunners)
            {
                // Runners not starting at home and not stealing go back to their bases on a foul
                // tip.
                if (theRunner.StartBase.Type != eThrowLocation.ke_HomePlate && !theRunner.IsStealing)
                {
                    theRunner.ReturnToCurrentBase();
                }
            }
        }

        public void OnStealAttempt(eBaseType stolenBase, Runner runner)
        {
            foreach (Runner theRunner in _runnerCollection.ActiveRunners)
            {
                // When a steal starts, other runners that have no target base return to their
                // bases.
                if (theRunner.StartBase.Type != eThrowLocation.ke_HomePlate && theRunner.TargetBase == null)
                {
                    theRunner.ReturnToCurrentBase();
                }
            }
        }
        #endregion //PlayManager Events

        #region InputManager Events

        public void DispatchInputCommandReceived(Runner runner)
        {
            OnInputReceived.Invoke(runner);
        }

        #endregion //InputManager Events

        #region RunnerController Events

        /// <summary>
        /// User input first takes control away from the controller's AI; the steal flag then
        /// selects stealing, otherwise a double, otherwise a plain run to the next base.
        /// </summary>
        public void OnRunToNextBase(Runner runner, bool userInput, bool steal, bool takeDouble)
        {
            if (userInput)
            {
                runner.RunnerController.OverrideAi();
            }

            runner.StealAttempt = steal;
            runner.IsStealing = steal;

            if (steal)
            {
                runner.StealNextBase();
            }
            else if (takeDouble)
            {
                runner.RunDouble();
            }
            else
            {
				runner.RunToNextBase();
            }

            // check if a runner ahead of us needs to run to their next base
            Runner runnerAtNextBase = GetRunnerAtNextBase(runner);
            if (runnerAtNextBase != null)
            {
                if (!runnerAtNextBase.IsSliding && runnerAtNextBase.CurrentBase.BaseType < eBaseType.ke_HomePlate && !runnerAtNextBase.IsVeering)
                {
                    ManagerSingleton<BallGameModel>.Instance.DispatchRunToNextBase(runnerAtNextBase, userInput, steal, false);
                }
            }
        }

        public void OnReturnToPreviousBase(Runner runner, eThrowLocation location, bool userInput)
        {
            if (userInput)
            {
                runner.RunnerController.OverrideAi();
            }

            // Requests for the current base or the base one before it are acted on; any other
            // location is ignored.
            if (location == runner.CurrentBase.Type)
            {
                runner.ReturnToCurrentBase();
            }
            else if (location == runner.CurrentBase.Type - 1)
            {
                runner.ReturnToPreviousBase();
            }
        }

        /// <summary>
        /// Among runners ranked above this one by CompareStartBase, returns the first whose current
        /// base is this runner's target base.
        /// </summary>
        private Runner GetRunnerAtNextBase(Runner runner)
        {
            foreach (Runner loopRunner in _runnerCollection.ActiveRunners)
            {
                if (_runnerCollection.CompareStartBase(runner, loopRunner) > 0)
                {
                    if (loopRunner.CurrentBase == runner.TargetBase)
                    {
                        return loopRunner;
                    }
                }
            }

            return null;

        }

        /// <summary>
        /// Mirror of GetRunnerAtNextBase: among runners ranked below, returns the first targeting
        /// this runner's current base.
        /// </summary>
        private Runner GetRunnerTargettingCurrentBase(Runner runner)
        {
            foreach (Runner loopRunner in _runnerCollection.ActiveRunners)
            {
                if (_runnerCollection.CompareStartBase(runner, loopRunner) < 0)
                {
                    if (loopRunner.TargetBase == runner.CurrentBase)
                    {
                        return loopRunner;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The batter's controller is reset, and every other active runner is told about the
        /// pick-off.
        /// </summary>
        private void OnPickOffIntent(eThrowLocation LocationType)
        {
            foreach (Runner runner in _runnerCollection.ActiveRunners)
            {
                if (runner.IsBatting)
                {
                    runner.BatterController.Reset();

                }
                else
                {
                    runner.RunnerController.OnPickOff();
                }
            }
        }

        #endregion //RunnerController Events


        #region Miscellaneous Helpers
        /// <summary>
        /// Goes through the reversed list, so lead runners receive their return command first.
        /// </summary>
        private void ReturnAllRunnerToPreviousBase()
        {
            foreach (Runner runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunnersReverse)
            {
                ReturnToBase(runner);
            }
        }

        private void AdvanceAllRunnerToNextBase()
        {
            foreach (Runner runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners)
            {
                AdvanceToBase(runner);
            }
        }
        #endregion //Miscellaneous Helpers

        #region Readded input handling
        /// <summary>
        /// A quadrant direction picks a base and is paired with the advance or return button; the
        /// bumpers for all runners are checked only when no quadrant is held.
        /// </summary>
        private RunnerInput RunningInput(out eThrowLocation targetBase)
        {
            targetBase = eThrowLocation.ke_None;
            RunnerInput output = RunnerInput.None;

            int user = (int)ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense().Device;
            targetBase = InputUtils.GetTargetBaseFromQuandrant(user);
            if (targetBase != eThrowLocation.ke_None)
            {
                if (InputManagerAbstractionLayer.Instance.GetButtonDown(InputUtils.GetInputName(InputUtils.eInput.Running_Advance, user)))
                {
                    output = RunnerInput.Advance;
                }
                else if (InputManagerAbstractionLayer.Instance.GetButtonDown(InputUtils.GetInputName(InputUtils.eInput.Running_Return, user)))
                {
                    output = RunnerInput.Return;
                }
            }
            else if (InputManagerAbstractionLayer.Instance.GetButtonDown(InputUtils.GetInputName(InputUtils.eInput.UI_LeftBumper, user)))
            {
                output = RunnerInput.AdvanceAll;
            }
            else if (InputManagerAbstractionLayer.Instance.GetButtonDown(InputUtils.GetInputName(InputUtils.eInput.UI_RightBumper, user)))
            {
                output = RunnerInput.ReturnAll;
            }

            return output;
        }

        private void HandleBaseRunningInputs()
        {
            eThrowLocation location;
            RunnerInput input = RunningInput(out location);
            switch (input)
            {
                case RunnerInput.Advance:
                    // GetBase turns the throw location into a base type, and the per-base overload
                    // then picks which runner receives it.
                    AdvanceToBase(location.GetBase());
                    break;
                case RunnerInput.Return:
                    ReturnToBase(location.GetBase());
                    break;
                case RunnerInput.AdvanceAll:
                    AdvanceAllRunnerToNextBase();
                    break;
                case RunnerInput.ReturnAll:
                    ReturnAllRunnerToPreviousBase();
                    break;
            }
        }

        /// <summary>
        /// Before the ball is in play, only advance input is used, and it is turned into a steal.
        /// </summary>
        public void HandleBaseStealingInputs()
        {
            eThrowLocation location;
            RunnerInput input = RunningInput(out location);
            switch (input)
            {
                case RunnerInput.Advance:
                    StealBase(location.GetBase());
                    break;
            }
        }

        /// <summary>
        /// None is the last value, not the default, which is why RunningInput sets output to None
        /// explicitly.
        /// </summary>
        enum RunnerInput { Advance, Return, AdvanceAll, ReturnAll, None };
        #endregion //Readded input handling

        /// <summary>
        /// First base is never a target for this command. Otherwise the first runner that is either
        /// headed to the target without yet targeting it, or headed to the previous base and
        /// targeting it, is advanced; for a target of third, the previous base is second.
        /// </summary>
        public void AdvanceToBase(eBaseType targetBase)
        {
            if (targetBase == eBaseType.ke_FirstBase)
            {
                return;
            }

            eBaseType previousBase = targetBase.PreviousBaseLimitToFirstBase();

            foreach (Runner runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners)
            {
                // A runner with no target base counts as targeting its current base.
                eBaseType runnerTargetBase = runner.TargetBase == null ? runner.CurrentBase.BaseType :
                                                                            runner.TargetBase.BaseType;
                if ((runner.NextBase.BaseType == targetBase && runnerTargetBase != targetBase) ||
                    (runner.NextBase.BaseType == previousBase && runnerTargetBase == previousBase))
                {
                    AdvanceToBase(runner);
                    break;
                }
            }
        }

        /// <summary>
        /// The first active runner whose next base is the target tries the steal; later matches are
        /// skipped.
        /// </summary>
        public void StealBase(eBaseType targetBase)
        {
            foreach (Runner runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunners)
            {
                if (runner.NextBase.BaseType == targetBase)
                {
                    StealBase(runner);
                    break;
                }
            }
        }

        /// <summary>
        /// Mirror of the base-type AdvanceToBase: scanned in reverse, skipping runners on home
        /// plate, the first runner on the base without yet targeting it, or on the following base
        /// and targeting it, is sent back.
        /// </summary>
        public void ReturnToBase(eBaseType targetBase)
        {
            eBaseType nextBase = targetBase.NextBaseLimitToHomePlate();

            foreach (Runner runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.ActiveRunnersReverse)
            {
                eBaseType runnerTargetBase = runner.TargetBase == null ? runner.CurrentBase.BaseType :
                                                                        runner.TargetBase.BaseType;
                if (runner.CurrentBase.BaseType != eBaseType.ke_HomePlate &&
                    ((runner.CurrentBase.BaseType == targetBase && runnerTargetBase != targetBase) ||
                    (runner.CurrentBase.BaseType == nextBase && runnerTargetBase == nextBase)))
                {
                    ReturnToBase(runner);
                    break;
                }
            }
        }

        /// <summary>
        /// A user steal is honored only after the pitcher has started the pitch and before it has
        /// been caught.
        /// </summary>
        public void StealBase(Runner runner)
        {
            Fielder pitcherFielder = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Get(eDefensePosition.ke_Pitcher);

            if (pitcherFielder.PitchStarted && !ManagerSingleton<BallGameModel>.Instance.WasPitchCaught)
            {
                runner.RunnerController.UserStealBase();
            }
        }

        public void AdvanceToBase(Runner runner)
        {
            runner.RunnerController.UserAdvanceToBase();
        }

        public void ReturnToBase(Runner runner)
        {

            runner.RunnerController.UserReturnToBase();
        }

        #endregion //Event Listners
    }
}
