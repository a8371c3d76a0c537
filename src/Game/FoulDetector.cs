using UnityEngine;
using GameFramework;

namespace Game
{
    /// <summary>
    /// Decides fair or foul from the ball path in the XZ plane, with home plate near the origin and
    /// the base lines along +X and +Y.
    /// </summary>
    public class FoulDetector
    {
        private const float kMaxFoulPoleDistanceCheck = 150.0f;

        /// <summary>
        /// Indexed by eBaseLine, so FirstBase must be 0 (X axis) and ThirdBase 1 (Y axis).
        /// </summary>
        private static readonly Vector2[] kBaseLineDirections = new Vector2[] { Vector2.right, Vector2.up };

        private static bool _foulPolesFound = false;
        private static float _firstBaseFoulPoleDistance;
        private static float _thirdBaseFoulPoleDistance;

		/// <summary>
		/// Base size in world units; half of it is subtracted from a base center to get the corner
		/// the foul line runs to.
		/// </summary>
		private static readonly float _baseWidth = 0.577687f;
		private static readonly float _baseHalfWidth = _baseWidth / 2.0f;
		private static readonly float _lineWidth = 0.1f;
		private static readonly float _baseballRadius = 0.05f;
		private static readonly float _foulPoleRadius = 0.2f;

		private static readonly string foulPoleString = "FoulPole";

		private static readonly string _basesPath = "New_Bases/";
		private static readonly string[] kFoulBaseNames = { "ThirdBase", "FirstBase" };

		private static Vector3 firstBouncePos = new Vector3(0.0f, 0.0f, 0.0f);

        public static Vector2 GetBaseLine(eBaseLine baseLine)
        {
            return kBaseLineDirections[(int)baseLine];
        }

        /// <summary>
        /// Moves the line sideways by the ball radius, to the right for first base and to the left
        /// for third, so touching the line counts.
        /// </summary>
        static Vector2 GetBaseLineOffset(eBaseLine baseLine, float baseballRadius)
        {
            Vector2 baseLineDirection = GetBaseLine(baseLine);

            switch (baseLine)
            {
                case eBaseLine.FirstBase:
                    return baseLineDirection.Right() * baseballRadius;
                case eBaseLine.ThirdBase:
                    return baseLineDirection.Left() * baseballRadius;
                default:
                    return Vector2.zero;
            }
        }


		/// <summary>
		/// Throws if no object with that name exists, because Find returns null and is used without
		/// a check.
		/// </summary>
		public static Vector2 GetBaseFoulBaseCorner(string baseName)
		{
			GameObject foulObj = GameObject.Find(baseName);


			//Get the position.
			Vector2 cornerPos2D = foulObj.transform.position.ToVector2XZ();
			//Get the corner.
			cornerPos2D.x -= _baseHalfWidth;
			cornerPos2D.y -= _baseHalfWidth;

			return cornerPos2D;
		}

        /// <summary>
        /// Always returns false; only the out time is meaningful, set to the first positive root or
        /// left at -1.
        /// </summary>
        private static bool GetIntersectionTime(ITrajectory trajectory, Vector2 lineP, Vector2 lineQ, out float time)
        {
            Vector2 origin = trajectory.GetPosition2D(0);

           
            time = -1;

            float timeRes0;
            float timeRes1;
            
            uint root = MeshEdgesUtils.GetTimeTrajectoryIntersectWithLine(origin, trajectory, lineP, lineQ, out timeRes0, out timeRes1);
            if (root > 0)
            {
                if (timeRes0>0)
                {
                    time = timeRes0;
                }
                else if (timeRes1 > 0)
                {
                    time = timeRes1;
                }
            }

            return false;
        }

