/*
 * Holds inspector-assigned stat labels for a panel and hands each one out through a get-only
 * property. Other components set the text and visibility; this class has no logic or other state
 * of its own.
 */
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The Stats panel within FullSubstitutionsScreenView. Purely used to put stats here.
    /// </summary>
    public class FullSubstitutionsStats : MonoBehaviour
    {
        [SerializeField]
        private UILabel _gamesPlayed;

        /// <summary>
        /// Returns the stored reference itself, so any text a caller sets changes the label shown
        /// in the panel.
        /// </summary>
        public UILabel GamesPlayed
        {
            get
            {
                return _gamesPlayed;
            }
        }

        /// <summary>
        /// A second games-played label for pitchers, kept separate from GamesPlayed.
        /// </summary>
        [SerializeField]
        private UILabel _gamesPlayedPitcher;

        public UILabel GamesPlayedPitcher
        {
            get
            {
                return _gamesPlayedPitcher;
            }
        }

        /// <summary>
        /// AtBats through StolenBases are batting fields; Stamina through WalksHitsInningsPitched
        /// are pitching fields.
        /// </summary>
        [SerializeField]
        private UILabel _atBats;

        public UILabel AtBats
        {
            get
            {
                return _atBats;
            }
        }

        [SerializeField]
        private UILabel _battingAverage;

        public UILabel BattingAverage
        {
            get
            {
                return _battingAverage;
            }
        }

        [SerializeField]
        private UILabel _homeRuns;

        public UILabel HomeRuns
        {
            get
            {
                return _homeRuns;
            }
        }

        [SerializeField]
        private UILabel _runsBattedIn;

        public UILabel RunsBattedIn
        {
            get
            {
                return _runsBattedIn;
            }
        }

        [SerializeField]
        private UILabel _stolenBases;

        public UILabel StolenBases
        {
            get
            {
                return _stolenBases;
            }
        }

        /// <summary>
        /// Stamina here is a plain label; this panel has no stat bar.
        /// </summary>
        [SerializeField]
        private UILabel _stamina;

        public UILabel Stamina
        {
            get
            {
                return _stamina;
            }
        }

        [SerializeField]
        private UILabel _inningsPitched;

        public UILabel InningsPitched
        {
            get
            {
                return _inningsPitched;
            }
        }

        [SerializeField]
        private UILabel _earnedRunAverage;

        public UILabel EarnedRunAverage
        {
            get
            {
                return _earnedRunAverage;
            }
        }

        [SerializeField]
        private UILabel _strikeOuts;

        public UILabel StrikeOuts
        {
            get
            {
                return _strikeOuts;
            }
        }

        [SerializeField]
        private UILabel _walksHitsInningsPitched;

        public UILabel WalksHitsInningsPitched
        {
            get
            {
                return _walksHitsInningsPitched;
            }
        }
    }
}
