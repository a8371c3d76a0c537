using UnityEngine;
using GameFramework;

namespace Game
{
   public class TagCalculator
   {
      /// <summary>
      /// Returns null when the runner cannot be tagged or is still batting. Otherwise the branch
      /// depends on whether the runner and the fielder are idle.
      /// </summary>
      public static TagInfo ComputeTag(Fielder fielder, Runner runner, bool fielderMoving)
      {
			if (!runner.IsTaggable)
			{
				return null;
			}

			// The runner counts as idle when blocked, when standing on a base and not open to a
			// pickoff, or when he has no target base.
			bool tagIdle = runner.IsBlocked || (runner.IsTouchingCurrentBase && !runner.TaggableForPickoff)
							               || runner.TargetBaseLocation == eThrowLocation.ke_None;
			bool fielderIdle = !fielderMoving;
			TagInfo ret = null;

			if (!runner.IsBatting)
			{
				// A runner already within reach gets an immediate standing tag at the current play
				// time.
				if (IsRunnerInTagRadius(fielder, runner))
				{
					ret = new TagInfo(	ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime,
										eTagType.Standing,
										runner,
										runner.GetXZPosition(),
										fielder.GetXZPosition()
												);
				}
				else if (tagIdle && fielderIdle)
				{
					ret = ComputeTagWithFielderAndRunnerIdle(fielder, runner);
				}
				else if (tagIdle)
				{
					ret = ComputeTagWithRunnerIdle(fielder, runner);
				}
				else if (fielderIdle)
				{
					ret = ComputeTagWithFielderIdle(fielder, runner);
				}
				else
				{
					ret = ComputeTagWithFielderAndRunnerMoving(fielder, runner);
				}
			}

			return ret;
      }

		/// <summary>
		/// Runner speed is taken as constant along the running direction. The fielder closes the
		/// gap in a straight line at his current speed.
		/// </summary>
		private static TagInfo ComputeTagWithFielderAndRunnerMoving(Fielder fielder, Runner runner)
		{
			// General solution for tags. 
			// This is equivalent to solving a quartic equation. As that is very resource instensive, we will do a
			// numeric solution.

			// 1. Compute sample times at each 50 milis and find the first time (between now and runner's arrival time at base) where fielder is within tag reach.
			// 2. If found, step back by one sample interval.
			// 3. If not found, send result as no tag.
			// 4. Generate an intercept point using the fielder position and the runner's position & movement and compute tag.

			float seekTagTime;
			Vector2 fielderPos = fielder.GetXZPosition();
			Vector2 runnerPos = runner.GetXZPosition();
			float runnerRunSpeed = runner.MaxMovingSpeed;
			float fielderMoveSpeed = fielder.MovementManager.ActualMoveSpeed;
			Vector2 runnerVelocity = runner.GetRunningDirection()*runnerRunSpeed;
			float runnerArrivalTime = runner.TimeToBase(runner.TargetBase);
			float time = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
			float angle = Vector3.Angle(runnerPos-fielderPos, runner.ActionTarget3().ToVector2XZ()-runnerPos);
			eTagType type = eTagType.Running;
			// A runner heading almost straight away from the fielder, at 170 degrees or more, gets
			// an absorb tag, which uses its own radius.
			if (angle >= 170)
			{
				type = eTagType.Absorb;
			}
			float sampleInterval = 0.05f; // seconds
			bool found = false;

			float sampleTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
			// Sampling stops at the runner's arrival time. If no sample is reached, the tag time
			// is infinite and the tag never happens.
			for (; sampleTime<=runnerArrivalTime; sampleTime+=sampleInterval)
			{
				Vector2 runnerSamplePos = runnerPos + runnerVelocity*(sampleTime-time);
            var runnerDist = (runnerSamplePos - fielderPos).magnitude;
            // Despite the name, this value is a plain distance minus the tag radius, and it is not
            // squared.
            var sqrRunnerDist = runnerDist - GetTagRadius(fielder, runner, type);
            var expectedTagTime = time + Mathf.Max(0, sqrRunnerDist) / fielderMoveSpeed;
				if (expectedTagTime <= sampleTime)
				{
					// Stepping back one 50 ms interval gives a sample time no later than the first
					// time the fielder can reach the runner.
					sampleTime -= sampleInterval;
					found = true;
					break;
				}
			}

			if(found)
			{
				seekTagTime = sampleTime;
			}
			else
			{
				seekTagTime = float.PositiveInfinity;
			}

			Vector2 tagPos = runnerPos + runnerVelocity*(seekTagTime-time);
			Vector2 fielderSeekTargetPos = tagPos - fielderPos;
			// Shortens the fielder's path so that he stops one tag radius short of the tag point.
			// For a path of 5 m and a radius of 1 m, the path is scaled by 0.8.
			Vector2 fielderActualTargetPos = fielderPos + fielderSeekTargetPos * (1.0f-(GetTagRadius(fielder, runner)/fielderSeekTargetPos.magnitude));

			return new TagInfo(seekTagTime, type, runner, tagPos, fielderActualTargetPos);
		}

