/*
 * Builds and drives a league-leaders table. It collects per-player stat records for the teams of
 * the selected league, filters them by position and sorts them by the chosen column. It keeps the
 * top 50 and adds one renderer row for each to an NGUI grid. League, position, sort column and
 * batting or pitching mode live in fields, and each change to them reruns FillScrollList, which
 * rebuilds the list and focuses its first row. Swipes step league or position, Action1 switches
 * batting and pitching, and Action2 opens an info-card overlay that locks input until back. Hide
 * starts an outro, and hiding finishes in OnAnimationFinished.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    public class LeagueLeadersView : UIScreenView
    {


        /// <summary>
        /// Upper bound on rows. FillScrollList trims only after sorting, so it keeps the top 50 by
        /// the current column, not the first 50 records read.
        /// </summary>
        private const int MAX_ACTIVE_ELEMENTS = 50;

        /// <summary>
        /// Resolved from the screen's root object in ResolveAssets and cleared in Destroy; every
        /// handler here reaches the UI through it, so none of them may run before ResolveAssets or
        /// after Destroy.
        /// </summary>
        protected LeagueLeadersVariables _statVariables;
        protected PlayerInfoPanelSidePanelVariables _playerInfoVariables;
        protected PlayerInfoPanelColoredLayerVariables _playerInfoColorVariables;

        /// <summary>
        /// Rows currently shown, in display order; index i here is grid child i, which
        /// SetPlayerStatsFocus and DisplayPlayerDataInLeftPanel rely on.
        /// </summary>
        private List<PlayerStatData> _statData;

        /// <summary>
        /// eLeague.None means all leagues; ChangeLeague cycles this value and the title is picked
        /// from _sortingHeaders with it plus one.
        /// </summary>
        private eLeague _currLeague;
        /// <summary>
        /// eRBITeamPosition.Count stands for all positions here; GetNextPosition and
        /// GetPreviousPosition step this value, skipping the positions they exclude.
        /// </summary>
        private eRBITeamPosition _currPosition;
        /// <summary>
        /// Written on every team pass in FillScrollList and reused afterwards to look players up
        /// again for the side panels.
        /// </summary>
        private eRosterType _rosterType;
        /// <summary>
        /// League titles, indexed by (int)_currLeague + 1.
        /// </summary>
        private string[] _sortingHeaders = new string[3];

        /// <summary>
        /// False shows batting columns, true pitching columns; Action1 flips it, and the sort
        /// comparison reads the column as a pitching or batting stat according to it.
        /// </summary>
        private bool _showPitchingStats;
        /// <summary>
        /// Init overwrites this with Stat4; Count would mean no column is highlighted.
        /// </summary>
        private eSortingStat _currSortStat = eSortingStat.Count;

        /// <summary>
        /// Start x of a swipe on each monitor, compared with the end x in OnSwipeEnded and reset to
        /// 0 afterwards.
        /// </summary>
        private float _leagueSwipeCache;
        private float _positionSwipeCache;
        private static readonly int kMaxDisplayItems = 50;
        private static readonly Vector3 kStatButtonDelta = new Vector3(0, -38f, 0);


        private static readonly int kNumberOfVisibleItems = 10;
        private static readonly int kScrollbarMinStep = 1;
        private static readonly string kTeamTexturePath = "HighResTeamIcons/";

        private static readonly float kBumperPressScale = 0.8f;
        private static readonly float kBumperReleaseScale = 1f;

        private List<List<GameObject>> _nav;

        /// <summary>
        /// True while the info-card overlay opened by Action2 is up. Generic input is then ignored,
        /// and the next back input closes the overlay instead of leaving the screen.
        /// </summary>
        private bool _inputLocked = false;
        /// <summary>
        /// Minimum at-bats per team game a batter needs to rank on batting average, on-base
        /// percentage or on-base slugging.
        /// </summary>
        private static readonly float kMinAtBatsAverage = 3.1f;

        public bool ShowPitchingStats { get { return _showPitchingStats; } }


        /// <summary>
        /// The first four values are the rank, team, position and name columns. Stat1 to Stat15 are
        /// the fifteen stat columns whose headers FillScrollList sets per mode, and Count means no
        /// column. The value also indexes ColumnBackgrounds.
        /// </summary>
        public enum eSortingStat
        {
            PlayerRank = 0,
            PlayerTeam,
            PlayerPos,
            PlayerName,

            Stat1,
            Stat2,
            Stat3,
            Stat4,
            Stat5,
            Stat6,
            Stat7,
            Stat8,
            Stat9,
            Stat10,
            Stat11,
            Stat12,
            Stat13,
            Stat14,
            Stat15,

            Count
        };

        /// <summary>
        /// Slot 0 is the title for eLeague.None; slots 1 and 2 serve the two leagues reached by
        /// stepping up from None in ChangeLeague.
        /// </summary>
        public LeagueLeadersView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
            _sortingHeaders[0] = UILocalization.kCYVERA;
            _sortingHeaders[2] = UILocalization.kSeasonStandingNational;
            _sortingHeaders[1] = UILocalization.kSeasonStandingAmerican;
        }

        /// <summary>
        /// Starts on all leagues, all positions and batting mode, sorted by the Stat4 column.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            _currLeague = eLeague.None;
            _showPitchingStats = false;
            _statData = new List<PlayerStatData>();
            _currPosition = eRBITeamPosition.Count;
            _currSortStat = eSortingStat.Stat4;
        }


        public override void Show()
        {
            base.Show();
            SetCommonBackgroundVisibility(true);
            // Subscribed on every Show but removed only in OnAnimationFinished when the Outro clip
            // ends, so each Show expects a completed Outro before the next Show.
            _statVariables.OnAnimationFinished += OnAnimationFinished;
            // Both swipe monitors share the same two handlers, which tell the monitors apart by
            // instance ID.
            _statVariables.LeagueSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _statVariables.LeagueSwipeMonitor.OnSwipeEnded += OnSwipeEnded;
            _statVariables.PositionSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _statVariables.PositionSwipeMonitor.OnSwipeEnded += OnSwipeEnded;
            OnEntered();
            UIScreenViewMgr.Instance.FocusController.Activate();
            AddInputBackListener(OnBackInput);
            AddInputGenericListener(OnGenericInput);
            // With the Init default Stat4, this highlights ColumnBackgrounds[7], since the first
            // four enum values are the non-stat columns.
            SetColumnFocus(_currSortStat);
            // While _currLeague is still None, this picks _sortingHeaders[0].
            _statVariables.CurrentLeagueTitle.text = _sortingHeaders[((int)_currLeague) + 1];
        }

        /// <summary>
        /// Only starts the outro animation; base.Hide and OnLeft run later from
        /// OnAnimationFinished, once that clip ends.
        /// </summary>
        public override void Hide()
        {
            RemoveInputBackListener();
            RemoveInputSelectListener();
            _statVariables.LeagueSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _statVariables.LeagueSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;
            _statVariables.PositionSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _statVariables.PositionSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;
            UIScreenViewMgr.Instance.FocusController.Deactivate();
            PlayAnimation(_statVariables.AnimationController, (int)LeagueLeadersVariables.eAnimationList.Outro);
            ManagerSingleton<PromptsManager>.Instance.Clear();
        }

        /// <summary>
        /// Records where a swipe began; swipes from any other monitor are ignored.
        /// </summary>
        public void OnSwipeStarted(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
        {
            if (mntr.GetInstanceID() == _statVariables.LeagueSwipeMonitor.GetInstanceID())
            {
                _leagueSwipeCache = swipePos.x;
            }
            else if (mntr.GetInstanceID() == _statVariables.PositionSwipeMonitor.GetInstanceID())
            {
                _positionSwipeCache = swipePos.x;
            }
        }

        /// <summary>
        /// Compares the end x with the cached start. A larger x (say 120 then 300) steps forward, a
        /// smaller x steps back, and an equal x does nothing. The cache is cleared either way.
        /// </summary>
        public void OnSwipeEnded(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
        {
            if (mntr.GetInstanceID() == _statVariables.LeagueSwipeMonitor.GetInstanceID())
            {
                if (swipePos.x > _leagueSwipeCache)
                {
                    ChangeLeague(1);
                }
                else if (swipePos.x < _leagueSwipeCache)
                {
                    ChangeLeague(-1);
                }
                _leagueSwipeCache = 0;
            }
            else if (mntr.GetInstanceID() == _statVariables.PositionSwipeMonitor.GetInstanceID())
            {
                if (swipePos.x > _positionSwipeCache)
                {
                    GetNextPosition();
                }
                else if (swipePos.x < _positionSwipeCache)
                {
                    GetPreviousPosition();
                }
                _positionSwipeCache = 0;
            }
        }

        /// <summary>
        /// All three variables components are taken from the screen's root object, so they must sit
        /// on that same object. The prompt bar is built once they exist.
        /// </summary>
        protected override void ResolveAssets()
        {
            _statVariables = uiObject.GetComponent<LeagueLeadersVariables>();
            _statVariables.ScreenTitle.text = UILocalization.kLeagueLeadersTitle;

            _playerInfoVariables = uiObject.GetComponent<PlayerInfoPanelSidePanelVariables>();
            _playerInfoColorVariables = uiObject.GetComponent<PlayerInfoPanelColoredLayerVariables>();

            Transform frontPanel = uiObject.transform.FindChild("PlayerStatsFrontPanel");
            UpdatePromptBar();
        }

        /// <summary>
        /// Rebuilds the bottom prompts from scratch: B for back, X for the mode switch and Y for
        /// the player card. The two bumper and two trigger sprites get the prompt atlas each time.
        /// </summary>
        private void UpdatePromptBar()
        {
            ManagerSingleton<PromptsManager>.Instance.Clear();
            List<ButtonPrompt> prompts = new List<ButtonPrompt>()
            {
                new ButtonPrompt( PromptType.eB_Button, UILocalization.kPromptBack)
            };

            // The X label names the mode Action1 would switch to: all players while pitching is
            // shown, pitching otherwise.
            if (_showPitchingStats) prompts.Add(new ButtonPrompt(PromptType.eX_Button, UILocalization.kPlayerStatsAllPlayers));
            else prompts.Add(new ButtonPrompt(PromptType.eX_Button, UILocalization.kPlayerStatsPitching));
            prompts.Add(new ButtonPrompt(PromptType.eY_Button, UILocalization.kPlayerCard));

            _statVariables.LtPrompt.GetComponent<UISprite>().atlas = ManagerSingleton<PromptsManager>.Instance.PromptAtlas;
            _statVariables.RtPrompt.GetComponent<UISprite>().atlas = ManagerSingleton<PromptsManager>.Instance.PromptAtlas;
            _statVariables.LbPrompt.GetComponent<UISprite>().atlas = ManagerSingleton<PromptsManager>.Instance.PromptAtlas;
            _statVariables.RbPrompt.GetComponent<UISprite>().atlas = ManagerSingleton<PromptsManager>.Instance.PromptAtlas;

            ManagerSingleton<PromptsManager>.Instance.Set(prompts);
        }

        /// <summary>
        /// While the overlay is open, any back event closes it, whether pressed or released and
        /// from any device. It also re-enables the X and Y prompts that Action2 disabled. Otherwise
        /// only a press on the primary device leaves the screen.
        /// </summary>
        private void OnBackInput(bool isDown, GameFramework.Device device)
        {
            if (_inputLocked)
            {
                _inputLocked = false;
                _statVariables.InfoCardsOverlay.SetActive(false);
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, true);
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, true);
            }
            else
            {
                if (isDown && device == PrimaryDevice)
                {
                    OnBackSelected(null, true);
                }
            }
        }

        /// <summary>
        /// base.Reset runs while the variables references are still set; they are cleared before
        /// base.Destroy.
        /// </summary>
        public override void Destroy()
        {
            base.Reset();
            _statVariables = null;
            _playerInfoVariables = null;
            base.Destroy();
        }

        /// <summary>
        /// Rebuilds the whole list from the current mode, league, position and sort column. It sets
        /// the headers and position title and empties the grid. It collects stat records for the
        /// chosen teams, filters by position, sorts, trims to MAX_ACTIVE_ELEMENTS, adds one
        /// renderer per row and focuses the first row.
        /// </summary>
        public void FillScrollList()
        {
            // The sort comparison casts the column offset straight to PitchingScreenStats or
            // BattingScreenStats, so these labels must stay in step with the order of those enums.
            if (_showPitchingStats)
            {
                _statVariables.Stat1Title.text = UILocalization.kPlayerStatsGamesPlayed;
                _statVariables.Stat2Title.text = UILocalization.kPlayerStatsGamesStart;
                _statVariables.Stat3Title.text = UILocalization.kPlayerStatsWins;
                _statVariables.Stat4Title.text = UILocalization.kPlayerStatsLosses;
                _statVariables.Stat5Title.text = UILocalization.kPlayerStatsSaves;
                _statVariables.Stat6Title.text = UILocalization.kPlayerStatsInningPitched;
                _statVariables.Stat7Title.text = UILocalization.kPlayerStatsStrikeOut;
                _statVariables.Stat8Title.text = UILocalization.kPlayerStatsBaseOnBalls;
                _statVariables.Stat9Title.text = UILocalization.kPlayerStatsEarnedRunAvg;
                _statVariables.Stat10Title.text = UILocalization.kPlayerStatsWalkHitIP;
                _statVariables.Stat11Title.text = UILocalization.kPlayerStatsHits;
                _statVariables.Stat12Title.text = UILocalization.kPlayerStatsHomeRuns;
                _statVariables.Stat13Title.text = UILocalization.kPlayerStatsRuns;
                _statVariables.Stat14Title.text = UILocalization.kPlayerStatsEarnedRuns;
                _statVariables.Stat15Title.text = UILocalization.kPlayerStatsBattingAvg;
            }
            else
            {
                _statVariables.Stat1Title.text = UILocalization.kPlayerStatsGamesPlayed;
                _statVariables.Stat2Title.text = UILocalization.kPlayerStatsAtBats;
                _statVariables.Stat3Title.text = UILocalization.kPlayerStatsRuns;
                _statVariables.Stat4Title.text = UILocalization.kPlayerStatsHits;
                _statVariables.Stat5Title.text = UILocalization.kPlayerStatsDoubles;
                _statVariables.Stat6Title.text = UILocalization.kPlayerStatsTriples;
                _statVariables.Stat7Title.text = UILocalization.kPlayerStatsHomeRuns;
                _statVariables.Stat8Title.text = UILocalization.kPlayerStatsRunsBattedIn;
                _statVariables.Stat9Title.text = UILocalization.kPlayerStatsBaseOnBalls;
                _statVariables.Stat10Title.text = UILocalization.kPlayerStatsStrikeOut;
                _statVariables.Stat11Title.text = UILocalization.kPlayerStatsStolenBases;
                _statVariables.Stat12Title.text = UILocalization.kPlayerStatsCaughtStealing;
                _statVariables.Stat13Title.text = UILocalization.kPlayerStatsBattingAvg;
                _statVariables.Stat14Title.text = UILocalization.kPlayerStatsOnBasePercent;
                _statVariables.Stat15Title.text = UILocalization.kPlayerStatsOnBaseSlug;
            }

            // Count is the all-positions value, shown as kAll.
            if (_currPosition == eRBITeamPosition.Count)
            {
                _statVariables.CurrentPositionTitle.text = UILocalization.kAll;
            }
            else
            {
                _statVariables.CurrentPositionTitle.text = RBITeamPositionExt.GetPositionShortName(_currPosition);
            }

            UIGrid grid = _statVariables.ScrollView.GetComponent<UIGrid>();
            // The loop ends only because NGUITools.Destroy detaches each child from its parent at
            // once. Unity's deferred Destroy alone would leave childCount unchanged until the
            // frame ends.
            while (grid.transform.childCount > 0)
            {
                NGUITools.Destroy(grid.transform.GetChild(0).gameObject);
            }

            _statVariables.ScrollView.GetComponent<UIScrollView>().ResetPosition();

            // Rows are rebuilt from nothing, so the previous ranks and records are dropped.
            _statData.Clear();

            List<eTeam> teamsToUse = new List<eTeam>();

            // Team choice follows the active season. In either postseason only playoff teams
            // appear; otherwise it is the league's teams or every club.
            ISeason season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
            if (season.SeasonKind.IsEitherPostSeason())
            {
                Postseason postSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActivePostseason;
                List<eTeam> teams = postSeason.GetPlayoffTeams();
                // A league filter keeps only the playoff teams of that league; None keeps all of
                // them.
                if (_currLeague != eLeague.None)
                {
                    for (int i = 0; i < teams.Count; ++i)
                    {
                        if (teams[i].GetLeague() == _currLeague)
                        {
                            teamsToUse.Add(teams[i]);
                        }
                    }
                }
                else
                {
                    teamsToUse = teams;
                }
            }
            else
            {
                if (_currLeague != eLeague.None)
                {
                    teamsToUse = _currLeague.GetLeagueTeams();
                }
                else
                {
                    // Walks every club from Arizona up to NormalTeamCount (the all-star teams keep
                    // no season stats).
                    for (eTeam t = eTeam.Arizona; t != eTeam.NormalTeamCount; ++t)
                    {
                        teamsToUse.Add(t);
                    }
                }
            }

            foreach (eTeam team in teamsToUse)
            {
                TeamPlayerStats teamStats;
                // Stats come from the standalone postseason in Postseason game mode. Otherwise
                // they come from the franchise's current season, or from its postseason once that
                // season is completed. This test is on game mode, apart from the season-kind test
                // that chose the teams.
                if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason)
                {
                    _rosterType = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.RosterType;
                    teamStats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetPlayoffTeamPlayerStatsForTeam(team);
                }
                else
                {
                    _rosterType = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.RosterType;
                    if (ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Completed == false)
                    {
                        teamStats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GetTeamPlayerStatsForTeam(team);
                    }
                    else
                    {

                        teamStats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Postseason.GetPlayoffTeamPlayerStatsForTeam(team);

                    }
                }



                // Null records are skipped; each kept record is paired with the player's data,
                // looked up by Id in the roster of _rosterType.
                foreach (PlayerStats stats in teamStats.PlayerStatRecords)
                {
                    if (stats != null)
                    {
                        PlayerStatData statData = new PlayerStatData();
                        PlayerData player = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(_rosterType).GetPlayer(stats.Id);
                        statData.Position = player.NaturalPosition;
                        statData.PlayerFirstName = player.FirstName;
                        statData.PlayerLastName = player.LastName;
                        statData.PlayerTeam = team;
                        statData.StatsObj = stats;

                        // Count keeps everyone. A pitcher filter keeps every natural pitcher, so
                        // starters and relievers both appear under StartingPitcher. Any other
                        // filter needs an exact natural-position match.
                        if (_currPosition == eRBITeamPosition.Count)
                        {
                            _statData.Add(statData);
                        }
                        else if (_currPosition.IsPitcher() && player.NaturalPosition.IsPitcher())
                        {
                            _statData.Add(statData);
                        }
                        else if (player.NaturalPosition == _currPosition)
                        {
                            _statData.Add(statData);
                        }
                    }
                }
            }

            // List.Sort is not stable, so rows the comparison rates equal may come out in any
            // order.
            _statData.Sort(PlayerStatsSortComparison);

            // For example, 180 matching records are sorted, then RemoveRange(50, 130) keeps ranks
            // 1 to 50.
            if (_statData.Count > MAX_ACTIVE_ELEMENTS)
            {
                _statData.RemoveRange(MAX_ACTIVE_ELEMENTS, _statData.Count - MAX_ACTIVE_ELEMENTS);
            }

            for (int i = 0; i < _statData.Count; ++i)
            {
                // RankNumber is 1-based and follows sorted order, while grid rows and
                // SelectedPlayerRank use the 0-based index.
                _statData[i].RankNumber = i + 1;
                GameObject outputGO = NGUITools.AddChild(grid.gameObject, _statVariables.RendererPrefab);

                LeagueLeadersRenderer renderer = outputGO.GetComponent<LeagueLeadersRenderer>();
                renderer.SetData(_statData[i]);
            }

            grid.Reposition();
            _statVariables.ScrollView.GetComponent<UIScrollView>().ResetPosition();
            // With no rows, SetPlayerStatsFocus rejects index 0, and nothing is highlighted or
            // shown in the panels.
            SetPlayerStatsFocus(0);
        }

        /// <summary>
        /// Orders two rows by _currSortStat; a negative result puts x first. Team and position sort
        /// by text, and name sorts by last name. Stat columns mostly sort highest first, while some
        /// rate stats demand a minimum per-game volume and pitching rate stats sort lowest first.
        /// </summary>
        private int PlayerStatsSortComparison(PlayerStatData x, PlayerStatData y)
        {
            int output = 0;
            switch (_currSortStat)
            {
                // The rank column leaves every pair equal.
                case eSortingStat.PlayerRank:
                    break;

                case eSortingStat.PlayerTeam:
                    // Compares the enum names as text, so teams sort by identifier spelling rather
                    // than by enum value.
                    output = x.PlayerTeam.ToString().CompareTo(y.PlayerTeam.ToString());
                    break;

                case eSortingStat.PlayerPos:
                    string firstPosition = x.Position.GetPositionShortName();
                    string secondPosition = y.Position.GetPositionShortName();

                    // Positions whose short name is empty sort before all others.
                    if (firstPosition == string.Empty && secondPosition == string.Empty)
                    {
                        output = 0;
                    }
                    else if (firstPosition == string.Empty)
                    {
                        output = -1;
                    }
                    else if (secondPosition == string.Empty)
                    {
                        output = 1;
                    }
                    else
                    {
                        output = firstPosition.CompareTo(secondPosition);
                    }
                    break;

                case eSortingStat.PlayerName:
                    // A null last name sorts first.
                    if (x.PlayerLastName == null && y.PlayerLastName == null)
                    {
                        output = 0;
                    }
                    else if (x.PlayerLastName == null)
                    {
                        output = -1;
                    }
                    else if (y.PlayerLastName == null)
                    {
                        output = 1;
                    }
                    else
                    {
                        output = x.PlayerLastName.CompareTo(y.PlayerLastName);
                    }
                    break;

                default:
                    // Offset of the column from Stat1; the default Stat4 gives 3, which is reused
                    // directly as a PitchingScreenStats or BattingScreenStats value.
                    int statToSortBy = (int)_currSortStat - (int)eSortingStat.Stat1;
                    // Games played are counted per team, not per player, so the volume checks
                    // below measure each player against the schedule of the player's team.
                    float xGamesPlayed = 0;
                    float yGamesPlayed = 0;
                    if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason)
                    {
                        xGamesPlayed = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetTotalGamesPlayed(x.PlayerTeam);
                        yGamesPlayed = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetTotalGamesPlayed(y.PlayerTeam);
                    }
                    else
                    {
                        xGamesPlayed = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GetGamesPlayed(x.PlayerTeam);
                        yGamesPlayed = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GetGamesPlayed(y.PlayerTeam);
                    }
                    if (_showPitchingStats)
                    {
                        PlayerStatData.PitchingScreenStats pitchingStat = (PlayerStatData.PitchingScreenStats)statToSortBy;
                        // For these three rate stats a pitcher needs at least one inning pitched
                        // per team game. Those below the mark sort after qualified pitchers, two
                        // unqualified pitchers compare equal, and among qualified ones the lower
                        // value ranks first. For example, 40 innings over 50 team games gives 0.8,
                        // which ranks below 60 innings (1.2) whatever their values.
                        if (pitchingStat == PlayerStatData.PitchingScreenStats.EarnedRunAverage || pitchingStat == PlayerStatData.PitchingScreenStats.WHIP || pitchingStat == PlayerStatData.PitchingScreenStats.BattingAverageAgainst)
                        {
                            float xIPG = 0;
                            // Stats arrive as strings and are parsed; a team with no games played
                            // leaves the rate at 0, which counts as unqualified.
                            if (xGamesPlayed > 0) xIPG = (float.Parse(x.GetPitchingStats(PlayerStatData.PitchingScreenStats.InningsPitched)) / xGamesPlayed);
                            float yIPG = 0;
                            if (yGamesPlayed > 0) yIPG = (float.Parse(y.GetPitchingStats(PlayerStatData.PitchingScreenStats.InningsPitched)) / yGamesPlayed);
                            if (xIPG < 1 && yIPG < 1)
                            {
                                output = 0;
                            }
                            else if (xIPG < 1)
                            {
                                output = 1;
                            }
                            else if (yIPG < 1)
                            {
                                output = -1;
                            }
                            else
                            {
                                output = float.Parse(x.GetPitchingStats(pitchingStat)).CompareTo(float.Parse(y.GetPitchingStats(pitchingStat)));
                            }
                        }
                        else
                        {
                            // Counting pitching stats sort highest first, since y is compared with
                            // x.
                            output = float.Parse(y.GetPitchingStats(pitchingStat)).CompareTo(float.Parse(x.GetPitchingStats(pitchingStat)));
                        }
                    }
                    else
                    {
                        PlayerStatData.BattingScreenStats battingStat = (PlayerStatData.BattingScreenStats)statToSortBy;
                        // Batting columns sort highest first. For the three rate stats below, that
                        // result stands only when both players meet the at-bat minimum.
                        output = float.Parse(y.GetBattingStats(battingStat)).CompareTo(float.Parse(x.GetBattingStats(battingStat)));
                        if (battingStat == PlayerStatData.BattingScreenStats.BattingAverage || battingStat == PlayerStatData.BattingScreenStats.OnBasePercentage || battingStat == PlayerStatData.BattingScreenStats.OnBaseSlugging)
                        {
                            float xABG = 0;
                            if (xGamesPlayed > 0) xABG = (float.Parse(x.GetBattingStats(PlayerStatData.BattingScreenStats.AtBats)) / xGamesPlayed);
                            float yABG = 0;
                            if (yGamesPlayed > 0) yABG = (float.Parse(y.GetBattingStats(PlayerStatData.BattingScreenStats.AtBats)) / yGamesPlayed);
                            // For example, 250 at-bats over 100 team games is 2.5, under 3.1. That
                            // batter sorts after every qualified one and ties with other
                            // unqualified ones.
                            if (xABG < kMinAtBatsAverage && yABG < kMinAtBatsAverage)
                            {
                                output = 0;
                            }
                            else if (xABG < kMinAtBatsAverage)
                            {
                                output = 1;
                            }
                            else if (yABG < kMinAtBatsAverage)
                            {
                                output = -1;
                            }
                        }
                    }
                    break;
            }
            return output;
        }


        /// <summary>
        /// Moves the highlight to row btnId and refreshes the panels for it. Out-of-range ids,
        /// including any id on an empty list, change nothing.
        /// </summary>
        public void SetPlayerStatsFocus(int btnId)
        {

            if (btnId >= 0 && btnId < _statData.Count)
            {
                UIGrid grid = _statVariables.ScrollView.GetComponent<UIGrid>();
                // SelectedPlayerRank holds the previously highlighted 0-based row; the null check
                // covers a stored index that has no row in the rebuilt grid.
                Transform previousChild = grid.GetChild(_statVariables.SelectedPlayerRank);
                if (previousChild != null)
                {
                    LeagueLeadersRenderer previousSelected = previousChild.GetComponent<LeagueLeadersRenderer>();
                    previousSelected.SetHighlighted(false);
                }
                LeagueLeadersRenderer currentSelected = grid.GetChild(btnId).GetComponent<LeagueLeadersRenderer>();
                currentSelected.SetHighlighted(true);
                _statVariables.SelectedPlayerRank = btnId;
                DisplayPlayerDataInLeftPanel(btnId);

                UISound.Play(UISound.SoundType.eHighlight, UISound.SoundEvent.eGeneric);
            }
        }

        /// <summary>
        /// Clears every column background, then highlights statColumn; Count leaves all of them
        /// cleared, though the highlight sound still plays.
        /// </summary>
        public void SetColumnFocus(eSortingStat statColumn)
        {
            UISound.Play(UISound.SoundType.eHighlight, UISound.SoundEvent.eGeneric);
            for (int i = 0; i < _statVariables.ColumnBackgrounds.Length; ++i)
            {
                _statVariables.ColumnBackgrounds[i].alpha = 0;
            }
            if (statColumn < eSortingStat.Count)
            {
                _statVariables.ColumnBackgrounds[(int)statColumn].alpha = 0.4f;
            }
        }

        /// <summary>
        /// Always refills the list, even when the stat is already the current one.
        /// </summary>
        public void UpdateSortColumn(eSortingStat stat)
        {
            if (_currSortStat != stat)
            {
                _currSortStat = stat;
            }
            FillScrollList();
        }




        /// <summary>
        /// Steps forward through positions, skipping relief pitcher, outfielder and bench; past
        /// BenchPlayer it wraps to StartingPitcher.
        /// </summary>
        public void GetNextPosition()
        {
            _currPosition += 1;
            // Count is never reached going forward, because values past BenchPlayer wrap to
            // StartingPitcher; "all" is reached only by stepping backward.
            while (_currPosition == eRBITeamPosition.ReliefPitcher || _currPosition == eRBITeamPosition.OutFielder || _currPosition == eRBITeamPosition.BenchPlayer)
            {
                _currPosition += 1;
            }
            if ((int)_currPosition > (int)eRBITeamPosition.BenchPlayer)
            {
                _currPosition = eRBITeamPosition.StartingPitcher;
            }
            FillScrollList();
        }

        /// <summary>
        /// Below StartingPitcher the step wraps to Count, the all-positions value, then backs past
        /// any relief pitcher, outfielder or bench value it lands on.
        /// </summary>
        public void GetPreviousPosition()
        {
            _currPosition -= 1;
            if ((int)_currPosition < (int)eRBITeamPosition.StartingPitcher)
            {
                _currPosition = eRBITeamPosition.Count;
            }
            while (_currPosition == eRBITeamPosition.ReliefPitcher || _currPosition == eRBITeamPosition.OutFielder || _currPosition == eRBITeamPosition.BenchPlayer)
            {
                _currPosition -= 1;
            }
            FillScrollList();
        }

        /// <summary>
        /// Forward from National wraps to None, and backward from None wraps to National; any other
        /// step moves by one. The title and the list are then refreshed.
        /// </summary>
        public void ChangeLeague(int nextLeagueDirection)
        {
            if (nextLeagueDirection < 0)
            {
                if (_currLeague == eLeague.None)
                {
                    _currLeague = eLeague.National;
                }
                else
                {
                    _currLeague -= 1;
                }
            }
            else
            {
                if (_currLeague == eLeague.National)
                {
                    _currLeague = eLeague.None;
                }
                else
                {
                    _currLeague += 1;
                }
            }
            _statVariables.CurrentLeagueTitle.text = _sortingHeaders[((int)_currLeague) + 1];
            FillScrollList();
        }

        /// <summary>
        /// The team value indexes TeamColors directly.
        /// </summary>
        private void UpdateTeamInPanel(eTeam team)
        {
            Color tint = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)team].Tint3Color;
            _playerInfoColorVariables.ColorSquare.color = tint;

        }


        /// <summary>
        /// Looks the player up again from the record's Id and feeds the row to the colour tint, the
        /// info-card overlay, the rating bars and the side panel. index must be a valid _statData
        /// index, which SetPlayerStatsFocus guarantees.
        /// </summary>
        private void DisplayPlayerDataInLeftPanel(int index)
        {
            PlayerStatData statData = _statData[index];
            PlayerData data = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(_rosterType).GetPlayer(statData.StatsObj.Id);

            UpdateTeamInPanel(statData.PlayerTeam);

            _statVariables.InfoCardsOverlay.ShowInfoCards((int)PrimaryDevice, data, eStatType.Natural, statData.PlayerTeam);

            DisplayPlayerDataInRightPanel(statData, data);

            _playerInfoVariables.UpdateAndRedraw(data, _rosterType, eListSide.Left, eStatType.Natural, statData.PlayerTeam);
        }

        private void DisplayPlayerDataInRightPanel(PlayerStatData playerStatData, PlayerData playerData)
        {
            // Natural starters and relievers get pitching ratings; everyone else gets batting and
            // fielding ratings. Each rating is divided by 100 because NGUI progress bar values run
            // from 0 to 1, so 75 fills the bar to 0.75.
            if (playerStatData.Position == eRBITeamPosition.StartingPitcher ||
                playerStatData.Position == eRBITeamPosition.ReliefPitcher)
            {
                _statVariables.BarStatLabel1.text = UILocalization.kAttributeMaxStamina;
                _statVariables.BarStat1.StatProgressBar.value = playerData.PitchingStats.Stamina / 100f;

                _statVariables.BarStatLabel2.text = UILocalization.kAttributeVelocity;
                _statVariables.BarStat2.StatProgressBar.value = playerData.PitchingStats.GetPitchAverageSpeed(PitchSpeedType.Fast) / 100f;

                _statVariables.BarStatLabel3.text = UILocalization.kAttributeCurve;
                _statVariables.BarStat3.StatProgressBar.value = playerData.PitchingStats.Curve / 100f;

                _statVariables.BarStatLabel4.text = UILocalization.kAttributeDrop;
                _statVariables.BarStat4.StatProgressBar.value = playerData.PitchingStats.Sink / 100f;

                _statVariables.BarStatLabel5.text = UILocalization.kAttributeSpeedDiff;
                _statVariables.BarStat5.StatProgressBar.value = playerData.PitchingStats.SpeedDiff / 100f;
            }
            else
            {
                _statVariables.BarStatLabel1.text = UILocalization.kAttributePower;
                _statVariables.BarStat1.StatProgressBar.value = playerData.BattingStats.GetStat(eStats.Pwr_Center) / 100f;

                _statVariables.BarStatLabel2.text = UILocalization.kAttributeContact;
                _statVariables.BarStat2.StatProgressBar.value = playerData.BattingStats.GetStat(eStats.Contact) / 100f;

                _statVariables.BarStatLabel3.text = UILocalization.kAttributeSpeed;
                _statVariables.BarStat3.StatProgressBar.value = playerData.BattingStats.GetStat(eStats.Speed) / 100f;

                _statVariables.BarStatLabel4.text = UILocalization.kAttributeFielding;
                _statVariables.BarStat4.StatProgressBar.value = playerData.FieldingStats.FieldingAbility / 100f;

                _statVariables.BarStatLabel5.text = UILocalization.kAttributeArm;
                _statVariables.BarStat5.StatProgressBar.value = playerData.FieldingStats.FieldingThrowPower / 100f;
            }

        }

        /// <summary>
        /// Ignored while the overlay is open, and only presses from the primary device count.
        /// Action1 keeps the same column index, so StatN now sorts by the other mode's Nth stat.
        /// Action2's prompt and lock changes are undone in OnBackInput.
        /// </summary>
        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, GameFramework.Device device)
        {
            if (_inputLocked) return;
            bool reload = false;
            if (device == PrimaryDevice && isDown)
            {
                switch (input)
                {
                    case UIFocusController.GenericInputs.Action1:
                        _showPitchingStats = !_showPitchingStats;
                        UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eSwapHome);
                        UpdatePromptBar();
                        reload = true;
                        break;
                    case UIFocusController.GenericInputs.Action2:
                        UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eOpen);
                        _inputLocked = true;
                        _statVariables.InfoCardsOverlay.SetActive(true);
                        ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, false);
                        ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, false);
                        break;
                    default:
                        break;
                }
            }
            if (reload == true)
            {
                FillScrollList();
            }
        }

        #region Animation


        /// <summary>
        /// Finishes a hide begun in Hide. On the Outro clip it unsubscribes itself, then runs
        /// base.Hide and OnLeft; other clips are ignored.
        /// </summary>
        private void OnAnimationFinished(LeagueLeadersVariables.eAnimationList clip)
        {
            switch (clip)
            {
                case LeagueLeadersVariables.eAnimationList.Outro:
                    _statVariables.OnAnimationFinished -= OnAnimationFinished;
                    base.Hide();
                    OnLeft();
                    break;
                default:
                    break;
            }
        }
        #endregion

    }
}
