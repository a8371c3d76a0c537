/*
 * Handles the catcher receiving a pitch. Each frame after the pitch, until the catcher holds the
 * ball, it measures the flat offset to the ball object's actual position and eases a left/right
 * blend toward the ball's side. The pitch counts as caught once the ball is within hand distance
 * or has passed behind the catcher's facing. The user path runs the same logic.
 */
using System;
using System.Linq;
using GameFramework;
using UnityEngine;

namespace Game
{
	public class CatchPitch : FielderAction
	{
		/// <summary>
		/// Blend change per second.
		/// </summary>
		private const float _catchSideAdjustmentSpeed = 1f;

		private float _currentCatchSideBlendRatio = 0f;

		private float _catcherHandDistance = 0.2f;

		public CatchPitch(Fielder fielder, System.Action onFinishedCallback)
			: base( fielder, onFinishedCallback )
		{
			Fielder.SetCatchSide( _currentCatchSideBlendRatio );
		}
		
		public override eActionType ActionType
		{
			get { return eActionType.CatchPitch; }
		}
		
		protected override void ExecuteAI_Impl(float deltaTime)
		{
            if (!ManagerSingleton<BallGameModel>.Instance.WasBallPitched || Fielder.HasBall)
            {
				return;
            }
                
            // use the actual baseball position instead of the trajectory
            Vector3 toBall = ManagerSingleton<BallGameModel>.Instance.Baseball.transform.position - Fielder.transform.position;
            toBall.y = 0f;

			UpdateCatchSideBlendRatio(toBall);

            // A negative dot with forward means the ball is already behind the catcher, so a ball
            // that skips past the hand radius in one frame still counts as caught.
            if(toBall.magnitude <= _catcherHandDistance || Vector3.Dot(toBall, Fielder.transform.forward) < 0f)
            {
				float currentSimTime = ManagerSingleton<SimulationManager>.Instance.CurrentPlayTime;

				// Pitch caught, ball caught and catch ended are dispatched in that order with the
				// same sim time.
				ManagerSingleton<BallGameModel>.Instance.DispatchPitchCaught(Fielder, currentSimTime);
				ManagerSingleton<BallGameModel>.Instance.DispatchBallCaught(Fielder, currentSimTime);
				ManagerSingleton<BallGameModel>.Instance.DispatchCatchEnded(Fielder);
            }
		}
		
		protected override void ExecuteUser_Impl (float deltaTime)
		{
			ExecuteAI_Impl(deltaTime);
		}

		/// <summary>
		/// Moves the blend by at most Time.deltaTime times the speed toward the sign of the ball's
		/// rightward offset, never past that offset. For example, with an offset of 0.3, a ratio of
		/// 0 and dt 0.1, the ratio becomes 0.1, then 0.2, then caps at 0.3. A ratio already beyond
		/// the offset on that side snaps to it.
		/// </summary>
		private void UpdateCatchSideBlendRatio(Vector3 catcherToBall)
		{
			float rightBlend = Vector3.Dot(catcherToBall, Fielder.transform.right);

			if (rightBlend >= 0f)
			{
				_currentCatchSideBlendRatio += Time.deltaTime * _catchSideAdjustmentSpeed;
				_currentCatchSideBlendRatio = Mathf.Min(_currentCatchSideBlendRatio, rightBlend);
			}
			else
			{
				_currentCatchSideBlendRatio -= Time.deltaTime * _catchSideAdjustmentSpeed;
				_currentCatchSideBlendRatio = Mathf.Max(_currentCatchSideBlendRatio, rightBlend);
			}

			Fielder.SetCatchSide( _currentCatchSideBlendRatio );
		}
	}
}
