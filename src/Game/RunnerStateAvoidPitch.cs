/*
 * Holds the batter in a pitch-avoiding pose with the bat enabled until the simulation play time
 * reaches the runner's AvoidPitchEndTime. At that point it forces a change to the batting state.
 * On exit it clears the avoid-pitch data and hides the bat.
 */
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof( RunnerStateMachine))]
    public class RunnerStateAvoidPitch : RunnerState
    {   
        public RunnerStateAvoidPitch()
        {
            
        }

        public override bool In()
        {
            base.In();

            this.Runner.EnableBat(true);

            return false;
        }       

        public override bool Execute()
        {
            if (ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime >= this.Runner.AvoidPitchEndTime)
            {
                // This changes state directly, without going through the transition table, in
                // which this state lists only Run.
                GetSM().ChangeState<RunnerStateBatting>();
            }

            return base.Execute();
        }

        public override void Out()
        {
            this.Runner.ClearAvoidPitch();            
            this.Runner.EnableBat(false);
        }
    }
}
