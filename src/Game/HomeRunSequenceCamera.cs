/*
 * Each time this mode is enabled, sets a fixed rotation, position and field of view from the
 * home-run constants, and sets the shadow distance.
 */
using UnityEngine;

namespace Game
{
	public class HomeRunSequenceCamera : ICameraModeData
	{

		[SerializeField]
		private HomeRunSequenceCameraConstants _hrsCameraConstants;

		public override CameraMode Mode
		{
			get { return CameraMode.HomeRunSequence; }
		}

		private void OnEnable()
		{
			transform.rotation = Quaternion.Euler(_hrsCameraConstants.RotationXYZ);
			transform.position = _hrsCameraConstants.PositionXYZ;

			camera.fieldOfView = _hrsCameraConstants.FieldOfView;
			QualitySettings.shadowDistance = 70;
		}
	}
}
