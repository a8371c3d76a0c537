/*
 * An asset of four umpire distance settings, each a serialized private float with no initializer,
 * so 0 unless the asset sets it, read through getter-only properties. Awake has an empty body.
 */
using UnityEngine;

public class UmpireConstants : ScriptableObject 
{
	[SerializeField]
	private float _movementRadius;

	public float MovementRadius
	{
		get
		{
			return _movementRadius;
		}
	}

	[SerializeField]
	private float _avoidStartDistance;

	public float AvoidStartDistance
	{
		get
		{
			return _avoidStartDistance;
		}
	}

	[SerializeField]
	private float _avoidStopDistance;

	public float AvoidStopDistance
	{
		get
		{
			return _avoidStopDistance;
		}
	}

	[SerializeField]
	private float _fairCallMaxBaseLineDistance;

	public float FairCallMaxBaseLineDistance
	{
		get
		{
			return _fairCallMaxBaseLineDistance;
		}
	}

	private void Awake()
	{
	}
}
