/*
 * Backs up another fielder while reusing CatchBall's catch logic. The constructor finds the
 * fielder at the supported position and picks a starting catch position. With no trajectory, that
 * is the fielder's own spot. If the ball, still unbounced, will hit a fence near the supported
 * catch spot, the fielder's own plan is kept. Otherwise, while unbounced, the spot is
 * _distanceFromFielder past the supported catch spot along the ball's ground travel direction. A
 * handler for the ball falling in play recomputes the plan, and Stop unsubscribes it.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
	public class Support : CatchBall
	{
        private static readonly float SAFE_DISTANCE_FROM_FENCE = 2.0f;
        
        private Fielder _fielderToSupport;
		
		private float _distanceFromFielder;

		public Support(Fielder fielder, eDefensePosition supportPosition, float distanceFromFielder, 
					   System.Action onFinishedCallback, System.Action onBallCaughtByFielder, System.Action onBallCaughtByOther)
			: base(fielder, onFinishedCallback, onBallCaughtByFielder, onBallCaughtByOther, forceChase: false)
		{
			_fielderToSupport = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Find(f => f.DefensivePosition == supportPosition);

			_distanceFromFielder = distanceFromFielder;

            Baseball ball = ManagerSingleton<BallGameModel>.Instance.Baseball;
            bool applySafeDistanceFromFence = false;
            bool bouncedOnGround = ManagerSingleton<BallGameModel>.Instance.HasBallTouchedGround;

            Vector3 supportFielderPosition = _fielderToSupport.GetPosition();

            if (ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory != null)
            {
                FenceEvent fenceEvent = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.FirstFenceEvent;

                if (fenceEvent != null && ball.Trajectory.EndTime > fenceEvent.Time)
                {
                    Vector3 fencePosition = ManagerSingleton<BallGameModel>.Instance.Baseball.Trajectory.GetPosition(fenceEvent.Time);
                    float distanceToOtherFielder = Vector3Ext.DistanceTo(fencePosition, _fielderToSupport.Catch.CatchPosition);

                    // For example, with a support distance of 10, the fence point must lie within
                    // 12 of the supported fielder's catch spot.
                    applySafeDistanceFromFence = distanceToOtherFielder < _distanceFromFielder + SAFE_DISTANCE_FROM_FENCE && !bouncedOnGround;
                }

                if (applySafeDistanceFromFence)
                {
                    _catchInfo.CatchPosition = this.Fielder.Catch.CatchPosition;
                }
                else
                {
                    Vector2 fielderToSupportPosition = _fielderToSupport.Catch.CatchPosition.ToVector2XZ();

                    // Travel direction runs from the trajectory start to the first fence hit when
                    // that comes before the end, and otherwise to the end.
                    float endTime = (ball.Trajectory.FirstFenceEvent != null && ball.Trajectory.FirstFenceTime < ball.Trajectory.EndTime)
                        ? ball.Trajectory.FirstFenceTime
                        : ball.Trajectory.EndTime;

                    if (!bouncedOnGround)
                    {
                        Vector2 ballStartPositionXZ = ball.Trajectory.GetPosition(ball.Trajectory.StartTime).ToVector2XZ();
                        Vector2 ballEndPositionXZ = ball.Trajectory.GetPosition(endTime).ToVector2XZ();

                        Vector2 movingDirection = (ballEndPositionXZ - ballStartPositionXZ);
                        movingDirection.Normalize();

                        // For example, with the supported catch at (40,0) and the ball moving
                        // along +X with distance 5, the catch position is (45,0).
                        _catchInfo.CatchPosition = (fielderToSupportPosition + movingDirection * _distanceFromFielder).ToVector3XZ();
                    }
                }
            }
            else
            {
                _catchInfo.CatchPosition = this.Fielder.GetPosition();
            }

			ManagerSingleton<BallGameModel>.Instance.OnBallFellInPlay += OnBallFellInPlay;
		}

		public override eActionType ActionType
		{
			get { return eActionType.Support; }
		}

		public override void Stop()
		{
			ManagerSingleton<BallGameModel>.Instance.OnBallFellInPlay -= OnBallFellInPlay;
			base.Stop();
		}
		/// <summary>
		/// Recomputes the catch plan as a failed-catch dispatch and adopts it.
		/// </summary>
		private void OnBallFellInPlay()
		{
            CatchCalculator.ComputeDistanceCatches(Fielder, ManagerSingleton<BallGameModel>.Instance.Baseball, eFielderDispatchType.FailedCatch);
            _catchInfo = Fielder.Catch;
		}
	}
}
