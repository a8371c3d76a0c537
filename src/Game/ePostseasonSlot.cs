namespace Game
{
    /// <summary>
    /// Postseason entries of one league: the three division winners, then the two wild cards.
    /// </summary>
    public enum ePostseasonSlot
    {
        EastDivision,
        CentralDivision,
        WestDivision,
        WildCard1,
        WildCard2,
        Count
    }
}
