using UnityEngine;
using System.Collections.Generic;
using GameFramework;

namespace Game
{
    public static class CatchCalculator 
    {
        private static eFielderDispatchType	_debugFielderDispatchType;
		private static readonly float CATCH_TIME_INCREMENT_FACTOR = 0.1f;			// The time increment used to compute all the interception times for a trajectory.
		private static readonly float CATCH_WEIGHT_HOMERUN = 10f;
		private static readonly float CATCH_TIME_TOLERANCE = 0.1f;
		
        /// <summary>
        /// The entire fielder collection is passed in.  The method selects the best catch.
        /// This is the path used when no catches have been allocated (i.e. an initial hit).
        /// </summary>
        /// <param name="fielderCollection">Entire fielder collection.</param>
		/// <returns>Selected fielder to make the catch.<returns>
        public static Fielder SelectBestFielderCatch(FielderCollection fielderCollection)
        {
            // A negative infinity start means the first valid catch always wins. The strict ">"
            // comparison keeps the earlier fielder in collection order on a tie.
            float bestWeight = float.NegativeInfinity;
            Fielder bestFielderCatch = null;

			var baseBall = ManagerSingleton<BallGameModel>.Instance.Baseball;
			var missedCatchDistanceThreshold = ManagerSingleton<BallGameModel>.Instance.FielderConstants.InfieldMissedCatchDistanceThreshold;

			// Check to see if we are a defensive infield or pitcher case
			var firstBouncePosition = baseBall.Trajectory.GetPosition(baseBall.Trajectory.FirstBounceTime).ToVector2XZ();
			// Squared lengths are compared so no square root is needed. The bounce point is
			// measured from the field origin in XZ. For example, a threshold of 30 compares
			// against 900.
			var isDefensiveInfieldCase = baseBall.IsHit && (firstBouncePosition.sqrMagnitude < (missedCatchDistanceThreshold * missedCatchDistanceThreshold));

            for (int index = 0; index < fielderCollection.Count; index++)
            {
                Fielder catchingFielder = fielderCollection[index];

				bool catchIsValid = ((catchingFielder.Catch != null) && (catchingFielder.Catch.CatchType != eCatchType.None));

                if ((catchIsValid) && (catchingFielder.Catch.CatchWeight > bestWeight))
                {
                    // Keep human-controlled outfielders from taking a ball that first bounces in the infield.
                    if (isDefensiveInfieldCase && 
						!catchingFielder.FielderController.UserIsAI && 
						!catchingFielder.FielderController.AssistedFielding)
					{                            
						if ((catchingFielder.DefensivePosition != eDefensePosition.ke_LeftField) && 
							(catchingFielder.DefensivePosition != eDefensePosition.ke_CenterField) && 
							(catchingFielder.DefensivePosition != eDefensePosition.ke_RightField))
						{
							bestFielderCatch = catchingFielder;
							bestWeight = catchingFielder.Catch.CatchWeight;                                
						}
                    }
                    else
                    {
                        bestFielderCatch = catchingFielder;
                        bestWeight = catchingFielder.Catch.CatchWeight;
                    }
                }
            }

			// An infield bounce with a chase as the best catch means the target gets pulled in.
			// The choice then moves to the non-outfielder closest to that pulled-in point,
			// whatever its weight.
			if (isDefensiveInfieldCase && bestFielderCatch != null && bestFielderCatch.Catch.CatchType == eCatchType.Chasing)
			{
				// If this is the case then the ball is too close to the defense for a regular chase catch, so
				// we move the destination target closer to the ball - within the missedCatchDistanceThreshold - and for the computer select
				// an infielder as  the Go-to fielder.

				var adjustedFirstBouncePosition = firstBouncePosition.normalized * missedCatchDistanceThreshold;
				var bestFielderCatchDistance = Vector2.Distance(bestFielderCatch.GetXZPosition(), adjustedFirstBouncePosition);

				for (var index = 0; index < fielderCollection.Count; index++)
				{
					var fielder = fielderCollection[index];
					if (fielder.Catch != null && fielder.Catch.CatchType != eCatchType.None)
					{
						if (fielder != bestFielderCatch &&
							fielder.DefensivePosition != eDefensePosition.ke_LeftField &&
							fielder.DefensivePosition != eDefensePosition.ke_CenterField &&
							fielder.DefensivePosition != eDefensePosition.ke_RightField)
						{
							var fielderCatchDistance = Vector2.Distance(fielder.GetXZPosition(), adjustedFirstBouncePosition);
							// Here distance replaces weight. Strict "<" keeps the current choice
							// on a tie.
							if (fielderCatchDistance < bestFielderCatchDistance)
							{
								bestFielderCatch = fielder;
								bestWeight = fielder.Catch.CatchWeight;
							}
						}
					} 
				}
			}

			// This must run after the final choice so the flag belongs to the fielder who actually
			// goes.
			SetRunningFlagForCatch(bestFielderCatch);
            
            return bestFielderCatch;
        }

        /// <summary>
        /// A subset of fielders is passed in.  The method selects the best catch.
        /// This is the path used when catch allocation is happening for a caught ball.
        /// </summary>
        /// <param name="fielderSubSet">A subset of fielders for processing.</param>
        /// <returns>Selected fielder to make the catch.<returns>
        public static Fielder SelectBestFielderCatch(List<Fielder> fielderSubSet)
        {
            float bestWeight = float.NegativeInfinity;
            Fielder bestFielderCatch = null;

            for (int index = 0; index < fielderSubSet.Count; index++)
            {
                Fielder catchingFielder = fielderSubSet[index];

				bool catchIsValid = ((catchingFielder.Catch != null) && (catchingFielder.Catch.CatchType != eCatchType.None));

                if ((catchIsValid) && (catchingFielder.Catch.CatchWeight > bestWeight))
                {
                    bestFielderCatch = catchingFielder;
                    bestWeight = catchingFielder.Catch.CatchWeight;
                }
            }
            
			SetRunningFlagForCatch(bestFielderCatch);

            return bestFielderCatch;
        }