		private static TagInfo ComputeTagWithFielderIdle(Fielder fielder, Runner runner)
		{
			Vector2 fielderPos = fielder.GetXZPosition();
			Vector2 runnerPos = runner.GetXZPosition();
			Vector2 runnerMoving = runner.GetRunningDirection();
			float seekTagTime;
			Vector2 seekTagPos, seekTagPos2;
			// The runner's path is modelled as a 100 m segment, and the tag point is where it
			// crosses the fielder's reach circle.
			bool found = VectorTools.CircleLineSegmentIntersect( fielderPos, GetTagRadius(fielder, runner), runnerPos, runnerPos + (runnerMoving * 100), out seekTagPos, out seekTagPos2) != 0;
			if (found)
			{
				float dist = (seekTagPos-runnerPos).Project(runnerMoving).magnitude;
				seekTagTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime + dist / runner.BaserunningSpeed;
			}
			else
			{
				seekTagTime = float.PositiveInfinity;
			}
         return new TagInfo(seekTagTime, eTagType.Standing, runner, seekTagPos, fielder.GetXZPosition());
		}

		private static TagInfo ComputeTagWithRunnerIdle(Fielder fielder, Runner runner)
		{
			// Very simple and quick solution. We find how far the runner is from the fielder, then
			// we find the time t = distance/fielder_speed. We then know the position the fielder will
			// be at time t. We then find the direction from runner to this position and we compute the
			// point that point that will be at the exact tag radius. This will be the fielder's tag position.

			float distance = fielder.GetXZPosition().DistanceTo(runner.GetXZPosition()) - GetTagRadius(fielder, runner);
			// The time is current time plus the gap to reach, divided by fielding speed. For a 4 m
			// gap at 8 m/s this gives now + 0.5 s.
			float time = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime + distance/fielder.GetFieldingSpeed();
			Vector2 unitVector = runner.GetXZPosition()-fielder.GetXZPosition();
			Vector2 fielderStopPosition = fielder.GetXZPosition() + unitVector.normalized*distance;
         return new TagInfo(time, eTagType.Running, runner, runner.GetXZPosition(), fielderStopPosition);
		}

		private static TagInfo ComputeTagWithFielderAndRunnerIdle(Fielder fielder, Runner runner)
		{
			return new TagInfo(float.PositiveInfinity, eTagType.Standing, runner, runner.GetXZPosition(), fielder.GetXZPosition());
		}

		private static bool IsRunnerInTagRadius(Fielder fielder, Runner runner)
		{
         float sqrDist = (fielder.GetXZPosition() - runner.GetXZPosition()).sqrMagnitude;
			float tagRadius = GetTagRadius(fielder, runner);
			
			// This small tolerance is added to the squared radius, so a runner exactly on the edge
			// still counts as inside despite float error.
			const float kAdditionalTolerance = 0.001f;
			float tagRadSqr = tagRadius * tagRadius + kAdditionalTolerance;
			return sqrDist <= tagRadSqr;
		}

      public static float GetTagRadius( Fielder fielder, Runner runner, eTagType tagType = eTagType.None)
      {
		   // The slide radius applies only when the fielder is on a base or standing still, and it
		   // takes priority over the absorb radius.
		   if (fielder.CurrentTouchingBase != eBaseType.ke_None || !fielder.IsMoving)
		   {
			   if (runner.IsSliding)
			   {
				   return fielder.FielderConstants.SlideTagRadius;
			   }
		   }

         if(tagType == eTagType.Absorb)
         {
            return fielder.FielderConstants.AbsorbTagRadius;
         }

		   return fielder.FielderConstants.TagRadius;
      }
   }
}
