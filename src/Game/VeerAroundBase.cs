using UnityEngine;

namespace Game
{
    /// <summary>
    /// Runner action that moves along a curve through the next base to the final base, touching the
    /// next base on the way and stopping at the final one.
    /// </summary>
    public class VeerAroundBase : RunnerAction
    {
        private VeerCurve _veerCurve;
        private VeerCurve _nextCurve;
        private Base _finalBaseTarget;
        private Base _currentBaseTarget;

        public VeerAroundBase(Runner runner, float runSpeed, Base nextBase, Base finalBase, eDefensePosition playLocation, RunnerController runnerController) :
            base(runner, playLocation, runnerController, null)
        {
            // Runs before MaxMovingSpeed is replaced by runSpeed, so the current speed comes from
            // the previous maximum.
            Agent.MovingSpeed = Agent.MaxMovingSpeed;

            //The next base target is our curve target
            _finalBaseTarget = finalBase;
            CurrentBaseTarget = nextBase;

            //Used by the bases to detect if this runner is veering or not
            runner.VeerTargetBase = finalBase;

            //The final target is the end cap of the veer
            ActionTarget = finalBase.RunnerPosition.ToVector2XZ();

            //Update the moving speed with the desired run speed
            Agent.MaxMovingSpeed = runSpeed;

            //First curve goes to the immediate next base
            _veerCurve = new VeerCurve(true, runner.GetPosition().ToVector2XZ(), CurrentBaseTarget, runner.MaxMovingSpeed, SimulationManager.Instance.CurrentPlayTime);

            runner.IsVeering = true;

            // Paired with the unsubscribe in Stop; each constructed action adds one handler, so
            // Stop must run before the action is dropped.
            OnTargetReached += Runner.OnTargetReached;
        }

        public override eActionType ActionType
        {
            get { return eActionType.VeerAroundBase; }
        }

        /// <summary>
        /// The base if we continue to round bases
        /// </summary>
        public eBaseType FinalBaseTargetType
        {
            get { return _finalBaseTarget != null ? _finalBaseTarget.BaseType : eBaseType.ke_None; }
        }

        /// <summary>
        /// The base we are currently rounding to
        /// </summary>
        public Base CurrentBaseTarget
        {
            get
            {
                return _currentBaseTarget;
            }
            set
            {
                _currentBaseTarget = value;
            }
        }

        public override void Stop()
        {
            base.Stop();

            OnTargetReached -= Runner.OnTargetReached;

            Runner.IsVeering = false;
            Runner.VeerTargetBase = null;
        }

        /// <summary>
        /// Increment the final and next curve's base targets
        /// </summary>
        public void IncrementBaseTargets()
        {
            // Limit is the base after the one the runner currently holds; targets only advance
            // while the final target has not passed it.
            eBaseType limit = Runner.CurrentBase.BaseType.NextBaseLimitToHomePlate();

            //Special case home plate to first base
            if (Runner.CurrentBase.BaseType == eBaseType.ke_HomePlate)
            {
                limit = eBaseType.ke_FirstBase;
            }


            // Compares base types by their enum order, so the bases must be declared in running
            // order.
            if (_finalBaseTarget.BaseType <= limit)
            {
                eBaseType baseTargetLimit = _finalBaseTarget.BaseType.NextBaseLimitToHomePlate();
                eBaseType targetLimit = Runner.TargetBase.BaseType.NextBaseLimitToHomePlate();

                //Move the base tar1gets forward
                CurrentBaseTarget = _finalBaseTarget;
                // Uses the final target's previous value for the next lookup, so CurrentBaseTarget
                // takes that value first and the final base moves one step on.
                _finalBaseTarget = Runner.Bases[(int)baseTargetLimit];
                ActionTarget = _finalBaseTarget.RunnerPosition.ToVector2XZ();

                //Make sure the runner is still veering to the proper base
                Runner.TargetBase = Runner.Bases[(int)limit];
                Runner.VeerTargetBase = _finalBaseTarget;
            }
        }

        protected override void ExecuteUser_Impl(float deltaTime)
        {
            ExecuteAI_Impl(deltaTime);
        }

        protected override void ExecuteAI_Impl(float deltaTime)
        {
            //Are we at our target?  Then no need to do anything
            if (Agent.GetPosition().ToVector2XZ() != ActionTarget)
            {
                // Steers toward where the curve will be 0.2 seconds ahead, not the point for the
                // current time, so the runner leads into the bend.
                Vector2 position = _veerCurve.GetPosition(SimulationManager.Instance.CurrentPlayTime + 0.2f);

                Vector2 direction = position - Agent.GetXZPosition();
                direction.Normalize();

                //Calculate velocity
                Agent.MoveDirection = direction.ToVector3XZ();
                // Speed times frame time gives distance, e.g. 8 units per second at 0.02 s is a
                // 0.16 step.
                Vector3 velocity = Agent.MoveDirection * Agent.MovingSpeed * deltaTime;

                //Move our player towards our requested target
                Agent.MoveToward(Agent.GetPosition() + velocity, velocity.magnitude);

                //Handle the rotation of our player towards our direction
                Agent.FaceDirection_XZ(Agent.MoveDirection);

                //Are we close enough to our target to move it up?
                float distance = (Agent.GetPosition().ToVector2XZ() - CurrentBaseTarget.RunnerPosition.ToVector2XZ()).magnitude;

                // Within 0.6 units the base counts as reached and the runner snaps onto it, so a
                // step that overshoots within this radius still registers.
                if (distance < 0.6f)
                {
                    //Last base?
                    if (_currentBaseTarget.BaseType != _finalBaseTarget.BaseType)
                    {
                        //Make sure we are at our base
                        Agent.SetPosition_XZ(CurrentBaseTarget.RunnerPosition.ToVector2XZ());

                        //Let the base know we are there
                        Runner.DispatchBaseTouched(CurrentBaseTarget, true);

                        CurrentBaseTarget = _finalBaseTarget;
                        // A fresh curve starts from the snapped base position at the current play
                        // time; the false flag marks it as a later leg, not the first.
                        _veerCurve = new VeerCurve(false, Runner.GetPosition().ToVector2XZ(), _finalBaseTarget, Runner.MaxMovingSpeed, SimulationManager.Instance.CurrentPlayTime);
                    }
                    else
                    {
                        Agent.MovingSpeed = 0.0f;
                        Agent.SetPosition_XZ(ActionTarget);

                        //Done with our veering action
                        Runner.IsVeering = false;

                        //Let everyone know we are there...
                        DispatchTargetReached();
                    }
                }
            }
        }
    }
}
