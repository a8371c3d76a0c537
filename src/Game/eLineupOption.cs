namespace Game
{
    /// <summary>
    /// The first four follow RBITeam.eDatabaseLineupOrder (NL right, NL left, AL right, AL left).
    /// </summary>
    public enum eLineupOption
    {
        RHandedNoDH,
        LHandedNoDH,
        RHandedWithDH,
        LHandedWithDH,
        PitcherOnly
    }
}
