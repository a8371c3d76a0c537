namespace Game
{
    /// <summary>
    /// The value is the windup animation blend value.
    /// </summary>
    public enum ePitchingWindup
    {
        Full,
        Stretch,
        Count
    }
}
