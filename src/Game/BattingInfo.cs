/*
 * Holds bat-hit and AI-batter info, and both can be inspected from the debug menu.
 */
using GameFramework.debug;

namespace Game
{
public class BattingInfo
{
	public BattingInfo()
	{
	}
	
	[DebugMenuInspect]
	public BatHitInfo BatHitInfo { get; set;}

	[DebugMenuInspect]
	public AiBatterInfo AiBatterInfo { get; set;}
}
}
