/*
 * Turns the object every frame to face opposite to the main camera's forward direction, toward the
 * camera's view.
 */
using UnityEngine;

namespace Game {
	public class FaceCamera : Sellaria_GameObject {
        #region App Private Methods

        protected override void Update() {
            Camera  camera  = ManagerSingleton<CameraManager>.Instance.GetCamera( CameraManager.CameraInstance.Main );
            FaceDirection( -camera.transform.forward );
        }
        
        #endregion
	}
}
