/*
 * Trajectory for an object that never moves: every position query returns the stored point,
 * velocities and accelerations are zero, and crossing and time queries report no solution, with -1
 * for times and false for found flags.
 */
using UnityEngine;

using GameFramework;

namespace Game
{
	/// <summary>
	/// Trajectory of an object that stays at one single point
	/// </summary>
	public class PointTrajectory : ITrajectory
	{
		private Vector3 _point;

		public PointTrajectory( Vector3 point )
		{
			_point = point;
		}

		public eTrajectoryType GetTrajectoryType => eTrajectoryType.Point;

		public Vector2 HorizontalAcceleration => Vector3.zero;

		public Vector2 HorizontalVelocity => Vector2.zero;

		public float GetDistance( float time )
		{
			return 0f;
		}

		public Vector2 GetPosition2D( float time )
		{
			return _point.ToVector2XZ();
		}

		public Vector3 GetPosition( float time )
		{
			return _point;
		}

		public Vector3 GetTangentialVelocity( float time )
		{
			return Vector3.zero;
		}

		public float GetMaxHeight()
		{
			return _point.y;
		}

		public bool IsBallFairOnFoulPole( float firstBaseFoulPoleDistance, float thirdBaseFoulBaseDistance )
		{
			return false;
		}

		public bool GetZPositionForAGivenX( float xPos, out float zPos )
		{
			zPos = 0.0f;
			return false;
		}

		public bool GetXPositionForAGivenZ( float zPos, out float xPos )
		{
			xPos = 0.0f;
			return false;
		}

		public float GetTimeForReachingDistanceX( float distanceX )
		{
			return -1.0f;
		}

		public float GetTimeForReachingDistanceZ( float distanceZ )
		{
			return -1.0f;
		}

		/// <summary>
		/// No height is ever reached, so callers that need two roots draw or do nothing.
		/// </summary>
		public uint Solve( float y, out float solution1, out float solution2 )
		{
			solution1 = 0.0f;
			solution2 = 0.0f;
			return 0;
		}

		/// <summary>
		/// Only a distance of exactly zero is reachable, at time zero.
		/// </summary>
		public bool Solve( float distance, out float solution )
		{
			solution = 0.0f;
			return distance == 0.0f;
		}

		/// <summary>
		/// Nothing is drawn without a time range; the ranged overload marks the point in green.
		/// </summary>
		public void DebugDraw( uint resolution )
		{
		}

		public void DebugDraw( float startTime, float endTime, uint resolution )
		{
			DebugExt.DrawPoint( _point, 5f, Color.green, 0f );
		}

		public bool IsDecelerating => false;

		/// <summary>
		/// Velocity is zero from the start.
		/// </summary>
		public float TimeAtVelocityZero => 0f;
	}
}
