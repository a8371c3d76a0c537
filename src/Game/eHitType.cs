namespace Game
{
    /// <summary>
    /// Batted-ball kinds in the order of eExportedHitTypes; hit probability tables are indexed by the value.
    /// </summary>
    public enum eHitType
    {
        None = -1,
        SlowGroundBall,
        FastGroundBall,
        LineDrive,
        FlyBall,
        PopUp,
        Bunt
    }
}
