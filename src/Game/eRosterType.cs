namespace Game
{
    /// <summary>
    /// Original is the stock roster shipped with the game, Current the updated one from the roster server.
    /// </summary>
    public enum eRosterType
    {
        Invalid = -1,
        Original,
        Current
    }
}
