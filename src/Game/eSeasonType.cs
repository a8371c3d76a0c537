namespace Game
{
    /// <summary>
    /// Indexes SeasonTypeExt's lengths: 162, 81 and 52 games.
    /// </summary>
    public enum eSeasonType
    {
        Full,
        Half,
        Short
    }
}
