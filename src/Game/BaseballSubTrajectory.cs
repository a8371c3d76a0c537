using UnityEngine;
using GameFramework;

namespace Game
{
	/// <summary>
	/// A trajectory placed on the global timeline. The wrapped trajectory uses local time starting
	/// at 0, and StartTime moves it into place.
	/// </summary>
	public class BaseballSubTrajectory
	{
		public ITrajectory trajectory;
		
		private float _startTime;
		private float _endTime;
		
		public BaseballSubTrajectory(float startTime, ITrajectory trajectory)
		{
			StartTime = startTime;
			this.trajectory = trajectory;
		}
		
		public Vector3 GetPosition(float time)
		{
            if (float.IsNaN(time))
            {				
                Debug.LogWarning ("Using NaN to find a position on a sub trajectory");
                // A NaN time falls back to evaluating the inner trajectory at local time
                // StartTime, not at local time 0.
                return trajectory.GetPosition(StartTime);
            }
            return trajectory.GetPosition(time - StartTime);
		}
		
		public Vector3 GetTangentialVelocity(float time)
		{
            if (float.IsNaN(time))
            {				
                Debug.LogWarning ("Using NaN to GetTangentialVelocity on a sub trajectory");
                return Vector3.zero;
            }
            return trajectory.GetTangentialVelocity(time - StartTime);
		}
		
		public float GetMaxHeight()
        {
            return trajectory.GetMaxHeight();
		}
		
		/// <summary>
		/// Returns how many times the XZ segment from StartPosition to EndPosition crosses the
		/// circle, from 0 to 2. Each crossing is turned into an absolute time based on its distance
		/// from the start.
		/// </summary>
		public uint Solve(Vector2 center, float radius, out float solution1, out float solution2)
        {
			//Solve to get up to 2 time values.
            solution1 = 0;
            solution2 = 0;
            
            //Point trajectories don't collide anywhere.
            if (trajectory is PointTrajectory)
            {            			
                return 0;
            }
            
            //Get positions of intersection
            Vector2 point1;
            Vector2 point2;
            Vector2 P1 = StartPosition.ToVector2XZ();
            Vector2 P2 = EndPosition.ToVector2XZ();
            uint solveResult = VectorTools.CircleLineSegmentIntersect(center, radius, P1, P2, out point1, out point2);

            //Note: We find the intersection and store it in either point 1 or point 2;
            //      Technically we could switch point 1 and point 2 depending on their order, and compare the times to see if point 2 > point 1.
            //      But because our two points should be perfectly non-matching bounds, and no curvy crazy outlines,
            //      we can use points 1 and 2 as they are for now.

            //Find out when the ball reaches these points and turn them into times.
            if (solveResult > 0)
            {
                // The distance is pulled back by 0.001 and clamped at 0, so the solved time stays
                // just inside the crossing point.
                float distance = Mathf.Max(0, (point1 - P1).magnitude - 0.001f);
                bool solved = Solve(distance, out solution1);    //solve for the distance traveled to point 1.
            }

			if (solveResult > 1)
			{
				float distance = Mathf.Max(0, (point2 - P1).magnitude - 0.001f);
                bool solved = Solve(distance, out solution2);       //solve for the distance traveled to point 2.
			}
						
			return solveResult;
		}
        
        //If the trajectory has ended we dont return a solution.
        public bool Solve(float distance, out float solution)
        {
			//Solve the sub trajectory.
			if( trajectory.Solve(distance, out solution) )
			{
				// The local solution becomes absolute. For example, local 0.5 with StartTime 2
				// gives 2.5, which is accepted only if it is no later than EndTime.
				solution += StartTime;
				//Check that the subtrajectory's time is in bounds.
				if (solution >= StartTime && solution <= EndTime)
				{
					return true;
				}
			}
			
			return false;
		}
		
		public uint Solve(float height, out float solution1, out float solution2)
		{
			uint solveResult = trajectory.Solve(height, out solution1, out solution2);
			
			// Shift both solutions to absolute time before checking the bounds. Solutions the
			// solver did not fill in are still shifted.
			solution1 += StartTime;
			solution2 += StartTime;
			
			uint result = solveResult;
			if (solveResult >= 1)
			{
				//Check if we're out of bounds on solution one
				if (solution1 < StartTime || solution1 > EndTime)
				{
					// If the first solution is out of bounds, the second moves into its slot, so
					// when 1 is returned solution1 always holds the valid time.
					--result;
					//Move solution 2 to solution 1 location.
					solution1 = solution2;
				}
			}

			//CHeck if we're out of bounds on solution two.
			if (solveResult == 2)
			{
				if (solution2 < StartTime || solution2 > EndTime)
				{
					--result;
				}
			}
			
			return result;
		}	

		public void DebugDraw(uint resolution)
		{
			// DebugDraw works in local time, from 0 up to this segment's duration.
			trajectory.DebugDraw(0, EndTime - StartTime, resolution);
		}
		
		
		//accessors
		
		public bool IsBallistic
		{
			get { return trajectory is BallisticTrajectory; }
		}
		
		public bool IsRolling
		{
			get { return trajectory is RollingTrajectory; }
		}
		
		public float StartTime
		{
			get { return _startTime; }
			set 
			{
				// Invalid values are logged and ignored, so StartTime keeps its previous value.
				if ( float.IsInfinity(value) || float.IsNaN(value) )
					Debug.LogError("Cant set the start time to NaN or Infinity");
				else
					_startTime = value; 
			}
		}
		
		public float EndTime
		{
			get { return _endTime; }
			set { _endTime = value; }
		}
		
		public Vector3 StartPosition	//The position in the start time
		{
			get { return GetPosition(_startTime); }
		}
		
		public Vector3 EndPosition		//The position at the end time.
		{
			get 
			{
				//Don't provide an end position for a trajectory that has inifinite ending.
				if (float.IsInfinity(_endTime))
					return GetPosition(_startTime);
				
				return GetPosition(_endTime);
			}
		}
		
		public float duration
		{
			get {
				if(float.IsInfinity(EndTime))
					return float.PositiveInfinity;
				return EndTime - StartTime;
			}
		}

        public override string ToString()
        {
            return "Trajectory type: " + this.trajectory.GetType().Name +
                "  StartTime: " + this.StartTime +
                "  EndTime: " + this.EndTime;
        }
	}
}
