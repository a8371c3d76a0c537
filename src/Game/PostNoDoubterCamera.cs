/*
 * After a no-doubter hit, moves to one randomly chosen enabled stationary camera. It then keeps
 * turning toward the ball so the ball sits at a set height in the view rather than at its centre.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	public class PostNoDoubterCamera : ICameraModeData
	{
		[SerializeField]
		SharedNoDoubterCameraConstants _noDoubterCameraConstants;

		private BallGameModelAbstraction _model = new BallGameModelAbstraction();

		public override CameraMode Mode
		{
			get { return CameraMode.PostNoDoubter; }
		}

		public void OnEnable()
		{
			List< StationaryCameraConstants > activeCameras = new List<StationaryCameraConstants>();
			foreach( StationaryCameraConstants stationaryCamera in _noDoubterCameraConstants.StationaryFieldCameras )
			{
				if( stationaryCamera.Enabled )
				{
					activeCameras.Add( stationaryCamera );
				}
			}

			// With no enabled stationary camera, the pose is left unchanged. Integer Random.Range
			// excludes its upper bound, so every index is valid.
			if( activeCameras.Count > 0 )
			{
				StationaryCameraConstants cameraOption = activeCameras[ Random.Range( 0, activeCameras.Count ) ];
				if (cameraOption != null)
				{
					camera.fieldOfView = cameraOption.FieldOfView;
					transform.position = cameraOption.Position;
					transform.rotation = CalculateTargetRotation();
				}
			}
		}

		public void LateUpdate()
		{
			Quaternion targetRotation = CalculateTargetRotation();

			float angle = Quaternion.Angle( transform.rotation, targetRotation );
			// Turning speed scales with the angle raised to Elasticity, then is divided by the
			// angle to give a Slerp fraction; an angle of zero is already on target.
			float preNormalizedSpeed = Mathf.Pow( angle, _noDoubterCameraConstants.Elasticity ) * Time.deltaTime;
			float speed = angle > 0f ? preNormalizedSpeed / angle : 1f;
			// The fraction works out to the angle raised to Elasticity minus 1, times frame time.
			// With Elasticity 2, a 10 degree gap and a 0.02 s frame, it is 0.2, closing a fifth of
			// the gap.
			transform.rotation = Quaternion.Slerp( transform.rotation, targetRotation, speed );
		}

		private Quaternion CalculateTargetRotation()
		{
			Vector3 ballOffset = _model.GetBallPosition() - transform.position;
			float ballDepth = ballOffset.magnitude;

			// Both points are taken at the ball's distance along the current view, so their
			// difference shifts the aim until the ball appears at
			// BallTargetVerticalViewportOffset.
			Vector3 cameraCenter = camera.ViewportToWorldPoint( new Vector3( 0.5f, 0.5f, ballDepth ) );
			Vector3 cameraBallTarget = camera.ViewportToWorldPoint( new Vector3( 0.5f, _noDoubterCameraConstants.BallTargetVerticalViewportOffset, ballDepth ) );
			Vector3 cameraOffset = cameraCenter - cameraBallTarget;

			ballOffset += cameraOffset;
			ballOffset.Normalize();

			return Quaternion.LookRotation( ballOffset );
		}
	}
}
