namespace Game
{
    /// <summary>
    /// None is the reset value (StateInfo.Reset).
    /// </summary>
    public enum eStateStatus
    {
        None,
        Entering,
        Running,
        Exiting
    }
}
