/*
 * Exposes a narrow view of the ball-game model singleton, turning its throw and overthrow events
 * into one-shot flags and answering ball and runner questions. StartWatching subscribes to the
 * model's events and StopWatching removes those handlers. Between the two calls, the event
 * handlers set flags that callers poll with the Check...AndClearFlag methods, which read a flag
 * and reset it. The query methods read the model's Baseball and RunnerCollection directly on each
 * call and cache nothing.
 */
using UnityEngine;

// Abstraction around BallGameModel, so flags can be set/read to eliminate unnecessary coupling
using Game;

public class BallGameModelAbstraction
{
	/// <summary>
	/// Set by BallThrownAttempt and reset when read, so each throw is reported to at most one poll.
	/// </summary>
	private bool _ballThrown = false;
	private bool _overthrown = false;
	/// <summary>
	/// Kept after _overthrown is cleared; it holds the last overthrow's direction until the next
	/// overthrow.
	/// </summary>
	private Vector3 _overthrowDirection = Vector3.zero;

	public Vector3 OverthrowDirection { get { return _overthrowDirection; } }

	/// <summary>
	/// Read-and-reset: a true result is returned once, and later calls give false until another
	/// throw event arrives.
	/// </summary>
	public bool CheckBallThrownAndClearFlag()
	{
		bool returnValue = _ballThrown;
		_ballThrown = false;
		return returnValue;
	}

	public bool CheckOverthrownAndClearFlag()
	{
		bool returnValue = _overthrown;
		_overthrown = false;
		return returnValue;
	}

	/// <summary>
	/// Flags are reset before subscribing so that events from before watching began are not
	/// reported. If the model instance is null, nothing is subscribed and the flags stay false.
	/// Each call adds the handlers again, so it should be paired with StopWatching.
	/// </summary>
	public void StartWatching()
	{
		_ballThrown = false;
		_overthrown = false;
		if ( null != ManagerSingleton<global::Game.BallGameModel>.Instance )
		{
			ManagerSingleton<global::Game.BallGameModel>.Instance.OnBallThrownAttempt += BallThrownAttempt;
			ManagerSingleton<global::Game.BallGameModel>.Instance.OnOverthrow += OnOverthrow;
		}
	}

	public void StopWatching()
	{
		if ( null != ManagerSingleton<global::Game.BallGameModel>.Instance )
		{
			ManagerSingleton<global::Game.BallGameModel>.Instance.OnBallThrownAttempt -= BallThrownAttempt;
			ManagerSingleton<global::Game.BallGameModel>.Instance.OnOverthrow -= OnOverthrow;
		}
	}

	public void ClearFlags()
	{
		_ballThrown = false;
		_overthrown = false;
	}

	/// <summary>
	/// The direction is normalized first and then flattened, but not normalized again, so any
	/// vertical part shortens it; velocity (3, 4, 0) gives (0.6, 0.8, 0) and then (0.6, 0, 0).
	/// </summary>
	public void OnOverthrow( global::Game.eThrowLocation throwLocation, Vector3 ballVelocity )
	{
		_overthrown = true;
		Vector3 throwDirection = ballVelocity.normalized;
		throwDirection.y = 0f;
		_overthrowDirection = throwDirection;
	}

	public void BallThrownAttempt( global::Game.Fielder thrower, global::Game.Fielder receiver, global::Game.eThrowType throwType, bool willBeReceived, float catchTime )
	{
		_ballThrown = true;
	}

	/// <summary>
	/// True only when more than one runner other than the batter is active. The result is false if
	/// the model or its runner collection is null.
	/// </summary>
	public bool ThereAreMultipleRunners()
	{
		if ( null != ManagerSingleton<global::Game.BallGameModel>.Instance && null != ManagerSingleton<global::Game.BallGameModel>.Instance.RunnerCollection && ( ManagerSingleton<global::Game.BallGameModel>.Instance.RunnerCollection.ActiveRunnersWithoutBatter.Count > 1 ) )
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Network observers take the bounce point replicated on the ball. Others evaluate the local
	/// trajectory at its FirstBounceTime. The result is false with a zero vector when the model,
	/// ball or trajectory is missing.
	/// </summary>
	public bool GetFirstBouncePosition( out Vector3 firstBouncePosition )
	{
		if ( null != ManagerSingleton<global::Game.BallGameModel>.Instance && null != ManagerSingleton<global::Game.BallGameModel>.Instance.Baseball )
		{
			if ( ManagerSingleton<global::Game.BallGameModel>.Instance.IsNetworkObserver )
			{
				firstBouncePosition = ManagerSingleton<global::Game.BallGameModel>.Instance.Baseball.NetworkFirstBounce;
				return true;
			}
			else
			{
				if ( ManagerSingleton<global::Game.BallGameModel>.Instance.Baseball.Trajectory != null )
				{
					float firstBounceTime = ManagerSingleton<global::Game.BallGameModel>.Instance.Baseball.Trajectory.FirstBounceTime;
					firstBouncePosition = ManagerSingleton<global::Game.BallGameModel>.Instance.Baseball.Trajectory.GetPosition( firstBounceTime );
					return true;
				}

				firstBouncePosition = Vector3.zero;
				return false;
			}
		}

		firstBouncePosition = Vector3.zero;
		return false;
	}

	/// <summary>
	/// Compares squared distances to avoid a square root; with testDistance 30 the limit is 900, so
	/// an end point 20 m from home plate (400) counts as within. With no local trajectory the
	/// result is true.
	/// </summary>
	public bool DoesBallStopWithinDistance( float testDistance )
	{
		Vector3 endPosition = Vector3.zero;

		if ( ManagerSingleton<global::Game.BallGameModel>.Instance.IsNetworkObserver )
		{
			endPosition = ManagerSingleton<global::Game.BallGameModel>.Instance.Baseball.NetworkEndPosition;
		}
		else
		{
			if ( ManagerSingleton<global::Game.BallGameModel>.Instance.Baseball.Trajectory == null )
			{
				return true;
			}
			endPosition = ManagerSingleton<global::Game.BallGameModel>.Instance.Baseball.Trajectory.GetEndPosition();
		}

		float distanceSquared = ( endPosition - SimMathConstants.HomePlatePosition ).sqrMagnitude;

		return distanceSquared < Mathf.Pow( testDistance, 2 );
	}

	/// <summary>
	/// Only the ball's height is dropped before comparing. A position of (30, 5, 40) flattens to a
	/// squared length of 2500, which exceeds 45² = 2025.
	/// </summary>
	public bool BallPassedDistanceFromHomePlate( float testDistance )
	{
		Vector3 ballPosition = ManagerSingleton<global::Game.BallGameModel>.Instance.Baseball.transform.position;
		ballPosition.y = 0;
		return ballPosition.sqrMagnitude > Mathf.Pow( testDistance, 2 );
	}

	public Vector3 GetBallPosition()
	{
		return ManagerSingleton<global::Game.BallGameModel>.Instance.Baseball.transform.position;
	}
}
