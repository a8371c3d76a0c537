namespace Game
{
    /// <summary>
    /// High and Low index DefAnimHelper's pre-tag times (0 and 1).
    /// </summary>
    public enum eTagHeight
    {
        None = -1,
        High,
        Low
    }
}