		private static void SetRunningFlagForCatch(Fielder fielder)
		{
			if (fielder != null && fielder.Catch.CatchType != eCatchType.None)
			{
				// A running catch turns off deceleration so the fielder does not slow down before
				// reaching the ball.
				fielder.MovementManager.DisableDecel = fielder.Catch.RunningCatch;
			}
		}

       
        #region Distance Catches

		public static void ComputeDistanceCatches(FielderCollection fielderCollection, Baseball baseball, eFielderDispatchType dispatchType)
		{
			// Only the last dispatch type is kept here, overwritten on every call.
			_debugFielderDispatchType = dispatchType;

			foreach (Fielder f in fielderCollection)
			{
				ComputeDistanceCatches(f, baseball, dispatchType);
			}
		}
		
		public static void ComputeDistanceCatches(Fielder fielder, Baseball baseball, eFielderDispatchType dispatchType)
		{
			switch (dispatchType)
			{
				case eFielderDispatchType.Hit:
					var attributeContext = ManagerSingleton<BallGameModel>.Instance.AttributeContext;
					// The reaction delay is worked out once per fielder on the first hit.
					// FailedCatch, BadThrow and ManualSwap reuse whatever delay is already stored.
					if (!fielder.ReactionTimeSet)
					{
						float transferredAIValue = 0f;
						// Pitchers draw their delay from their own difficulty value. Everyone else
						// uses the global fielding factor.
						if (fielder.IsPitcher())
						{
							transferredAIValue = ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.ePitcherReactionDelay);
						}
						else
						{
							transferredAIValue = ManagerSingleton<BallGameModel>.Instance.GetAiDifficultyValue(eDifficultyConstantType.eGlobalAiFieldingReactionDelayFactor);
						}
							
						fielder.FielderReactionDelay = attributeContext.ConvertFromReactionTimeAttribute(transferredAIValue, fielder.FieldingAbility);
						fielder.ReactionTimeSet = true;
					}
					GetDistanceHitCatches(fielder, baseball, dispatchType);
					break;

				case eFielderDispatchType.FailedCatch:
				case eFielderDispatchType.BadThrow:
				case eFielderDispatchType.ManualSwap:
					GetDistanceHitCatches(fielder, baseball, dispatchType);
					break;
			}
		}
		
		/// <summary>
		/// Prepare the lists of potential catches to be reviewed 
		/// reaction is the key to the computation - it is the starting time of the first potential catch
		/// A lists for parts of trajectory with and without velocity terms are prepared and merged into a combined list
		/// free running catches are made
		private static void GetDistanceHitCatches(Fielder fielder, Baseball baseball, eFielderDispatchType dispatchType)
		{
			float chaseCatchTime = 0;
			float reactionStartTime = 0;
			var combinedCatchList = new List<CatchInfo>();

			// The reaction start time comes out of the air pass and is fed into the front pass.
			// These two calls must stay in this order.
			var airCatchList = GetAirCatches(fielder, baseball, dispatchType, out reactionStartTime);
			if (airCatchList != null && airCatchList.Count > 0)
			{
				combinedCatchList.AddRange(airCatchList);
			}

			// The front pass also reports when the ball stops being catchable in front. The chase
			// catch starts from that time.
			var frontCatchList = GetFrontCatches(fielder, baseball, reactionStartTime, out chaseCatchTime);
			if (frontCatchList != null && frontCatchList.Count > 0)
			{
				combinedCatchList.AddRange(frontCatchList);
			}

			// A bounce-to-wall chase is asked for only when there are no air or front catches, the
			// first bounce is the fence hit, and the fence has not been reached yet.
			var chaseCatch = GetChaseCatch(fielder, baseball, chaseCatchTime, (combinedCatchList.Count == 0 && baseball.Trajectory.FirstBounceTime == baseball.Trajectory.FirstFenceTime && ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime < baseball.Trajectory.FirstFenceTime));
			if (chaseCatch != null)
			{
				combinedCatchList.Add(chaseCatch);
			}

			CatchEditorContext catchContext = ManagerSingleton<BallGameModel>.Instance.CatchEditorContext;
			CatchInfo bestCatch = null;
			float bestCatchWeight = float.NegativeInfinity;

			// List order is air, then front, then chase, so ties keep the earliest entry. The
			// weight is added onto the stored value, so scoring the same CatchInfo twice
			// accumulates.
			combinedCatchList.ForEach((CatchInfo c) => {
				// For a set (non-running) catch, the time is taken at the moment the animation
				// must start: catch time minus that type's animation delay.
				float catchTimeWeight = ComputeLinearWeight(catchContext.CatchTimeWeightMin, catchContext.CatchTimeWeightMax, (float) baseball.Trajectory.StartTime, (float) baseball.Trajectory.EndTime, (c.CatchTime - (c.RunningCatch ? 0 : fielder.FielderConstants.GetCatchAnimationDelay(c.CatchType))));
				float catchDistanceWeight = ComputeLinearWeight(catchContext.CatchDistanceWeightMin, catchContext.CatchDistanceWeightMax, catchContext.CatchDistanceNear, catchContext.CatchDistanceFar, c.DistanceTraveledToPosition);
				
				c.CatchWeight += (catchTimeWeight + catchDistanceWeight);
				if (c.CatchWeight > bestCatchWeight)
				{
					bestCatchWeight = c.CatchWeight;
					bestCatch = c;
				}
			});
			
			// With no candidates this stores null, which clears any earlier catch.
			fielder.Catch = bestCatch;
		}
		
