/*
 * Adds no behaviour of its own to BaseAchievementTracker.
 */
namespace Game
{
	public class XboLiveStatsTracker : BaseAchievementTracker
	{
		public XboLiveStatsTracker()
		{
		}
	}
}
