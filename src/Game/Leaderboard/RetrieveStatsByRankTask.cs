namespace Game.Leaderboard
{
    /// <summary>
    /// Reads a page of a board from a rank on; Stats is empty when the request fails.
    /// </summary>
    public class RetrieveStatsByRankTask : LeaderboardServiceTask
    {
        public RetrieveStatsByRankTask(uint userIndex, uint firstRank, LeaderboardData.eBoardId boardId, bool includeSkillRating = true)
        {
            Stats = new LeaderboardData[0];
        }

        public LeaderboardData[] Stats { get; private set; }
    }
}
