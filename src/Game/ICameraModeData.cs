using UnityEngine;

namespace Game
{
	/// <summary>
	/// This interface allows us to separate all the different camera modes from each other.
	/// </summary>
	public abstract class ICameraModeData : MonoBehaviour
	{
		public abstract CameraMode Mode { get; }
		
	}
}
