namespace GameFramework
{
    /// <summary>
    /// Outcome of a file write; NoResult until the write has run.
    /// </summary>
    public enum FileWriterResult
    {
        NoResult,
        Success,
        DiskIsFullError,
        OtherError,
    }
}
