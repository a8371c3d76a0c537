/*
 * Fielding-mode camera that slides across the field to follow a point blended from the ball and
 * the active player. Each LateUpdate first lets the transition handler set orbit, height and field
 * of view around the current look point. It then moves the camera horizontally toward the target
 * unless the target sits inside a screen dead zone. Disabling destroys the target and stops the
 * handler.
 */
using UnityEngine;
using GameFramework;

namespace Game
{
	public class PanCamera : ICameraModeData
	{
		private ICameraTarget _target;

		[SerializeField]
		private FieldingCameraTransitionHandler _transitionHandler;

		private bool _reachedTarget;

		[SerializeField] float ReachExponent = 1.2f;
		[SerializeField] float InnerDeadZoneDiameterRadius = 50;
		[SerializeField] float OuterDeadZoneDiameterRadius = 200;

		[SerializeField] SharedFieldingCameraConstants _sharedFieldingCameraConstants;

		private Vector3 _startingTargetPosition;
		[SerializeField] float _shadowDistance = 70f;
		[SerializeField] float _ballPlayerRatio = 0.6f;
		
		public override CameraMode Mode
		{
			get { return CameraMode.Fielding; }
		}

		public ICameraTarget Target
		{
			get { return _target; }
			set { _target = value; }
		}

		public void OnEnable()
		{
			QualitySettings.shadowDistance = _shadowDistance;

			// The target ray comes before Initialize so the starting ground point is taken from the
			// camera as it was before the handler moved it.
			VectorTools.RayPlaneIntersect(transform.position, transform.forward, Vector3.zero, Vector3.up, out _startingTargetPosition);

			_transitionHandler.Initialize(_sharedFieldingCameraConstants);

			WeightedMeanCameraTarget mean = new WeightedMeanCameraTarget();
			// With the default ratio, the blend is 60 percent ball and 40 percent player; the two
			// weights always sum to 1.
			mean.Add(new BallCameraTarget(ManagerSingleton<BallGameModel>.Instance.Baseball), _ballPlayerRatio);
			mean.Add(new ActivePlayerCameraTarget(), 1.0f - _ballPlayerRatio);
			_target = mean;

			_reachedTarget = false;	
		}

		public void OnDisable()
		{
			if (_target != null)
			{
				_target.Destroy();
			}
			_target = null;

			_transitionHandler.Done();
		}

		public void LateUpdate() 
		{
			if( _target != null
				&& _target.Valid )
			{
				_transitionHandler.OverrideCameraSettingsWithEditorValues(_target.Position.sqrMagnitude);

				Vector3 goalPosition = _target.Position;
				Vector3 currentPosition = transform.position;

				Vector3 screenGoalPosition = camera.WorldToScreenPoint( goalPosition );
				screenGoalPosition.z = 0;

				Vector3 screenCenter = ScreenCenter;

				//Dead zone handling
				float sqrDistanceToCenter = screenGoalPosition.SqrDistanceTo( screenCenter );
				
				// This gives hysteresis: panning stops once the target is within 50 pixels of the
				// screen centre and restarts only when it drifts 200 pixels away. Between the two,
				// the previous state holds.
				if ( sqrDistanceToCenter <= InnerDeadZoneDiameterRadius * InnerDeadZoneDiameterRadius )
				{
					_reachedTarget = true;
				} 
				else if ( _reachedTarget && sqrDistanceToCenter >= OuterDeadZoneDiameterRadius * OuterDeadZoneDiameterRadius )
				{
					_reachedTarget = false;
				}

				if (!_reachedTarget)
				{
					Vector3 direction = (screenCenter - screenGoalPosition).normalized;
					// Aims at a screen point moved from the target toward the centre by 10 percent
					// of the inner radius, which is 5 pixels by default.
					Vector3 centralizedPosition = screenGoalPosition + direction * (InnerDeadZoneDiameterRadius * 0.1f);
					
					Ray forward = camera.ScreenPointToRay (centralizedPosition);

					Vector3 GoalPlanePosition; 
					VectorTools.RayPlaneIntersect(forward.origin, forward.direction, goalPosition, Vector3.up, out GoalPlanePosition );

					Ray cameraRay = new Ray ( currentPosition, transform.forward );

					Vector3 CameraPlanePosition; 
					// Both points lie on the horizontal plane at the target's height, so their
					// difference, and so the move, is purely horizontal.
					VectorTools.RayPlaneIntersect(cameraRay.origin, cameraRay.direction, goalPosition, Vector3.up, out CameraPlanePosition );

					GoalPlanePosition = ClampBackwardsTravel(GoalPlanePosition);

					Vector3 vectorToTarget = GoalPlanePosition - CameraPlanePosition;
					Vector3 moveDirection = vectorToTarget.normalized;

					float range = vectorToTarget.magnitude;

					// Speed grows faster than the gap: with exponent 1.2, a 10 unit gap moves at
					// about 15.8 units per second, while a 1 unit gap moves at 1 unit per second.
					float speed = Mathf.Pow(range, ReachExponent) * Time.deltaTime;

					transform.position = transform.position + moveDirection * speed;
				}
			}
		}

		private Vector3 ScreenCenter
		{
			get { return new Vector3( camera.pixelWidth, camera.pixelHeight ) * 0.5f; }
		}


		/// <summary>
		/// Limits how far the goal may go in the BehindHomePlate direction from the ground point
		/// recorded at enable. The whole offset is scaled, not just its backward part: with a limit
		/// of 10 and 20 units of backward travel, the offset is halved. A limit of zero or less
		/// pins the goal at the starting point.
		/// </summary>
		private Vector3 ClampBackwardsTravel(Vector3 target)
		{
			float maximumBackwardsTravel = _sharedFieldingCameraConstants.MaximumBackwardsTravel;
			
			Vector3 targetHorizontalVector = target - _startingTargetPosition;
			float backwardTravelDistance = Vector3.Dot(targetHorizontalVector, SimMathConstants.BehindHomePlate);
			if (backwardTravelDistance > maximumBackwardsTravel)
			{
				if (maximumBackwardsTravel <= 0)
				{
					return _startingTargetPosition;
				}

				float multiplier = backwardTravelDistance / maximumBackwardsTravel;
				return targetHorizontalVector / multiplier + _startingTargetPosition;
			}
			return target;
		}
	}
}
