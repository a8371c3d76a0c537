namespace Game.Leaderboard
{
    /// <summary>
    /// Reads the entries of the user's friends on a board; Stats is empty when the request fails.
    /// </summary>
    public class RetrieveStatsByFriendsTask : LeaderboardServiceTask
    {
        public RetrieveStatsByFriendsTask(uint userIndex, LeaderboardData.eBoardId boardId, bool includeSkillRating = true)
        {
            Stats = new LeaderboardData[0];
        }

        public LeaderboardData[] Stats { get; private set; }
    }
}
