using UnityEngine;

namespace Game
{
    /// <summary>
    /// Computer base runner: runs when he beats the ball to the next base by a safety margin,
    /// runs on ground balls when forced, holds on balls in the air until they are caught or drop,
    /// and tags up on a caught fly when he can make the next base.
    /// </summary>
    public class AiRunnerController : BaseRunnerController
    {
        /// <summary>
        /// Seconds a runner wants to beat the ball by before he goes.
        /// </summary>
        private const float kSafetyMargin = 0.3f;

        /// <summary>
        /// Largest random change of the margin for an aggressive decision.
        /// </summary>
        private const float kAggressivenessRange = 0.3f;

        public AiRunnerController(Runner runner) : base(runner)
        {
        }

        public override bool ShouldRun(float runnerLeadOnBall, bool testAggressiveness)
        {
            float margin = kSafetyMargin;
            if (testAggressiveness)
            {
                margin += Random.Range(-kAggressivenessRange, kAggressivenessRange);
            }

            return runnerLeadOnBall > margin;
        }

        public override void OnBallHit(eHitType hitType)
        {
            if (Runner.IsBatter)
            {
                return;
            }

            switch (hitType)
            {
                case eHitType.Bunt:
                case eHitType.FastGroundBall:
                case eHitType.SlowGroundBall:
                    if (Runner.IsForceOutPossible)
                    {
                        RunToNextBase(false);
                    }
                    break;
                case eHitType.FlyBall:
                case eHitType.LineDrive:
                case eHitType.PopUp:
                    Runner.WaitForCatch();
                    break;
            }
        }

        public override void OnBallTouchedGround()
        {
            if (Runner.IsWaitingForCatch)
            {
                RunToNextBase(false);
            }
        }

        /// <summary>
        /// Off the base: back to it. On it: tag up and go when the next base can be made.
        /// </summary>
        public override void OnFlyBallCaught()
        {
            base.OnFlyBallCaught();

            if (Runner.IsBatter || Runner.NextBase == null)
            {
                return;
            }

            if (!Runner.IsTouchingCurrentBase)
            {
                ManagerSingleton<BallGameModel>.Instance.DispatchReturnToPreviousBase(Runner, Runner.CurrentBase.Type, false);
            }
            else if (ShouldRun(Runner.GetRunnerLeadOnSacrificeFly(ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime), false))
            {
                Runner.TagForSacrificeFly();
            }
        }

        public void OnCatchFailed(bool isError, Fielder failedCatcher)
        {
            if (Runner != null && Runner.IsWaitingForCatch)
            {
                RunToNextBase(false);
            }
        }

        /// <summary>
        /// A runner standing on his base goes when the ball is still far enough away and the next
        /// base is open (no runner holds it or heads for it).
        /// </summary>
        public override void CheckShouldRunWhileIdling(float catchTime)
        {
            if (catchTime < 0.0f || Runner.NextBase == null || Runner.CurrentBase == null ||
                Runner.CurrentBase.BaseType == eBaseType.ke_HomePlate && !Runner.IsBatter ||
                !ManagerSingleton<BallGameModel>.Instance.RunnerDispatcher.IsBaseOpen(Runner, Runner.NextBase.BaseType))
            {
                return;
            }

            float ballArrivalTime = ManagerSingleton<BallGameModel>.Instance.GetTimeForBallToArriveAtBase(Runner.NextBase.BaseType, catchTime);
            if (ShouldRun(Runner.GetRunnerLeadAtBase(Runner.NextBase, false, ballArrivalTime), true))
            {
                RunToNextBase(false);
            }
        }

        public override void OnOverthrow(eThrowLocation throwLocation, Vector3 ballVelocity)
        {
            if (Runner.NextBase == null)
            {
                return;
            }

            if (ShouldRun(Runner.GetRunnerLeadAtBase(Runner.NextBase, false, Runner.NextBase.BallArrivalTime), false))
            {
                RunToNextBase(false);
            }
        }

        /// <summary>
        /// The batter-runner stretches a hit into a double when he beats the ball to second.
        /// </summary>
        public override bool CanTakeDouble()
        {
            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
            Base secondBase = model.Bases[(int)eBaseType.ke_SecondBase];
            float ballArrivalTime = model.GetTimeForBallToArriveAtBase(eBaseType.ke_SecondBase);
            float runnerArrivalTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime +
                                      (secondBase.RunnerPosition - Runner.GetPosition()).magnitude / Runner.BaserunningSpeed;

            return ShouldRun(ballArrivalTime - runnerArrivalTime, false);
        }

        private void RunToNextBase(bool takeDouble)
        {
            ManagerSingleton<BallGameModel>.Instance.DispatchRunToNextBase(Runner, false, false, takeDouble);
        }
    }
}
