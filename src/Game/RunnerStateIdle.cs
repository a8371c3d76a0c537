/*
 * Holds a runner at rest. In zeroes the speed, sets the Idle status flag and clears the look-back
 * flag. Execute waits for the Run or ReturnToDugout transitions, and Out clears the Idle flag.
 */
using UnityEngine;
namespace Game
{
    [RequireComponent(typeof(RunnerStateMachine))]
    public class RunnerStateIdle : RunnerState
    {
        public override bool In()
        {
            Runner.MovingSpeed = 0.0f;

            Runner.SetRunningAnimationSpeed(0.0f);
            Runner.StatusFlags.SetFlag((uint)Runner.eStatusFlags.Idle );
            Runner.StatusFlags.ClearFlag( (uint)Runner.eStatusFlags.LookingBackAtBall  );

            return true;
        }

        public override bool Execute()
        {
            // The non-short-circuit | makes both transition checks run every frame, even when the
            // Run check has already changed state.
            if (GetSM().ExecuteTransitions( (uint)RunnerStateMachine.eTransitions.Run ) | GetSM().ExecuteTransitions( (uint)RunnerStateMachine.eTransitions.ReturnToDugout ))
            {
                return true;
            }

            return base.Execute();
        }

        public override void Out()
        {
            Runner.StatusFlags.ClearFlag((uint)Runner.eStatusFlags.Idle);
        }
    }
}
