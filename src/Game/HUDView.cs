/*
 * Drives the in-game HUD widgets held by the HUDVariables component that ResolveAssets finds on
 * the view's object. Callers set each part separately: score panel, scoreboard, batter and pitcher
 * panels, callouts, event lines, side cameras, mini map and touch layouts. Several setters skip
 * widgets that are not assigned. Show subscribes to clip-end events and Hide unsubscribes, so clip
 * ends are handled only while the view is shown. Two kinds of state span calls: the cached ball
 * and strike count, and the end-of-game scoreboard wait, which the intro clip starts and which a
 * select press or Hide ends.
 */
using System.Collections.Generic;
using GameFramework;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The in-game HUD: score panel, mid-inning and end-of-game scoreboard, batter and pitcher
    /// panels, player callouts, event lines, side cameras, mini map and the touch controls. The
    /// game (HUDComponent) drives it; at the end of the game select on the scoreboard leaves it.
    /// </summary>
    public class HUDView : UIScreenView
    {
        /// <summary>
        /// Alpha of an unlit out dot, also used for bunt buttons when not bunting; lit elements use
        /// 1.
        /// </summary>
        private const float kUnlitOutAlpha = 0.25f;
        /// <summary>
        /// A localization key is this prefix followed by the message enum member's name as ToString
        /// gives it.
        /// </summary>
        private const string kLocalizedMessagePrefix = "LocalizedMessage_";

        protected HUDVariables _menuVariables;

        /// <summary>
        /// The count is cached so that setting only balls or only strikes still redraws both
        /// numbers.
        /// </summary>
        private uint _balls;
        private uint _strikes;
        /// <summary>
        /// Stored apart from the panel, so GetCurrentPitcherInformationsVisibility returns what was
        /// last asked even when no pitcher panel is assigned.
        /// </summary>
        private bool _pitcherInformationsVisible;
        /// <summary>
        /// True from the end of the end-of-game scoreboard intro until a select press or Hide;
        /// while it is true, a select listener and the focus controller are active.
        /// </summary>
        private bool _waitingToLeaveScoreboard;
        /// <summary>
        /// Null when no fielder is controlled; the off-screen tracker can be enabled only while
        /// this is set.
        /// </summary>
        private Player _focusedFielder;
        /// <summary>
        /// One mini map dot per runner, created the first time it is needed and kept until Destroy.
        /// </summary>
        private readonly Dictionary<Runner, UIRunnerTracker> _runnerTrackers = new Dictionary<Runner, UIRunnerTracker>();

        public HUDView(UIScreenID uiScreenId, Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        {
        }

        /// <summary>
        /// Set while an out message is on the event line, so the next one waits for it.
        /// </summary>
        public bool OutMessageIsPlaying { get; set; }

        /// <summary>
        /// The kind of the last out, for the out message.
        /// </summary>
        public eOutType RecentOutType { get; set; }

        /// <summary>
        /// These two hold the visibility last asked of each side camera and are set only through
        /// the side camera setters.
        /// </summary>
        public bool WasLeftCameraVisible { get; private set; }

        public bool WasRightCameraVisible { get; private set; }

        #region Life cycle

        public override void Show()
        {
            base.Show();
            _menuVariables.OnAnimationFinished += OnAnimationFinished;
            OnEntered();
        }

        public override void Hide()
        {
            _menuVariables.OnAnimationFinished -= OnAnimationFinished;
            // Ends any pending scoreboard wait before hiding, so the select listener and focus
            // controller are not left active.
            StopWaitingToLeaveScoreboard();
            base.Hide();
            OnLeft();
        }

        protected override void ResolveAssets()
        {
            // The view's object must carry an HUDVariables component, because every member below
            // reads _menuVariables.
            _menuVariables = uiObject.GetComponent<HUDVariables>();
        }

        public override void Destroy()
        {
            // The dots are children of the mini map. Unity's null comparison also skips entries
            // whose objects have already been destroyed.
            foreach (UIRunnerTracker tracker in _runnerTrackers.Values)
            {
                if (tracker != null)
                {
                    Object.Destroy(tracker.gameObject);
                }
            }
            _runnerTrackers.Clear();
            _menuVariables = null;
            base.Destroy();
        }

        #endregion

        #region Animations

        /// <summary>
        /// Plays a clip on one of the HUD's animators; without that animator the clip counts as
        /// played at once.
        /// </summary>
        public void PlayScreenAnimation(HUDVariables.eAnimationControllerType controllerType, HUDVariables.eAnimationList animationType)
        {
            // Both scoreboard intros fill the scoreboard and turn it on before the clip starts, so
            // it animates in showing the current score.
            if (animationType == HUDVariables.eAnimationList.MidInningScoreboardIntro
                || animationType == HUDVariables.eAnimationList.EndOfGameScoreboardIntro)
            {
                UpdateScoreBoard();
                _menuVariables.ScoreBoard.SetActive(true);
            }

            int controller = (int)controllerType;
            Animator[] animators = _menuVariables.AnimationController;
            // A missing array, an index past its end or an empty slot skips the clip. The finish
            // handler then runs at once, so whatever waits on that clip's end still moves on.
            if (animators != null && controller < animators.Length && animators[controller] != null)
            {
                // The clip is chosen on that animator by the animation enum's integer value.
                PlayAnimation(animators[controller], (int)animationType);
            }
            else
            {
                OnAnimationFinished(animationType);
            }
        }

        private void OnAnimationFinished(HUDVariables.eAnimationList clip)
        {
            switch (clip)
            {
                case HUDVariables.eAnimationList.MidInningScoreboardOutro:
                    _menuVariables.ScoreBoard.SetActive(false);
                    // The half inning ends once the scoreboard has left.
                    ManagerSingleton<BallGameModel>.Instance.DispatchScoreboardTransitionOutComplete();
                    break;

                // The end-of-game outro only hides the board; unlike the mid-inning outro, it
                // sends no game event.
                case HUDVariables.eAnimationList.EndOfGameScoreboardOutro:
                    _menuVariables.ScoreBoard.SetActive(false);
                    break;

                case HUDVariables.eAnimationList.EndOfGameScoreboardIntro:
                    // The final score stays up until the player moves on.
                    _waitingToLeaveScoreboard = true;
                    // Focus and a select listener are turned on so that pressing select can leave
                    // the board.
                    UIScreenViewMgr.Instance.FocusController.Activate();
                    AddInputSelectListener(OnSelectInput);
                    break;

                case HUDVariables.eAnimationList.EventLine1Out:
                    OutMessageIsPlaying = false;
                    break;
            }
        }

        private void OnSelectInput(bool isDown, Device device)
        {
            // Only a press counts, and only while waiting, so a release, or a press after the
            // board has been left, does nothing.
            if (isDown && _waitingToLeaveScoreboard)
            {
                // The wait is ended before the event is sent, so anything that hides this view in
                // response finds nothing left to undo.
                StopWaitingToLeaveScoreboard();
                DispatchEvent(UIEventID.eLeavePostGameScoreboard, device);
            }
        }

        private void StopWaitingToLeaveScoreboard()
        {
            // The guard limits listener removal and focus deactivation to once per wait.
            if (_waitingToLeaveScoreboard)
            {
                _waitingToLeaveScoreboard = false;
                RemoveInputSelectListener();
                UIScreenViewMgr.Instance.FocusController.Deactivate();
            }
        }

        #endregion

        #region Whole HUD

        public void SetHudVisibility(bool isVisible)
        {
            // The home run sequence turns the whole view off; showing the HUD brings it back.
            if (isVisible)
            {
                // Hiding turns off only the standard mode group and leaves the view object as it
                // is.
                uiObject.SetActive(true);
            }
            _menuVariables.HudStandardMode.SetActive(isVisible);
        }

        /// <summary>
        /// Cutscenes replace the HUD with black bars.
        /// </summary>
        public void EnableHudCutscene(bool enable)
        {
            _menuVariables.HudCutsceneMode.SetActive(enable);
            _menuVariables.HudStandardMode.SetActive(!enable);
            _menuVariables.CutsceneTopBlackBar.enabled = enable;
            _menuVariables.CutsceneBottomBlackBar.enabled = enable;
        }

        public void EnableCutsceneEventText(bool enable)
        {
            _menuVariables.CutsceneEventTextGO.SetActive(enable);
        }

        public void SetCutsceneEventText(UILocalization.LocalizedMessage message)
        {
            _menuVariables.CutsceneEventText.text = GetMessageText(message);
        }

        /// <summary>
        /// The HUD has no achievement toast; hiding it leaves nothing to do.
        /// </summary>
        public void SetAchievementVisibility(bool isVisible, eTeam team)
        {
        }

        #endregion

        #region Score panel

        public void SetScorePanelVisibility(bool isVisible)
        {
            _menuVariables.ScorePanel.SetActive(isVisible);
        }

        /// <summary>
        /// The panel's lower box shows the count (default), the strikeout box, or the bases.
        /// </summary>
        public void SetScorePanelState(HUDVariables.eScorePanelState state)
        {
            // Each of the three states turns on exactly one of the three boxes; any other state
            // value turns all three off.
            _menuVariables.ScorePanelMLBBox.SetActive(state == HUDVariables.eScorePanelState.Default);
            _menuVariables.ScorePanelKBox.SetActive(state == HUDVariables.eScorePanelState.StrikeOut);
            _menuVariables.ScorePanelMapBG.SetActive(state == HUDVariables.eScorePanelState.Bases);
            if (state == HUDVariables.eScorePanelState.Bases)
            {
                // Entering the bases state refreshes the base dots at once from the model's
                // runners.
                UpdateScorePanelBox();
            }
        }

        public void SetScorePanelTeams(Color teamColor, eTeam team, string abbreviation, bool isHomeTeam)
        {
            HUDScorePanelTeam panelTeam = isHomeTeam ? _menuVariables.ScorePanelHomeTeam : _menuVariables.ScorePanelAwayTeam;
            if (panelTeam == null)
            {
                return;
            }
            panelTeam.name.text = abbreviation;
            panelTeam.BG.color = teamColor;
            Texture2D[] logos = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures;
            // The team's enum value indexes the logo array; a team outside its range keeps the
            // logo already shown.
            if (logos != null && (int)team >= 0 && (int)team < logos.Length)
            {
                panelTeam.icon.mainTexture = logos[(int)team];
            }
        }

        public void SetTeamRunScore(uint runs, bool isHomeTeam)
        {
            HUDScorePanelTeam panelTeam = isHomeTeam ? _menuVariables.ScorePanelHomeTeam : _menuVariables.ScorePanelAwayTeam;
            if (panelTeam != null)
            {
                panelTeam.score.text = runs.ToString();
            }
        }

        /// <summary>
        /// Shows the inning with its ordinal and whether it is the top or the bottom half.
        /// </summary>
        public void SetInningCount(uint inning, bool isTopInning)
        {
            string ordinal = GetOrdinalSuffix(inning);
            // The arrow keeps its rest angle for the top half and is turned 180 degrees for the
            // bottom half.
            float arrowAngle = isTopInning ? 0f : 180f;

            // The same inning is written to both the score panel and the scoreboard.
            _menuVariables.ScorePanelInningNum.text = inning.ToString();
            _menuVariables.ScorePanelInningSup.text = ordinal;
            _menuVariables.ScorePanelInningDir.transform.localEulerAngles = new Vector3(0f, 0f, arrowAngle);

            _menuVariables.ScoreBoardInningNum.text = inning.ToString();
            _menuVariables.ScoreBoardInningSup.text = ordinal;
            _menuVariables.ScoreBoardInningDir.transform.localEulerAngles = new Vector3(0f, 0f, arrowAngle);
        }

        public void SetOutCount(int outs)
        {
            UISprite[] dots = _menuVariables.ScorePanelOutDots;
            if (dots == null)
            {
                return;
            }
            for (int i = 0; i < dots.Length; ++i)
            {
                // Dot i is lit when i is below the out count: with 2 outs, dots 0 and 1 are lit
                // and the rest are dim. A count of zero or less lights none.
                dots[i].alpha = i < outs ? 1f : kUnlitOutAlpha;
            }
        }

        public void SetBatterBallScore(uint balls)
        {
            _balls = balls;
            UpdateBatterBallStrikeScore();
        }

        public void SetBatterStrikeScore(uint strikes)
        {
            _strikes = strikes;
            UpdateBatterBallStrikeScore();
        }

        /// <summary>
        /// Shows the count as balls-strikes.
        /// </summary>
        public void UpdateBatterBallStrikeScore()
        {
            // For example, 3 balls and 2 strikes shows as 3-2.
            _menuVariables.ScorePanelCountScore.text = _balls + "-" + _strikes;
        }

        public void SetPitchSpeed(string speed, UILocalization.LocalizedMessage unit)
        {
            // A null or empty speed clears the label instead of showing the unit on its own.
            _menuVariables.ScorePanelPitchSpeed.text = string.IsNullOrEmpty(speed) ? string.Empty : speed + " " + GetMessageText(unit);
        }

        /// <summary>
        /// Lights the bases that hold a runner.
        /// </summary>
        public void UpdateScorePanelBox()
        {
            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
            _menuVariables.ScorePanelFirstBaseDot.SetActive(model.IsRunnerAtLocation(eBaseType.ke_FirstBase));
            _menuVariables.ScorePanelSecondBaseDot.SetActive(model.IsRunnerAtLocation(eBaseType.ke_SecondBase));
            _menuVariables.ScorePanelThirdBaseDot.SetActive(model.IsRunnerAtLocation(eBaseType.ke_ThirdBase));
        }

        #endregion

        #region Score updater

        /// <summary>
        /// The score updater is the score panel's team row, updated when runs score (also after a
        /// home run).
        /// </summary>
        public void SetScoreUpdaterTeams(Color teamColor, string logoPath, string abbreviation, bool isHomeTeam, bool justHitHomeRun)
        {
            // Fills the same row as SetScorePanelTeams, but the logo comes from a Resources path;
            // a path that loads nothing keeps the old logo.
            HUDScorePanelTeam panelTeam = isHomeTeam ? _menuVariables.ScorePanelHomeTeam : _menuVariables.ScorePanelAwayTeam;
            if (panelTeam == null)
            {
                return;
            }
            panelTeam.name.text = abbreviation;
            panelTeam.BG.color = teamColor;
            Texture2D logo = Resources.Load<Texture2D>(logoPath);
            if (logo != null)
            {
                panelTeam.icon.mainTexture = logo;
            }
        }

        public void SetUpdaterTeamRunScore(uint runs, bool isHomeTeam, bool justHitHomeRun)
        {
            SetTeamRunScore(runs, isHomeTeam);
        }

        /// <summary>
        /// Both teams' runs, from the game's score.
        /// </summary>
        public void SetUpdaterAllTeamRunScore()
        {
            GameScore score = ManagerSingleton<BallGameModel>.Instance.Score;
            // Home runs go to the home row (true) and away runs to the away row (false).
            SetTeamRunScore((uint)score.GetTotalTeamRuns(TeamSide.Home), true);
            SetTeamRunScore((uint)score.GetTotalTeamRuns(TeamSide.Away), false);
        }

        public void SetScoreUpdaterVisibility(bool isVisible, bool justHitHomeRun)
        {
            if (isVisible)
            {
                SetUpdaterAllTeamRunScore();
            }
            // The updater has no widget of its own; it shows and hides the score panel.
            _menuVariables.ScorePanel.SetActive(isVisible);
        }

        #endregion

        #region Scoreboard

        public void SetScoreBoardTeams(Color teamColor, string logoPath, string abbreviation, bool isHomeTeam)
        {
            UISprite background = isHomeTeam ? _menuVariables.ScoreBoardHomeBG : _menuVariables.ScoreBoardAwayBG;
            UITexture logo = isHomeTeam ? _menuVariables.ScoreBoardHomeLogo : _menuVariables.ScoreBoardAwayLogo;
            HUDScoreBoardRow row = isHomeTeam ? _menuVariables.ScoreBoardDataHome : _menuVariables.ScoreBoardDataAway;

            background.color = teamColor;
            // Unlike the score panel, a path that loads nothing sets this logo's texture to null.
            logo.mainTexture = Resources.Load<Texture2D>(logoPath);
            if (row != null)
            {
                row.Team.text = abbreviation;
                row.TeamColor.color = teamColor;
            }
        }

        public void SetScoreBoardVisibility(bool isVisible)
        {
            if (isVisible)
            {
                // The board is filled before it is shown, so it appears with the current score.
                UpdateScoreBoard();
            }
            _menuVariables.ScoreBoard.SetActive(isVisible);
        }

        /// <summary>
        /// Fills the scoreboard with the runs of each inning, and the runs, hits and errors.
        /// </summary>
        private void UpdateScoreBoard()
        {
            GameScore score = ManagerSingleton<BallGameModel>.Instance.Score;
            _menuVariables.ScoreBoardHomeScore.text = score.GetTotalTeamRuns(TeamSide.Home).ToString();
            _menuVariables.ScoreBoardAwayScore.text = score.GetTotalTeamRuns(TeamSide.Away).ToString();
            UpdateScoreBoardRow(_menuVariables.ScoreBoardDataHome, score, TeamSide.Home);
            UpdateScoreBoardRow(_menuVariables.ScoreBoardDataAway, score, TeamSide.Away);
        }

        private static void UpdateScoreBoardRow(HUDScoreBoardRow row, GameScore score, TeamSide side)
        {
            if (row == null)
            {
                return;
            }

            List<int> innings = score.GetDetailedTeamRuns(side);
            for (int i = 0; row.Innings != null && i < row.Innings.Length; ++i)
            {
                if (row.Innings[i] != null)
                {
                    // Cells for innings not yet played are blank: with runs for 4 innings and 9
                    // cells, cells 4 to 8 are empty. Innings beyond the last cell are not shown.
                    row.Innings[i].text = i < innings.Count ? innings[i].ToString() : string.Empty;
                }
            }
            row.Runs.text = score.GetTotalTeamRuns(side).ToString();
            row.Hits.text = score.GetTotalHits(side).ToString();
            row.Errors.text = score.GetTotalErrors(side).ToString();
        }

        #endregion

        #region Batter and pitcher panels

        public void SetCurrentBatterInformations(string name, string position, Texture2D photo, string battingAverage, int homeRuns, int stolenBases,
            Color teamColor, int battingPosition, bool hasPreviousAtBat, string previousAtBatValues, string statLabel, bool isFirstTime = false)
        {
            PlayerInfos infos = _menuVariables.BatterInfos;
            if (infos == null)
            {
                return;
            }
            infos.name.text = name;
            infos.position.text = position;
            infos.number.text = battingPosition.ToString();
            infos.photo.mainTexture = photo;
            // The stats line is the label followed by the format string filled with average, home
            // runs and stolen bases, in that order.
            infos.stats.text = statLabel + " " + string.Format(UILocalization.kBatterStatsFormat, battingAverage, homeRuns, stolenBases);
            infos.nameBG.color = teamColor;
            infos.numberBG.color = teamColor;
            infos.photoBG.color = teamColor;
            // Exactly one tag shows: the first at-bat tag when there is no earlier at-bat,
            // otherwise the second tag, with the earlier results shown in todaysStats.
            infos.firstABTag.gameObject.SetActive(!hasPreviousAtBat);
            infos.secondABTag.gameObject.SetActive(hasPreviousAtBat);
            infos.todaysStats.text = hasPreviousAtBat ? previousAtBatValues : string.Empty;
        }

        public void SetCurrentBatterInformationsVisibility(bool isVisible)
        {
            if (_menuVariables.BatterInfos != null)
            {
                _menuVariables.BatterInfos.panel.SetActive(isVisible);
            }
        }

        public void SetCurrentPitcherInformations(Color teamColor, string name, string position, Texture2D photo, string earnedRunAverage, int strikeOuts, string walksHitsPerInning)
        {
            PlayerInfos infos = _menuVariables.PitcherInfos;
            if (infos == null)
            {
                return;
            }
            infos.name.text = name;
            infos.position.text = position;
            infos.photo.mainTexture = photo;
            infos.stats.text = UILocalization.kPitcherStatsEra + " " + earnedRunAverage + " | "
                + UILocalization.kPitcherStatsSo + " " + strikeOuts + " | "
                + UILocalization.kPlayerStatsWalkHitIP + " " + walksHitsPerInning;
            infos.nameBG.color = teamColor;
            infos.photoBG.color = teamColor;
        }

        public void SetCurrentPitcherInformationsVisibility(bool isVisible)
        {
            // The flag is stored before the panel check.
            _pitcherInformationsVisible = isVisible;
            if (_menuVariables.PitcherInfos != null)
            {
                _menuVariables.PitcherInfos.panel.SetActive(isVisible);
            }
        }

        public bool GetCurrentPitcherInformationsVisibility()
        {
            return _pitcherInformationsVisible;
        }

        #endregion

        #region Callouts

        public void SetCurrentPitcherCalloutVisibility(bool isVisible)
        {
            SetCalloutVisibility(_menuVariables.PitcherCallout, isVisible);
        }

        public void SetFirstBaseRunnerCalloutVisibility(bool isVisible)
        {
            SetCalloutVisibility(_menuVariables.FirstBaseRunnerCallout, isVisible);
        }

        public void SetSecondBaseRunnerCalloutVisibility(bool isVisible)
        {
            SetCalloutVisibility(_menuVariables.SecondBaseRunnerCallout, isVisible);
        }

        public void SetThirdBaseRunnerCalloutVisibility(bool isVisible)
        {
            SetCalloutVisibility(_menuVariables.ThirdBaseRunnerCallout, isVisible);
        }

        public void HideAllPlayerAttributeCallouts()
        {
            SetCurrentPitcherCalloutVisibility(false);
            SetFirstBaseRunnerCalloutVisibility(false);
            SetSecondBaseRunnerCalloutVisibility(false);
            SetThirdBaseRunnerCalloutVisibility(false);
        }

        /// <summary>
        /// The pitcher's name and the stamina left.
        /// </summary>
        public void SetPitcherCalloutInformation(string name, float maxStamina, float stamina)
        {
            // The bar shows the share of stamina left: 30 of 120 fills a quarter. A maximum of
            // zero or less shows an empty bar.
            SetCalloutInformation(_menuVariables.PitcherCallout, name, maxStamina > 0f ? stamina / maxStamina : 0f);
        }

        /// <summary>
        /// The runner's name and speed (0 to 100).
        /// </summary>
        public void SetFirstBaseRunnerCalloutInformation(string name, float speed, float speedToShow)
        {
            // A speed of 75 fills 0.75 of the bar; values outside the scale are clamped by
            // SetCalloutInformation.
            SetCalloutInformation(_menuVariables.FirstBaseRunnerCallout, name, speedToShow / 100f);
        }

        public void SetSecondBaseRunnerCalloutInformation(string name, float speed, float speedToShow)
        {
            SetCalloutInformation(_menuVariables.SecondBaseRunnerCallout, name, speedToShow / 100f);
        }

        public void SetThirdBaseRunnerCalloutInformation(string name, float speed, float speedToShow)
        {
            SetCalloutInformation(_menuVariables.ThirdBaseRunnerCallout, name, speedToShow / 100f);
        }

        /// <summary>
        /// Places the pitcher's callout over the pitcher on screen.
        /// </summary>
        public void SetPitcherCalloutPosition()
        {
            PlayerCallout callout = _menuVariables.PitcherCallout;
            Fielder pitcher = ManagerSingleton<BallGameModel>.Instance.FielderCollection.Get(eDefensePosition.ke_Pitcher);
            Camera camera = Camera.main;
            if (callout == null || pitcher == null || camera == null)
            {
                return;
            }
            Vector3 screenPosition = camera.WorldToScreenPoint(pitcher.transform.position);
            // Converts the world position to screen pixels, then to UI coordinates, so the callout
            // sits over the pitcher in the main camera's current view.
            Vector2 uiPosition = ManagerSingleton<SellariaUIManager>.Instance.UnityToNGUIPoint(screenPosition);
            callout.panel.transform.localPosition = new Vector3(uiPosition.x, uiPosition.y, 0f);
        }

        private static void SetCalloutVisibility(PlayerCallout callout, bool isVisible)
        {
            if (callout != null)
            {
                callout.panel.SetActive(isVisible);
            }
        }

        private static void SetCalloutInformation(PlayerCallout callout, string name, float barFill)
        {
            if (callout == null)
            {
                return;
            }
            callout.name.text = name;
            // Clamped to 0 to 1, so a value above 1 shows a full bar and a negative value an empty
            // one.
            callout.barFill.fillAmount = Mathf.Clamp01(barFill);
        }

        #endregion

        #region Event lines

        public void SetGameEventMessage(string prefix, UILocalization.LocalizedMessage message, GameEventLine line)
        {
            UILabel[] labels = _menuVariables.EventLabels;
            int index = (int)line;
            // The event line's enum value indexes both the labels and the panels; a line past the
            // end of the array is ignored.
            if (labels != null && index < labels.Length)
            {
                labels[index].text = prefix + GetMessageText(message);
            }
        }

        public void SetGameEventVisibility(bool isVisible, GameEventLine line, bool withAnimation = true)
        {
            GameObject[] panels = _menuVariables.EventPanels;
            int index = (int)line;
            if (panels != null && index < panels.Length)
            {
                panels[index].SetActive(isVisible);
            }
            if (!isVisible && line == GameEventLine.eEventLine1)
            {
                OutMessageIsPlaying = false;
            }
        }

        /// <summary>
        /// A message of the online game; one of a team side is preceded by that team's name.
        /// </summary>
        public void SetOnlineGameEventMessage(UILocalization.LocalizedMessage message, TeamSide teamSide)
        {
            string text = GetMessageText(message);
            if (teamSide != TeamSide.None)
            {
                eTeam team = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(teamSide);
                // The name is that of the game setup's team on the given side.
                text = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(team).Name + " " + text;
            }
            _menuVariables.OnlineEventLabel.text = text;
        }

        /// <summary>
        /// Shows each player the message of their own side: the home user gets the home message.
        /// </summary>
        public void SetOnlineGameEventMessage(UILocalization.LocalizedMessage awayMessage, UILocalization.LocalizedMessage homeMessage, TeamSide forfeitTeamSide)
        {
            // Whether the home side's user is local decides which of the two messages shows.
            bool isLocalHome = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(TeamSide.Home).Device.IsLocalUser();
            _menuVariables.OnlineEventLabel.text = GetMessageText(isLocalHome ? homeMessage : awayMessage);
        }

        public void SetOnlineGameEventVisibility(bool isVisible)
        {
            _menuVariables.OnlineEventPanel.SetActive(isVisible);
        }

        private static string GetMessageText(UILocalization.LocalizedMessage message)
        {
            // None gives an empty string without a lookup.
            return message == UILocalization.LocalizedMessage.None ? string.Empty : Localization.Get(kLocalizedMessagePrefix + message);
        }

        #endregion

        #region Cameras and trackers

        public void SetLeftSideCameraVisibility(bool isVisible)
        {
            WasLeftCameraVisible = isVisible;
            _menuVariables.LeftSideCamera.SetActive(isVisible);
        }

        public void SetRightSideCameraVisibility(bool isVisible)
        {
            WasRightCameraVisible = isVisible;
            _menuVariables.RightSideCamera.SetActive(isVisible);
        }

        /// <summary>
        /// Shows the side cameras' frames as asked.
        /// </summary>
        public void ToggleFocusedHudElements(bool leftVisible, bool rightVisible)
        {
            SetLeftSideCameraVisibility(leftVisible);
            SetRightSideCameraVisibility(rightVisible);
        }

        public void ToggleOffScreenCameraTracker(bool isVisible)
        {
            // Asking to show the tracker has no effect while no fielder is focused.
            _menuVariables.OffCameraPlayerTracker.enabled = isVisible && _focusedFielder != null;
        }

        /// <summary>
        /// The fielder the player controls; the off-screen tracker points at him.
        /// </summary>
        public void SetFocusedFielder(Player fielder)
        {
            _focusedFielder = fielder;
            if (fielder == null)
            {
                // Clearing the fielder also hides the tracker at once.
                _menuVariables.OffCameraPlayerTracker.enabled = false;
            }
        }

        #endregion

        #region Mini map

        public void SetMiniMapVisibility(bool isVisible, bool withAnimation)
        {
            _menuVariables.MiniMap.SetActive(isVisible);
        }

        /// <summary>
        /// Makes a dot on the mini map for every runner.
        /// </summary>
        public void CreateMiniMapRunners()
        {
            foreach (Runner runner in ManagerSingleton<BallGameModel>.Instance.RunnerCollection.Runners)
            {
                // Only runners without a dot get a new one; existing dots are kept.
                GetRunnerTracker(runner);
            }
        }

        /// <summary>
        /// Moves the runner's dot between the bases he runs from and to, as far along as he is.
        /// </summary>
        public void UpdateRunnerTrackers(Runner runner)
        {
            UIRunnerTracker tracker = GetRunnerTracker(runner);
            Transform[] baseLocations = _menuVariables.BaseLocations;
            if (tracker == null || baseLocations == null || runner.StartBase == null)
            {
                return;
            }

            // The base type's integer value indexes BaseLocations, so the array must follow the
            // base enum's order.
            int startIndex = (int)runner.StartBase.BaseType;
            if (startIndex < 0 || startIndex >= baseLocations.Length)
            {
                return;
            }
            Vector3 position = baseLocations[startIndex].localPosition;

            Base nextBase = runner.NextBase;
            if (nextBase != null && nextBase != runner.StartBase && (int)nextBase.BaseType >= 0 && (int)nextBase.BaseType < baseLocations.Length)
            {
                // Progress is the runner's straight-line distance from his start base divided by
                // the leg length: 45 units along a 90-unit leg gives 0.5, which puts the dot
                // midway between the two base markers.
                float legLength = Vector3.Distance(runner.StartBase.GetPosition(), nextBase.GetPosition());
                float progress = legLength > 0f ? Vector3.Distance(runner.StartBase.GetPosition(), runner.transform.position) / legLength : 0f;
                // Clamped so that a runner past the next base stays on the segment between the
                // markers.
                position = Vector3.Lerp(position, baseLocations[(int)nextBase.BaseType].localPosition, Mathf.Clamp01(progress));
            }
            tracker.transform.localPosition = position;
            tracker.gameObject.SetActive(true);
        }

        private UIRunnerTracker GetRunnerTracker(Runner runner)
        {
            UIRunnerTracker tracker;
            if (!_runnerTrackers.TryGetValue(runner, out tracker))
            {
                // New dots are copies of the prefab, added as children of the mini map.
                GameObject dot = NGUITools.AddChild(_menuVariables.MiniMap, _menuVariables.RunnerTrackerPrefab.gameObject);
                tracker = dot.GetComponent<UIRunnerTracker>();
                _runnerTrackers[runner] = tracker;
            }
            return tracker;
        }

        #endregion

        #region Touch controls

        /// <summary>
        /// The batting controls for the player at bat, the pitching controls for the one on the
        /// mound.
        /// </summary>
        public void SetBattingOrPitchingMobileInputVisibility(bool isVisible)
        {
            // The offense user's device decides: a local batter gets the batting layouts,
            // otherwise the pitching layouts show.
            bool localBatting = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense().Device.IsLocalUser();
            SetLayouts(_menuVariables.BatterMobileController, isVisible && localBatting);
            SetLayouts(_menuVariables.PitcherMobileController, isVisible && !localBatting);
        }

        /// <summary>
        /// The controls shown with the mini map: running for the batting player, fielding for the
        /// other.
        /// </summary>
        public void SetMinimapMobileInputVisibility(bool isVisible, bool isFielding)
        {
            bool localBatting = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUserOffense().Device.IsLocalUser();
            SetLayouts(_menuVariables.BatterMinimapMobileController, isVisible && localBatting);
            // The fielding side gets the main layout, or the fielding layout while isFielding is
            // set; the two are never on together.
            SetLayouts(_menuVariables.MobilePitcherMainLayoutForMinimapController, isVisible && !localBatting && !isFielding);
            SetLayouts(_menuVariables.MobilePitcherFieldingLayoutForMinimapController, isVisible && !localBatting && isFielding);
        }

        public void SetBuntState(BattingState state)
        {
            UISprite[] buntButtons = _menuVariables.MobileClassicBuntButton;
            for (int i = 0; buntButtons != null && i < buntButtons.Length; ++i)
            {
                // Every bunt button is lit while bunting and dimmed otherwise.
                buntButtons[i].alpha = state == BattingState.Bunting ? 1f : kUnlitOutAlpha;
            }
        }

        /// <summary>
        /// The bunt control sits on the batter's side: index 0 left-handed, 1 right-handed.
        /// </summary>
        public void SetBuntControlSide(bool isBattingRightHanded)
        {
            GameObject[] controls = _menuVariables.BatterMobileBuntControl;
            for (int i = 0; controls != null && i < controls.Length; ++i)
            {
                // Only the entry at the handedness index is on: for a right-handed batter, entry 1
                // shows and entry 0 hides.
                controls[i].SetActive(i == (isBattingRightHanded ? 1 : 0));
            }
        }

        public void SetCutoffButtonVisibility(bool isVisible)
        {
            SetAllActive(_menuVariables.ThrowToCutoffButton, isVisible);
        }

        public void SetChangeFielderButtonVisibility(bool isVisible)
        {
            SetAllActive(_menuVariables.ChangeFielderButton, isVisible);
        }

        public void SetPauseButtonVisibility(bool isVisible)
        {
            SetAllActive(_menuVariables.PauseButtons, isVisible);
        }

        public void HideAllControls()
        {
            // Turns off every touch layout and button group except the pause buttons, which keep
            // their state.
            SetLayouts(_menuVariables.BatterMobileController, false);
            SetLayouts(_menuVariables.PitcherMobileController, false);
            SetLayouts(_menuVariables.BatterMinimapMobileController, false);
            SetLayouts(_menuVariables.MobilePitcherMainLayoutForMinimapController, false);
            SetLayouts(_menuVariables.MobilePitcherFieldingLayoutForMinimapController, false);
            SetLayouts(_menuVariables.MobilePitcherShootLayoutForMinimapController, false);
            SetLayouts(_menuVariables.MobilePitcherAutomaticLayoutForMinimapController, false);
            SetAllActive(_menuVariables.BatterMobileBuntControl, false);
            SetAllActive(_menuVariables.ThrowToCutoffButton, false);
            SetAllActive(_menuVariables.ChangeFielderButton, false);
        }

        private static void SetLayouts(HUDVariables.FieldingLayoutConfiguration[] layouts, bool isActive)
        {
            // A missing array is skipped; each layout gets Activate or Deactivate.
            for (int i = 0; layouts != null && i < layouts.Length; ++i)
            {
                if (isActive)
                {
                    layouts[i].Activate();
                }
                else
                {
                    layouts[i].Deactivate();
                }
            }
        }

        private static void SetAllActive(GameObject[] objects, bool isActive)
        {
            for (int i = 0; objects != null && i < objects.Length; ++i)
            {
                objects[i].SetActive(isActive);
            }
        }

        #endregion

        private static string GetOrdinalSuffix(uint number)
        {
            // 11, 12 and 13, and likewise 111 or 212, take th. Otherwise the last digit decides:
            // 21 gives st, 22 nd, 23 rd, and 0 or 4 to 9 give th.
            uint lastTwo = number % 100;
            if (lastTwo >= 11 && lastTwo <= 13)
            {
                return "th";
            }
            switch (number % 10)
            {
                case 1: return "st";
                case 2: return "nd";
                case 3: return "rd";
                default: return "th";
            }
        }
    }
}
