/*
 * Keeps every camera mode component on this object in a table keyed by its Mode and enables one at
 * a time, starting with PitcherSelect. ChangeMode swaps the enabled component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	[RequireComponent(typeof(Camera))]
	public class MainCamera : MonoBehaviour
	{
		private ICameraModeData _currentModeData;

		[SerializeField] private float _defaultNearClipPlane = 0.1f;

		private Dictionary<CameraMode, ICameraModeData> _cameraModes = new Dictionary<CameraMode, ICameraModeData>();

		public CameraMode CurrentMode
		{
			get { return _currentModeData != null ? _currentModeData.Mode : CameraMode.None; }
		}

		private void Awake()
		{
			if( GetComponent<DepthOfField34>() != null )
			{
				GetComponent<DepthOfField34>().enabled = false;
			}
		}

		private void OnDisable()
		{
			_currentModeData.enabled = false;
		}

		private void Start()
		{
			foreach( ICameraModeData mode in GetComponents<ICameraModeData>() )
			{
				// Two components reporting the same Mode make Dictionary.Add throw, and a missing
				// PitcherSelect entry makes the lookup below throw.
				_cameraModes.Add( mode.Mode, mode );
			}

			camera.nearClipPlane = _defaultNearClipPlane;

			_currentModeData = _cameraModes[ CameraMode.PitcherSelect ];
			_currentModeData.enabled = true;
		}

		public void ChangeMode( CameraMode mode )
		{
			ICameraModeData lastMode = _currentModeData;

			// An unregistered mode is ignored. Asking for the current mode leaves it enabled and
			// only resets the near clip plane.
			if( _cameraModes.ContainsKey( mode ) )
			{
				_currentModeData = _cameraModes[ mode ];

				if( _currentModeData.Mode != lastMode.Mode )
				{
					lastMode.enabled = false;
					_currentModeData.enabled = true;
				}

				Camera.main.nearClipPlane = _defaultNearClipPlane;
			}
		}

		public void StopFollowing()
		{
			// This is an exact type match, so a subclass of PanCamera is not cleared.
			if( _currentModeData.GetType() == typeof(PanCamera) )
			{
				( _currentModeData as PanCamera ).Target = null;
			}
		}
	}
}
