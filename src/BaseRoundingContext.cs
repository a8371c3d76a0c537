/*
 * Holds tuning values as a Unity asset: each private serialized field is saved with the asset and
 * editable in the Inspector, and a matching public property reads or writes it at runtime.
 */
using UnityEngine;

public class BaseRoundingContext : ScriptableObject {

	[SerializeField]
	private float _firstBaseCurvCtrlMag = 5.0f;
	[SerializeField]
	private float _firstBaseCurveCtrlDist = 2.0f;
	[SerializeField]
	private float _secondBaseCurveCtrlDist = 2.0f;
	[SerializeField]
	private float _thirdBaseCurveCtrlDist = 2.0f;
	[SerializeField]
	private float _followingBaseCurvCtrlMag = 4.0f;
	/// <summary>
	/// Nothing here keeps this minimum at or below the maximum below; either setter stores any
	/// value.
	/// </summary>
	[SerializeField]
	private float _minDistToTakeDouble = 0.5f;
	[SerializeField]
	private float _maxDistToTakeDouble = 0.9f;	
	[SerializeField]
	private float _smoothingDistance = 6.0f;
	[SerializeField]
	private float _smoothingFactor = 4.0f;

	/// <summary>
	/// Unity serializes by field name, so renaming a backing field such as _firstBaseCurvCtrlMag
	/// drops values already saved in assets, even though the property name stays.
	/// </summary>
	public float FirstBaseCurveCtrlMag {
		get { return _firstBaseCurvCtrlMag; }
		set { _firstBaseCurvCtrlMag = value; }
	}

	public float FirstBaseCurveCtrlDist {
		get { return _firstBaseCurveCtrlDist; }
		set { _firstBaseCurveCtrlDist = value; }
	}
	
	public float SecondBaseCurveCtrlDist {
		get { return _secondBaseCurveCtrlDist; }
		set { _secondBaseCurveCtrlDist = value; }
	}

	public float ThirdBaseCurveCtrlDist {
		get { return _thirdBaseCurveCtrlDist; }
		set { _thirdBaseCurveCtrlDist = value; }
	}

	public float FollowingBaseCurveCtrlMag {
		get { return _followingBaseCurvCtrlMag; }
		set { _followingBaseCurvCtrlMag = value; }
	}

	public float MinDistToTakeDouble {
		get { return _minDistToTakeDouble; }
		set { _minDistToTakeDouble = value; }
	}

	public float MaxDistToTakeDouble {
		get { return _maxDistToTakeDouble; }
		set { _maxDistToTakeDouble = value; }
	}

	public float SmoothingDistance {
		get { return _smoothingDistance; }
		set { _smoothingDistance = value; }
	}

	public float SmoothingFactor {
		get { return _smoothingFactor; }
		set { _smoothingFactor = value; }
	}
}
