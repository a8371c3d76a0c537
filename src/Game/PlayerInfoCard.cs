/*
 * Shows a player card with a team-colored panel, a side panel, a page of fifteen season stats and
 * a page of five attribute bars; the bumpers flip between the two pages. SetPlayerData fills
 * everything, choosing pitcher or batter layouts from the player's natural position. The stat
 * setters call GetPlayerStats, which picks a season or postseason record by game mode and also
 * sets the year text that UpdateToggleText reads, so stats must be filled before the header. Input
 * is handled only while the card is enabled. AnimateOut plays the exit transition, then runs a
 * callback and hides the card.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Game
{
    public class PlayerInfoCard : Sellaria_GameObject
    {
        /// <summary>
        /// Prompt scale while a bumper is held; releasing it returns the prompt to
        /// kBumperReleaseScale.
        /// </summary>
        private const float kBumperPressScale = 0.8f;
        private const float kBumperReleaseScale = 1f;

        [SerializeField]
        PlayerInfoPanelSidePanelVariables _leftInfoPanel;
        [SerializeField]
        PlayerInfoPanelSidePanelVariables _rightInfoPanel;
        [SerializeField]
        PlayerInfoPanelColoredLayerVariables _coloredPanel;
        [SerializeField]
        UISprite _rbPrompt;
        [SerializeField]
        UISprite _lbPrompt;
        [SerializeField]
        UILabel _toggleLabel;
        [SerializeField]
        GameObject _statSection;
        [SerializeField]
        GameObject _battingStatLabels;
        [SerializeField]
        GameObject _pitcherStatLabels;
        /// <summary>
        /// Fifteen labels shared by both layouts; each stat setter writes slots 0 to 14 in its own
        /// stat order.
        /// </summary>
        [SerializeField]
        UILabel[] _playerStats = new UILabel[15];
        [SerializeField]
        GameObject _attributesSection;
        [SerializeField]
        GameObject _batterAttributeLabels;
        [SerializeField]
        GameObject _pitcherAttributeLabels;
        [SerializeField]
        RbiStatBar[] _attributeBars = new RbiStatBar[kNumAttributes];

        /// <summary>
        /// Static, so the field initializers of _attributeBars and _attributeValues can use it as
        /// their length; both hold one entry per attribute bar.
        /// </summary>
        static int kNumAttributes = 5;
        float[] _attributeValues = new float[kNumAttributes];

        /// <summary>
        /// True while the stats page is shown and false on the attributes page; it decides the
        /// header text.
        /// </summary>
        bool _showingStats = true;

        readonly string kTeamTexturePath = "HighResTeamIcons/";

        [SerializeField]
        Animator _animator;
        Action _animateOutCallback;
        PlayerData _playerData = null;
        eTeam _playerTeam = eTeam.None;
        CYVERATeamInfo _playerTeamInfo;
        int _deviceNumber;

        /// <summary>
        /// Written by GetPlayerStats as either a year number or the postseason title, and read by
        /// UpdateToggleText.
        /// </summary>
        string _seasonYear;

        protected override void Awake()
        {
            // Both bumper prompt sprites draw from the atlas held by PromptsManager, assigned once
            // in Awake.
            _lbPrompt.atlas = ManagerSingleton<PromptsManager>.Instance.PromptAtlas;
            _rbPrompt.atlas = ManagerSingleton<PromptsManager>.Instance.PromptAtlas;
        }

        void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable means a hidden card does not react
            // to bumpers.
            UIScreenViewMgr.Instance.FocusController.OnInputGenericReceived += OnGenericInput;
        }

        void OnDisable()
        {
            UIScreenViewMgr.Instance.FocusController.OnInputGenericReceived -= OnGenericInput;
        }

        /// <summary>
        /// Stores the callback and sets the animator's Transition parameter to 1; the callback runs
        /// only after AnimateOutComplete is reached.
        /// </summary>
        public void AnimateOut(Action animateOutCallback)
        {
            _animateOutCallback = animateOutCallback;
            _animator.SetInteger("Transition", 1);
        }

        void AnimateOutComplete()
        {
            StartCoroutine(WaitDisable());
        }

        /// <summary>
        /// Waits until the end of the current frame, calls the stored callback if there is one, and
        /// only then deactivates the card.
        /// </summary>
        IEnumerator WaitDisable()
        {
            yield return new WaitForEndOfFrame();
            if (_animateOutCallback != null)
            {
                _animateOutCallback();
            }
            SetActive(false);
        }

        /// <summary>
        /// Caches the player and team, tints the colored panel, fills stats and attributes for the
        /// pitcher or batter layout, resets to the stats page and redraws the side panel chosen by
        /// onLeft. The team looked up is teamOverride itself, so the default None is passed
        /// straight to the team-info lookup.
        /// </summary>
        public void SetPlayerData(PlayerData playerData, int deviceNumber, eStatType statType, eTeam teamOverride = eTeam.None, bool onLeft = true)
        {
            _deviceNumber = deviceNumber;

            _playerData = playerData;
            _playerTeam = teamOverride;
            _playerTeamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(_playerTeam);
            // The team info's Id indexes the team color table, and its Tint3Color tints the
            // colored panel below.
            Color primaryColor = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(Int32)_playerTeamInfo.Id].Tint3Color;
            string teamTexturePath = kTeamTexturePath;
            teamTexturePath += _playerTeamInfo.Abbreviation.ToUpper();

            // Set the color
            if (_coloredPanel != null)
            {
                _coloredPanel.ColorSquare.color = primaryColor;
            }

            // Only a natural pitcher gets the pitcher layout; every other position gets the batter
            // layout.
            if (_playerData.NaturalPosition.IsPitcher())
            {
                SetPitcherStats();
                SetAttributes(true);
            }
            else
            {
                SetBatterStats();
                SetAttributes(false);
            }

            // Each new player starts on the stats page. This runs after the stat setters, so
            // _seasonYear is already current for the header.
            _showingStats = true;
            _statSection.SetActive(true);
            _attributesSection.SetActive(false);
            UpdateToggleText();

            // Any team that isn't the home side's team is treated as away when reading the roster
            // type.
            eRosterType rosterType;
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Home) == _playerTeam)
            {
                rosterType = ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(TeamSide.Home);
            }
            else
            {
                rosterType = ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(TeamSide.Away);
            }
        
            // Only one side panel is redrawn; the other keeps whatever it last showed.
            if (onLeft)
            {
                _leftInfoPanel.UpdateAndRedraw(playerData, rosterType, eListSide.Left, statType, teamOverride);
            }
            else
            {
                _rightInfoPanel.UpdateAndRedraw(playerData, rosterType, eListSide.Right, statType, teamOverride);
            }
        }

        /// <summary>
        /// A press shrinks the bumper's prompt. The release restores it, plays the select sound and
        /// flips the page. Both bumpers have the same effect on the page, because
        /// ChangeDisplayedStats only toggles.
        /// </summary>
        void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, GameFramework.Device device)
        {
            if (isDown)
            {
                switch (input)
                {
                    case UIFocusController.GenericInputs.RightBumper:
                        _rbPrompt.transform.localScale = new Vector3(kBumperPressScale, kBumperPressScale, kBumperPressScale);
                        break;
                    case UIFocusController.GenericInputs.LeftBumper:
                        _lbPrompt.transform.localScale = new Vector3(kBumperPressScale, kBumperPressScale, kBumperPressScale);
                        break;
                }
            }
            else
            {
                switch (input)
                {
                    case UIFocusController.GenericInputs.RightBumper:
                        _rbPrompt.transform.localScale = new Vector3(kBumperReleaseScale, kBumperReleaseScale, kBumperReleaseScale);
                        Game.UISound.Play(Game.UISound.SoundType.eSelect, Game.UISound.SoundEvent.eDecrease, true); 
                        ChangeDisplayedStats(true);
                        break;
                    case UIFocusController.GenericInputs.LeftBumper:
                        _lbPrompt.transform.localScale = new Vector3(kBumperReleaseScale, kBumperReleaseScale, kBumperReleaseScale);
                        Game.UISound.Play(Game.UISound.SoundType.eSelect, Game.UISound.SoundEvent.eDecrease, true);
                        ChangeDisplayedStats(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Flips between the two pages, keeping exactly one section active, then refreshes the
        /// header for the new page.
        /// </summary>
        public void ChangeDisplayedStats(bool goRight = false)
        {
            if (_showingStats)
            {
                _showingStats = false;
                _statSection.SetActive(false);
                _attributesSection.SetActive(true);
            }
            else
            {
                _showingStats = true;
                _statSection.SetActive(true);
                _attributesSection.SetActive(false);
            }
    
            UpdateToggleText();
        }

        /// <summary>
        /// Divides each rating by 100 to fill the progress bar, so a stamina of 75 fills 0.75 of
        /// it. Pitchers show stamina, fast-pitch average speed, curve, sink and speed difference.
        /// Batters show center power, contact, speed, fielding ability and throw power.
        /// </summary>
        public void SetAttributes(bool isPitcher)
        {
            if (isPitcher)
            {
                _pitcherAttributeLabels.SetActive(true);
                _batterAttributeLabels.SetActive(false);

                _attributeValues[0] = _playerData.PitchingStats.Stamina / 100.0f;
                _attributeValues[1] = _playerData.PitchingStats.GetPitchAverageSpeed(PitchSpeedType.Fast) / 100.0f;
                _attributeValues[2] = _playerData.PitchingStats.Curve / 100.0f;
                _attributeValues[3] = _playerData.PitchingStats.Sink / 100.0f;
                _attributeValues[4] = _playerData.PitchingStats.SpeedDiff / 100.0f;
            }
            else
            {
                _pitcherAttributeLabels.SetActive(false);
                _batterAttributeLabels.SetActive(true);

                _attributeValues[0] = _playerData.BattingStats.GetStat(eStats.Pwr_Center, true) / 100.0f;
                _attributeValues[1] = _playerData.BattingStats.GetStat(eStats.Contact, true) / 100.0f;
                _attributeValues[2] = _playerData.BattingStats.GetStat(eStats.Speed, true) / 100.0f;
                _attributeValues[3] = _playerData.FieldingStats.FieldingAbility / 100.0f;
                _attributeValues[4] = _playerData.FieldingStats.FieldingThrowPower / 100.0f;
            }

            // Writes all kNumAttributes bars, so _attributeBars must hold that many entries.
            for (int itr = 0; itr < kNumAttributes; itr++)
            {
                _attributeBars[itr].StatProgressBar.value = _attributeValues[itr];
            }
        }

        /// <summary>
        /// Shows the batting labels, then fills the fifteen slots from the record GetPlayerStats
        /// returns. If that record is null, it falls back to the player's own batting stats.
        /// </summary>
        void SetBatterStats()
        {
            _battingStatLabels.SetActive(true);
            _pitcherStatLabels.SetActive(false);

            PlayerStats playerStats = GetPlayerStats();
            if (playerStats != null)
            {
                // Set batting stats
                _playerStats[0].text = playerStats.BatterGames.ToString();       // G
                _playerStats[1].text = playerStats.AtBats.ToString();            // AB
                _playerStats[2].text = playerStats.Runs.ToString();              // R
                _playerStats[3].text = playerStats.Hits.ToString();              // H
                _playerStats[4].text = playerStats.Doubles.ToString();           // 2B
                _playerStats[5].text = playerStats.Triples.ToString();           // 3B
                _playerStats[6].text = playerStats.HomeRuns.ToString();          // HR
                _playerStats[7].text = playerStats.RunsBattedIn.ToString();      // RBI
                _playerStats[8].text = playerStats.Walks.ToString();             // BB
                _playerStats[9].text = playerStats.StrikeOuts.ToString();        // SO
                _playerStats[10].text = playerStats.StolenBases.ToString();      // SB
                _playerStats[11].text = playerStats.CaughtStealing.ToString();   // CS
                _playerStats[12].text = playerStats.GetAVGasString();            // AVG
                _playerStats[13].text = playerStats.GetOBPasString();            // OBP
                _playerStats[14].text = playerStats.GetOPSasString();            // OPS
            }
            else
            {
                // Set batting stats
                _playerStats[0].text = _playerData.BattingStats.GetStat(eStats.G, true).ToString();      // G
                _playerStats[1].text = _playerData.BattingStats.GetStat(eStats.AB, true).ToString();     // AB
                _playerStats[2].text = _playerData.BattingStats.GetStat(eStats.R, true).ToString();      // R
                _playerStats[3].text = _playerData.BattingStats.GetStat(eStats.H, true).ToString();      // H
                _playerStats[4].text = _playerData.BattingStats.GetStat(eStats.Doubles, true).ToString();// 2B
                _playerStats[5].text = _playerData.BattingStats.GetStat(eStats.Triples, true).ToString();// 3B
                _playerStats[6].text = _playerData.BattingStats.GetStat(eStats.HR, true).ToString();     // HR
                _playerStats[7].text = _playerData.BattingStats.GetStat(eStats.RBI, true).ToString();    // RBI
                _playerStats[8].text = _playerData.BattingStats.GetStat(eStats.BB, true).ToString();     // BB
                _playerStats[9].text = _playerData.BattingStats.GetStat(eStats.SO, true).ToString();     // SO
                _playerStats[10].text = _playerData.BattingStats.GetStat(eStats.SB, true).ToString();    // SB
                _playerStats[11].text = _playerData.BattingStats.GetStat(eStats.CS, true).ToString();    // CS
                // The "#.000" format drops the leading zero, so 0.3 prints as .300 and 0 prints as
                // .000.
                _playerStats[12].text = _playerData.BattingStats.GetStat(eStats.Avg, true).ToString("#.000"); // AVG
                _playerStats[13].text = _playerData.BattingStats.GetStat(eStats.OBP, true).ToString("#.000"); // OBP
                _playerStats[14].text = _playerData.BattingStats.GetStat(eStats.OPS, true).ToString("#.000"); // OPS
            }
        }

        /// <summary>
        /// Follows the same pattern as SetBatterStats, using the pitching labels, the pitching
        /// record and the player's pitching stats as the fallback.
        /// </summary>
        void SetPitcherStats()
        {
            _pitcherStatLabels.SetActive(true);
            _battingStatLabels.SetActive(false);

            PlayerStats playerStats = GetPlayerStats();
            if (playerStats != null)
            {
                // Set pitching stats
                _playerStats[0].text = playerStats.PitcherGames.ToString();      // G
                _playerStats[1].text = playerStats.GamesStarted.ToString();      // GS
                _playerStats[2].text = playerStats.Wins.ToString();              // W
                _playerStats[3].text = playerStats.Losses.ToString();            // L
                _playerStats[4].text = playerStats.Saves.ToString();             // SV
                _playerStats[5].text = playerStats.GetInningsPitchedAsString();  // IP
                _playerStats[6].text = playerStats.StrikeOutsThrown.ToString();  // SO
                _playerStats[7].text = playerStats.WalksAgainst.ToString();      // BB
                _playerStats[8].text = playerStats.GetERAasString();             // ERA
                _playerStats[9].text = playerStats.GetWHIPasString();            // WHIP
                _playerStats[10].text = playerStats.HitsAgainst.ToString();      // H
                _playerStats[11].text = playerStats.HomeRunsAgainst.ToString();  // HR
                _playerStats[12].text = playerStats.RunsAgainst.ToString();      // R
                _playerStats[13].text = playerStats.EarnedRuns.ToString();       // ER
                _playerStats[14].text = playerStats.GetPitchingAvgAsString();    // BAA
            }
            else
            {
                _playerStats[0].text = _playerData.PitchingStats.GetStat(eStats.G, true).ToString();    // G
                _playerStats[1].text = _playerData.PitchingStats.GetStat(eStats.GS, true).ToString();   // GS
                _playerStats[2].text = _playerData.PitchingStats.GetStat(eStats.W, true).ToString();    // W
                _playerStats[3].text = _playerData.PitchingStats.GetStat(eStats.L, true).ToString();    // L
                _playerStats[4].text = _playerData.PitchingStats.GetStat(eStats.SV, true).ToString();   // SV
                _playerStats[5].text = _playerData.PitchingStats.GetStat(eStats.IP, true).ToString();   // IP
                _playerStats[6].text = _playerData.PitchingStats.GetStat(eStats.SO, true).ToString();   // SO
                _playerStats[7].text = _playerData.PitchingStats.GetStat(eStats.BB, true).ToString();   // BB
                // The "0.00" format keeps the leading zero, so 3.5 prints as 3.50.
                _playerStats[8].text = _playerData.PitchingStats.GetStat(eStats.ERA, true).ToString("0.00");    // ERA
                _playerStats[9].text = _playerData.PitchingStats.GetStat(eStats.WHIP, true).ToString("0.00");   // WHIP
                _playerStats[10].text = _playerData.PitchingStats.GetStat(eStats.H, true).ToString();   // H
                _playerStats[11].text = _playerData.PitchingStats.GetStat(eStats.HR, true).ToString();  // HR
                _playerStats[12].text = _playerData.PitchingStats.GetStat(eStats.R, true).ToString();   // R
                _playerStats[13].text = _playerData.PitchingStats.GetStat(eStats.ER, true).ToString();  // ER
                _playerStats[14].text = _playerData.PitchingStats.GetStat(eStats.BAA, true).ToString("#.000"); // BAA
            }
        }

        /// <summary>
        /// On the stats page the header is either the postseason title as it stands or the year
        /// inserted into kInfoCardYearHeader. On the attributes page it is kAttributeHeader.
        /// </summary>
        void UpdateToggleText()
        {
            if (_showingStats)
            {
                if (_seasonYear == UILocalization.kPostSeasonTitle)
                {
                    _toggleLabel.text = _seasonYear;
                }
                else
                {
                    _toggleLabel.text = string.Format(UILocalization.kInfoCardYearHeader, _seasonYear);
                }
            }
            else
            {
                _toggleLabel.text = UILocalization.kAttributeHeader;
            }
        }

        /// <summary>
        /// Returns the player's stats record for the current context and sets _seasonYear in every
        /// branch. Franchise mode reads the current season, switching to playoff or regular-season
        /// stats once the season is completed. Standalone postseason mode reads playoff stats. Any
        /// other mode returns null and labels the previous year.
        /// </summary>
        PlayerStats GetPlayerStats()
        {
            PlayerStats record = null;
            GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            switch (gameSetup.GameMode)
            {
                case eGameMode.Franchise:
                    if (ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Completed)
                    {
                        // A completed season switches the header to the postseason title even when
                        // regular-season stats end up being read below.
                        _seasonYear = UILocalization.kPostSeasonTitle;
                        // season just ended, check playoff teams
                        Postseason postSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Postseason;
                        ePostseasonLevel userLevel;
                        // If the user is eliminated or not qualified, use the world series entries
                        if (postSeason.IsUserQualified && !postSeason.IsUserEliminated)
                        {
                            userLevel = postSeason.GetUserSeries().Level;
                        }
                        else
                        {
                            userLevel = ePostseasonLevel.WorldSeries;
                        }
                        
                        // This compares by enum order. Levels at or past ChampionshipSeries read playoff
                        // stats, and earlier levels read the regular season.
                        if (userLevel >= ePostseasonLevel.ChampionshipSeries)
                        {
                            record = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.Postseason.GetPlayoffTeamPlayerStatsForTeam(_playerTeam).GetPlayerStatsRecord(_playerData.Id);
                        }
                        else
                        { // use stats from regular season
                            record = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GetTeamPlayerStatsForTeam(_playerTeam).GetPlayerStatsRecord(_playerData.Id);
                        }
                    }
                    else
                    {
                        // With SeasonsPlayed at 1 this gives kCurrentYear, and each further season
                        // adds one.
                        _seasonYear = (Franchise.kCurrentYear + ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.SeasonsPlayed - 1).ToString();
                        record = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.GetTeamPlayerStatsForTeam(_playerTeam).GetPlayerStatsRecord(_playerData.Id);
                    }
                    break;
                case eGameMode.Postseason:
                    _seasonYear = UILocalization.kPostSeasonTitle;
                    Postseason standalonePostSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason;
                    ePostseasonLevel standaloneUserLevel;
                    // If the user is eliminated or not qualified, use the world series entries
                    if (standalonePostSeason.IsUserQualified && !standalonePostSeason.IsUserEliminated)
                    {
                        standaloneUserLevel = standalonePostSeason.GetUserSeries().Level;
                    }
                    else
                    {
                        standaloneUserLevel = ePostseasonLevel.WorldSeries;
                    }
                    // Below ChampionshipSeries the record stays null, so the card falls back to the
                    // player's stored stats.
                    if (standaloneUserLevel >= ePostseasonLevel.ChampionshipSeries)
                    {
                        record = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.StandalonePostseason.GetPlayoffTeamPlayerStatsForTeam(_playerTeam).GetPlayerStatsRecord(_playerData.Id);
                    } 
                    break;
                default:
                    // No record is looked up in this mode, so the stat setters fall back to the
                    // player's stored stats.
                    _seasonYear = (Franchise.kCurrentYear - 1).ToString();
                    break;
            }

            return record;
        }
    }
}
