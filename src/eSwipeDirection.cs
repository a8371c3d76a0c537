/// <summary>
///  All possible types of the swipe events.
/// </summary>
[System.Serializable]
public enum eSwipeDirection
{
	/// <summary>
	/// Swipe only horizontal: left or right directions.
	/// </summary>
	Horizontal,
	
	/// <summary>
	/// Swipe only vertical: up or down directions.
	/// </summary>
	Vertical,
	
	/// <summary>
	/// Any directions: left, right, up, down.
	/// </summary>
	Any,
}