		private static List<CatchInfo> GetAirCatches(Fielder fielder, Baseball baseball, eFielderDispatchType dispatchType, out float reactionStartTime)
		{
			float firstBounceTime = baseball.Trajectory.FirstBounceTime;

			//Determine what time we should start passing the starting time in for air catches, on the first iteration this value doesn't do anything; it doesn't impact outfield logic
			//but it impacts baseman catch logic, it ensures we don't send a time value that could be in the past, should always be less than or equal to firstbounce value
			if (ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime <= baseball.Trajectory.StartTime)
			{
				reactionStartTime = baseball.Trajectory.StartTime;
				if (fielder.FielderReactionDelay >= 0f)
				{
					reactionStartTime += fielder.FielderReactionDelay;
				}
			}
			else
			{
				reactionStartTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
				if (fielder.FielderReactionDelay >= 0f)
				{
					reactionStartTime += fielder.FielderReactionDelay;
				}
			}

			List<CatchInfo> catchInfoList = new List<CatchInfo>();
				
			// If the air time is not zero AND reactionStartTime still within range
			if (baseball.Trajectory.TerminateOutside == false || baseball.Trajectory.OutsideTime > firstBounceTime ) {

				// A fielder who cannot react before the first bounce gets no air catches, and the
				// list is returned empty.
				if (reactionStartTime < firstBounceTime)
				{
					float maxCatchHeight = ManagerSingleton<BallGameModel>.Instance.FielderConstants.GetMaxCatchHeight();
					float ballHeight = 0f;
					CatchInfo aerialCatchInfo = null;

					// This walks backwards from the first bounce in 0.1 steps. For example, a
					// bounce at 3.0 with reaction at 1.25 samples 3.0, 2.9 … 1.3. The height test
					// uses the previous sample, so the first sample above max height is still
					// evaluated before the loop stops.
					float positionTime = firstBounceTime;
					while (positionTime >= reactionStartTime && ballHeight <= maxCatchHeight)
					{
						ballHeight = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.GetPosition(positionTime).y;
						aerialCatchInfo = ComputeAirCatch(fielder, baseball, positionTime);
						if ((aerialCatchInfo != null) && (aerialCatchInfo.CatchType != eCatchType.None))
						{
							catchInfoList.Add(aerialCatchInfo);
						}

						positionTime -= CATCH_TIME_INCREMENT_FACTOR;

					} // end compute Catch using a time increment
			   }
			} else {
				// This is a home-run case. One chase entry with weight 10 aims at the point 0.1 s
				// before the ball leaves. The run time divides by fielding speed, so a speed of
				// zero gives an infinite time.
				var outsidePosition = baseball.Trajectory.GetPosition(baseball.Trajectory.OutsideTime);
				var outsidePositionPrevious = baseball.Trajectory.GetPosition(baseball.Trajectory.OutsideTime - 0.1f);
				var magnitudeOutsideToPrevious = (outsidePositionPrevious - outsidePosition).magnitude;
				var fielderSpeed = fielder.GetFieldingSpeed (false);
				var staticFielderMagnitudeFromPrevious = (outsidePositionPrevious - fielder.GetPosition()).magnitude;

				var outsideCatchInfo = new CatchInfo(); 
				outsideCatchInfo.CatchType = eCatchType.Chasing;
				outsideCatchInfo.CatchWeight = CATCH_WEIGHT_HOMERUN;
				outsideCatchInfo.CatchPosition = outsidePositionPrevious;
				outsideCatchInfo.CatchTime = baseball.Trajectory.OutsideTime;
				outsideCatchInfo.DistanceToBall = magnitudeOutsideToPrevious;
				outsideCatchInfo.TimeAtRunToPosition = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime + staticFielderMagnitudeFromPrevious / fielderSpeed;  
				outsideCatchInfo.DistanceTraveledToPosition = staticFielderMagnitudeFromPrevious;
				outsideCatchInfo.RunningCatch = false;
				outsideCatchInfo.OverTheFence = true;

				catchInfoList.Add(outsideCatchInfo);
			
			}
			return catchInfoList;
		}
		
		private static List<CatchInfo> GetFrontCatches(Fielder fielder, Baseball baseball, float reactionStartTime, out float chaseStartTime)
		{
			// An infinity left here makes the chase catch return null. That happens when the ball
			// leaves the park before the start time.
			chaseStartTime = float.PositiveInfinity;  // If we go through the loop and don't catch on the ground, chase the point at which the ball dies.

			List<CatchInfo> catchInfoList = new List<CatchInfo>();

			var startTime = reactionStartTime;
			var endTime = baseball.Trajectory.EndTime;

			// Ground catches start no earlier than both the reaction time and the first bounce.
			if (baseball.Trajectory.FirstBounceTime >= reactionStartTime)
			{
				startTime = baseball.Trajectory.FirstBounceTime;
			}
			
			// A start time already in the past is moved to now, but only when now is also past the
			// reaction start.
			if (ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime > startTime && ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime > reactionStartTime)
			{
				startTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;
			}
			
			// If the ground time is not zero AND Fielder's reaction allows them to be in within range
			if (baseball.Trajectory.TerminateOutside == false || baseball.Trajectory.OutsideTime > startTime )
			{
				
				bool previousCatchFound = false;
				chaseStartTime = startTime;

				// Diving catch will always have the highest catch animation
				var catchTypeWithLongestAnimation = eCatchType.Diving;
				// Scanning ends one diving animation before the trajectory end, so any catch found
				// still has time to play its longest animation.
				float catchTypeWithLongestAnimationDelay = fielder.FielderConstants.GetCatchAnimationDelay(catchTypeWithLongestAnimation, 2);

				for( float t = startTime; t < endTime - catchTypeWithLongestAnimationDelay; t += CATCH_TIME_INCREMENT_FACTOR )
				{
					
					CatchInfo catchInfo = ComputeFrontCatch( fielder, baseball, t, endTime );
					
					// Catches are collected only for the first unbroken run of catchable times.
					// The first gap after that run becomes the chase start. Gaps before any catch
					// are skipped.
					if( catchInfo == null ) {
						if( previousCatchFound == true )
						{
							chaseStartTime = t;
							break;
						}
					}
					else {
						previousCatchFound = true;
						catchInfoList.Add( catchInfo );
					}
				}
				
				// With no front catch at all, the chase targets the end of the trajectory.
				if (!previousCatchFound)
				{
					chaseStartTime = endTime;                    
				}
			}		

			return catchInfoList;
		}

