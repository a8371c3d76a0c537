/*
 * Holds the column headings of a roster stats panel. Awake writes a localized title into each
 * label, and SetPitcherOrBatterMode then shows either the batting headings or the pitching
 * headings. The two groups are always set to opposite visibility, so exactly one group is visible
 * after each call.
 */
namespace Game
{
    public class ManageRosterStats : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        private UILabel _gamesPlayed;

        [UnityEngine.SerializeField]
        private UILabel _atBats;

        [UnityEngine.SerializeField]
        private UILabel _battingAverage;

        [UnityEngine.SerializeField]
        private UILabel _homeRuns;

        [UnityEngine.SerializeField]
        private UILabel _runsBattedIn;

        [UnityEngine.SerializeField]
        private UILabel _stolenBases;

        /// <summary>
        /// A separate games-played heading for pitcher mode, toggled opposite to _gamesPlayed.
        /// </summary>
        [UnityEngine.SerializeField]
        private UILabel _gamesPlayedPitcher;
        
        [UnityEngine.SerializeField]
        private UILabel _stamina;

        [UnityEngine.SerializeField]
        private UILabel _inningsPitched;

        [UnityEngine.SerializeField]
        private UILabel _earnedRunAverage;

        [UnityEngine.SerializeField]
        private UILabel _strikeOuts;

        [UnityEngine.SerializeField]
        private UILabel _walksHitsInningsPitched;

        /// <summary>
        /// The titles are fixed text written once at startup; this component shows no stat values.
        /// Both games-played headings receive the same pitcher games-played title.
        /// </summary>
        private void Awake()
        {
            _gamesPlayed.text = Game.UILocalization.kChoosePitcherGamesPlayedTitle;
            _atBats.text = Game.UILocalization.kPlayerStatsAtBats;
            _battingAverage.text = Game.UILocalization.kPlayerStatsBattingAvg;
            _homeRuns.text = Game.UILocalization.kPlayerStatsHomeRuns;
            _runsBattedIn.text = Game.UILocalization.kPlayerStatsRunsBattedIn;
            _stolenBases.text = Game.UILocalization.kPlayerStatsStolenBases;
            _gamesPlayedPitcher.text = Game.UILocalization.kChoosePitcherGamesPlayedTitle;
            _stamina.text = UILocalization.kChoosePitcherStaminaTitle;
            _inningsPitched.text = UILocalization.kChoosePitcherInningsPitchedTitle;
            _earnedRunAverage.text = UILocalization.kChoosePitcherEarnedRunsAverageTitle;
            _strikeOuts.text = UILocalization.kChooseStrikesOutTitle;
            _walksHitsInningsPitched.text = UILocalization.kChooseWHIPTitle;
        }

        /// <summary>
        /// Pass true for the pitching headings (stamina, innings, ERA, strikeouts, WHIP and pitcher
        /// games played) or false for the batting headings. Each label in one group gets the
        /// opposite state of the other group.
        /// </summary>
        public void SetPitcherOrBatterMode(bool isPitcherMode)
        {
            _atBats.gameObject.SetActive(!isPitcherMode);
            _battingAverage.gameObject.SetActive(!isPitcherMode);
            _homeRuns.gameObject.SetActive(!isPitcherMode);
            _runsBattedIn.gameObject.SetActive(!isPitcherMode);
            _stolenBases.gameObject.SetActive(!isPitcherMode);
            _gamesPlayed.gameObject.SetActive(!isPitcherMode);
                        
            _stamina.gameObject.SetActive(isPitcherMode);
            _inningsPitched.gameObject.SetActive(isPitcherMode);
            _earnedRunAverage.gameObject.SetActive(isPitcherMode);
            _strikeOuts.gameObject.SetActive(isPitcherMode);
            _walksHitsInningsPitched.gameObject.SetActive(isPitcherMode);
            _gamesPlayedPitcher.gameObject.SetActive(isPitcherMode);
        }
    }
}