		/// <summary>
		/// Starts at index 1, so the first sub-trajectory before any bounce is never tested against
		/// the line.
		/// </summary>
		private static bool GetFoulLineIntersection(BaseballTrajectory hitTrajectory, LineSegment segment, out Vector2 pos, out float time)
		{	
			pos = Vector2.zero;
			time = Mathf.Infinity;

			var subTrajectory = hitTrajectory.SubTrajectory;
			for (int i = 1; i < subTrajectory.Count; ++i) 
			{
				BaseballSubTrajectory sub = subTrajectory[i];
				
				Vector2 startPos = sub.StartPosition.ToVector2XZ();

				float intersection_time = 0.0f;
				Vector2 intersection_pos = Vector2.zero;
				if (MeshEdgesUtils.Get2DIntersectionTime(startPos, sub.trajectory, segment, out intersection_time, out intersection_pos)) 
				{
					time = sub.StartTime + intersection_time;
					pos = sub.trajectory.GetPosition2D(intersection_time);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Moves a point by one ball radius along its smaller axis, toward the inside of the field.
		/// </summary>
		private static Vector2 GetAdjustedBasePosition(Vector2 pos)
		{
			Vector2 adjustedBase = pos;

			//Bias towards the square within the infield
			if(adjustedBase.x > adjustedBase.y)
				adjustedBase.y -= _baseballRadius; //Move towards 3rd base.
			else
				adjustedBase.x -= _baseballRadius; //Move towards 1st base.

			return adjustedBase;
		}

		/// <summary>
		/// Returns None for a fair ball, or the reason it turned foul; intersectionTime stays
		/// Infinity unless a crossing time is found.
		/// </summary>
		public static eFoulTrigger GetFoulTrigger(BaseballTrajectory hitTrajectory, float baseballRadius, Vector3 offsetVelocity, Vector3 startVelocity, Vector3 startPosition, BallConstants constants, bool useSlowDownFactor, out float intersectionTime)
		{
			intersectionTime = Mathf.Infinity;

			eFoulTrigger foulLine = eFoulTrigger.None;

			// Tag strings are built from the base names plus FoulPole, so the scene tags must
			// match exactly or these lookups return null.
			GameObject firstBaseFoulPoleObj = GameObject.FindGameObjectWithTag(kFoulBaseNames[1] + foulPoleString);
			GameObject thirdBaseFoulPoleObj = GameObject.FindGameObjectWithTag(kFoulBaseNames[0] + foulPoleString);

			Vector2 firstBaseFoulPoleLocation = firstBaseFoulPoleObj.transform.position.ToVector2XZ();
			Vector2 thirdBaseFoulPoleLocation = thirdBaseFoulPoleObj.transform.position.ToVector2XZ();

			// kFoulBaseNames holds ThirdBase at index 0 and FirstBase at index 1, so firstBase uses
			// index 1 and thirdBase uses index 0.
			Vector2 firstBaseFoulLineCorner = GetBaseFoulBaseCorner(_basesPath + kFoulBaseNames[1]);
			Vector2 thirdBaseFoulLineCorner = GetBaseFoulBaseCorner(_basesPath + kFoulBaseNames[0]);

			Vector2 firstBouncePosition = hitTrajectory.GetPosition(hitTrajectory.FirstBounceTime).ToVector2XZ();
			Vector2 restfieldPosition = hitTrajectory.GetEndPosition().ToVector2XZ();

			// Home plate sits one ball radius behind the origin, so a ball exactly on a line
			// counts as fair.
			Vector2 homePlatePosition = new Vector2(-_baseballRadius, -_baseballRadius);

			//We need to bias towards the inside of the field. So that you land in Fair First Left field Keeps it in the field.
			Vector2 firstBaseCornerAdjusted = GetAdjustedBasePosition(firstBaseFoulLineCorner);
			Vector2 thirdBaseCornerAdjusted = GetAdjustedBasePosition(thirdBaseFoulLineCorner);
			Vector2 firstBaseFoulPoleLocationAdjusted = GetAdjustedBasePosition(firstBaseFoulPoleLocation);
			Vector2 thirdBaseFoulPoleLocationAdjusted = GetAdjustedBasePosition(thirdBaseFoulPoleLocation);

			LineSegment firstBaseLineSegment = new LineSegment(homePlatePosition, firstBaseCornerAdjusted);
			LineSegment thirdBaseLineSegment = new LineSegment(homePlatePosition, thirdBaseCornerAdjusted);

			// Fair territory is the quadrant where both x and y are at least the home plate
			// corner.
			bool restingInFairPlay = restfieldPosition.x >= homePlatePosition.x && restfieldPosition.y >= homePlatePosition.y;
			// First bounce in fair territory: only a later crossing of a base line before reaching
			// the base makes it foul.
			if (firstBouncePosition.x >= homePlatePosition.x && firstBouncePosition.y >= homePlatePosition.y)
			{
				Vector2 intersection;
				float intersectionTimeFair = Mathf.Infinity;

				//If the ball lands on the fair side of the foul line.
				if(GetFoulLineIntersection(hitTrajectory, firstBaseLineSegment, out intersection, out intersectionTimeFair))
				{					
					// Comparing against the corner distance limits the crossing to the infield
					// part of the line.
					float distFromFoulLine = firstBaseFoulLineCorner.magnitude; //Our line starts at 0.0f (Home Plate), so if we snap our value to our start position, it will essentially give us the length of our segment.
					float distFromIntersection = intersection.magnitude;

					if ( distFromIntersection < distFromFoulLine )
					{
						//We Crossed First Base Foul Line.
						foulLine = eFoulTrigger.CrossFirstBaseLine;
						intersectionTime = intersectionTimeFair;
					}

				}
				else if(GetFoulLineIntersection(hitTrajectory, thirdBaseLineSegment, out intersection, out intersectionTimeFair))
				{
					float distFromFoulLine = thirdBaseFoulLineCorner.magnitude; //Our line starts at 0.0f (Home Plate), so if we snap our value to our start position, it will essentially give us the length of our segment.
					float distFromIntersection = intersection.magnitude;

					if ( distFromIntersection < distFromFoulLine )
					{
						//We Crossed Third Base Foul Line.
						foulLine = eFoulTrigger.CrossThirdBaseLine;
						intersectionTime = intersectionTimeFair;
					}
				}
			}
			else
			{
				// First bounce in foul territory: the ball can only become fair by rolling back in
				// or passing a pole.
				bool hitFence = false;
				//if you hit a wall and land in fair play, then you're fair still.
				if (restingInFairPlay && hitTrajectory.FirstFenceEvent != null)
				{
					Vector2 fenceImpactPosition = hitTrajectory.GetPosition( hitTrajectory.FirstFenceTime ).ToVector2XZ();

					//If you hit a wall in foul territory, you're still foul.
                    if (fenceImpactPosition.x < homePlatePosition.x || fenceImpactPosition.y < homePlatePosition.y)
                    {
                        hitFence = true;
                    }
				}

				if (restingInFairPlay && !hitFence)
				{
					Vector2 intersection;
					float intersectionTimeFair = Mathf.Infinity;

					//If the ball lands on the fair side of the foul line and rests in the field, it's fair.
					if(GetFoulLineIntersection(hitTrajectory, firstBaseLineSegment, out intersection, out intersectionTimeFair))
					{
						float distFromFoulLine = firstBaseFoulLineCorner.magnitude; //Our line starts at 0.0f (Home Plate), so if we snap our value to our start position, it will essentially give us the length of our segment.
						float distFromIntersection = intersection.magnitude;

						if ( distFromIntersection < distFromFoulLine )
						{
							//We Crossed First Base Foul Line.
							foulLine = eFoulTrigger.LandedFoulEndInFair;
							intersectionTime = intersectionTimeFair;
						}

					}
					else if(GetFoulLineIntersection(hitTrajectory, thirdBaseLineSegment, out intersection, out intersectionTimeFair))
					{
						float distFromFoulLine = thirdBaseFoulLineCorner.magnitude; //Our line starts at 0.0f (Home Plate), so if we snap our value to our start position, it will essentially give us the length of our segment.
						float distFromIntersection = intersection.magnitude;

						if ( distFromIntersection < distFromFoulLine )
						{
							//We Crossed Third Base Foul Line.
							foulLine = eFoulTrigger.LandedFoulEndInFair;
							intersectionTime = intersectionTimeFair;
						}
					}
				}

				// No infield crossing was found, so test whether the first flight passed a foul
				// pole line.
				if (foulLine == eFoulTrigger.None)
				{
					//At this point. We either hit a wall into fair play, resting in fair. Or we fell into foul territory.

					foulLine = eFoulTrigger.TouchGroundFenceOrOutOfPlay;

					BaseballSubTrajectory firstSegment = hitTrajectory.SubTrajectory[0];
					Vector3 startPos = firstSegment.GetPosition( firstSegment.StartTime );

					Vector2 startPos2D = startPos.ToVector2XZ();

					bool firstFair = false;
					bool thirdFair = false;

					// Projects each pole onto its base line to get the pole distance along that
					// line.
					Vector2 firstProjected = Vector2Ext.Project(firstBaseFoulPoleLocation - homePlatePosition, firstBaseCornerAdjusted - homePlatePosition);
					Vector2 thirdProjected = Vector2Ext.Project(thirdBaseFoulPoleLocation - homePlatePosition, thirdBaseCornerAdjusted - homePlatePosition);

					float firstintersectionTime = Mathf.Infinity;
					float thirdintersectionTime = Mathf.Infinity;
					bool firstFoulIntersects = IsBallFair(startPos2D, firstSegment.trajectory, firstBaseLineSegment, firstProjected.magnitude, out firstFair, out firstintersectionTime);
					bool thirdFoulIntersects = IsBallFair(startPos2D, firstSegment.trajectory, thirdBaseLineSegment, thirdProjected.magnitude, out thirdFair, out thirdintersectionTime);
					
					if(firstFair)
					{
						intersectionTime = hitTrajectory.StartTime + firstintersectionTime;
					}
					else if(thirdFair)
					{
						intersectionTime = hitTrajectory.StartTime + thirdintersectionTime;
					}

					// Cleared to None only when the flight crosses a line at or past the pole,
					// less pole and ball radius.
					if ((firstFair && firstFoulIntersects) || //Passed the First Base Fence.
						(thirdFair && thirdFoulIntersects))     //Passed the Third Base Fence.
					{
						foulLine = eFoulTrigger.None;
					}	
				}
			}

			return foulLine;
		}

		/// <summary>
		/// A crossing counts only if it lies on the fair side of the segment start.
		/// </summary>
		private static bool IsPossibleSolution( ITrajectory traj, LineSegment segment, float time, out Vector2 intersection )
		{
			intersection = traj.GetPosition2D(time);

            if (intersection.x >= segment.Vertices2D[0].x && intersection.y >= segment.Vertices2D[0].y)
			{
					return true;
			}

			return false;
		}

		/// <summary>
		/// Prefers the later root, since the ball passes the line on the way out; falls back to the
		/// earlier root.
		/// </summary>
		static bool IsBallFair(Vector2 startPos, ITrajectory traj, LineSegment segment, float poleDist, out bool intersect, out float time)
		{
			time = Mathf.Infinity;
			float timeRes0 = -1;
			float timeRes1 = -1;
			intersect = false;
			uint root = MeshEdgesUtils.GetTimeTrajectoryIntersectWithLine(startPos, traj, segment.Vertices2D[0], segment.Vertices2D[1], out timeRes0, out timeRes1);
			if(root > 0)
			{
				Vector2 intersection = Vector2.zero;
				float bigger = 0.0f;
				float smaller = 0.0f;
				if(timeRes0 > timeRes1)
				{
					bigger = timeRes0;
					smaller = timeRes1;
				}
				else
				{
					bigger = timeRes1;
					smaller = timeRes0;
				}

				if(IsPossibleSolution(traj, segment, bigger, out intersection))
				{
					intersect = true;
					time = bigger;
				}
				else
				{
					intersect = IsPossibleSolution(traj, segment, smaller, out intersection);
					time = smaller;
				}

				if(intersect)
				{
					// Example: a pole at 100 gives 100 - (0.2 + 0.05) = 99.75 as the least
					// distance that counts.
					float worldDistFieldFromFence = poleDist - (_foulPoleRadius + _baseballRadius);	
					float intersectionMagnitudeFromHomePlate = intersection.magnitude;
					if(intersectionMagnitudeFromHomePlate >= worldDistFieldFromFence)
					{
						return true;
					}	
				}
			}

			return false;
		}

        public static bool TestBaseLineIntersection(eBaseLine baseLine, Vector2 ballStartPosition, Vector2 ballEndPosition, float baseballRadius)
        {
            Vector2 intersection;
            float time;
            float intersectionTime;

            Vector2 directionVector = ballEndPosition - ballStartPosition;
            if (VectorTools.RaysIntersect(FoulDetector.GetBaseLineOffset(baseLine, baseballRadius), FoulDetector.GetBaseLine(baseLine), ballStartPosition, directionVector, out intersection, out time, out intersectionTime))
            {
                return (intersectionTime <= 1.0f);
            }

            return false;
        }

        /// <summary>
        /// Stores pole distances in statics, so it must be rerun after the field changes.
        /// </summary>
        public static void FindFoulPoles()
        {
            _firstBaseFoulPoleDistance = FindFoulPoleDistance(eBaseLine.FirstBase);
            _thirdBaseFoulPoleDistance = FindFoulPoleDistance(eBaseLine.ThirdBase);

            _foulPolesFound = true;
        }

        private static float FindFoulPoleDistance(eBaseLine baseLine)
        {
            GameObject[] foundFoulPoles;
            foundFoulPoles = GameObject.FindGameObjectsWithTag(baseLine.ToString() + foulPoleString);

            // If no pole is tagged, a ray cast along the base line at 0.1 height, up to 150 units,
            // hits the Fence layer; a miss gives distance 0.
            if (foundFoulPoles.Length > 0)
            {
                return foundFoulPoles[0].transform.position.ToVector2XZ().magnitude;
            }
            else
            {
                RaycastHit hit;
                Ray ray = new Ray(Vector3.zero.WithY(0.1f), kBaseLineDirections[(int)baseLine].ToVector3XZ());
                int layerMask = 1 << LayerMask.NameToLayer("Fence");
                Physics.Raycast(ray, out hit, kMaxFoulPoleDistanceCheck, layerMask);
                return hit.point.magnitude;
            }
        }
    }
}
