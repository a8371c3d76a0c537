/// <summary>
/// Result codes for bundle release and request; only a request can report cancellation.
/// </summary>
public enum ReleaseBundleResult
{
    Succeeded,

    Failed,
}

public enum RequestBundleResult
{
    Succeeded,

    Cancelled,

    Failed,
}
