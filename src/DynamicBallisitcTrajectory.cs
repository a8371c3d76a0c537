using UnityEngine;

using GameFramework;


/// <summary>
/// Calculates the trajectory based on input velocity and updates position as well as the time it's at the specified position
/// Objects can be launched at any given angle and a guaranteed maximum height
/// </summary>
public class DynamicBallisitcTrajectory : ITrajectory
{
	private Vector3 _startPosition;
	private float _gravity;
	private Vector2 _horizontalVelocity;
	private Vector3 _acceleration;
	private float _startVerticalVelocity;


	public DynamicBallisitcTrajectory( Vector3 startPosition, Vector3 startVelocity, float gravity, Vector3 offsetVelocity )
	{
		_startPosition = startPosition;
		_horizontalVelocity = startVelocity.ToVector2XZ();
		_startVerticalVelocity = startVelocity.y;
		_gravity = gravity;
		// Only the x part of the offset is halved; y is added straight to the launch vertical
		// speed and z is used in full as acceleration.
		_acceleration = new Vector3( offsetVelocity.x / 2f, offsetVelocity.y, offsetVelocity.z );
	}

	public eTrajectoryType GetTrajectoryType => eTrajectoryType.DynamicBallistic;

	public Vector2 HorizontalAcceleration => _acceleration.ToVector2XZ();

	public Vector2 HorizontalVelocity
	{
		get { return _horizontalVelocity; }
		private set { _horizontalVelocity = value; }
	}

	public Vector3 Acceleration
	{
		get { return _acceleration; }
		private set { _acceleration = value; }
	}

	public static Vector3 LimitToMaximumHeight( Vector3 startPosition, Vector3 velocity, float gravity, float maxHeight )
	{
		// Calculate the peak height of the ball, if it is higher than max height, correct y velocity
		float _gravityAbs = Mathf.Abs( gravity );
		float ballVerticalSpeed = velocity.y;
		// eqn of motion to calculate the peak height of the fly ball: vf2 = vi2 - 2*g*h
		float flyBallPeakHeight = ( 0.5f * ballVerticalSpeed * ballVerticalSpeed ) / _gravityAbs;// height of the peak
		if ( ballVerticalSpeed > 0 && flyBallPeakHeight > maxHeight )
		{
			// Sets the vertical speed to the one that peaks exactly at maxHeight; horizontal parts
			// are left alone.
			ballVerticalSpeed = Mathf.Sqrt( 2 * maxHeight * _gravityAbs );
		}

		return velocity.WithY( ballVerticalSpeed );
	}

	public static Vector3 GetLaunchVelocity( Vector3 startPosition, Vector3 targetPosition, Vector2 horizontalVelocity, float gravity )
	{
		Vector2 horizontalTravel = ( targetPosition - startPosition ).ToVector2XZ();
		// Zero horizontal velocity divides by zero here, and so does a target straight above the
		// start in the time used below.
		float time = horizontalTravel.magnitude / horizontalVelocity.magnitude;
		// Gravity is signed, so it is negative for a downward pull; solves y1 = y0 + v*t + g*t²/2
		// for v.
		float launchSpeedVertical = ( targetPosition.y - startPosition.y - 0.5f * gravity * ( time * time ) ) / time;

		return horizontalVelocity.ToVector3XZ().WithY( launchSpeedVertical );
	}

	public static Vector3 GetLaunchVelocity( Vector3 startPosition, Vector3 targetPosition, float minTime, float maxSpeed, float gravity )
	{
		Vector2 horizontalTravel = ( targetPosition - startPosition ).ToVector2XZ();
		Vector2 horizontalVelocity;
		if ( minTime > 0 )
		{
			// The shortest time sets the horizontal speed unless that beats maxSpeed, in which
			// case the ball takes longer at maxSpeed.
			horizontalVelocity = horizontalTravel / minTime;
			if ( horizontalVelocity.sqrMagnitude > maxSpeed * maxSpeed )
			{
				horizontalVelocity = horizontalTravel.normalized * maxSpeed;
			}

		}
		else
		{
			horizontalVelocity = horizontalTravel.normalized * maxSpeed;
		}

		// When the target is straight above the start, time is 0 and the vertical speed divides by
		// zero.
		float time = horizontalTravel.magnitude / horizontalVelocity.magnitude;
		float launchSpeedVertical = ( targetPosition.y - startPosition.y - 0.5f * gravity * ( time * time ) ) / time;

		Vector3 launchVelocity = new Vector3( horizontalVelocity.x, launchSpeedVertical, horizontalVelocity.y );
		return launchVelocity;
	}

	public float GetDistance( float time )
	{
		return Vector2.Distance( GetPosition( time ).ToVector2XZ(), _startPosition.ToVector2XZ() );
	}

	public Vector2 GetPosition2D( float time )
	{
		// The horizontal velocity is unchanged over time
		Vector2 velocity_Time = _horizontalVelocity * time;
		// A part from v(t) = v0 + a*t
		Vector2 acceleration_Time = velocity_Time + ( 0.5f * _acceleration.ToVector2XZ() * time * time );
		// Position uses the full horizontal acceleration, x*t + a*t²/2, and the time solvers
		// below use the same half of the stored values.
		velocity_Time = acceleration_Time;

		Vector2 horizontalPosition = _startPosition.ToVector2XZ() + velocity_Time;
		return horizontalPosition;

	}
	public Vector3 GetPosition( float time )
	{
		//The horizontal velocity is unchanged over time
		Vector2 velocity_Time = _horizontalVelocity * time;
		Vector2 acceleration_Time = velocity_Time + ( 0.5f * _acceleration.ToVector2XZ() * time * time );
		velocity_Time = acceleration_Time;
		//For a particle experiencing a vertical acceleration due to gravity, the height y0 is given as a function of time by v(t) = v0 + a*t
		float gravity_Time = ( _startVerticalVelocity + _acceleration.y ) * time + ( ( 0.5f * _gravity ) * ( time * time ) );

		// closed form of s = v0*t + 1/2*a*t*t, s = distance, t = time
		Vector3 position = _startPosition + velocity_Time.ToVector3XZ();
		position.y += gravity_Time;

		return position;
	}

