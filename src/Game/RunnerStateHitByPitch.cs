/*
 * Plays the hit-by-pitch reaction, unless the batter already swung, with the bat enabled. Each
 * frame it checks transitions first. When the simulation play time reaches HitByPitchTime, it
 * dispatches the hit-by-pitch event to the game model once per entry. Out clears the runner's
 * hit-by-pitch data.
 */
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(RunnerStateMachine))]
    public class RunnerStateHitByPitch : RunnerState
    {
        /// <summary>
        /// Resets on each In, so the hit-by-pitch event goes out at most once per visit to this
        /// state.
        /// </summary>
        private bool _hitByPitchDone = false;

        public override bool In()
        {
            base.In();

            _hitByPitchDone = false;

            this.Runner.EnableBat(true);

            if (!this.Runner.Swung)
            {
                Runner.PlayAnim(OffAnimHelper.AnimType.HitByPitch);
                Runner.SetRandomAnimParam("HitByPitch.HitByPitch");
            }
            
            return false;
        }

        public override bool Execute()
        {            
            if (GetSM().ExecuteTransitions())
            {
                return true;
            }

            float currentTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
            // HitByPitchTime is checked here. The transition into this state uses
            // HitByPitchStartTime instead.
            if ( !_hitByPitchDone && currentTime >= this.Runner.HitByPitchTime )
            {
                ManagerSingleton<BallGameModel>.Instance.DispatchHitByPitch();
                _hitByPitchDone = true;
            }

            return base.Execute();
        }

        public override void Out()
        {
            this.Runner.ClearHitByPitch();
        }
    }
}
