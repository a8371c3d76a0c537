/*
 * Holds one row of roster-screen data as plain settable properties: identity and position, a flag
 * for rows without a real player, batting stats and pitching stats. Some stats are stored already
 * formatted as text. The copy constructor copies every property. Each property is a value type or
 * an immutable string, so editing a copy leaves the source row unchanged.
 */
namespace Game
{
    /// <summary>
    /// One row of the roster screens (manage rosters, lineup, choose pitcher): who the player is,
    /// where he plays and the stats shown beside him.
    /// </summary>
    public class RostersPlayerData
    {
        public int PlayerId { get; set; }
        public string PlayerName { get; set; }
        public eRBITeamPosition Position { get; set; }
        public eRBITeamPosition NaturalPosition { get; set; }
        public int LineupNumber { get; set; }
        public int RosterIndex { get; set; }
        public eHandedness Handedness { get; set; }
        /// <summary>
        /// Uses the same eHandedness type as Handedness, but holds the throwing side rather than
        /// the batting side.
        /// </summary>
        public eHandedness ThrowSide { get; set; }

        /// <summary>
        /// True for rows without a real player (the pitcher's batting slot, an empty slot).
        /// </summary>
        public bool EmptyStatsEntry { get; set; }
        public bool ForceBatterDisplay { get; set; }

        public int GamesPlayed { get; set; }
        public int AtBats { get; set; }
        /// <summary>
        /// Stored as display text rather than a number, so sorting or comparing by it needs
        /// parsing. InningsPitched, EarnedRunAverage and WalksHitsInningsPitched are stored the
        /// same way.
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
        public float StaminaMin { get; set; }
        public float StaminaMax { get; set; }

        public RostersPlayerData()
        {
        }

        /// <summary>
        /// A null argument throws a NullReferenceException on the first read.
        /// </summary>
        public RostersPlayerData(RostersPlayerData other)
        {
            // Any property added to the class must also be copied here; otherwise copies silently
            // get its default value.
            PlayerId = other.PlayerId;
            PlayerName = other.PlayerName;
            Position = other.Position;
            NaturalPosition = other.NaturalPosition;
            LineupNumber = other.LineupNumber;
            RosterIndex = other.RosterIndex;
            Handedness = other.Handedness;
            ThrowSide = other.ThrowSide;
            EmptyStatsEntry = other.EmptyStatsEntry;
            ForceBatterDisplay = other.ForceBatterDisplay;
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
