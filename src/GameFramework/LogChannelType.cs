namespace GameFramework
{
    /// <summary>
    /// The log channels that can be switched on and off with Log.SetChannelActive.
    /// </summary>
    public enum LogChannelType
    {
        Info,
        Warning,
        Error,
        UnitTest,
        Network,
        Ai,
        RM,
        Mobile,
    }
}
