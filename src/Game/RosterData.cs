using System;

namespace Game
{
    /// <summary>
    /// One row of the saved-roster list: its name, whether it is the active one, and when it was
    /// saved (none for the shipped and downloaded rosters).
    /// </summary>
    public class RosterData
    {
        public string RosterName { get; private set; }
        public bool CurrentRoster { get; private set; }
        public DateTime? SaveDate { get; private set; }

        public RosterData(string rosterName, bool currentRoster)
        {
            RosterName = rosterName;
            CurrentRoster = currentRoster;
        }

        public RosterData(string rosterName, bool currentRoster, DateTime saveDate)
            : this(rosterName, currentRoster)
        {
            SaveDate = saveDate;
        }

        /// <summary>
        /// A plain entry (not the active roster) named by the text, such as "Create new".
        /// </summary>
        public static implicit operator RosterData(string rosterName)
        {
            return new RosterData(rosterName, false);
        }
    }
}
