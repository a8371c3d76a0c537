/*
 * Turns one player's season record into the text of each column of the stats screens. The two
 * enums list the batting and pitching columns. GetBattingStats and GetPitchingStats map a column
 * to one value read from StatsObj: counting stats go through ToString, and rates and innings come
 * already formatted from StatsObj. StatsObj must be set before either method is called.
 */
namespace Game
{
    /// <summary>
    /// One row of the team stats and league leaders screens: who the player is and his season
    /// record, read as the text of each column.
    /// </summary>
    public class PlayerStatData
    {
        /// <summary>
        /// Batting columns, in screen order.
        /// </summary>
        public enum BattingScreenStats
        {
            GamesPlayed,
            AtBats,
            Runs,
            Hits,
            Doubles,
            Triples,
            HomeRuns,
            RunsBattedIn,
            Walks,
            StrikeOuts,
            StolenBases,
            CaughtStealing,
            BattingAverage,
            OnBasePercentage,
            OnBaseSlugging,
            /// <summary>
            /// Count gives the number of batting columns and is not a column itself; asking for it
            /// yields an empty string.
            /// </summary>
            Count
        }

        /// <summary>
        /// Pitching columns, in screen order.
        /// </summary>
        public enum PitchingScreenStats
        {
            GamesPlayed,
            GamesStarted,
            Wins,
            Losses,
            Saves,
            InningsPitched,
            StrikeOuts,
            Walks,
            EarnedRunAverage,
            WHIP,
            Hits,
            HomeRuns,
            Runs,
            EarnedRuns,
            BattingAverageAgainst,
            /// <summary>
            /// Count gives the number of pitching columns; like the batting Count, it maps to an
            /// empty string.
            /// </summary>
            Count
        }

        public string PlayerFirstName { get; set; }
        public string PlayerLastName { get; set; }
        public eRBITeamPosition Position { get; set; }
        public eTeam PlayerTeam { get; set; }
        public int RankNumber { get; set; }
        /// <summary>
        /// Both Get methods read this with no null check, so leaving it unset makes them throw
        /// NullReferenceException.
        /// </summary>
        public PlayerStats StatsObj { get; set; }

        public PlayerStatData()
        {
        }

        /// <summary>
        /// GamesPlayed reads BatterGames, which is kept apart from the PitcherGames shown on the
        /// pitching screen. Average, OBP and OPS come as text from StatsObj's own formatting
        /// methods, not from ToString.
        /// </summary>
        public string GetBattingStats(BattingScreenStats stat)
        {
            switch (stat)
            {
                case BattingScreenStats.GamesPlayed: return StatsObj.BatterGames.ToString();
                case BattingScreenStats.AtBats: return StatsObj.AtBats.ToString();
                case BattingScreenStats.Runs: return StatsObj.Runs.ToString();
                case BattingScreenStats.Hits: return StatsObj.Hits.ToString();
                case BattingScreenStats.Doubles: return StatsObj.Doubles.ToString();
                case BattingScreenStats.Triples: return StatsObj.Triples.ToString();
                case BattingScreenStats.HomeRuns: return StatsObj.HomeRuns.ToString();
                case BattingScreenStats.RunsBattedIn: return StatsObj.RunsBattedIn.ToString();
                case BattingScreenStats.Walks: return StatsObj.Walks.ToString();
                case BattingScreenStats.StrikeOuts: return StatsObj.StrikeOuts.ToString();
                case BattingScreenStats.StolenBases: return StatsObj.StolenBases.ToString();
                case BattingScreenStats.CaughtStealing: return StatsObj.CaughtStealing.ToString();
                case BattingScreenStats.BattingAverage: return StatsObj.GetAVGasString();
                case BattingScreenStats.OnBasePercentage: return StatsObj.GetOBPasString();
                case BattingScreenStats.OnBaseSlugging: return StatsObj.GetOPSasString();
                // Covers Count and any value cast from outside the enum, so the caller gets an
                // empty cell rather than an exception.
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Several columns read the pitcher-side counters rather than the ones the batting screen
        /// uses. For example, Walks reads WalksAgainst, StrikeOuts reads StrikeOutsThrown and Hits
        /// reads HitsAgainst.
        /// </summary>
        public string GetPitchingStats(PitchingScreenStats stat)
        {
            switch (stat)
            {
                case PitchingScreenStats.GamesPlayed: return StatsObj.PitcherGames.ToString();
                case PitchingScreenStats.GamesStarted: return StatsObj.GamesStarted.ToString();
                case PitchingScreenStats.Wins: return StatsObj.Wins.ToString();
                case PitchingScreenStats.Losses: return StatsObj.Losses.ToString();
                case PitchingScreenStats.Saves: return StatsObj.Saves.ToString();
                case PitchingScreenStats.InningsPitched: return StatsObj.GetInningsPitchedAsString();
                case PitchingScreenStats.StrikeOuts: return StatsObj.StrikeOutsThrown.ToString();
                case PitchingScreenStats.Walks: return StatsObj.WalksAgainst.ToString();
                case PitchingScreenStats.EarnedRunAverage: return StatsObj.GetERAasString();
                case PitchingScreenStats.WHIP: return StatsObj.GetWHIPasString();
                case PitchingScreenStats.Hits: return StatsObj.HitsAgainst.ToString();
                case PitchingScreenStats.HomeRuns: return StatsObj.HomeRunsAgainst.ToString();
                case PitchingScreenStats.Runs: return StatsObj.RunsAgainst.ToString();
                case PitchingScreenStats.EarnedRuns: return StatsObj.EarnedRuns.ToString();
                case PitchingScreenStats.BattingAverageAgainst: return StatsObj.GetPitchingAvgAsString();
                // Count and out-of-range values give an empty string here too.
                default: return string.Empty;
            }
        }
    }
}
