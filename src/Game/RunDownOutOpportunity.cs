/*
 * Models an out chance in a rundown, where the runner's goal is a point part way along the base
 * path rather than the base itself. The constructor works out which way the runner is heading and
 * fixes that point, and the inherited ComputeOutAtTime then times the runner to it through the
 * overridden GetRunnerToBaseTime.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class RunDownOutOpportunity : OutOpportunity
	{
		public Vector2 TargetPosition { get; private set; }
		private float distToTarget;
		
		private eBaseType previousBase;
		private eBaseType nextBase;
		
		public RunDownOutOpportunity( Runner runner, Fielder fielder, eBaseType targetBase, float percentDistanceToBase )
			: base(runner, fielder, targetBase, eOutType.ThrowToBase)
		{
			//we needed to know which side the runner's going for if he's on his way home
			if (runner.NextBase.BaseType == runner.TargetBase.BaseType)
			{
				// When NextBase is also the runner's TargetBase he is advancing, so the path runs
				// from CurrentBase to NextBase; otherwise it runs back the other way.
				nextBase = runner.NextBase.BaseType;
				previousBase = runner.CurrentBase.BaseType;
			}
			else
			{
				nextBase = runner.CurrentBase.BaseType;
				previousBase = runner.NextBase.BaseType;
			}
			TargetPosition = GetRunnerTargetByPercent( previousBase, nextBase, percentDistanceToBase );
		}
		
		// Determines the proper target with respect to the last base rounded
		private Vector2 GetRunnerTargetByPercent( eBaseType startBase, eBaseType nextBase, float percentage )
		{
			Vector2 runnerBasePosition = BallGameModel.Instance.Bases[(int) startBase].GetXZPosition();
			Vector2 targetBasePosition = BallGameModel.Instance.Bases[(int) nextBase].GetXZPosition();
			
			Vector2 fieldDir = targetBasePosition - runnerBasePosition;
			
			float fieldDist = fieldDir.magnitude;
			
			// Measured from startBase: with a 27 m path and percentage 0.25, the target lies 20.25
			// m along it.
			distToTarget = fieldDist * (1 - percentage );
			
			Vector2 runnerOffset = fieldDir.normalized * distToTarget;
			
			Vector2 target = runnerBasePosition + runnerOffset;
			
			return target;
		}
		
		protected override float GetRunnerToBaseTime(  Vector2 runnerPosition )
		{
			float runSpeed = TargetRunner.BaserunningSpeed;
			
			float distance = ( runnerPosition - BallGameModel.Instance.Bases[(int) previousBase].GetXZPosition() ).magnitude;
			
			if ( distance < distToTarget )
			{
				return (distToTarget - distance)  / runSpeed;
			}
			
			// Once the runner reaches or passes the target, the negative time beats every fielder
			// time and keeps OutcomeIsClose false.
			return -1.0f;
		}

	}
}
