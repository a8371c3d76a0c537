/*
 * On entry the state takes the umpire's pending call, clears it so a later entry does not replay
 * it, and plays the animation for that call. Execute only runs transitions, returning true at once
 * when one fires.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
    public class UmpireStateMakeCall : UmpireState
    {
        private eUmpireCall _currentCall;

        public override bool In()
        {
			bool retVal = base.In();

            _umpire.State = Umpire.eUmpireState.MakeCall;

            _currentCall = _umpire.NextCall;
			
            _umpire.ClearCall();
			
			_umpire.PlayAnim(_currentCall.GetAnim());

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

        public override void Out()
        {
            base.Out();
        }
    }
}
