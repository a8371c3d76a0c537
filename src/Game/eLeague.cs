namespace Game
{
    /// <summary>
    /// None sits one below American: league screens index their titles with the value plus one.
    /// </summary>
    public enum eLeague
    {
        None = -1,
        American,
        National,
        Count
    }
}
