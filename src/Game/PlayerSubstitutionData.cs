namespace Game
{
    /// <summary>
    /// One row of the in-game substitution list: a player and whether he can still come in.
    /// </summary>
    public class PlayerSubstitutionData
    {
        public enum ePlayerState
        {
            Available,
            Current,
            Used
        }

        public int Id { get; set; }
        public eTeam CurrentTeam { get; set; }
        public PlayerData Data { get; set; }
        public ePlayerState State { get; set; }
        public bool IsBatter { get; set; }
        public eRosterType RosterType { get; set; }
    }
}
