/*
 * Holds one player row of the full substitutions screen: who the player is, his position and
 * lineup slot, display flags, batting stats, and pitching stats with a stamina range. Every value
 * is a plain settable property. CloneFullSubstitutionsData copies each one from another row into
 * this instance, so an existing row object can take over another row's values in place.
 */
namespace Game
{
    /// <summary>
    /// One row of the full substitutions screen.
    /// </summary>
    public class FullSubstitutionsData
    {
        public int PlayerId { get; set; }
        public string PlayerName { get; set; }
        public eRBITeamPosition Position { get; set; }
        public int LineupNumber { get; set; }
        public eHandedness Handedness { get; set; }
        public bool IsPinchHitter { get; set; }
        /// <summary>
        /// Enabled, DisplayLineupNumber and DisplayPitcherStats are stored as given; this class
        /// checks no combination of them.
        /// </summary>
        public bool Enabled { get; set; }
        public bool DisplayLineupNumber { get; set; }
        public bool DisplayPitcherStats { get; set; }

        public int GamesPlayed { get; set; }
        public int AtBats { get; set; }
        /// <summary>
        /// Average, InningsPitched, EarnedRunAverage and WalksHitsInningsPitched are held as
        /// ready-made strings, so the row itself does no number formatting.
        /// </summary>
        public string Average { get; set; }
        public int HomeRuns { get; set; }
        public int RunsBattedIn { get; set; }
        public int StolenBases { get; set; }

        public int GamesPlayedPitcher { get; set; }
        public string InningsPitched { get; set; }
        public string EarnedRunAverage { get; set; }
        public int StrikeOuts { get; set; }
        public string WalksHitsInningsPitched { get; set; }
        /// <summary>
        /// StaminaMin and StaminaMax are stored as given; nothing here checks that the minimum is
        /// below the maximum.
        /// </summary>
        public float StaminaMin { get; set; }
        public float StaminaMax { get; set; }

        /// <summary>
        /// Copies every field of other into this row.
        /// </summary>
        public void CloneFullSubstitutionsData(FullSubstitutionsData other)
        {
            // Copies field by field, string references included; other must not be null, or this
            // first read throws a null reference exception.
            PlayerId = other.PlayerId;
            PlayerName = other.PlayerName;
            Position = other.Position;
            LineupNumber = other.LineupNumber;
            Handedness = other.Handedness;
            IsPinchHitter = other.IsPinchHitter;
            Enabled = other.Enabled;
            DisplayLineupNumber = other.DisplayLineupNumber;
            DisplayPitcherStats = other.DisplayPitcherStats;
            GamesPlayed = other.GamesPlayed;
            AtBats = other.AtBats;
            Average = other.Average;
            HomeRuns = other.HomeRuns;
            RunsBattedIn = other.RunsBattedIn;
            StolenBases = other.StolenBases;
            GamesPlayedPitcher = other.GamesPlayedPitcher;
            InningsPitched = other.InningsPitched;
            EarnedRunAverage = other.EarnedRunAverage;
            StrikeOuts = other.StrikeOuts;
            WalksHitsInningsPitched = other.WalksHitsInningsPitched;
            StaminaMin = other.StaminaMin;
            StaminaMax = other.StaminaMax;
        }
    }
}
