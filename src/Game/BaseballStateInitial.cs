/*
 * Idle ball state that only evaluates transitions each update, then defers to the base State.
 */
using UnityEngine;

namespace Game
{
	[RequireComponent(typeof(BaseballStateMachine))]
	public class BaseballStateInitial : State
	{
		public override bool Execute()
		{
			if (GetSM().ExecuteTransitions())
			{
				return true;
			}

			return base.Execute();
		}
	}
}