		private static CatchInfo GetChaseCatch(Fielder fielder, Baseball baseball, float chaseStartTime, bool firstBounceToWall = false)
		{
			CatchInfo catchInfo = null;

			if (!float.IsInfinity(chaseStartTime))
			{
				var positionAtChaseStart = baseball.Trajectory.GetPosition(chaseStartTime);

				Vector3 chasePosition;
				// The extra 0.01 starts the bounce search just past the first bounce, so the next
				// bounce after the wall is the one used.
				if (firstBounceToWall == true)
				{
					chasePosition = baseball.Trajectory.GetPosition(baseball.Trajectory.GetNextBounceTime(baseball.Trajectory.FirstBounceTime + 0.01f));
				}
				else if (baseball.Trajectory.FirstFenceTime > ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime)
				{
					chasePosition = baseball.Trajectory.GetPosition(baseball.Trajectory.EndTime);
				}
				else
				{
					chasePosition = baseball.GetPosition();
				}

				catchInfo = new CatchInfo() 
				{
					CatchPosition = chasePosition, 
					CatchTime = baseball.Trajectory.EndTime,
					CatchType = eCatchType.Chasing,
					CatchWeight = ManagerSingleton<BallGameModel>.Instance.CatchEditorContext.CatchWeightZoneChase,
					CatchHeight = Fielder.CatchHeight.Ground,
					DistanceTraveledToPosition = fielder.GetPosition().DistanceTo(positionAtChaseStart),
					RunningCatch = true,
					OverTheFence = firstBounceToWall
				};
			}

			return catchInfo;
		}
		
		public static float GetCatchTimeToEndTrajectory(Fielder fielder)
		{
			// Negative infinity signals that there is no trajectory or no fielder.
			if (ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory == null ||
				fielder == null)
			{
				return float.NegativeInfinity;
			}

			float catchTime;
			float runToTime;
			var catchPosition = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.GetEndPosition();
			fielder.MovementManager.TimeToCoverDistance(
				fielder,
				fielder.GetPosition().ToVector2XZ().DistanceTo(catchPosition.ToVector2XZ()), catchPosition,
				out catchTime,
				out runToTime);

			// The run time is relative. Adding now, the reaction delay and the 0.1 tolerance makes
			// it absolute.
			catchTime += ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime + fielder.FielderReactionDelay + CATCH_TIME_TOLERANCE;
			return catchTime;
		}

		private static CatchInfo ComputeAirCatch(Fielder fielder, Baseball baseBall, float catchTime)
		{   
			// The catch time is valid
			if (catchTime != float.PositiveInfinity)
			{                            
				Vector3 airPosition = baseBall.Trajectory.GetPosition(catchTime);
				Vector2 fielderPosition = fielder.GetPosition().ToVector2XZ();
				Vector2 airPositionXZ = airPosition.ToVector2XZ();

				Vector3 catchPosition = airPosition;
				Vector3 newfielderPosition = airPosition;
				float coverTime;
				float runToTime;
				float catchFramesIntoAnimation = catchTime;

				float distanceToBall = airPosition.WithY(0f).DistanceTo(airPosition.WithY(0f));
				bool runningCatch = false;

				Fielder.CatchHeight catchHeight = Fielder.CatchHeight.None;
				eCatchType catchType = eCatchType.None;

				fielder.MovementManager.TimeToCoverDistance(
					fielder,
					fielderPosition.DistanceTo(airPositionXZ),
					airPosition,
					out coverTime,
					out runToTime);

				// Both times become absolute. coverTime is when the fielder covers the full
				// distance; runToTime is when the fielder can start the catch.
				coverTime += ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime + fielder.FielderReactionDelay + CATCH_TIME_TOLERANCE;
				runToTime += ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime + fielder.FielderReactionDelay + CATCH_TIME_TOLERANCE;

				// Check each catch type for a valid catch with reference distance to ball position based on catches above and below feet
				for (int catchTypeIndex = 0; catchTypeIndex < 4; catchTypeIndex++)
				{
					var catchTypeAnimatedDelay = fielder.FielderConstants.GetCatchAnimationDelay((eCatchType)catchTypeIndex);
					float velocityCatchTime = runToTime + catchTypeAnimatedDelay;

					// If the fielder can arrive and finish the animation by the ball's time, it is
					// a set catch at that moment. Otherwise it is a running catch judged at the
					// cover time, when the ball has moved on.
					if (velocityCatchTime <= catchTime)
					{
						catchFramesIntoAnimation = velocityCatchTime;
						runningCatch = false;
					}
					else
					{
						catchFramesIntoAnimation = coverTime;
						runningCatch = true;
					}

					newfielderPosition = baseBall.Trajectory.GetPosition(catchFramesIntoAnimation);
					distanceToBall = airPosition.WithY(0f).DistanceTo(airPosition.WithY(0f));

					catchHeight = fielder.GetCatchHeight(airPosition.y);

					// re-calc the distanceToBall
					if (catchFramesIntoAnimation > catchTime)
					{
						distanceToBall = catchPosition.WithY(0f).DistanceTo(newfielderPosition.WithY(0f));
						catchHeight = fielder.GetCatchHeight(newfielderPosition.y);
					}

					catchType = ManagerSingleton<BallGameModel>.Instance.FielderConstants.GetCatchType(distanceToBall, catchHeight, true);
					if (catchType == (eCatchType)catchTypeIndex)
					{
						break;
					}
					else
					{
						catchType = eCatchType.None;
					}
				
				} // end for through the catch types looking for valid catchType by distance
				
				var distanceTraveledToPosition = airPosition.DistanceTo(fielder.GetPosition());
				var catchWeight = ManagerSingleton<BallGameModel>.Instance.CatchEditorContext.GetCatchWeightFromType(catchType);

				//Determine if we have gone past the time when the ball would hit the fence, if we have, don't allow an air catch to occur
				if (catchFramesIntoAnimation > catchTime)
				{
					//Catch position time is past the fence hit now, clear the catch type
					if (catchFramesIntoAnimation > baseBall.Trajectory.FirstFenceTime)
					{
						catchType = eCatchType.None;
					}
				}
				
				if (catchType != eCatchType.None)
				{
					var catchSide = fielder.GetCatchSide(airPosition, catchPosition);
			
					if (catchFramesIntoAnimation > catchTime)
					{
						catchSide = fielder.GetCatchSide(newfielderPosition, catchPosition);
					}	
					
					var catchIsValid = IsAValidCatch(runningCatch, catchType, catchHeight, catchSide);
				
					if (catchIsValid)
					{
						CatchInfo aerialCatch = new CatchInfo ();

						aerialCatch.CatchHeight = catchHeight;
						aerialCatch.CatchType = catchType;
						aerialCatch.CatchSide = catchSide;
						aerialCatch.CatchPosition = catchPosition;
						aerialCatch.TimeAtRunToPosition = catchFramesIntoAnimation;
						// The catch can never happen before the ball reaches the sampled point.
						aerialCatch.CatchTime = Mathf.Max(catchTime, catchFramesIntoAnimation);

						aerialCatch.DistanceToBall = distanceToBall;
						aerialCatch.DistanceTraveledToPosition = distanceTraveledToPosition;
						// Weight is the type weight plus the air zone weight. Front catches use
						// the front zone weight and chases use the chase zone weight.
						aerialCatch.CatchWeight = catchWeight + ManagerSingleton<BallGameModel>.Instance.CatchEditorContext.CatchWeightZoneAir;
						aerialCatch.RunningCatch = runningCatch;
						aerialCatch.OverTheFence = false;

						return aerialCatch;
					}
					else
					{
						return null;
					}
				}

			} // end catchTime was valid
			
			return null;
		}

