/*
 * Moves an object in a straight line along the direction of its start velocity while its speed
 * falls at a constant deceleration. The constructor derives speed and direction, then caches the
 * stop time; GetDistance and GetSpeed clamp time to that stop time, so after it the object rests.
 * Position, velocity, distance solving and drawing all build on these clamped values.
 */
using UnityEngine;

using GameFramework;

using System;

namespace Game
{
	/// <summary>
	/// Calculates the trajectory based on input velocity and updates position as well as the time it's at the specified position
	/// </summary>
	public class RollingTrajectory : ITrajectory
	{
		private Vector3 _startPosition;
		private float _startSpeed;
		/// <summary>
		/// Unit vector of the start velocity; left zero when the start speed is zero, so every
		/// position equals the start position.
		/// </summary>
		private Vector3 _direction;
		private float _deceleration;

		public RollingTrajectory( Vector3 startPosition, Vector3 startVelocity, float deceleration )
		{
			_startPosition = startPosition;
			_startSpeed = startVelocity.magnitude;
			if ( _startSpeed  > 0.0f )
			{
				_direction = startVelocity.normalized;
			}
			Deceleration = deceleration;
			// Must follow setting Deceleration, which GetTimeAtSpeed reads. Example: speed 10 and
			// deceleration 4 give 2.5; zero or negative deceleration with a nonzero speed gives
			// infinity.
			TimeAtVelocityZero = GetTimeAtSpeed( 0.0f );
		}

		public eTrajectoryType GetTrajectoryType => eTrajectoryType.Rolling;

		/// <summary>
		/// Points against the direction of travel; it is not cut off at the stop time.
		/// </summary>
		public Vector2 HorizontalAcceleration => _direction.ToVector2XZ() * -_deceleration;

		public Vector2 HorizontalVelocity => ( _startSpeed * _direction ).ToVector2XZ();

		public float Deceleration
		{
			get { return _deceleration; }
			private set { _deceleration = value; }
		}
		public float TimeAtVelocityZero { get; private set; }

		public Vector2 GetPosition2D( float time )
		{
			return _startPosition.ToVector2XZ() + ( _direction.ToVector2XZ() * GetDistance( time ) );
		}

		public Vector3 GetPosition( float time )
		{
			return _startPosition + ( _direction * GetDistance( time ) );
		}

		public Vector3 GetTangentialVelocity( float time )
		{
			return _direction * GetSpeed( time );
		}

		public float GetMaxHeight()
		{
			return _startPosition.y;
		}

		public bool IsBallFairOnFoulPole( float firstBaseFoulPoleDistance, float thirdBaseFoulBaseDistance )
		{
			bool onZjob = GetZPositionForAGivenX( firstBaseFoulPoleDistance, out float zPos );
			bool onXjob = GetXPositionForAGivenZ( thirdBaseFoulBaseDistance, out float xPos );

			// will inside game only
			if ( ( onZjob == false || zPos > 0.0f ) && ( onXjob == false || xPos > 0.0f ) )
				return true;

			return false;
		}

		public bool GetZPositionForAGivenX( float xPos, out float zPos )
		{
			float time = GetTimeForReachingDistanceX( xPos - _startPosition.x );
			if ( time >= 0.0f )
			{
				Vector3 position = GetPosition( time );
				zPos = position.z;
				return true;
			}
			zPos = 0.0f;
			return false;
		}

		public bool GetXPositionForAGivenZ( float zPos, out float xPos )
		{
			float time = GetTimeForReachingDistanceZ( zPos - _startPosition.z );
			if ( time >= 0.0f )
			{
				Vector3 position = GetPosition( time );
				xPos = position.x;
				return true;
			}
			xPos = 0.0f;
			return false;
		}

		public float GetTimeForReachingDistanceX( float distanceX )
		{
			float time = -1.0f;

			//if the x coordinat of velocity is 0 than we're not moving
			if ( HorizontalVelocity.x != 0.0f )
			{
				// Time comes from the start velocity alone: 6 units at 3 per second gives 2.
				time = distanceX / HorizontalVelocity.x;
			}

			return time; // time is negative if that position has already been past
		}

		public float GetTimeForReachingDistanceZ( float distanceZ )
		{
			float time = -1.0f;

			//if the y coordinat of velocity is 0 than we're not moving
			if ( HorizontalVelocity.y != 0.0f )
			{
				time = distanceZ / HorizontalVelocity.y;
			}

			return time; // time is negative if that position has already been past
		}

		public uint Solve( float y, out float solution1, out float solution2 )
		{
			solution1 = 0.0f;
			solution2 = 0.0f;
			return 0;
		}

		public bool Solve( float distance, out float solution )
		{
			float timeAtSpeed0 = TimeAtVelocityZero;

			// With speed 10 and deceleration 4 the object stops after 12.5 units, so asking for 15
			// fails.
			if ( timeAtSpeed0 < float.PositiveInfinity && GetDistance( timeAtSpeed0 ) < distance )
			{
				solution = 0.0f;
				return false;
			}

			// Solves -dec/2·t² + v·t - d = 0; for d 8 with the values above the roots are 1 and 4,
			// the later one lying past the stop.
			QuadraticEquation quadraticEquation = new QuadraticEquation( 0.5f * -Deceleration, _startSpeed, -distance );
			uint i = quadraticEquation.Solve( 0.0f, out solution, out float unused );

			return true;
		}

		public void DebugDraw( uint resolution )
		{
			DebugDraw( 0.0f, TimeAtVelocityZero, resolution );
		}

		public void DebugDraw( float startTime, float endTime, uint resolution )
		{
			startTime = Mathf.Max( 0, startTime );
			// The line ends where the object comes to rest; an infinite stop time leaves endTime
			// unchanged.
			endTime = Mathf.Min( endTime, TimeAtVelocityZero );

			Debug.DrawLine( GetPosition( startTime ), GetPosition( endTime ), Color.red );
		}

		private float GetSpeed( float time )
		{
			// Clamping keeps the speed at zero after the stop instead of turning negative.
			float timeCurrent = Math.Min( time, TimeAtVelocityZero );
			return _startSpeed - ( Deceleration * timeCurrent );
		}

		public float GetDistance( float time )
		{
			float timeCurrent = Math.Min( time, TimeAtVelocityZero );
			// Example: t 5 is clamped to 2.5, giving 25 - 12.5 = 12.5.
			return ( _startSpeed * timeCurrent ) - ( Deceleration * ( timeCurrent * timeCurrent ) / 2 );
		}

		public float GetTimeAtSpeed( float speed )
		{
			float timeAtSpeed = float.PositiveInfinity;
			// An exact match returns zero even without deceleration.
			if ( _startSpeed == speed )
			{
				timeAtSpeed = 0.0f;
			}
			else if ( IsDecelerating && ( _startSpeed > speed ) )
			{
				// Target speeds above the start speed, or no deceleration, keep infinity.
				timeAtSpeed = ( _startSpeed - speed ) / Deceleration;
			}
			return timeAtSpeed;
		}

		public bool IsDecelerating => Deceleration > 0.0f;
	}
}
