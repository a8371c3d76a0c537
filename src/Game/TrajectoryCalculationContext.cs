/*
 * Holds the starting state and surface parameters used to calculate a ball trajectory, together
 * with an optional fence event. Most values can be changed after construction, but Gravity and the
 * physics context are fixed at construction.
 */
using GameFramework;
using UnityEngine;
namespace Game
{
	public class TrajectoryCalculationContext
	{
		public readonly BallPhysicsContext ballPhysicContext;

		/// <summary>
		/// OffsetVelocity defaults to the zero vector, ContactSurface starts as None, and
		/// MinRollSpeed is left at 0 until it is set.
		/// </summary>
		public TrajectoryCalculationContext( Vector3 startPosition, Vector3 startVelocity, float startTime, float gravity, float hRestitution, float vRestitution, float rollDeceleration, BallPhysicsContext physicContext, Vector3 offsetVelocity = new Vector3())
		{
			this.StartPosition = startPosition;
			this.StartVelocity = startVelocity;
			this.OffsetVelocity = offsetVelocity;
			this.StartTime = startTime;
			this.Gravity = gravity;
			this.HRestitution = hRestitution;
			this.VRestitution = vRestitution;
			this.RollDeceleration = rollDeceleration;
			this.ContactSurface = SurfaceType.None;

			this.ballPhysicContext = physicContext;
		}

		public Vector3 StartPosition { get; set; }
		public Vector3 StartPositionGround
		{
			get
			{
				Vector3 result = StartPosition;
				// The height is fixed at 0.1 in place of the real height, giving a point just
				// above the ground under the start.
				result.y = 0.1f;
				return result;
			}
		}

		public Vector3 StartVelocity { get; set; }
		/// <summary>
		/// Recomputed from StartVelocity on every read.
		/// </summary>
		public Vector2 StartHorizontalVelocity { get { return StartVelocity.ToVector2XZ(); } } 
		public Vector3 OffsetVelocity { get; set; }
		public float StartTime { get; set; }
		public float Gravity { get; private set; }

		public float HRestitution { get; set; }
		public float VRestitution { get; set; }
		public float RollDeceleration { get; set; }
		public float MinRollSpeed { get; set; }

		public SurfaceType ContactSurface { get; set; }

		/// <summary>
		/// Reads as positive infinity when there is no fence event, so comparisons treat the fence
		/// as never reached. Setting the value without an event has no effect.
		/// </summary>
		public float FenceTime
		{
			get 
			{
				float result = float.PositiveInfinity;
				if ( FenceEvent != null )
				{
					result = FenceEvent.Time;
				}
				return result;
			}
			set
			{
				if ( FenceEvent != null )
				{
					FenceEvent.Time = value;
				}
			}
		}

		public bool FenceValid
		{
			// False both without an event and when the event's time is still infinite.
			get { return FenceEvent != null && FenceTime != float.PositiveInfinity; }
		}
		public FenceEvent FenceEvent { get; set; }
	}
}