		private static CatchInfo ComputeFrontCatch(Fielder fielder, Baseball baseball, float currentTime, float endTime) 
		{
			//Determine if we have gone past the time when the ball would hit the fence, if we have, don't allow an air catch to occur
			var firstFenceTime = 
			  (baseball.Trajectory.FirstFenceEvent != null) ?  
			  baseball.Trajectory.FirstFenceEvent.Time : 
			  float.PositiveInfinity;

			// Once the ball has reached the fence, no catch in front of it is offered.
			if (currentTime >= firstFenceTime)
			{
				return null;
			}

			// Try standing position first
			CatchInfo groundCatch;
			// Types are tried from standing to reaching to diving, and the first valid one is
			// returned, so simpler catches are preferred at the same time.
			var catchTypeToCheck = eCatchType.Standing;
			groundCatch = ComputeFrontOfBallCatch(fielder, baseball, currentTime, catchTypeToCheck);
			if(groundCatch != null) return groundCatch;

			// Then reach position
			catchTypeToCheck = eCatchType.Reaching;
			var reachCatch = ComputeFrontOfBallCatch( fielder, baseball, currentTime, catchTypeToCheck);
			if(reachCatch != null) return reachCatch;

			// Then other position
			catchTypeToCheck = eCatchType.Diving;
			var diveCatch = ComputeFrontOfBallCatch( fielder, baseball, currentTime, catchTypeToCheck);
			if(diveCatch != null) return diveCatch;

			return null;
		}              
		
