namespace GameFramework
{
    /// <summary>
    /// Transition effect for a context change.
    /// </summary>
    public enum eSTATE_TRANSITION
    {
        eSTATE_TRANSITION_NONE,
    }
}
