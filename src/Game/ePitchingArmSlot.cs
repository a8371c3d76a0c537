namespace Game
{
    /// <summary>
    /// The value is the pitch animation blend value; ThreeQuarter reuses the overhand animation.
    /// </summary>
    public enum ePitchingArmSlot
    {
        Overhand,
        ThreeQuarter,
        Sidearm,
        Submarine,
        Count
    }
}
