using UnityEngine;

/// <summary>
/// ScriptableObject used to define the context definition for Rundowns.
/// </summary>
public class RunDownContext : ScriptableObject
{
	/// <summary>
	/// Amount of speed that a player loses each turn.
	/// </summary>
	[SerializeField]
	private float _speedPenaltyPerTurn = 0.05f;

	/// <summary>
	/// The speed loss maximum.
	/// </summary>
	[SerializeField]
	private float _speedLossMaximum = 0.4f;

	/// <summary>
	/// The number of turns before speed loss.
	/// </summary>
	[SerializeField]
	private int _turnsBeforeSpeedLoss = 4;

	/// <summary>
	/// The percentage of a base to advance to get the throw position.
	/// </summary>
	[SerializeField]
	private float _baseToGainThrowPoint = 0.25f;

	/// <summary>
	/// The percentage of a base to move backwards to get a chance to escape.
	/// </summary>
	[SerializeField]
	private float _baseToLoseThrowPoint = 0.33f;

	/// <summary>
	/// The percent distance of a base to trigger a rundown.
	/// </summary>
	[SerializeField]
	private float _distancePercentToTriggerRundown = 0.33f;

	/// <summary>
	/// The percent distance of a base to trigger a rundown throw automatically after a cetain amount of time.
	/// </summary>
	[SerializeField]
	private float _distancePercentToTriggerLeadRundownThrow = 0.40f;

	/// <summary>
	/// Amount of time to add to combo throws for chase.
	/// </summary>
	[SerializeField]
	private float _timeAddedToComboThrows = 0.6f;

	/// <summary>
	/// Gets or sets the speed penalty per turn.
	/// </summary>
	/// <value>The speed penalty per turn.</value>
	public float SpeedPenaltyPerTurn
	{
		get { return _speedPenaltyPerTurn; }
		set { _speedPenaltyPerTurn = value; }
	}

	/// <summary>
	/// Gets or sets the speed loss maximum.
	/// </summary>
	/// <value>The speed loss maximum.</value>
	public float SpeedLossMaximum
	{
		get { return _speedLossMaximum; }
		set { _speedLossMaximum = value; }
	}

	/// <summary>
	/// Gets or sets the number of turns before speed loss.
	/// </summary>
	/// <value>The turns before speed loss.</value>
	public int TurnsBeforeSpeedLoss
	{
		get { return _turnsBeforeSpeedLoss; }
		set { _turnsBeforeSpeedLoss = value; }
	}

	/// <summary>
	/// Gets or sets the percentage of a base to advance to get the throw position.
	/// </summary>
	/// <value>Base to gain throw point.</value>
	public float BaseToGainThrowPoint
	{
		get { return _baseToGainThrowPoint; }
		set { _baseToGainThrowPoint = value; }
	}

	/// <summary>
	/// Gets or sets the percentage of a base to move backwards to get a chance to escape.
	/// </summary>
	/// <value>Base to lose throw point.</value>
	public float BaseToLoseThrowPoint
	{
		get { return _baseToLoseThrowPoint; }
		set { _baseToLoseThrowPoint = value; }
	}

	/// <summary>
	/// Gets or sets the percent of a base length distance that the two runners
	/// need to be to trigger a rundown situation.
	/// </summary>
	/// <value>The percent distance to trigger rundown.</value>
	public float DistancePercentToTriggerRundown
	{
		get{return _distancePercentToTriggerRundown;}
		set{_distancePercentToTriggerRundown = value;}
	}

	/// <summary>
	/// Gets or sets the percent of a base length distance that the two runners
	/// need to be to trigger a rundown lead throw.
	/// </summary>
	/// <value>The percent distance to trigger rundown.</value>
	public float DistancePercentToTriggerLeadRundownThrow
	{
		get{return _distancePercentToTriggerLeadRundownThrow;}
		set{_distancePercentToTriggerLeadRundownThrow = value;}
	}

	/// <summary>
	/// Amount of time to add to combo throws for chase
	/// </summary>
	public float TimeAddedToComboThrows
	{
		get{return _timeAddedToComboThrows;}
		set{_timeAddedToComboThrows = value;}
	}
}
