namespace Game
{
    /// <summary>
    /// What one player picked on the team selection screen, and with which device.
    /// </summary>
    public class TeamSelectionData
    {
        public TeamData TeamData { get; set; }
        public int UniformSelectedIndex { get; set; }
        public GameFramework.Device Device { get; set; }
        public PlayingUser PlayingUser { get; set; }

        public TeamSelectionData()
        {
        }

        public TeamSelectionData(PlayingUser playingUser)
        {
            PlayingUser = playingUser;
        }
    }
}
