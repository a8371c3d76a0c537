namespace Game
{
    /// <summary>
    /// Roster position of a player, from StartingPitcher (0) to BenchPlayer; Count doubles as the
    /// "all positions" filter of the league leaders screen.
    /// </summary>
    public enum eRBITeamPosition
    {
        StartingPitcher,
        ReliefPitcher,
        Catcher,
        FirstBase,
        SecondBase,
        ThirdBase,
        Shortstop,
        LeftField,
        CenterField,
        RightField,
        DesignatedHitter,
        OutFielder,
        BenchPlayer,
        Count
    }
}
