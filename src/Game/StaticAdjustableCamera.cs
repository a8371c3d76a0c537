/*
 * Places the camera from editable constants whenever this mode is enabled and sets the shadow
 * distance. Mode comes from a serialized field, so one class serves several modes.
 */
using UnityEngine;

namespace Game
{
	public class StaticAdjustableCamera : ICameraModeData
	{
		[SerializeField]
		private CameraMode _mode;

		[SerializeField]
		private AdjustableCameraConstants _cameraConstants;

		[SerializeField] float _shadowDistance = 70f;

		public override CameraMode Mode
		{
			get { return _mode; }
		}

		public float FieldOfView
		{
			get { return _cameraConstants.FieldOfView; }
		}

		private void UpdateWithValuesFromEditor()
		{
			// Position is set in local space, while rotation is set in world space.
			transform.localPosition = _cameraConstants.Position;
			transform.rotation = _cameraConstants.Orienation;
			camera.fieldOfView = _cameraConstants.FieldOfView;
		}

		private void OnEnable()
		{
			UpdateWithValuesFromEditor();
			QualitySettings.shadowDistance = _shadowDistance;
		}

		private void LateUpdate()
		{
		}
	}
}
