/*
 * Runner actions built on RunnerAction: running to a base, running to a free point, stealing a
 * base and standing at the plate. Each constructor sets the action's target and the agent's top
 * speed, and most user-control paths just call the AI path so both share one behaviour. RunToBase
 * and RunToTarget attach Runner.OnTargetReached when built and detach it in Stop, so each built
 * action needs a matching Stop or the handler stays attached. StealBase holds off for a jump delay
 * before running, and UpToBat keeps the batter inside the batter's box.
 */
using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Action that makes a runner run to a base. Fires an event once the runner is closer to the next base than to the current one.
	/// </summary>
	public class RunToBase : RunnerAction
	{
		/// <summary>
		/// Keeps the halfway notice to one firing per run; Stop clears it so a reused action can
		/// fire again.
		/// </summary>
		private bool _hasFiredHalfWayEvent;

		public RunToBase(Runner runner, float runSpeed, Vector2 target, eDefensePosition playLocation, RunnerController runnerController, System.Action onFinishedCallback) :
			base (runner, playLocation, runnerController, onFinishedCallback)
		{
			_hasFiredHalfWayEvent = false;

			ActionTarget = target;
			Agent.MaxMovingSpeed = runSpeed;

			// Paired with the removal in Stop.
			OnTargetReached += Runner.OnTargetReached;
		}

		public override eActionType ActionType
		{
			get { return eActionType.RunToBase; }
		}

		public override void Stop()
		{
			_hasFiredHalfWayEvent = false;

			base.Stop();

			OnTargetReached -= Runner.OnTargetReached;
		}

		protected override void ExecuteUser_Impl(float deltaTime)
		{
			ExecuteAI_Impl(deltaTime);
		}

		protected override void ExecuteAI_Impl(float deltaTime)
		{
			base.ExecuteAI_Impl(deltaTime);

			//if chaser has a ball, and runner has reacher his throw point. send a message through BallGame saying it has ti be sent
			Fielder chaser = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Find(f => f.IsChasingInRundown == true);
			// The rundown throw check runs only while some fielder chasing in the rundown holds
			// the ball and this runner is in a rundown.
			if (chaser != null && chaser.HasBall && Runner.IsInRunDown)
			{
				// determine if runner has reached his throw point. if so fire off that a throw should be done.
				Base nextBase = null;
				Base prevBase = null;
				
				// Orders the base pair by where the runner heads: heading to NextBase sends
				// CurrentBase first, heading to CurrentBase sends NextBase first.
				if( Runner.TargetBase.BaseType == Runner.NextBase.BaseType )
				{
					nextBase = Runner.CurrentBase;
					prevBase = Runner.NextBase;
				}
				else if( Runner.TargetBase.BaseType == Runner.CurrentBase.BaseType )
				{
					nextBase = Runner.NextBase;
					prevBase = Runner.CurrentBase;
				}
				
				// The throw-point message is sent every frame the limit stays crossed, not just
				// once.
				if( Runner.HasCrossedRundownThrowLimit() )
				{
					ManagerSingleton<BallGameModel>.Instance.DispatchRunDownThrowPointReached( nextBase.BaseType, prevBase.BaseType );
				}
			}

			// Fires on the first frame the runner is nearer NextBase than CurrentBase; with bases
			// 27 apart on a line and the runner 14 along, 13 < 14, so it fires.
			if (!_hasFiredHalfWayEvent)
			{
				Vector2 currBase = Runner.CurrentBase.GetXZPosition();
				Vector2 runnerPos = Runner.GetXZPosition();
				Vector3 nextBase = Runner.NextBase.GetXZPosition();
				if (Vector2.Distance(nextBase, runnerPos) < Vector2.Distance(currBase, runnerPos))
				{
					RunnerController.OnRunnerReachedHalfwayToBase();
					_hasFiredHalfWayEvent = true;
				}
			}
		}
	}

	/// <summary>
	/// Runs to an arbitrary point with no play location; under user control it only updates
	/// movement.
	/// </summary>
	public class RunToTarget : RunnerAction
	{
		public RunToTarget(Runner runner, float runSpeed, Vector2 target, RunnerController runnerController, System.Action onFinishedCallback) :
			base (runner, eDefensePosition.ke_None, runnerController, onFinishedCallback)
		{
			ActionTarget = target;
			Agent.MaxMovingSpeed = runSpeed;

			OnTargetReached += Runner.OnTargetReached;
		}
		
		public override eActionType ActionType
		{
			get { return eActionType.RunToTarget; }
		}

		public override void Stop()
		{
			base.Stop();

			OnTargetReached -= Runner.OnTargetReached;
		}

		protected override void ExecuteUser_Impl(float deltaTime)
		{
			UpdateMovement(deltaTime);
		}
	}

	public class StealBase : RunnerAction
	{
		public StealBase(Runner runner, float runSpeed, RunnerController runnerController, System.Action onFinishedCallback) :
			base (runner, ManagerSingleton<BallGameModel>.Instance.PlayLocation, runnerController, onFinishedCallback)
		{
			_hasTriggeredRun = false;

			// Runners target the next base for stealing.
			ActionTarget = runner.NextBase.GetXZPosition();

			// Speed is set on the runner here rather than through Agent as the other constructors
			// do.
			runner.MaxMovingSpeed = runSpeed;

			AttributeEditorContext attrEditorCtx = ManagerSingleton<BallGameModel>.Instance.AttributeContext;
			
			float stealVar = runner.PlayerData.BattingStats.StealingAttribute;
			
			// The attribute editor override replaces the player's own stealing value before the
			// jump time is looked up.
			if( attrEditorCtx.RunnerStealOverride )
				stealVar = attrEditorCtx.RunnerStealOverrideValue;
			
			_timeRemainingToStart = attrEditorCtx.GetStealJumpTime( stealVar );
		}

		protected override void ExecuteUser_Impl(float deltaTime)
		{
			ExecuteAI_Impl ( deltaTime );
		}

		protected override void ExecuteAI_Impl(float deltaTime)
		{
			// Until the delay runs out nothing else happens; the leftover time of the frame that
			// crosses zero is dropped.
			if( _timeRemainingToStart > 0 )
			{
				_timeRemainingToStart -= deltaTime;
			}
			else
			{
				base.ExecuteAI_Impl(deltaTime);
				
				// StartRun is tried each frame after the delay and called once, only after the
				// leadoff is complete.
				if( !_hasTriggeredRun )
				{
					if (Runner.IsLeadoffComplete == true)
					{
						Runner.StartRun();
						_hasTriggeredRun = true;
					}
				}
			}
		}

		private float _timeRemainingToStart;
		private bool _hasTriggeredRun;

		/// <summary>
		/// The type of the action.
		/// </summary>
		protected eActionType _actionType = eActionType.StealBase;
	}

	public class UpToBat : RunnerAction
	{
		public UpToBat(Runner runner, eDefensePosition playLocation, RunnerController runnerController) :
			base (runner, playLocation, runnerController, null)
		{
			Runner.IsBatting = true;
		}

		public override eActionType ActionType
		{
			get { return eActionType.UpToBat; }
		}

		protected override void ExecuteAI_Impl(float deltaTime)
		{
			Move();
		}

		protected override void ExecuteUser_Impl(float deltaTime)
		{
			Move();
		}

		private void Move()
		{
			// A zero displacement leaves the position as it is, skipping the clamp.
			if ( Runner.BatterController.Displacement != Vector3.zero )
			{
				Vector3 expectedPosition = Runner.transform.position + Runner.BatterController.Displacement;
				Vector3 newPosition = LimitPostionToBoxes( expectedPosition );
				Runner.transform.position = newPosition;
			}
		}

		private Vector3 LimitPostionToBoxes(Vector3 expectedPosition)
		{
			BatterBoxes boxes = ManagerSingleton<BallGameModel>.Instance.BatterBoxes;
			// A right-handed batter stands in the left box.
			Vector3 boxPosition = Runner.BattingRighHanded ? boxes.LeftBoxPosition : boxes.RightBoxPosition;
			Vector3 length = expectedPosition - boxPosition;
		
			// The offset from the box centre is split along the box's forward and right axes, and
			// each part is clamped on its own: with kExtents.x of 0.5, a sideways offset of 0.8
			// comes back as 0.5.
			Vector3 forwardMvmnt = Vector3.Project(length, boxes.Forward);
			Vector3 RightMvmnt = Vector3.Project(length, boxes.Right);
		
			return boxPosition + Limit(forwardMvmnt, boxes.kExtents.y) + Limit(RightMvmnt, boxes.kExtents.x);
		}

		private static Vector3 Limit(Vector3 vector, float magnitude)
		{
			// Squared lengths are compared to avoid a square root; longer vectors keep their
			// direction and are scaled to the given length.
			if (vector.sqrMagnitude < magnitude * magnitude)
			{
				return vector;
			}
			return (vector / vector.magnitude) * magnitude;
		}
	}
}