		private static CatchInfo ComputeFrontOfBallCatch(Fielder fielder, Baseball baseball, float currentTime, eCatchType catchType)
		{
			float timeAtRunToPosition = 0;
			  
			Vector3 groundPosition = baseball.Trajectory.GetPosition(currentTime);
			Vector3 fielderPosition = fielder.GetPosition();
			
			Vector3 catchPosition = Vector3.zero;

			bool runningCatch;
			Fielder.CatchHeight catchHeight = Fielder.CatchHeight.None;

			GetFielderPositionFromBall ( fielder, fielderPosition, baseball, groundPosition, catchType, currentTime, fielder.GetFieldingSpeed(false), out timeAtRunToPosition, out catchPosition, out runningCatch );

			// Height is judged where the ball will be when the fielder arrives, not at the sampled
			// time.
			Vector3 adjustedBallPosition = baseball.Trajectory.GetPosition(timeAtRunToPosition);
			catchHeight = fielder.GetCatchHeight(adjustedBallPosition.y);
			
			Vector3 homePlatePosition = ManagerSingleton<BallGameModel>.Instance.Bases[(int)eBaseType.ke_HomePlate].GetPosition();
			float catchDistanceFromHome = homePlatePosition.DistanceTo(adjustedBallPosition);
			float catchDistanceFromHomeAlt = homePlatePosition.DistanceTo(catchPosition);

			float distanceToBall = adjustedBallPosition.DistanceTo(catchPosition);
			float distanceTraveledToPosition = fielder.GetPosition().DistanceTo(catchPosition);
			float ballDistFromHome = homePlatePosition.DistanceTo(groundPosition);          
			
			var fielderConstants = fielder.FielderConstants;
			float catchRadius = fielderConstants.GetCatchRadius( catchType ) * fielderConstants.GetCatchCalculatorCatchRadius( catchType );

			// validGround trajectory during diving catches and direction of swinging is limited
			bool divingReactionValid = true;
			if( catchType == eCatchType.Diving )
			{
				var positionBallToFielder = ( groundPosition - catchPosition );
				Vector3 velocityBall = baseball.Trajectory.GetTangentialVelocity( currentTime );
        		float positionVelocityDot = Vector2.Dot ( positionBallToFielder.ToVector2XZ().normalized, velocityBall.ToVector2XZ().normalized );

				if( positionVelocityDot < -0.1f || positionVelocityDot > 0.9f )
				{
					divingReactionValid = false;
				}         
			}

			// All the following checks need the catching time to be prior to fence reach.
			// Do not perform front of ball catches when we exit the trajectory.
			float firstFenceTime = baseball.Trajectory.FirstFenceTime;
			// Before the fence, the catch point must be no farther from home than the ball's
			// point, with 1 unit of slack. After the ball passes the fence, the test is reversed.
			// For example, ball at 50 and catch at 50.5 passes before the fence.
			if( 
				((currentTime <= firstFenceTime) && (timeAtRunToPosition <= firstFenceTime) && (timeAtRunToPosition <= baseball.Trajectory.EndTime) && (ballDistFromHome >= catchDistanceFromHome || ((catchDistanceFromHome > ballDistFromHome) && ((catchDistanceFromHome - ballDistFromHome) < 1.0f)))) 
				||
				( !float.IsPositiveInfinity (firstFenceTime) && (currentTime > firstFenceTime) && (timeAtRunToPosition > firstFenceTime) && (ballDistFromHome <= catchDistanceFromHome || ((ballDistFromHome > catchDistanceFromHome) && ((ballDistFromHome - catchDistanceFromHome) < 1.0f))))
			  )
			{
				// Diving catch only if the ground trajectory is valid.
				if( !(catchType == eCatchType.Diving && divingReactionValid == false) )
				{



					var catchSide = fielder.GetCatchSide(adjustedBallPosition, catchPosition);
					var catchIsValid = IsAValidCatch(runningCatch, catchType, catchHeight, catchSide);                    
					{
						if (catchIsValid)
						{
							// Keep a corner baseman from leaving his base when the catch is too far from both the base and him.
							if( fielder.DefensivePosition == eDefensePosition.ke_FirstBase )
							{
								float distToFirstBase = Vector2.Distance ( ManagerSingleton<BallGameModel>.Instance.GetBasePosition( eBaseType.ke_FirstBase ), catchPosition.ToVector2XZ() );
								float distThisfielderToCatch = Vector2.Distance ( fielderPosition.ToVector2XZ(), catchPosition.ToVector2XZ() );

								if( distToFirstBase > fielder.FielderConstants.GetBaseRadius( eBaseType.ke_FirstBase ) && distThisfielderToCatch > fielder.FielderConstants.GetBasemanRadius( eBaseType.ke_FirstBase ) )
								{
									return null;
								}                          
							}
							else if (fielder.DefensivePosition == eDefensePosition.ke_ThirdBase)
							{
								// The third baseman gets the same limit, but only when the game
								// model asks for it.
								if (ManagerSingleton<BallGameModel>.Instance.NeedToRestrictThirdBaseman())
								{
									float distToThirdBase = Vector2.Distance(ManagerSingleton<BallGameModel>.Instance.GetBasePosition(eBaseType.ke_ThirdBase), catchPosition.ToVector2XZ());
									float distThisFielderToCatch = Vector2.Distance(fielderPosition.ToVector2XZ(), catchPosition.ToVector2XZ());

									if (distToThirdBase > fielder.FielderConstants.GetBaseRadius(eBaseType.ke_ThirdBase) && distThisFielderToCatch > fielder.FielderConstants.GetBasemanRadius(eBaseType.ke_ThirdBase))
									{
										return null;
									}
								}
							}                       

							CatchInfo groundCatch = new CatchInfo ();
							// The catch time is the later of the ball arriving and the fielder
							// arriving.
							groundCatch.CatchTime = Mathf.Max(currentTime, timeAtRunToPosition);
							groundCatch.CatchPosition = catchPosition;
							groundCatch.CatchType = catchType;
							groundCatch.CatchSide = catchSide;
							groundCatch.CatchWeight = ManagerSingleton<BallGameModel>.Instance.CatchEditorContext.GetCatchWeightFromType ( catchType ) + ManagerSingleton<BallGameModel>.Instance.CatchEditorContext.CatchWeightZoneFront;
							groundCatch.CatchHeight = catchHeight;
							groundCatch.DistanceToBall = distanceToBall;
							groundCatch.DistanceTraveledToPosition = distanceTraveledToPosition;
							groundCatch.TimeAtRunToPosition = timeAtRunToPosition;
							groundCatch.RunningCatch = runningCatch;
							groundCatch.OverTheFence = false;
							return groundCatch;
						}
						else
						{
							return null;
						}

					} // end valid catch


				} // end divingValid check

			} // end check for time increments still below fence time && reaction time
			
			return null;
		}

