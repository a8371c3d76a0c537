/*
 * A debug-menu manager that shows and toggles whether Log channels are active. Init fills the
 * inspectable status strings from Log.IsChannelActive. Each toggle action flips one channel
 * through Log.SetChannelActive and rewrites that channel's string, and a further action pauses or
 * resumes the simulation.
 */
using GameFramework;
using GameFramework.debug;

namespace Game.debug
{
class LogManager : ManagerSingleton<LogManager>
{

	/// <summary>
	/// Shown in the debug menu. These read EMPTY until Init runs and are changed only inside this
	/// class, so a channel changed through Log elsewhere shows its old state until the next Init or
	/// toggle.
	/// </summary>
	[DebugMenuInspect]
	string mWarningChannelState = "EMPTY";
	
	[DebugMenuInspect]
	string mErrorChannelState = "EMPTY";
	
	[DebugMenuInspect]
	string mInfoChannelState = "EMPTY";
	
	[DebugMenuInspect]
	string mUnitTestChannelState = "EMPTY";
	
	[DebugMenuInspect]
	string mNetworkChannelState = "EMPTY";
	
	[DebugMenuInspect]
	string mAiChannelState = "EMPTY";

	[DebugMenuInspect]
	string mRmChannelState = "EMPTY";
	

	public LogManager()
	{
	}

	/// <summary>
	/// Takes a snapshot of each channel's current state into the display strings.
	/// </summary>
	protected override void Init()
	{
		bool status = Log.IsChannelActive (LogChannelType.Warning);
		mWarningChannelState = "Warning Channel Status = " + status;

		status = Log.IsChannelActive (LogChannelType.Error);
		mErrorChannelState = "Error Channel Status = " + status;

		status = Log.IsChannelActive (LogChannelType.Info);
		mInfoChannelState = "Info Channel Status = " + status;

		status = Log.IsChannelActive (LogChannelType.UnitTest);
		mUnitTestChannelState = "Unit Test Channel Status = " + status;

		status = Log.IsChannelActive (LogChannelType.Network);
		mNetworkChannelState = "Network Channel Status = " + status;

		status = Log.IsChannelActive (LogChannelType.Ai);
		mAiChannelState = "AI Channel Status = " + status;

		status = Log.IsChannelActive (LogChannelType.RM);
		mRmChannelState = "RM Channel Status = " + status;
        
        status = Log.IsChannelActive(LogChannelType.Mobile);
        mRmChannelState = "Mobile Channel Status = " + status;
	}

	/// <summary>
	/// Every toggle reads the live channel state rather than its string, inverts it, writes it back
	/// and then updates the display. This keeps the toggle correct even if the channel was changed
	/// elsewhere.
	/// </summary>
	[DebugMenuInvoke("Toggle Warning Channel")]
	public void ToggleWarningChannel()
	{
		bool state = Log.IsChannelActive(LogChannelType.Warning);
		state = !state;

		Log.SetChannelActive(LogChannelType.Warning, state);
		mWarningChannelState = "Warning Channel Status = " + state;
	}

	[DebugMenuInvoke("Toggle Error Channel")]
	public void ToggleErrorChannel()
	{
		bool state = Log.IsChannelActive(LogChannelType.Error);
		state = !state;
		
		Log.SetChannelActive(LogChannelType.Error, state);
		mErrorChannelState = "Error Channel Status = " + state;
	}

	[DebugMenuInvoke("Toggle Info Channel")]
	public void ToggleInfoChannel()
	{
		bool state = Log.IsChannelActive(LogChannelType.Info);
		state = !state;
		
		Log.SetChannelActive(LogChannelType.Info, state);
		mInfoChannelState = "Info Channel Status = " + state;
	}

	[DebugMenuInvoke("Toggle UnitTest Channel")]
	public void ToggleUnitTestChannel()
	{
		bool state = Log.IsChannelActive(LogChannelType.UnitTest);
		state = !state;
		
		Log.SetChannelActive(LogChannelType.UnitTest, state);
		mUnitTestChannelState = "UnitTest Channel Status = " + state;
	}
	
	[DebugMenuInvoke("Toggle Network Channel")]
	public void ToggleNetworkChannel()
	{
		bool state = Log.IsChannelActive(LogChannelType.Network);
		state = !state;
		
		Log.SetChannelActive(LogChannelType.Network, state);
		mNetworkChannelState = "NetworkChannel Status = " + state;
	}
	
	[DebugMenuInvoke("Toggle AI Channel")]
	public void ToggleAiChannel()
	{
		bool state = Log.IsChannelActive(LogChannelType.Ai);
		state = !state;
		
		Log.SetChannelActive(LogChannelType.Ai, state);
		mAiChannelState = "AI Channel Status = " + state;
	}
	
	[DebugMenuInvoke("Toggle RM Channel")]
	public void ToggleRmChannel()
	{
		bool state = Log.IsChannelActive(LogChannelType.RM);
		state = !state;
		
		Log.SetChannelActive(LogChannelType.RM, state);
		mRmChannelState = "RM Channel Status = " + state;
	}

	/// <summary>
	/// Inverts the simulation's current pause state through its pause menu setter.
	/// </summary>
	[DebugMenuInvoke("Pause/Resume")]
	private void PauseGameForLogging()
	{
		ManagerSingleton<SimulationManager>.Instance.SetPauseMenu(!ManagerSingleton<SimulationManager>.Instance.IsPaused);
	}

}
}
