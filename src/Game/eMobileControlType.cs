namespace Game
{
    /// <summary>
    /// Classic is the on-screen stick scheme, Natural the touch and tilt scheme.
    /// </summary>
    public enum eMobileControlType
    {
        Classic,
        Natural
    }
}
