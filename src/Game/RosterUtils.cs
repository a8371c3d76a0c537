using System;
using System.Globalization;

namespace Game
{
    /// <summary>
    /// Shared roster state: whether a downloaded roster is stored on the device, and the date
    /// text recorded when a roster download completes.
    /// </summary>
    public static class RosterUtils
    {
        /// <summary>
        /// Set at start-up from whether the downloaded roster archive was found, and once a
        /// downloaded roster is loaded (SimulationDataManager.UpdateUpdatedTeamList).
        /// </summary>
        public static bool HasDownloadableRoster { get; set; }

        /// <summary>
        /// Today's date and time as shown in the roster list, for example "12/13/2026 10:45".
        /// </summary>
        public static string GetCurrentDateString()
        {
            return DateTime.Now.ToString("MM/dd/yyyy HH:mm", CultureInfo.InvariantCulture);
        }
    }
}
