namespace Game
{
    /// <summary>
    /// The stadium crowd.
    /// </summary>
    public static class Crowd
    {
        /// <summary>
        /// Name of the file listing where the crowd sits in the current stadium (set per stadium
        /// when the game loads).
        /// </summary>
        public static string CrowdLocatorFileName { get; set; }
    }
}
