/*
 * An asset grouping no-doubter camera settings: a nested NoDoubterCameraConstants, two thresholds
 * with get and set, tunable public fields, and a list of fixed field cameras, each described by
 * StationaryCameraConstants.
 */
using UnityEngine;
using System.Collections.Generic;

public class SharedNoDoubterCameraConstants : ScriptableObject
{
	[SerializeField]
	private NoDoubterCameraConstants _noDoubterCamera;
	[SerializeField] private float _noDoubterThreshold = 8f;
	[SerializeField] private float _cutToFieldingCameraDistance = 65f;

	public List<StationaryCameraConstants> StationaryFieldCameras = new List<StationaryCameraConstants>();

	public float Elasticity = 1.3f;
	public float BallTargetVerticalViewportOffset = 0.5f;

	public float NoDoubterThreshold
	{
		get
		{
			return _noDoubterThreshold;
		}
		set
		{
			_noDoubterThreshold = value;
		}
	}

	public float CutToFieldingCameraDistance
	{
		get
		{
			return _cutToFieldingCameraDistance;
		}
		set
		{
			_cutToFieldingCameraDistance = value;
		}
	}

	public NoDoubterCameraConstants NoDoubterCamera
	{
		get
		{
			return _noDoubterCamera;
		}
		set
		{
			_noDoubterCamera = value;
		}
	}
}

/// <summary>
/// One fixed camera entry: an on flag, a position, and a field of view defaulting to 23. Entries
/// start enabled.
/// </summary>
[System.Serializable]
public class StationaryCameraConstants
{
	public bool Enabled = true;

	public Vector3 Position;
	public float FieldOfView = 23f;
}
