/*
 * Idle umpire state. On entry it records Idle on the umpire, turns to DefaultDirection, drops any
 * fielder to avoid and stops the running animation. Each Execute runs the machine's transitions
 * and returns true at once if one fired.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
    public class UmpireStateIdle : UmpireState
    {
        public override bool In()
        {
			bool retVal = base.In();

            _umpire.State = Umpire.eUmpireState.Idle;

            _umpire.FaceDirection_XZ(_umpire.DefaultDirection.ToVector3XZ());

            _umpire.ClearFielderToAvoid();

            _umpire.SetRunningAnimationSpeed(0.0f);

            return retVal;
        }

        public override bool Execute()
        {
			bool retVal = base.Execute();
			
			if (GetSM().ExecuteTransitions())
			{
				
				// This state has been popped, abort the rest.
				return true;
			}
			
			return retVal;
        }
    }
}
