/*
 * Casts a ray across the XZ plane from a given point, hitting only the fence layer and reaching
 * 300 units unless another distance is passed.
 */
using UnityEngine;

using GameFramework;

namespace Game
{
	/// <summary>
	/// Various utils for fences
	/// </summary>
	public static class FenceUtils
	{
		public const float  kMaxFenceDistanceCheck = 300f;
		public const float  kGroundPositionHeight = 0.1f;

		public static bool	CastFence( Vector3 startPosition, Vector2 direction, out RaycastHit hit, float distance = kMaxFenceDistanceCheck )
		{
			// The 2D direction is mapped onto X and Z, so the ray stays level with the start
			// height.
			Vector3 direction3D = direction.ToVector3XZ();
			bool hitSomething = Physics.Raycast( new Ray( startPosition, direction3D ), out hit, distance, 1 << LayerMask.NameToLayer( Layers.kFence ) );
			return hitSomething;
		}
	}
}
