/*
 * Builds up and down stick-quadrant buttons for devices 0 to 3, the same range that
 * DeviceExt.IsLocalUser accepts, and rebuilds them each time the session reports ready.
 */
using GameFramework;
using GameFramework.debug;
using GameFramework.debug.control;
using UnityEngine;

namespace Game.debug
{
	public class DebugMenuController
	{
		StickQuadrantButton[] _up;
		StickQuadrantButton[] _down; 

		public DebugMenuController()
		{
			_up = new StickQuadrantButton[4];
			_down = new StickQuadrantButton[4];

			OnDeviceChanged();
			
			ManagerSingleton<GlobalData>.Instance.Session.OnReady += OnDeviceChanged;
		}
		
		public void Update()
		{	
		}


		private bool GetButtonDown(string eventName)
		{
			return InputManagerAbstractionLayer.Instance.GetButtonDown(eventName, true);
		}

		/// <summary>
		/// Replaces every array entry with new instances rather than updating the existing ones.
		/// </summary>
		private void OnDeviceChanged()
		{
			for(int i = 0; i < 4; ++i)
			{
				_up[i] = new StickQuadrantButton((Device)i, InputUtils.eInputQuadrant.Up);
				_down[i] = new StickQuadrantButton((Device)i, InputUtils.eInputQuadrant.Down);
			}
		}
	}
}
