namespace Game
{
    /// <summary>
    /// The names are the suffixes of the player model's skin-tone meshes; PlayerFactory's colour table is
    /// indexed by the value (5 tones).
    /// </summary>
    public enum eSkinTone
    {
        Caucasian,
        Hispanic,
        African,
        Asian,
        Polynesian
    }
}
