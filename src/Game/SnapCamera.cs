/*
 * Moves the camera in a straight line from its position at enable to TargetPosition over SnapTime
 * seconds. Vector3.Lerp clamps the ratio, so the camera then stays on the target.
 */
using UnityEngine;

namespace Game
{
	[RequireComponent(typeof(Camera))]
	public class SnapCamera : Sellaria_GameObject 
	{
		public float SnapTime = 1.0f;
		public Vector3 TargetPosition;
		private float mf_StartTime;
		private Vector3 mv3_StartPosition;
	
		private void OnEnable()
		{
			mf_StartTime = Time.time;
			mv3_StartPosition = GetPosition();
		}
		
		protected override void LateUpdate ()
		{
			float lf_TimeRatio = (Time.time - mf_StartTime) / SnapTime;
			SetPosition( Vector3.Lerp( mv3_StartPosition, TargetPosition, lf_TimeRatio ) );
		}
	}
}
