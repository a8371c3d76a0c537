/*
 * Lets the camera follow a scene Transform's current world position.
 */
using UnityEngine;

namespace Game
{
	public class TransformCameraTarget : ICameraTarget
	{
		private Transform _transform;

		public TransformCameraTarget(Transform transform)
		{
			_transform = transform;
		}

		#region ICameraTarget implementation
		public Vector3 Position
		{
			get
			{
				return _transform.position;
			}
		}
		
		public bool Valid
		{
			get
			{
				// Unity's overloaded equality makes a destroyed Transform compare as null, so this
				// also turns false once the Transform has been destroyed.
				return _transform != null;
			}
		}

		public void Destroy()
		{

		}
		#endregion
	}
}
