namespace GameFramework
{
    /// <summary>
    /// Content that can be bought. The value is also the index of the content's store item.
    /// </summary>
    public enum eUnlockableContentType
    {
        FullVersion = 0,
        AlumniDLC,
        COUNT,
    }
}
