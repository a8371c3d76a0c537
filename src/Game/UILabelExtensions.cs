namespace Game
{
    /// <summary>
    /// Text helpers for labels.
    /// </summary>
    public static class UILabelExtensions
    {
        /// <summary>
        /// The text in capitals, marked bold for the label.
        /// </summary>
        public static string ToUpperAndBold(this string text)
        {
            return "[b]" + text.ToUpper() + "[/b]";
        }
    }
}
