namespace Game
{
    /// <summary>
    /// Onboarding categories; the entries come from the onboarding data asset.
    /// </summary>
    public enum eControlSchemes
    {
    }
}
