/*
 * Captures one team's standings line as read-only values fixed at construction. Derives last-games
 * win and loss counts from a stored array of results and formats everything into a debug string.
 */
using System;

namespace Game
{
    /// <summary>
    /// Single entry in standings
    /// </summary>
    public class StandingsEntry
    {
        #region Data

        private eTeam _team;
        private WinLossRecord _record;

        private float _gamesBehindDivision;
        private float _gamesBehindWildCard;

        /// <summary>
        /// True marks a win; both LastGameResult and the streak letter in ToString read index 0 as
        /// the most recent game.
        /// </summary>
        private bool[] _lastGamesResults;

        private int _streakLength;

        private eClinchingStatus _clinchingStatus;

        #endregion

        #region Constructor

        public StandingsEntry(
            eTeam team,
            WinLossRecord record,
            float gamesBehindDivision,
            float gamesBehindWildCard,
            bool[] lastGamesResults,
            int streakLength,
            eClinchingStatus clinchingStatus)
        {
            _team = team;
            _record = record;
            _gamesBehindDivision = gamesBehindDivision;
            _gamesBehindWildCard = gamesBehindWildCard;
            // The array is kept by reference, so later changes made by the caller show up in the
            // derived counts.
            _lastGamesResults = lastGamesResults;
            _streakLength = streakLength;
            _clinchingStatus = clinchingStatus;
        }

        #endregion
        #region Public Interface

        public eTeam Team
        {
            get { return _team; }
        }

        public WinLossRecord Record
        {
            get { return _record; }
        }

        public float GamesBehindDivision
        {
            get { return _gamesBehindDivision; }
        }

        public float GamesBehindWildCard
        {
            get { return _gamesBehindWildCard; }
        }

        public int StreakLength
        {
            get { return _streakLength; }
        }

        public eClinchingStatus ClingchingStatus
        {
            get { return _clinchingStatus; }
        }

        public int LastGamesWins
        {
            get { return GetLastGamesResultsCount(true); }
        }

        public int LastGamesLosses
        {
            get { return GetLastGamesResultsCount(false); }
        }

        /// <summary>
        /// Needs at least one stored result; ToString checks the length itself and prints L when
        /// the array is empty.
        /// </summary>
        public bool LastGameResult
        {
            get { return _lastGamesResults[0]; }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Counts the entries equal to win in one pass; for results true, false, true, wins are 2
        /// and losses are 1.
        /// </summary>
        private int GetLastGamesResultsCount(bool win)
        {
            int count = 0;
            foreach (bool res in _lastGamesResults)
            {
                if (res == win)
                    count++;
            }

            return count;
        }

        #endregion

        #region Passthroughs

        /// <summary>
        /// Just for easier debuggin
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A team at 50-30, 2 games back, with no wild-card gap, 7-3 in the stored results and
            // a three-game winning streak prints its team value followed by 50W-30L, 0.625, 2 GB,
            // 0 WCGB, 7-3 L10, 3W STRK.
            return string.Format("{0}, {1}W-{2}L, {3}, {4} GB, {5} WCGB, {6}-{7} L10, {8}{9} STRK", 
                Team, Record.Wins, Record.Losses, 
                Record.WinPercentage, GamesBehindDivision,GamesBehindWildCard,
                LastGamesWins,LastGamesLosses, 
                StreakLength, _lastGamesResults.Length > 0 && _lastGamesResults[0] ? "W" : "L");
        }
        #endregion
    }
}
