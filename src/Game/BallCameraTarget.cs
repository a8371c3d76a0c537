/*
 * Lets the camera follow the baseball's ground position for as long as the ball is set and not
 * flagged as outside.
 */
using UnityEngine;

namespace Game
{
	public class BallCameraTarget : ICameraTarget
	{
		private Baseball _ball;

		public BallCameraTarget(Baseball ball)
		{
			_ball = ball;
		}

		#region ICameraTarget implementation
		public Vector3 Position
		{
			get
			{
				return _ball.GetGroundPosition();
			}
		}

		public bool Valid
		{
			get
			{
				// Position is only meaningful while this is true, because it reads from the ball.
				return _ball != null && _ball.Outside == false;
			}
		}

		public void Destroy()
		{

		}
		#endregion
	}
}
