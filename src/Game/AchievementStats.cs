using System;

namespace Game
{
    /// <summary>
    /// Achievement progress kept with a season. The achievement trackers keep their counts in the
    /// console achievement record, so nothing is stored here yet; the object keeps its place in
    /// the season's save data.
    /// </summary>
    [Serializable]
    public class AchievementStats
    {
        public AchievementStats()
        {
        }
    }
}
