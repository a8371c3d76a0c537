namespace Game
{
    /// <summary>
    /// Defines a delegate to be used Initialized event.
    /// </summary>
    /// <param name="caller">The caller.</param>
    public delegate void OnInitialized(IAsyncInitialization caller);

    /// <summary>
    /// Implementers raise Initialized once start-up work finishes, passing themselves as the
    /// caller.
    /// </summary>
    public interface IAsyncInitialization
    {
        event OnInitialized Initialized;
    }
}
