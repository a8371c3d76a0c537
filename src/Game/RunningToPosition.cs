/*
 * Runs a fielder to a ground target. The fielder's reached-position handler is subscribed to
 * OnTargetReached on construction and removed in Stop, so it only fires for this action.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class RunningToPosition : FielderAction
	{
		public RunningToPosition(Fielder fielder, Vector2 target, System.Action onFinishedAction)
			: base(fielder, onFinishedAction)
		{
			ActionTarget = target;
			OnTargetReached += Fielder.OnReachedRunningPosition;
		}
		
		public override eActionType ActionType
		{
			get { return eActionType.RunningToPosition; }
		}

		public override void Stop()
		{
			base.Stop();
			OnTargetReached -= Fielder.OnReachedRunningPosition;
		}
	}
}
