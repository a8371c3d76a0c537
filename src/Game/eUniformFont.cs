namespace Game
{
    /// <summary>
    /// Uniform lettering fonts; the name is the font asset's key (UniformTextRenderer.GetFontPath).
    /// </summary>
    public enum eUniformFont
    {
    }
}
