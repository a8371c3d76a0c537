using UnityEngine;

namespace Game
{
	/// <summary>
	/// Cach Zone covers one possible position that runner could have taken during ball flight
	/// </summary>
	public class CatchZone
	{
		private Vector2		_startPosition; // point P(T_start)
		private Vector2		_endPosition; // point P(T_end)
		private float		_startTime; //T_start T_start time when the zone first become reachable
		private float		_endTime; //T_end_time until the zone is reachable
		//time until this zone is no longer possible to reach because point is too far away P(T_end) is calculated

		private Vector2 _horizontalVelocity; // assigned velocity - the runner can move with that velocity only

		private ITrajectory _trajectory; // help to get one segment of trajectory

		//used velocity is standard speed
		public CatchZone( ITrajectory trajectory, Vector2 horizontalVelocity, Vector2 startPosition, float startTime )
		{
			_horizontalVelocity = horizontalVelocity;
			// With no end time the zone is open forever; the end point is only a far marker 100
			// seconds of travel along the velocity.
			Init( trajectory, startPosition, startTime, startPosition + ( horizontalVelocity * 100.0f ), float.PositiveInfinity );
		}

		public CatchZone( ITrajectory trajectory, Vector2 horizontalVelocity, Vector2 startPosition, float startTime, float endTime )
		{
			_horizontalVelocity = horizontalVelocity;
			// The end point assumes straight travel at the given velocity from start to end time,
			// e.g. velocity (2,0) for 3 s puts it 6 units along x.
			Init( trajectory, startPosition, startTime, startPosition + ( horizontalVelocity * ( endTime - startTime ) ), endTime );
		}

		public CatchZone( ITrajectory trajectory, Vector2 horizontalVelocity, Vector2 startPosition, float startTime, Vector2 endPosition, float endTime )
		{
			_horizontalVelocity = horizontalVelocity;
			Init( trajectory, startPosition, startTime, endPosition, endTime );
		}

		public float StartTime => _startTime;

		public float EndTime => _endTime;

		public Vector2 StartPosition => _startPosition;

		public Vector2 EndPosition => _endPosition;

		public Vector2 HorizontalVelocity => _horizontalVelocity;

		public ITrajectory Trajectory => _trajectory;

		private void Init( ITrajectory trajectory, Vector2 startPosition, float startTime, Vector2 endPosition, float endTime )
		{
			_startPosition = startPosition;
			_endPosition = endPosition;
			_startTime = startTime;
			_endTime = endTime;
			_trajectory = trajectory;
		}

		public void DebugDraw( eCatchZoneType type )
		{
			// Each zone type is drawn at its own height, 0.1 per step, so overlapping zones stay
			// visible.
			float offset = ( 1 + (int)type ) / 10.0f;
			Debug.DrawLine( _startPosition.ToVector3XZ().WithY( offset ), _endPosition.ToVector3XZ().WithY( offset ), type.GetColor() );
		}

		public override string ToString()
		{
			return $"StartTime: { StartTime }  EndTime: { EndTime }";
		}
	}
}