	public Vector3 GetTangentialVelocity( float time )
	{
		Vector2 velocity_Time = _horizontalVelocity * time;
		Vector2 acceleration_Time = velocity_Time + ( 0.5f * _acceleration.ToVector2XZ() * time * time );

		// Instantaneous speed calculated from the gravity
		float gravity_Time = _startVerticalVelocity + _acceleration.y + ( _gravity * time );

		// Instantaneous velocity(tangential to the trajectory curve):
		Vector3 velocity = ( _horizontalVelocity + _acceleration.ToVector2XZ() * time ).ToVector3XZ();
		velocity.y = gravity_Time;

		return velocity;
	}

	public Vector3 GetInstantaneousVelocity( float time )
	{

		// Approximation of instantaneous velocity by the derivate of position function.
		Vector3 currentPosition = GetPosition( time - 0.1f );
		Vector3 futurePosition = GetPosition( time );
		Vector3 direction = futurePosition - currentPosition;
		Vector3 velocity = ( _horizontalVelocity.magnitude * direction.ToVector2XZ().normalized ).ToVector3XZ().WithY( _startVerticalVelocity + _acceleration.y + ( _gravity * time ) );

		return velocity;
	}

	public float GetMaxHeight()
	{
		if ( _gravity <= 0 )
		{
			// Peak comes at t = v/|g|; a ball launched flat or downward peaks at its start height.
			// Gravity above zero means no peak.
			float verticalSpeed = _startVerticalVelocity + _acceleration.y;
			return verticalSpeed > 0 ? GetPosition( verticalSpeed / -_gravity ).y : _startPosition.y;
		}

		return float.PositiveInfinity;
	}

	public bool IsBallFairOnFoulPole( float firstBaseFoulPoleDistance, float thirdBaseFoulBaseDistance )
	{
		bool onZjob = GetZPositionForAGivenX( firstBaseFoulPoleDistance, out float zPos );
		bool onXjob = GetXPositionForAGivenZ( thirdBaseFoulBaseDistance, out float xPos );
		// will inside game only
		if ( ( onZjob && zPos > 0.0f ) || ( onXjob && xPos > 0.0f ) )
			return true;

		return false;
	}

	public bool GetZPositionForAGivenX( float xPos, out float zPos )
	{
		// This takes a change in x from the start, while the rolling version passes a raw x.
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
		// calculate quadratic equation x = a * t * t + vx * t + s
		float a = ( 0.5f ) * _acceleration.x;
		float b = _horizontalVelocity.x; // horizontal velocity x should be adequate to our direction
		float c = -distanceX;

		QuadraticEquation quadraticEquation = new QuadraticEquation( a, b, c );
		uint i = quadraticEquation.Solve( 0.0f, out float sol1, out float sol2 );

		// Returns the second root; -1 means the distance is never reached.
		if ( i > 0 )
			return sol2;
		else
			return -1.0f; // if there is not such a time
	}

	public float GetTimeForReachingDistanceZ( float distanceZ )
	{
		// calculate quadratic equation z = a * t * t + vz * t + s
		float a = ( 0.5f ) * _acceleration.z;
		float b = _horizontalVelocity.y; // horizontal velocity x should be adequate to our direction
		float c = -distanceZ;

		QuadraticEquation quadraticEquation = new QuadraticEquation( a, b, c );
		uint i = quadraticEquation.Solve( 0.0f, out float sol1, out float sol2 );

		if ( i > 0 )
			return sol2;
		else
			return -1.0f; // if there is not such a time
	}

	public uint Solve( float y, out float solution1, out float solution2 )
	{
		// Height over time as g/2*t² + v*t + y0, solved for the given height y.
		QuadraticEquation quadraticEquation = new QuadraticEquation( 0.5f * _gravity, _startVerticalVelocity + _acceleration.y, _startPosition.y );
		return quadraticEquation.Solve( y, out solution1, out solution2 );
	}

	public bool Solve( float distance, out float solution )
	{
		float speed = _horizontalVelocity.magnitude;

		if ( speed == 0.0f )
		{
			solution = 0.0f;
			return false;
		}

		// Time at launch horizontal speed, ignoring horizontal acceleration.
		solution = distance / speed;
		return true;
	}

	public void DebugDraw( uint resolution )
	{
		// Draws only when the path crosses the ground twice, from one ground crossing to the
		// other.
		if ( Solve( 0.0f, out float solution1, out float solution2 ) == 2 )
		{
			DebugDraw( solution1, solution2, resolution );
		}
	}

	public void DebugDraw( float startTime, float endTime, uint resolution )
	{
		startTime = Mathf.Max( 0, startTime );
		// A resolution of zero draws nothing, since the loop never runs.
		float timestep = ( endTime - startTime ) / resolution;

		for ( uint n = 0; n < resolution; n++ )
		{
			Debug.DrawLine( GetPosition( startTime + ( n * timestep ) ), GetPosition( startTime + ( ( n + 1 ) * timestep ) ), Color.magenta );
		}
	}

	public bool IsDecelerating => false;

	public float TimeAtVelocityZero => float.PositiveInfinity;
}
