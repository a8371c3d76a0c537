namespace Game
{
    /// <summary>
    /// Uniform menu slots: home is 0, away 1, then the alternates (slot 4 is the retro one).
    /// </summary>
    public enum eUniformType
    {
        Home,
        Away,
        Alternate01,
        Alternate02,
        Retro
    }
}
