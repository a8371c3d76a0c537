/*
 * On enable, records the camera's starting pose and field of view and computes an end point offset
 * from the BehindHomePlate direction, mirrored by which side the ball went. LateUpdate eases
 * position, rotation and field of view over FadeDuration toward a view along the ball's flat
 * direction of travel, tilted by CameraTilt. Once the ball passes the cut distance and some
 * stationary camera is enabled, it asks the camera manager for PostNoDoubter.
 */
using UnityEngine;

namespace Game
{
	public class NoDoubterCamera : ICameraModeData
	{
		[SerializeField] SharedNoDoubterCameraConstants _noDoubterCameraConstants;

		Vector3		_startingPosition;
		Vector3		_endingPosition;
		float		_startingFieldOfView;
		float		_elapsedTransitionTime;
		float		_totalTransitionTime;
		bool		_transitionComplete;
		Vector3 	_ballDirectionOfTravel;
		Quaternion  _startingCameraRotation;

		AnimationCurve _easeInEaseOutCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

		BallGameModelAbstraction _model = new BallGameModelAbstraction();

		public override CameraMode Mode
		{
			get { return CameraMode.NoDoubter; }
		}

		private void OnEnable()
		{
			NoDoubterCameraConstants constants = _noDoubterCameraConstants.NoDoubterCamera;

			_startingCameraRotation = transform.rotation;
			
			float orientationXZ = constants.OrientationXZ;

			_ballDirectionOfTravel = SimMathConstants.InFrontOfHomePlate;
			// When a bounce is reported, the direction is flattened and normalised. The y sign of
			// its cross product with InFrontOfHomePlate tells which side the ball went, and a
			// positive y negates the orbit angle.
			if (_model.GetFirstBouncePosition(out _ballDirectionOfTravel))
			{
				_ballDirectionOfTravel.y = 0;
				_ballDirectionOfTravel.Normalize();
				Vector3 yAxisCrossProduct = Vector3.Cross(_ballDirectionOfTravel, SimMathConstants.InFrontOfHomePlate);
				if (yAxisCrossProduct.y > 0)
				{
					orientationXZ = -orientationXZ;
				}
			}
			

			_transitionComplete = false;
			_elapsedTransitionTime = 0;
			_startingPosition = transform.position;
			_totalTransitionTime = constants.FadeDuration;
			_endingPosition = CalculateEndingPosition(constants.HorizontalDistance, constants.VerticalDistance, orientationXZ);
			_startingFieldOfView = camera.fieldOfView;

			QualitySettings.shadowDistance = 70;
		}

		private Vector3 CalculateEndingPosition(float horizontalDistance, float verticalDistance, float targetOrientation)
		{
			// Rotates BehindHomePlate by targetOrientation degrees about the vertical axis, scales
			// it by horizontalDistance, then sets the height to verticalDistance.
			Vector3 endingPosition =
				Quaternion.AngleAxis(targetOrientation, Vector3.up)
						* SimMathConstants.BehindHomePlate * horizontalDistance;
			endingPosition.y = verticalDistance;
			return endingPosition;
		}

		public void LateUpdate()
		{
			// Time keeps accumulating after the fade, but pose and field of view are only written
			// up to the frame that passes FadeDuration. That frame clamps the time, so its step
			// lands at ratio exactly 1.
			_elapsedTransitionTime += Time.deltaTime;
			if (!_transitionComplete)
			{
				if (_elapsedTransitionTime >= _totalTransitionTime)
				{
					_transitionComplete = true;
					_elapsedTransitionTime = Mathf.Clamp(_elapsedTransitionTime, 0, _totalTransitionTime);
				}
				float timeRatio = _easeInEaseOutCurve.Evaluate(_elapsedTransitionTime / _totalTransitionTime);

				transform.position = Vector3.Lerp(_startingPosition, _endingPosition, timeRatio);
				Quaternion lookRotation = Quaternion.LookRotation(_ballDirectionOfTravel);
				// The tilt axis is horizontal and perpendicular to travel, so CameraTilt pitches
				// the view without turning it off the ball's line.
				Vector3 tiltAxis = Vector3.Cross(_ballDirectionOfTravel, Vector3.up);
				Quaternion tiltRotation = Quaternion.AngleAxis(_noDoubterCameraConstants.NoDoubterCamera.CameraTilt, tiltAxis);
				transform.rotation = Quaternion.Slerp(_startingCameraRotation, tiltRotation * lookRotation, timeRatio);
				camera.fieldOfView = timeRatio * (_noDoubterCameraConstants.NoDoubterCamera.FieldOfView - _startingFieldOfView) + _startingFieldOfView;
			}

			if (StationaryCameraEnabled() && _model.BallPassedDistanceFromHomePlate(_noDoubterCameraConstants.CutToFieldingCameraDistance))
			{
				ManagerSingleton<CameraManager>.Instance.ChangeMode(CameraMode.PostNoDoubter, -1f);
			}
		}
		
		private bool StationaryCameraEnabled()
		{
			foreach (StationaryCameraConstants cameraConstants in _noDoubterCameraConstants.StationaryFieldCameras)
			{
				if (cameraConstants.Enabled)
				{
					return true;
				}
			}
			return false;
		}
	}
}
