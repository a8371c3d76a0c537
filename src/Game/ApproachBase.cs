namespace Game
{
    /// <summary>
    /// The runner's arrival at a base: the approach animation (stride, stretch or slide) carries
    /// him onto the bag; once he is on it, or the animation is done, the target counts as
    /// reached and the runner's OnTargetReached settles him on the base. A runner sent back from
    /// his lead is carried back by the lead-off animation itself, so he is settled at once; one sent
    /// back to his base (no target base) touches the base he approached.
    /// </summary>
    public class ApproachBase : RunnerAction
    {
        private const float kOnBaseDistance = 0.1f;

        private bool _targetReached;
        private Base _base;

        public ApproachBase(Runner runner, Base approachingBase, bool pickoff)
            : base(runner, ManagerSingleton<BallGameModel>.Instance.PlayLocation, runner.RunnerController, null)
        {
            _base = approachingBase;
            ActionTarget = approachingBase.RunnerPosition.ToVector2XZ();
            runner.StateApproachBaseStatus.Reset();

            // Removed in Stop, like the other runner actions.
            OnTargetReached += Runner.OnTargetReached;
        }

        public override eActionType ActionType
        {
            get { return eActionType.ApproachBase; }
        }

        public override void Stop()
        {
            base.Stop();

            OnTargetReached -= Runner.OnTargetReached;
        }

        protected override void ExecuteAI_Impl(float deltaTime)
        {
            CheckOnBase();
        }

        protected override void ExecuteUser_Impl(float deltaTime)
        {
            CheckOnBase();
        }

        private void CheckOnBase()
        {
            if (_targetReached)
            {
                return;
            }

            bool onBase = (Runner.GetXZPosition() - ActionTarget).magnitude <= kOnBaseDistance;
            bool approachDone = Runner.StateApproachBaseStatus.CurrentAnimationStatus == eAnimationStatus.Finished
                || Runner.GetComponent<RunnerStateMachine>().GetCurrentState() is RunnerStateLeadOff;

            if (onBase || approachDone)
            {
                _targetReached = true;
                // A runner sent back to his base (no target base) touches the base he approached.
                if (Runner.TargetBase == null)
                {
                    Runner.SetPosition(_base.RunnerPosition);
                    Runner.DispatchBaseTouched(_base);
                }
                DispatchTargetReached();
            }
        }
    }
}
