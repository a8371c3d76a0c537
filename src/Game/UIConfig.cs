namespace Game
{
    /// <summary>
    /// Paths and timings shared by the menus.
    /// </summary>
    public static class UIConfig
    {
        /// <summary>
        /// Resources folder of the UI prefabs loaded by path; ends with a separator.
        /// </summary>
        public const string uiPrefabPath = "UI/";

        /// <summary>
        /// A team's small logo path is this prefix, the team abbreviation, then the suffix.
        /// </summary>
        public const string TeamLogoPrefixPath = "TeamLogos/";
        public const string TeamSmallLogoSuffixPath = "_Small";

        /// <summary>
        /// Seconds inputs stay disabled while an online menu closes.
        /// </summary>
        public const float TimeDelayOnMenuCloseOnline = 1.5f;
    }
}