		/// <summary>
		/// Determine if a catch calculation - based on ball position and catch types - should be allowed.
		/// </summary>
		/// <param name="catchInfo">CatchInfo calculated for fielder.</param>
		/// <param name="runSpeed">Runspeed of the fielder.</param>
		/// <returns>The resulting catch to use regardless. This corrects and returns a valid CatchInfo reflecting the closest catch type for the player.</returns>
		/// <remarks>Callers should make sure the runSpeed is valid when it is used since that affects the check.</remarks>
		public static CatchInfo MakeValidCatch(CatchInfo catchInfo, int runSpeed)
		{             
			// Check to see if the passed in values are valid for catching
			if (IsAValidCatch(runSpeed > 0, catchInfo.CatchType, catchInfo.CatchHeight, catchInfo.CatchSide))
			{
				// Valid catch so just return it
				return catchInfo;
			}

			// The passed in values were not valid for catching so find a valid set instead
			CatchInfo newCatchInfo = catchInfo;

			// Fix the attributes by setting any undefined fields to a default and then
			// check for limitations of the select catch types based on running (or not)
			// and other catch attributes such as side and height.

			if (catchInfo.CatchHeight == Fielder.CatchHeight.None)
			{
				newCatchInfo.CatchHeight = Fielder.CatchHeight.Medium;
			}

			if (catchInfo.CatchType == eCatchType.None)
			{
				newCatchInfo.CatchType = eCatchType.Standing;
			}

			if (catchInfo.CatchSide == Fielder.CatchSide.None)
			{
				newCatchInfo.CatchSide = Fielder.CatchSide.Middle;
			}
                                   
			if (runSpeed == 0)
			{
				// Stationary catch type limits
				if (catchInfo.CatchType == eCatchType.Diving)
				{
					// A stationary dive to the middle is not allowed, so it becomes a low reach
					// instead.
					if (newCatchInfo.CatchSide == Fielder.CatchSide.Middle)
					{
						// Fix the side to be not in the middle
						// because diving that way is not allowed
						newCatchInfo.CatchType = eCatchType.Reaching;
						newCatchInfo.CatchHeight = Fielder.CatchHeight.Low;
					}

					if (catchInfo.CatchHeight > Fielder.CatchHeight.Low)
					{
						// Fix the height to be low because
						// diving high is not allowed
						newCatchInfo.CatchHeight = Fielder.CatchHeight.Low;
					}
				}
				else if (catchInfo.CatchType == eCatchType.Reaching)
				{
					if (catchInfo.CatchSide == Fielder.CatchSide.Middle && catchInfo.CatchHeight > Fielder.CatchHeight.Low)
					{
						// Fix the height to be low since
						// a middle reach not allowed
						newCatchInfo.CatchHeight = Fielder.CatchHeight.Low;
					}
					else if (catchInfo.CatchSide != Fielder.CatchSide.Middle && catchInfo.CatchHeight > Fielder.CatchHeight.High)
					{
						// Fix the height to be high since
						// reaches on the left or right are limited
						// to high and catches below high are invalid
						newCatchInfo.CatchHeight = Fielder.CatchHeight.High;
					}
                }
                else if (catchInfo.CatchType == eCatchType.Jumping)
                {
                    // Fix the side to be in the middle
                    // because jumping that way is not allowed
                    // Fix the height to be jump because
                    // jumps must be height of jump
                    newCatchInfo.CatchSide = Fielder.CatchSide.Middle;
                    newCatchInfo.CatchHeight = Fielder.CatchHeight.Jump;
                }
				else if (catchInfo.CatchHeight > Fielder.CatchHeight.Reaching)
				{
					// Catch should be standing which only allows catches lower than 
					// eFielderCatchHeight.CatchReaching (i.e. 'Reaching') so fix the height
					newCatchInfo.CatchHeight = Fielder.CatchHeight.Reaching;
				}
			}
			else
			{
				// Running catch type limits
				if (catchInfo.CatchType == eCatchType.Diving)
				{
					// Fix the side to be in the middle
					// because diving that way is not allowed
					newCatchInfo.CatchSide = Fielder.CatchSide.Middle;

					if (catchInfo.CatchHeight > Fielder.CatchHeight.Low)
					{
						// Fix the height to be low because
						// diving high is not allowed
						newCatchInfo.CatchHeight = Fielder.CatchHeight.Low;
					}
				}
				else if (catchInfo.CatchType == eCatchType.Reaching)
				{
					// Fix the side to be in the middle
					// because diving that way is not allowed
					newCatchInfo.CatchSide = Fielder.CatchSide.Middle;

					if (catchInfo.CatchHeight > Fielder.CatchHeight.Reaching)
					{
						// Fix the height to be Reaching because
						// diving higher is not allowed
						newCatchInfo.CatchHeight = Fielder.CatchHeight.Reaching;
					}
				}
                else if (catchInfo.CatchType == eCatchType.Jumping)
                {
                    // Fix the side to be in the middle
                    // because jumping that way is not allowed
                    // Fix the height to be jump because
                    // jumps must be height of jump
                    newCatchInfo.CatchSide = Fielder.CatchSide.Middle;
                    newCatchInfo.CatchHeight = Fielder.CatchHeight.Jump;
                }
				else if (catchInfo.CatchHeight > Fielder.CatchHeight.High)
				{
					// Catch should be standing which only allows catches up to 
					// eFielderCatchHeight.CatchHigh (i.e. 'High') so fix the height
					newCatchInfo.CatchHeight = Fielder.CatchHeight.High;
				}                		
			}
			
			return newCatchInfo;
		}       

		/// <summary>
		/// Determines if a catch attribute combination is valid for a certain case.
		/// </summary>
		/// <param name="runningCatch">Is the fielder running to make the catch.</param>
		/// <param name="catchType">The type of catch.</param>
		/// <param name="catchHeight">The height of the catch</param>
		/// <param name="catchSide">The side of the catch</param>
		/// <returns></returns>
		public static bool IsAValidCatch(bool runningCatch, eCatchType catchType, Fielder.CatchHeight catchHeight, Fielder.CatchSide catchSide)
		{
			if (catchHeight == Fielder.CatchHeight.None || catchType == eCatchType.None)
			{
				return false;
			}

			// For stationary catches, every type except jumping must also pass the final height
			// check, so the height can be at most Reaching.
			if (!runningCatch)
			{
				// Note: Our resource file does not have an animation for Diving Middle high or
				// Catch Right / Left High or above.
				
				// Check if a diving catch is possible when standing still
				if (catchType == eCatchType.Diving)
				{
					if (catchSide == Fielder.CatchSide.Middle || catchHeight > Fielder.CatchHeight.Low)
					{
						return false;
					}
				}

				// Check if a reaching catch is possible when standing still
				if (catchType == eCatchType.Reaching)
				{
					if (catchSide == Fielder.CatchSide.Middle && catchHeight > Fielder.CatchHeight.Low)
					{
						return false;
					}

					if (catchSide != Fielder.CatchSide.Middle && catchHeight > Fielder.CatchHeight.High)
					{
						return false;
					}
				}

				// Check if a jumping catch is possible when standing still
				if (catchType == eCatchType.Jumping)
				{
					if (catchSide != Fielder.CatchSide.Middle || catchHeight != Fielder.CatchHeight.Jump)
					{
						return false;
					}
				}

			    // Check if a standing catch is possible when standing still
				if (catchHeight > Fielder.CatchHeight.Reaching)
				{
					return false;
				}

				return true;
			}
			else                    
			{                
				// Check if a Diving catch is possible while running
				if (catchType == eCatchType.Diving)
				{
					if (catchSide != Fielder.CatchSide.Middle || catchHeight > Fielder.CatchHeight.Low)
					{
						return false;
					}

					return true;
				}

				// Check if a Reaching catch is possible while running
				if (catchType == eCatchType.Reaching)
				{
					if (catchSide != Fielder.CatchSide.Middle || catchHeight > Fielder.CatchHeight.Reaching)
					{
						return false;
					}

					return true;
				}

				// Check if a Jumping catch is possible running
				if (catchType == eCatchType.Jumping)
				{
					if (catchSide != Fielder.CatchSide.Middle || catchHeight != Fielder.CatchHeight.Jump)
					{
						return false;
					}

					return true;
				}

				// Check if a standing catch is possible while running
				if (catchHeight > Fielder.CatchHeight.High)
				{
					return false;
				}

				return true;
			}
		}
					             
