/// <summary>
/// Type of the monitor which provides Swipe events.
/// </summary>
[System.Serializable]
public enum eSwipeMonitorType
{
	/// <summary>
	/// Single touch monitor.
	/// In this case swipe gesture would be fired only for one(first appeared) finger.
	/// </summary>
	Single,
	
	/// <summary>
	/// Multiple touch monitor.
	/// Swipe gestures would be processed by this monitor for all appeared fingers and independently.
	/// </summary>
	Multi,
}
