/*
 * Free-flying camera driven by one controller. The left stick moves it along its own axes, and the
 * right stick pitches it locally and yaws it about world up so it does not roll. The triggers
 * change the field of view by one degree per frame, and the right bumper swaps rendering with the
 * main camera.
 */
using UnityEngine;

namespace Game
{	
	[RequireComponent(typeof(Camera))]
	public class FreeCamera : Sellaria_GameObject 
	{
		int _deviceNumber = 0;
		Vector2 RStickDirection, LStickDirection;

		[SerializeField] float flySpeed = 0.4f;
		[SerializeField] int rotateSpeed = 2;

		Vector3 pos = new Vector3(-9.0f,5.0f,-5.0f);

		bool _onFreeCam;
		
		protected override void Start()
		{
			SetPosition(pos);

			// The behaviour starts disabled at a fixed position and does nothing until something
			// enables it.
			enabled = false;
			_onFreeCam = true;
		}
		
		protected override void Update () 
		{
			if (enabled)
			{
				LStickDirection = InputUtils.GetInputDirection(_deviceNumber);
				if (LStickDirection.y != 0.0f)
				{
					gameObject.transform.Translate(Vector3.forward * flySpeed * LStickDirection.y, Space.Self);
				}
				if (LStickDirection.x != 0.0f)
				{
					gameObject.transform.Translate(Vector3.right * flySpeed * LStickDirection.x, Space.Self);
				}
				
				RStickDirection = InputUtils.GetRightStickDirection(_deviceNumber);
				if (RStickDirection.y != 0.0f)
				{
					gameObject.transform.Rotate(Vector3.right * rotateSpeed * RStickDirection.y, Space.Self);
				}
				if (RStickDirection.x != 0.0f)
				{
					gameObject.transform.Rotate(Vector3.up * rotateSpeed * RStickDirection.x, Space.World);
				}

				if (Input.GetAxis(InputUtils.GetInputName(InputUtils.eInput.LeftTrigger, _deviceNumber)) != 0.0f)
				{
					camera.fieldOfView++;
				}
				if (Input.GetAxis(InputUtils.GetInputName(InputUtils.eInput.RightTrigger, _deviceNumber)) != 0.0f)
				{
					camera.fieldOfView--;
				}
				
				if (Input.GetButtonDown(InputUtils.GetInputName(InputUtils.eInput.UI_RightBumper, _deviceNumber)))
				{
					SwitchBetweenCameras();
				}
			}
		}
		
		private void SwitchBetweenCameras()
		{
			Camera camOne = ManagerSingleton<CameraManager>.Instance.GetCamera(CameraManager.CameraInstance.Main);
			
			// While the flag is true, a press enables the main camera and disables this one. The
			// flag then flips, so the next press does the reverse.
			camOne.enabled = _onFreeCam;
			camera.enabled = !_onFreeCam;

			_onFreeCam = !_onFreeCam;
		}
	}
}