		private static void GetFielderPositionFromBall (Fielder fielder, Vector3 fielderPos, Baseball baseball, Vector3 ballPosition, eCatchType catchType, float currentTime, float fieldingSpeed, out float timeAtCatchPosition, out Vector3 newFielderPosition, out bool runningCatch )
		{
			FielderConstants fielderConstants = fielder.FielderConstants;
			float catchRadius = fielderConstants.GetCatchRadius( catchType ) * fielderConstants.GetCatchCalculatorCatchRadius( catchType );            

			float catchAnimationDelay = fielderConstants.GetCatchAnimationDelay( catchType );
			// The ball is sampled one animation delay ahead. That sample is where the run is
			// aimed.
			Vector3 groundPositionFramesAhead = baseball.Trajectory.GetPosition(currentTime + catchAnimationDelay);

			// Distance needed to travel.
			float positionBallDistance = fielderPos.ToVector2XZ().DistanceTo( ballPosition.ToVector2XZ() );
			float positionBallDistanceFramesAhead = fielderPos.ToVector2XZ().DistanceTo( groundPositionFramesAhead.ToVector2XZ() );

			float newPositionDist = Mathf.Abs( positionBallDistance - catchRadius );
			float offsetWithReactionDelay = ( positionBallDistanceFramesAhead - catchRadius );

			// Inside the catch radius there is no run: the catch happens at the sampled time, as a
			// set catch.
			if ( positionBallDistance < catchRadius )
			{
				newPositionDist = positionBallDistance;
				timeAtCatchPosition = currentTime;
				runningCatch = false;
			}
			else
			{
				float timeAtRunToPosition = 0f;
				float runToTime = 0f;

				// Velocity position set to the distance needed to travel taking
				// the acceleration of the fielding / throw ability into account.
				fielder.MovementManager.TimeToCoverDistance(
					fielder, 
					Mathf.Abs( newPositionDist ), 
					groundPositionFramesAhead, 
					out timeAtRunToPosition, 
					out runToTime );

				float catchTime = 
					ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime + 
					fielder.FielderReactionDelay + 
					CATCH_TIME_TOLERANCE;
				
				// The relative run time is made absolute with now, the reaction delay and the 0.1
				// tolerance.
				timeAtRunToPosition += catchTime;
				
				timeAtCatchPosition = timeAtRunToPosition;
				runningCatch = true;
			}

			// Set the final position
			// position the fielder catch position a catch radius away from the ball.
			if ( catchType != eCatchType.Standing )
			{
				// For non-standing types, the fielder stands one catch radius from the ball, on
				// the side of the fielder. For example, ball at (0, 0, 10), fielder at the origin
				// and radius 2 gives (0, 0, 8). The height is always zeroed.
				Vector3 offsetDir = fielderPos - ballPosition; // Offset the ball position by catch radius.
				offsetDir.Normalize();
				offsetDir *= -1;
				offsetDir *= catchRadius;
				newFielderPosition = ( ballPosition - offsetDir ).WithY(0f); // set the fielder to position we expect the ball to be.
			}
			else
			{
				newFielderPosition = ballPosition.WithY(0f);
			}
		}
						
	   	/// <summary>
	   	/// If xMin is greater than xMax, x values at or below xMin return yMin. Otherwise x values
	   	/// at or below xMin return yMax. Between those cases the value lies on the line through
	   	/// (xMin, yMin) and (xMax, yMax).
	   	/// </summary>
	   	private static float ComputeLinearWeight(float yMin, float yMax, float xMin, float xMax, float xCurrent)
		{
			// Since we can pass the min and max in in reversed order we need to check this specifically.
			if(xMin > xMax)
			{
				if(xCurrent <= xMin )
				{
					return yMin;
				}
			}
			else if(xCurrent <= xMin)
			{
				return yMax;
			}

			float slope = GetSlope(yMin, yMax, xMin, xMax); 
			float yInt = GetYIntercept(yMax, xMax, slope );

			// Clamp the result to yMax
			var result = slope * xCurrent + yInt;

			// A falling line is never returned below yMax, and a rising one never above it.
			if(yMin > yMax)
			{
				if(result < yMax)
				{
					result = yMax;
				}				
			}
			else if(result > yMax)
			{
				result = yMax;
			}

			return result;
		}

		private static float GetSlope(float yMin, float yMax, float xMin, float xMax)
		{
			// Equal xMin and xMax divide by zero and give an infinite or NaN slope.
			return (yMax - yMin) / (xMax -xMin);	
		}
		
		private static float GetYIntercept(float y, float x, float slope) 
		{
			return y - (slope * x);
		}

        #endregion	
    }
}
