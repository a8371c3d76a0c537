namespace Game
{
    /// <summary>
    /// Rounds in playing order, from 0; PostseasonLevelExt indexes its wins-needed table by the value.
    /// </summary>
    public enum ePostseasonLevel
    {
        WildCardSeries,
        DivisionSeries,
        ChampionshipSeries,
        WorldSeries
    }
}
