using System;
using System.Collections.Generic;

using GameFramework;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Fielder Action class ThrowBall
	/// </summary>
	public class ThrowBall : FielderAction
	{
		private readonly float MIN_DISTANCE_TO_THROW = 1E-4f;

		/// <summary>
		/// Creates a new instance of this action
		/// </summary>
		/// <param name="fielder">Fielder</param>
		/// <param name="onFinishedCallback">callback method to call when the action is finished</param>
		public ThrowBall(Fielder fielder, eThrowLocation location, eThrowType type, Action onFinishedCallback)
			: base(fielder, onFinishedCallback)
		{
			if (!Fielder.HasBall)
			{
				Debug.LogError(Fielder + " Trying to throw a ball he doesn't have...");
			}

			Fielder.StateThrowBallStatus.Reset();
			_location = location;
			_type = type;

			_hasBallBeenThrown = false;

			Baseball.eThrowTargetType throwTargetType = Baseball.eThrowTargetType.None;
			// The target is resolved once here so the distance and distance class used later are
			// known before the throw animation starts; Throwball resolves it again because
			// receivers may have moved since.
			if (ThrowBall.ComputeThrowLocation(Fielder, location, out _throwLocation, out throwTargetType, out _receiver))
			{
				_throwDistance = Fielder.GetThrowDistance(Fielder.GetXZPosition(), _throwLocation.ToVector2XZ(), out _distanceType);
				Fielder.ThrowDistanceType = _distanceType;
				Fielder.ThrowPosition = _throwLocation;
			}
			else
			{
				// With no base and no cutoff receiver there is nothing to throw to, so the action
				// ends immediately.
				Stop();
			}
		}

		/// <summary>
		/// Action type
		/// </summary>
		public override eActionType ActionType
		{
			get { return eActionType.ThrowBall; }
		}

		/// <summary>
		/// Core AI Logic executed at each frame
		/// </summary>
		/// <param name="deltaTime">time in seconds since last update</param>
		protected override void ExecuteAI_Impl(float deltaTime)
		{
			Execute_Impl();
		}

		/// <summary>
		/// Core User Logic executed at each frame
		/// </summary>
		/// <param name="deltaTime">time in seconds since last update</param>
		protected override void ExecuteUser_Impl(float deltaTime)
		{
			Execute_Impl();
		}

		private void Execute_Impl()
		{
			if (Started && !_ballThrown)
			{
				if (Fielder.StateThrowBallStatus.CurrentAnimationStatus == eAnimationStatus.CanTransition)
				{
					Throwball();
				}
			}

			CheckActionFinished();
		}

		/// <summary>
		/// Used for convenient console logging
		/// </summary>
		/// <returns>Object as string (with debug information)</returns>
		public override string ToString()
		{
			return base.ToString() + " Location = " + _location + " ThrowType = " + _type;
		}

		public void Throwball()
		{
			Baseball.eThrowTargetType throwTargetType = Baseball.eThrowTargetType.None;
			if (ComputeThrowLocation(Fielder, _location, out _throwLocation, out throwTargetType, out _receiver))
			{
				// Set before any early exit so a frame that finds a valid target never re-enters
				// Throwball, even when the distance check below skips the launch.
				_ballThrown = true;
				ManagerSingleton<BallGameModel>.Instance.DispatchBallThrown();

				AttributeEditorContext attributeContext = ManagerSingleton<BallGameModel>.Instance.AttributeContext;

				Vector3 releasePos = Fielder.GetPosition();
				releasePos.y = Fielder.FielderConstants.ThrowReceptionHeight;

				Vector3 throwPos = _throwLocation;

				// Both the infinity and near-zero distance cases skip the launch: the direction
				// would not be defined and the trajectory could not be solved.
				if (_throwDistance < float.PositiveInfinity && _throwDistance > MIN_DISTANCE_TO_THROW)
				{
					throwPos = throwPos.WithY(Fielder.FielderConstants.ThrowReceptionHeight);

					// Only the horizontal direction is used, so the release point moves forward
					// and never up or down.
					Vector3 throwDirection = (throwPos - releasePos).WithY(0.0f).normalized;

					releasePos += throwDirection * Fielder.FielderConstants.GetThrowReleaseDistance(_distanceType);

					float throwSpeed = Fielder.ThrowSpeed;
					// The distance class caps the fielder's own speed before the multipliers
					// apply, so a catcher or a user-controlled fielder can end up above that cap.
					throwSpeed = Mathf.Min(throwSpeed, Fielder.FielderConstants.GetThrowDistanceMaxSpeed(_distanceType));

					if (Fielder.DefensivePosition == eDefensePosition.ke_Catcher)
					{
						throwSpeed *= Fielder.FielderConstants.CatcherThrowMultiplier;
					}

					if (!Fielder.FielderController.AiMode)
					{
						throwSpeed *= Fielder.FielderConstants.MobileThrowMultiplier;
					}

					// An active override replaces the speed computed above, including the cap and
					// the multipliers. The attribute value wins over the role-based values, and
					// the cutoff check comes before the outfielder check.
					if (attributeContext.FielderThrowPowerOverride)
					{
						if (attributeContext.FielderThrowPowerUseAttribute)
						{
							throwSpeed = attributeContext.ConvertFromThrowPowerAttribute(attributeContext.FielderThrowPowerAttribute);
						}
						else if (Fielder.IsCutoff)
						{
							throwSpeed = attributeContext.CutoffFielderThrowPowerValue;
						}
						else if (Fielder.IsOutfielder())
						{
							throwSpeed = attributeContext.OutFielderThrowPowerValue;
						}
						else
						{
							throwSpeed = attributeContext.InfielderThrowPowerValue;
						}
					}

					Vector3 velocity = BallisticTrajectory.GetLaunchVelocity(
						releasePos,
						throwPos,
						throwSpeed,
						Physics.gravity.y,
						Fielder.FielderConstants.MaxThrowingAngle
					);

					ManagerSingleton<BallGameModel>.Instance.Baseball.Throw(
						releasePos,
						velocity,
						throwPos,
						ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime,
						throwTargetType
					);

					_hasBallBeenThrown = true;

					// Runs after Baseball.Throw, so any pickoff event is dispatched only once the
					// ball is actually in flight.
					CheckPickOffAttempt();

					float ballTravelTime = 0.0f;
					// The travel time is solved over the distance computed in the constructor, not
					// over the target resolved this frame.
					ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.Solve(_throwDistance, out ballTravelTime);
					ManagerSingleton<BallGameModel>.Instance.DispatchBallThrownAttempt(Fielder, _receiver, _location, ballTravelTime, _type);

					Fielder.Throw.Reset();
				}
				else
				{
					// No launch on this path. The action ends only through the animation reaching
					// Finished.
					CheckActionFinished();
				}
			}
		}

		/// <summary>
		/// Detects which fielder(s) can receive the throw and decides which one to throw to
		/// </summary>
		/// <returns>True if a throw target was found</returns>
		private static bool ComputeThrowLocation(Fielder throwingFielder, eThrowLocation location, out Vector3 throwTarget, out Baseball.eThrowTargetType targetType, out Fielder receiver)
		{
			bool success = false;
			targetType = Baseball.eThrowTargetType.None;
			receiver = null;
			throwTarget = Vector3.zero;

			if (location.IsBase())
			{
				// Assumes the eBaseType value of the location indexes the Bases array directly.
				Base tBase = ManagerSingleton<BallGameModel>.Instance.Bases[(int)location.GetBase()];
				throwTarget = tBase.GetPosition();

				eBaseType baseType = location.GetBase();
				List<Fielder> otherFielders = new List<Fielder>();
				foreach (Fielder field in ManagerSingleton<BallGameModel>.Instance.FielderCollection)
				{
					// Receivers are compared by defensive position, so the thrower is never chosen
					// as his own receiver.
					if (field.DefensivePosition != throwingFielder.DefensivePosition)
					{
						otherFielders.Add(field);
					}
				}
				receiver = ManagerSingleton<BallGameModel>.Instance.FielderDispatcher.GetClosestFielderToBase(otherFielders, baseType);

				// NOTE: drop the receiver if he is too far away from the base, the ball is then thrown to the base itself
				float maxDist = ManagerSingleton<BallGameModel>.Instance.FielderConstants.CoverExitRadius;
				float maxDistSqr = maxDist * maxDist;

				// GetClosestFielderToBase is assumed to return a fielder here; a null result would
				// throw.
				if (receiver.DefensivePosition != throwingFielder.DefensivePosition)
				{
					// The comparison uses squared distances, so the radius is squared once above.
					// For example, a radius of 3 gives a limit of 9, and a receiver at distance 3
					// or more is dropped.
					if ((receiver.GetXZPosition() - ManagerSingleton<BallGameModel>.Instance.Bases[(int)baseType].GetXZPosition()).sqrMagnitude >= maxDistSqr)
					{
						receiver = null;
					}
				}

				// A base target counts as success even without a receiver; the ball then goes to
				// the base position.
				success = true;
			}
			else
			{
				if (location == eThrowLocation.ke_Cutoff)
				{
					// Only the first fielder flagged as cutoff is considered.
					Fielder cutoffFielder = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Find((Fielder f) => { return f.IsCutoff; });
					if (cutoffFielder != null && cutoffFielder.DefensivePosition != throwingFielder.DefensivePosition)
					{
						receiver = cutoffFielder;
					}
				}
			}

			if (receiver != null)
			{
				targetType = Baseball.eThrowTargetType.Fielder;
				// A receiver overrides the base position, so the throw goes where the fielder
				// stands rather than to the bag.
				throwTarget = receiver.GetPosition();
				success = true;
			}
			else if (success)
			{
				targetType = Baseball.eThrowTargetType.Base;
			}

			return success;
		}

		/// <summary>
		/// Returns the closest fielder from the specified list 
		/// </summary>
		/// <returns>Closest fielder</returns>
		private Fielder GetClosestFielderFromList(List<Fielder> coveringFielders)
		{
			// Returns null for a null or empty list. On equal distances the earlier fielder in the
			// list wins.
			if (coveringFielders != null && coveringFielders.Count > 0)
			{
				float minDistance = float.PositiveInfinity;
				Fielder closestFielder = null;
				foreach (Fielder tFielder in coveringFielders)
				{
					float distance = Vector2.Distance(tFielder.GetXZPosition(), _throwLocation.ToVector2XZ());
					if (distance < minDistance)
					{
						minDistance = distance;
						closestFielder = tFielder;
					}
				}
				return closestFielder;
			}

			return null;
		}

		/// <summary>
		/// Check the conditions where action is running
		/// </summary>
		protected override void CheckActionFinished()
		{
			if (Started)
			{
				if (Fielder.StateThrowBallStatus.CurrentAnimationStatus == eAnimationStatus.Finished)
				{
					Stop();
				}
			}
		}

		/// <summary>
		/// Stop this action without waiting for OnFinishedCallback to be called.
		/// </summary>
		public override void Stop()
		{
			Fielder.Throw.Reset();

			// While the game is resetting, the base-assignment flags are cleared instead of
			// running the normal stop.
			if (ManagerSingleton<BallGameModel>.Instance.State == eBallGameState.Reset)
			{
				Fielder.AssignedBase = eBaseType.ke_None;
				Fielder.IsRunToTagBase = false;
			}
			else
			{
				base.Stop();
			}
		}

		/// <summary>
		/// Inform Model of a PickOff attempt if this ThrowBall is a PickOff type
		/// </summary>
		private void CheckPickOffAttempt()
		{
			if (_type == eThrowType.PickOff)
			{
				ManagerSingleton<BallGameModel>.Instance.DispatchPickOffPerformed(_location);
			}
		}

		/// <summary>
		/// Flag to indicate if the baseball has been thrown
		/// </summary>
		private bool _hasBallBeenThrown;

		/// <summary>
		/// Location to throw the ball at
		/// </summary>
		private eThrowLocation _location;

		/// <summary>
		/// Type of throw (normal, pickoff, etc.)
		/// </summary>
		private eThrowType _type;

		/// <summary>
		/// Target location for throwing
		/// </summary>
		private Vector3 _throwLocation;

		private Fielder _receiver;

		private Fielder.eThrowDistance _distanceType;

		private float _throwDistance;

		/// <summary>
		/// Keep track of whether we will still need to throw the ball or not
		/// </summary>
		private bool _ballThrown = false;
	}
}
