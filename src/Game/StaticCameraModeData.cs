/*
 * On enable, copies a reference transform's world position into the camera's local position and
 * its rotation into the camera's world rotation. It also sets the field of view and shadow
 * distance.
 */
using UnityEngine;

namespace Game
{
	public class StaticCameraModeData : ICameraModeData
	{
		[SerializeField]
		private CameraMode _mode;

		[SerializeField]
		private Transform _transform;

		[SerializeField]
		private float _fieldOfView;

		[SerializeField] float _shadowDistance = 70f;

		public override CameraMode Mode
		{
			get { return _mode; }
		}

		private void OnEnable()
		{
			camera.transform.localPosition = _transform.position;
			camera.transform.rotation = _transform.rotation;
			camera.fieldOfView = _fieldOfView;
			QualitySettings.shadowDistance = _shadowDistance;
		}
	}
}
