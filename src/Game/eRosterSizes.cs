namespace Game
{
    /// <summary>
    /// The values are the roster sizes themselves (GlobalData.kClassicRosterSize and kFullRosterSize).
    /// </summary>
    public enum eRosterSizes
    {
        Size_16 = 16,
        Size_25 = 25
    }
}
