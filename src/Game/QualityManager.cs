using UnityEngine;

namespace Game
{
    /// <summary>
    /// Picks the engine's quality level when the UI starts.
    /// </summary>
    public static class QualityManager
    {
        /// <summary>
        /// Uses the highest quality level the engine offers.
        /// </summary>
        public static void InitializeQuality()
        {
            string[] levels = QualitySettings.names;
            if (levels != null && levels.Length > 0)
            {
                QualitySettings.SetQualityLevel(levels.Length - 1, true);
            }
        }
    }
}
