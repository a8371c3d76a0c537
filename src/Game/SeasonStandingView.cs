/*
 * Drives the standings screen through a SeasonStandingVariables component found on the screen's
 * object. Show and Hide add and remove the input, focus and swipe subscriptions as a pair.
 * ShowStandings fills the label grid from season.GenerateStandings: each division takes a block of
 * kTeamsPerDivision rows in flat per-column label arrays, while team names are kept per division.
 * Switching leagues is handed to the variables component.
 */
using System;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game
{
    /// <summary>
    /// The standings of one league, division by division: record, percentage, games behind the
    /// division and the wild card, last ten games, streak, home and road records. The triggers or
    /// a swipe switch leagues; back leaves.
    /// </summary>
    public class SeasonStandingView : UIScreenView
    {
        /// <summary>
        /// The labels of one division's teams, best first.
        /// </summary>
        [Serializable]
        public class DivisionLabels
        {
            /// <summary>
            /// Indexed by rank within the division; ShowEntry skips ranks past this array's length.
            /// </summary>
            public UILabel[] TeamNames;
        }

        /// <summary>
        /// Rows per division in the flat column arrays, and the cap on teams shown per division;
        /// changing it moves every row after the first division.
        /// </summary>
        private const int kTeamsPerDivision = 5;

        protected SeasonStandingVariables _menuVariables;

        private float _swipeStartX;

        public SeasonStandingView(UIScreenID uiScreenId, Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        /// <summary>
        /// Which league the screen shows.
        /// </summary>
        public bool ShowAmericanStandings { get; set; }

        public override void Show()
        {
            base.Show();
            SetCommonBackgroundVisibility(true);
            _menuVariables.ScreenTitle.text = UILocalization.kSeasonHubStandings;
            _menuVariables.LtPrompt.SetActive(true);
            _menuVariables.RtPrompt.SetActive(true);
            // These are removed in Hide; a second Show without a Hide in between would subscribe
            // twice and switch leagues twice per swipe.
            _menuVariables.LeagueSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _menuVariables.LeagueSwipeMonitor.OnSwipeEnded += OnSwipeEnded;

            UIScreenViewMgr.Instance.FocusController.Activate();
            AddInputBackListener(OnBackInput);
            AddInputGenericListener(OnGenericInput);
            OnEntered();
        }

        public override void Hide()
        {
            RemoveInputBackListener();
            RemoveInputGenericListener();
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            _menuVariables.LeagueSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _menuVariables.LeagueSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;
            // base.Hide runs after every listener is gone and before OnLeft, mirroring Show, where
            // OnEntered comes last.
            base.Hide();
            OnLeft();
        }

        /// <summary>
        /// Fills the screen with the standings of the American or the National league.
        /// </summary>
        public void ShowStandings(Season season, bool american)
        {
            eLeague league = american ? eLeague.American : eLeague.National;
            _menuVariables.LeagueName.text = american ? UILocalization.kSeasonStandingAmerican : UILocalization.kSeasonStandingNational;

            string prefix = american ? UILocalization.kSeasonStandingAmericanDivisionPrefix : UILocalization.kSeasonStandingNationalDivisionPrefix;
            // Names are set East, Central, West, while the rows below follow the index order of
            // GenerateStandings' lists; the two match only if that list uses the same order.
            _menuVariables.EastDivisionName.text = prefix + " " + eDivision.East.ToString().ToUpper();
            _menuVariables.CentralDivisionName.text = prefix + " " + eDivision.Central.ToString().ToUpper();
            _menuVariables.WestDivisionName.text = prefix + " " + eDivision.West.ToString().ToUpper();

            List<List<StandingsEntry>> standings = season.GenerateStandings(league);
            for (int division = 0; division < standings.Count; ++division)
            {
                List<StandingsEntry> divisionStandings = standings[division];
                // Ranks past kTeamsPerDivision would spill into the next division's rows, so they
                // are dropped.
                for (int rank = 0; rank < divisionStandings.Count && rank < kTeamsPerDivision; ++rank)
                {
                    ShowEntry(division, rank, divisionStandings[rank]);
                }
            }
        }

        private void ShowEntry(int division, int rank, StandingsEntry entry)
        {
            WinLossRecord record = entry.Record;
            // Flat row index across all divisions: division 1, rank 2 gives 1 * 5 + 2 = 7.
            int row = division * kTeamsPerDivision + rank;

            // Names are checked separately from the stat columns, so a missing or short name array
            // leaves only the names blank.
            if (_menuVariables.TeamInfoLabels != null && division < _menuVariables.TeamInfoLabels.Count)
            {
                UILabel[] names = _menuVariables.TeamInfoLabels[division].TeamNames;
                if (names != null && rank < names.Length)
                {
                    names[rank].text = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(entry.Team).Name.ToUpper();
                }
            }

            SetRowText(_menuVariables.Wins, row, record.Wins.ToString());
            SetRowText(_menuVariables.Losses, row, record.Losses.ToString());
            // The custom format drops the leading zero: 0.6 shows as .600, while 1.0 shows as
            // 1.000.
            SetRowText(_menuVariables.Pct, row, record.WinPercentage.ToString(".000"));
            SetRowText(_menuVariables.GB, row, GamesBehindText(entry.GamesBehindDivision));
            SetRowText(_menuVariables.WCGB, row, GamesBehindText(entry.GamesBehindWildCard));
            SetRowText(_menuVariables.L10, row, entry.LastGamesWins + "-" + entry.LastGamesLosses);
            // A team with no games shows '-'; otherwise the last result's letter is followed by
            // the streak length, so a four-game winning streak shows W4.
            SetRowText(_menuVariables.Strk, row, record.GamesPlayed == 0 ? "-" : (entry.LastGameResult ? "W" : "L") + entry.StreakLength);
            SetRowText(_menuVariables.Home, row, record.HomeWins + "-" + record.HomeLosses);
            SetRowText(_menuVariables.Road, row, record.AwayWins + "-" + record.AwayLosses);
        }

        private static string GamesBehindText(float gamesBehind)
        {
            // Zero or less shows '-'; otherwise one decimal place, so 2.5 shows 2.5 and 3 shows
            // 3.0.
            return gamesBehind <= 0f ? "-" : gamesBehind.ToString("0.0");
        }

        private static void SetRowText(UILabel[] labels, int row, string text)
        {
            if (labels != null && row < labels.Length)
            {
                labels[row].text = text;
            }
        }

        protected override void ResolveAssets()
        {
            // Show, Hide and the fill methods all read _menuVariables, so this lookup must succeed
            // before Show runs.
            _menuVariables = uiObject.GetComponent<SeasonStandingVariables>();
        }

        public override void Destroy()
        {
            _menuVariables = null;
            base.Destroy();
        }

        private void OnBackInput(bool isDown, Device device)
        {
            // Only key-down presses from the primary device count; releases and other devices are
            // ignored.
            if (isDown && device == PrimaryDevice)
            {
                OnBackSelected();
            }
        }

        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
        {
            // Either trigger calls ChangeLeague, so which trigger was pressed makes no difference.
            if (isDown && device == PrimaryDevice
                && (input == UIFocusController.GenericInputs.LeftTrigger || input == UIFocusController.GenericInputs.RightTrigger))
            {
                _menuVariables.ChangeLeague();
            }
        }

        private void OnSwipeStarted(UISwipeMonitor monitor, int swipeId, Vector2 position)
        {
            _swipeStartX = position.x;
        }

        private void OnSwipeEnded(UISwipeMonitor monitor, int swipeId, Vector2 position)
        {
            // Any horizontal movement switches league, whatever its direction or distance; a touch
            // that ends where it began does nothing.
            if (position.x != _swipeStartX)
            {
                _menuVariables.ChangeLeague();
            }
        }
    }
}
