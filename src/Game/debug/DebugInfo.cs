/*
 * A singleton holding one BattingInfo, created in its private constructor.
 */
namespace Game.debug
{
	public class DebugInfo : Singleton<DebugInfo>
	{
		public BattingInfo BattingInfo { get; private set; }

		private DebugInfo()
		{
			BattingInfo = new BattingInfo();
		}		
	}
}
