namespace Game.Leaderboard
{
    /// <summary>
    /// Reads the user's own entry on a board; Stats stays empty when the request fails.
    /// </summary>
    public class RetrieveUserStatsTask : LeaderboardServiceTask
    {
        public RetrieveUserStatsTask(uint userIndex, LeaderboardData.eBoardId boardId, bool includeSkillRating = true)
        {
            Stats = new LeaderboardData();
        }

        public LeaderboardData Stats { get; private set; }
    }
}
