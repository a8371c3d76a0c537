/*
 * Supplies postseason round rules. Wins needed come from a table indexed by the round's enum
 * value, and the longest possible series is derived from that count. For a zero-based game number,
 * a per-round host table maps between home/away and series side in both directions.
 */
namespace Game
{
    public static class PostseasonLevelExt
    {
        #region Data

        private static readonly bool[] _k1GameSeriesHomeGames = {
            true //1
        };

        private static readonly bool[] _k5GameSeriesHomeGames = {
            true, true, false, false, true, //5
        };

        private static readonly bool[] _k7GameSeriesHomeGames = {
            true, true, false, false, false, true, true, //7
        };

        /// <summary>
        /// The order must match the ePostseasonLevel values, because the level is cast straight to
        /// an index.
        /// </summary>
        private static readonly int[] _kWinsNeeded = {
            1,//WildCard
            3,//LDS
            4,//LCS
            4,//WorldSeries
        };

        #endregion

        public static int WinsNeeded(this ePostseasonLevel level)
        {
            return _kWinsNeeded[(int) level];
        }

        public static int MaxLength(this ePostseasonLevel level)
        {
            // Best-of length: 4 wins gives 4*2-1 = 7 games, 3 gives 5 and 1 gives 1.
            return WinsNeeded(level)*2 - 1;
        }

        public static ePostseasonSeriesSide GetTeamPostseasonSide(this ePostseasonLevel level, TeamSide side, int gameNumber)
        {
            // Each table holds, by zero-based game index, true when the home-field-advantage team
            // hosts; game index 2 of a seven-game series is false.
            bool[] homeGames;
            switch (level)
            {
                case ePostseasonLevel.WildCardSeries: homeGames = _k1GameSeriesHomeGames; break;
                case ePostseasonLevel.DivisionSeries: homeGames = _k5GameSeriesHomeGames; break;
                case ePostseasonLevel.ChampionshipSeries: 
                case ePostseasonLevel.WorldSeries: homeGames = _k7GameSeriesHomeGames; break;
                default: homeGames = null; break;
            }

            switch (side)
            {
                case TeamSide.Home:
                    return homeGames[gameNumber] ? ePostseasonSeriesSide.HomeFieldAdvantageTeam : ePostseasonSeriesSide.OtherTeam;
                case TeamSide.Away:
                    return homeGames[gameNumber] ? ePostseasonSeriesSide.OtherTeam : ePostseasonSeriesSide.HomeFieldAdvantageTeam;
                default:
                    return ePostseasonSeriesSide.None;
            }
        }

        /// <summary>
        /// Inverts the mapping: at game index 2 of a seven-game series the home team is OtherTeam,
        /// so asking for OtherTeam yields Home and asking for HomeFieldAdvantageTeam yields Away.
        /// </summary>
        public static TeamSide GetTeamSide(this ePostseasonLevel level, ePostseasonSeriesSide side, int gameNumber)
        {
            return level.GetTeamPostseasonSide(TeamSide.Home, gameNumber) == side ? TeamSide.Home : TeamSide.Away;
        }
    }
}
