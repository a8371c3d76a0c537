/*
 * Shows or hides its GameObject depending on which side base cameras the camera manager reports as
 * active, using a condition chosen in the inspector. Registration waits in a coroutine until the
 * camera manager exists, then subscribes to side-camera and camera-mode changes and applies the
 * current state at once. The handlers are removed in OnDestroy, not in OnDisable, so a hidden
 * object still gets events and can show itself again.
 */
using UnityEngine;
using System.Collections;

namespace Game
{
	public class BattingViewVisibility : MonoBehaviour
	{
		[SerializeField] eHideCondition _hideCondition = eHideCondition.FirstBaseCameraVisible;

		private bool _initialized = false;

		private void Start()
		{
			StartCoroutine( RegisterEvents() );
		}

		private void OnDestroy()
		{
			if ( ManagerSingleton<CameraManager>.IsValid() )
			{
				ManagerSingleton<CameraManager>.Instance.OnSideCameraChange -= SideCameraChange;
				ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged -= OnCameraModeChanged;
			}
		}

		/// <summary>
		/// Polls once per frame until the manager is valid. It subscribes exactly once, then
		/// breaks, and the loop also ends when the application is not playing.
		/// </summary>
		private IEnumerator RegisterEvents()
		{
			while ( Application.isPlaying )
			{
				if ( ManagerSingleton<CameraManager>.IsValid() == false )
				{
					yield return null;
				}
				else
				{
					ManagerSingleton<CameraManager>.Instance.OnCameraModeChanged += OnCameraModeChanged;
					ManagerSingleton<CameraManager>.Instance.OnSideCameraChange += SideCameraChange;
					// Applies the current camera state at once, so the object is correct before
					// any change event fires.
					SideCameraChange( ManagerSingleton<CameraManager>.Instance.IsSideCameraActive( eThrowLocation.ke_FirstBase ), ManagerSingleton<CameraManager>.Instance.IsSideCameraActive( eThrowLocation.ke_ThirdBase ) );
					break;
				}
			}
		}

		/// <summary>
		/// A mode change is turned into a side-camera check because AlwaysHidden depends on the
		/// current mode and not on the side cameras.
		/// </summary>
		private void OnCameraModeChanged( CameraMode mode )
		{
			SideCameraChange( ManagerSingleton<CameraManager>.Instance.IsSideCameraActive( eThrowLocation.ke_FirstBase ), ManagerSingleton<CameraManager>.Instance.IsSideCameraActive( eThrowLocation.ke_ThirdBase ) );
		}

		private void SideCameraChange( bool firstBaseCameraActive, bool thirdBaseCameraActive )
		{
			// AlwaysHidden hides only while the mode is Bat. FirstBase and ThirdBase hide whenever
			// their own camera is active, whatever the other one is doing. Both hides only when
			// both cameras are active, and Never matches no clause, so it always shows.
			bool hide = ( _hideCondition == eHideCondition.AlwaysHidden && ManagerSingleton<CameraManager>.Instance.CurrentMode == CameraMode.Bat )
				|| ( firstBaseCameraActive && _hideCondition == eHideCondition.FirstBaseCameraVisible )
				|| ( thirdBaseCameraActive && _hideCondition == eHideCondition.ThirdBaseCameraVisible )
				|| ( firstBaseCameraActive && thirdBaseCameraActive && _hideCondition == eHideCondition.BothBaseCameraVisible );
			gameObject.SetActive( !hide );
		}

		public enum eHideCondition
		{
			FirstBaseCameraVisible,
			ThirdBaseCameraVisible,
			BothBaseCameraVisible,
			AlwaysHidden,
			Never
		}
	}
}
