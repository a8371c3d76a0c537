namespace Game.Leaderboard
{
    /// <summary>
    /// Records a player's stats on the leaderboards.
    /// </summary>
    public class RecordStatsTask : LeaderboardServiceTask
    {
        public RecordStatsTask(uint userIndex, LeaderboardData stats)
        {
        }
    }
}
