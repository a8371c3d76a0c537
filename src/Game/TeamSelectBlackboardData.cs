namespace Game
{
    /// <summary>
    /// The team selection made before a game, kept so that coming back to the team selection
    /// (to change the lineup, for a rematch) starts from the same teams, uniforms and sides.
    /// Indexed by left/right slot (0 Player1, 1 Player2).
    /// </summary>
    public class TeamSelectBlackboardData
    {
        /// <summary>
        /// Whether the stored selection is to be used when the team selection opens.
        /// </summary>
        public bool ShouldUse { get; set; }

        public eTeam[] Teams { get; private set; }

        public int[] UniformIndices { get; private set; }

        /// <summary>
        /// Whether the left player (Player1) played at home.
        /// </summary>
        public bool IsLeftSideHome { get; set; }

        public TeamSelectBlackboardData()
        {
            Teams = new eTeam[] { eTeam.None, eTeam.None };
            UniformIndices = new int[2];
        }
    }
}
