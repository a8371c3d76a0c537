/*
 * Runs a season hub menu screen that works out which of four phases the active season is in. It
 * fills the labels, logos and team colors for that phase and builds a vertical list of navigation
 * buttons whose indices map back to game-flow contexts. ResolveAssets caches the variables
 * component that every other method reads. DetermineScreenState sets the phase that RedrawView,
 * PlayIntroAnim and Hide branch on, and without it the default InSeason is used. LoadScreen
 * subscribes to the animation-finished event and starts the intro, whose completion turns on input
 * and focus. Hide either plays an outro whose completion finishes the hide, waits for a screen
 * wipe when entering a game, or hides at once when a forced end is flagged.
 */
using UnityEngine;
using GameFramework;
using System;
using System.Collections.Generic;
using System.Text;


namespace Game 
{
    public class SeasonHubView : UIScreenView
    {
        /// <summary>
        /// InSeason and InPostSeason share the playable layout and the Intro/Outro clips.
        /// SeasonFinished and PostSeasonFinished use a summary layout and the Intro2/Outro2 clips.
        /// </summary>
        public enum eScreenState
        {
            InSeason,
            SeasonFinished,
            InPostSeason,
            PostSeasonFinished,
        }

        /// <summary>
        /// Stays InSeason until DetermineScreenState assigns it from the active season.
        /// </summary>
        private eScreenState _screenState = eScreenState.InSeason;

        /// <summary>
        /// Assigned in ResolveAssets from the screen's root object and null before that, so every
        /// method that reads it must run after ResolveAssets.
        /// </summary>
        private SeasonHubVariables _menuVariables = null;

        /// <summary>
        /// Pairs a button label with the flow context the button leads to. A target's position in
        /// _navTargets is also its button's Uid.
        /// </summary>
        public struct NavTarget
        {
            public readonly string _navLabel;
            public readonly GameFlowContextMgr.ContextUid _navTarget;

            public NavTarget(string navLabel, GameFlowContextMgr.ContextUid navTarget)
            {
                _navLabel = navLabel;
                _navTarget = navTarget;
            }
        };

        /// <summary>
        /// Offset between consecutive buttons in the scroll list: each row sits 98 units below the
        /// previous one, so the third button is at -196.
        /// </summary>
        private readonly Vector3 kButtonDelta = new Vector3(0, -98f, 0);

        /// <summary>
        /// Cleared and refilled by each RedrawView call, and indexed by button Uid in
        /// GetNavigationTarget.
        /// </summary>
        private List<NavTarget> _navTargets = new List<NavTarget>();

        private UIScrollList<CommonButtonData> _scrollList = null;

        /// <summary>
        /// Keeps ActivateInput to a single run per visit, so a repeated intro completion does not
        /// register listeners and focus twice. Cleared on each exit path.
        /// </summary>
        private bool _isInputEnabled = false;
        /// <summary>
        /// When set, Hide skips listener removal and the outro and hides immediately.
        /// </summary>
        public bool _forceContextEnd = false;
        /// <summary>
        /// When set, Hide closes through a screen wipe instead of the outro animation.
        /// </summary>
        private bool _goingIntoGame = false;

        public SeasonHubView( UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj ) : 
            base( uiScreenId, prefab, destObj )
        {
        }

        public eScreenState ScreenState
        {
            get { return _screenState; }
        }

        public bool GoingIntoGame
        {
            get { return _goingIntoGame; }
            set { _goingIntoGame = value; }
        }

        /// <summary>
        /// buttonIndex is a button Uid, which equals its index in _navTargets. The result is only
        /// meaningful after RedrawView, and an index outside the current count throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public GameFlowContextMgr.ContextUid GetNavigationTarget(int buttonIndex)
        {
            return _navTargets[buttonIndex]._navTarget;
        }

        public override void Show()
        {
            base.Show();
            // Both flags are reset on each show, so a value left over from the previous visit
            // cannot change how this visit hides.
            _forceContextEnd = false;
            _goingIntoGame = false;
            OnEntered();
        }

        public void LoadScreen()
        {
            SetCommonBackgroundVisibility(true);

            // Prompts
            List<ButtonPrompt> prompts = new List<ButtonPrompt>()
            {
                new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack)
            };
            ManagerSingleton<PromptsManager>.Instance.Set(prompts);

            // Subscribing before the intro starts ensures the intro's completion reaches
            // OnAnimationFinished, which is what enables input.
            _menuVariables.OnAnimationFinished += OnAnimationFinished;
            PlayIntroAnim();
        }

        public void PlayIntroAnim()
        {
            // The clip matches the layout chosen by the screen state: Intro for playable states,
            // Intro2 for finished ones. Hide uses the matching outro.
            if (_screenState == eScreenState.InSeason || _screenState == eScreenState.InPostSeason)
            {
                PlayAnimation(_menuVariables.AnimationController, (int)SeasonHubVariables.eAnimationList.Intro);
            }
            else
            {
                PlayAnimation(_menuVariables.AnimationController, (int)SeasonHubVariables.eAnimationList.Intro2);
            }
        }

        /// <summary>
        /// Copies the standings of the user team's division, in the order GenerateStandings returns
        /// them, into the panel rows, with entry i going to row i. DivisionPanelRows needs at least
        /// as many rows as the division has teams. The row whose team equals userTeam is
        /// highlighted.
        /// </summary>
        private void PopulateDivisionWidgetRows(eTeam userTeam)
        {
            Season currentSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;
            MLBTeamInfo teamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(userTeam);
            List<List<StandingsEntry>> standingsByDivision = currentSeason.GenerateStandings(teamInfo.League);
            // The team's division value, cast to int, selects that division's list within the
            // league's standings.
            List<StandingsEntry> divisionStandings = standingsByDivision[(int)teamInfo.Division];

            for (int i = 0; i < divisionStandings.Count; i++)
            {
                DivisionPanelRow row = _menuVariables.DivisionPanelRows[i];
                StandingsEntry standings = divisionStandings[i];

                row.Highlight = (userTeam == standings.Team);
                row.GamesBack = standings.GamesBehindDivision;
                row.TeamName = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(standings.Team).Name.ToUpper();
                row.Wins = standings.Record.Wins;
                row.Losses = standings.Record.Losses;
            }
        }

        /// <summary>
        /// Postseason kinds hide the division panel and choose between InPostSeason and
        /// PostSeasonFinished using EntireSeasonComplete. Other kinds show the panel, choose
        /// between InSeason and SeasonFinished using AllGamesPlayed, and refill the division rows.
        /// The kind comes from ActiveSeason, while completion is read from the franchise's current
        /// season.
        /// </summary>
        public void DetermineScreenState()
        {
            ISeason currentSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
            eSeasonKind seasonKind = currentSeason.SeasonKind;
            
            if (seasonKind.IsEitherPostSeason())
            {
                _menuVariables.DivisionPanelActive = false;

                Postseason postSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActivePostseason;

                if (postSeason.EntireSeasonComplete)
                {
                    _screenState = eScreenState.PostSeasonFinished;
                }
                else
                {
                    _screenState = eScreenState.InPostSeason;
                }
            }
            else
            {
                _menuVariables.DivisionPanelActive = true;

                Season season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;

                if (season.AllGamesPlayed)
                {
                    _screenState = eScreenState.SeasonFinished;
                }
                else
                {
                    _screenState = eScreenState.InSeason;
                }

                PopulateDivisionWidgetRows(currentSeason.ChosenUserTeam);
            }
        }

        /// <summary>
        /// Joins the game prefix, four spaces, the stadium name, a comma, the city and the
        /// next-game suffix, then uppercases the whole string. For example, prefix "Game 3",
        /// stadium "Park", city "Town" and an empty suffix give "GAME 3    PARK, TOWN".
        /// </summary>
        private string BuildNextGameString(MLBTeamInfo teamInfo)
        {
            ISeason currentSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;

            StringBuilder _sb = new StringBuilder();
            _sb.Append(currentSeason.GetGamePrefixString(true));
            _sb.Append("    ");
            _sb.Append(teamInfo.StadiumName);
            _sb.Append(", ");
            _sb.Append(teamInfo.City);
            _sb.Append(currentSeason.NextGameSuffixString);

            return _sb.ToString().ToUpper();
        }

        /// <summary>
        /// In a postseason the record covers only the user's current series, with losses taken as
        /// games played minus wins: 3 wins in 5 games gives "3-2". Otherwise the record comes from
        /// the current regular season.
        /// </summary>
        private string BuildWinLossRecordString(eTeam team)
        {
            ISeason currentSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
            eSeasonKind seasonKind = currentSeason.SeasonKind;
            if (seasonKind.IsEitherPostSeason())
            {
                Postseason postseason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.GetActivePostseason();
                PostseasonSeries series = postseason.GetUserSeries();

                int wins = series.GetWins(team);
                int losses = series.GamesPlayed - wins;

                return wins + "-" + losses;
            }
            else
            {
                Season regularSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason;
                WinLossRecord _winLossRecord = regularSeason.GetWinLossRecord(team);

                return _winLossRecord.Wins + "-" + _winLossRecord.Losses;
            }
        }

        /// <summary>
        /// Rebuilds the button list in a fixed order: play or advance (sometimes absent), bracket
        /// or calendar, roster, team stats, league leaders, and standings (absent in a standalone
        /// postseason). It then fills the visuals for the current state and recreates the scroll
        /// list. For example, a finished standalone postseason has no first button, so the bracket
        /// button becomes index 0.
        /// </summary>
        public void RedrawView()
        {
            ISeason currentSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
            eSeasonKind seasonKind = currentSeason.SeasonKind;

            _navTargets.Clear();

            if (_screenState == eScreenState.InSeason || _screenState == eScreenState.InPostSeason)
            {
                GameFlowContextMgr.ContextUid playGameTarget = GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext;
                // A standalone postseason sends the play button to its own select context; every
                // other season kind uses the franchise team select.
                if (seasonKind == eSeasonKind.StandAlonePostSeason)
                {
                    playGameTarget = GameFlowContextMgr.ContextUid.eStandAlonePostSeasonSelectDisplayContext;
                }
                _navTargets.Add(new NavTarget(UILocalization.kSeasonHubPlayGame, playGameTarget));
            }
            else if (seasonKind != eSeasonKind.StandAlonePostSeason)
            {
                // we can only advance to postseason when season is finished
                string _buttonLabel = (_screenState == eScreenState.SeasonFinished) ? UILocalization.kAdvanceToPostseason : UILocalization.kAdvanceToSeason;
                _navTargets.Add(new NavTarget(_buttonLabel, GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext));
            }

            if (seasonKind.IsEitherPostSeason())
            {
                if(seasonKind == eSeasonKind.StandAlonePostSeason)
                {
                    _navTargets.Add(new NavTarget(UILocalization.kSeasonHubPostSeasonBracket, GameFlowContextMgr.ContextUid.eStandAlonePostSeasonBracketsContext));
                }
                else
                {
                    _navTargets.Add(new NavTarget(UILocalization.kSeasonHubPostSeasonBracket, GameFlowContextMgr.ContextUid.ePostSeasonBracketsContext));
                }
            }
            else
            {
                _navTargets.Add(new NavTarget(UILocalization.kSeasonHubCalendar, GameFlowContextMgr.ContextUid.eFranchiseCalendarContext));
            }

            _navTargets.Add(new NavTarget(UILocalization.kSeasonHubMyRoster, GameFlowContextMgr.ContextUid.eManageLocalRostersContext));
            _navTargets.Add(new NavTarget(UILocalization.kSeasonHubTeamStats, GameFlowContextMgr.ContextUid.eFranchisePlayerStatsContext));

            _navTargets.Add(new NavTarget(UILocalization.kSeasonHubLeagueLeaders, GameFlowContextMgr.ContextUid.eFranchiseLeagueLeadersContext));

            if (seasonKind != eSeasonKind.StandAlonePostSeason)
            {
                _navTargets.Add(new NavTarget(UILocalization.kSeasonHubStandings, GameFlowContextMgr.ContextUid.eFranchiseSeasonStandingContext));
            }

            if (_screenState == eScreenState.InSeason || _screenState == eScreenState.InPostSeason)
            {
                // In the playable layout the left side takes the user team's colors and the right
                // side the CompTeam's colors. Both the background and every child texture of each
                // bar container are tinted.
                _menuVariables.LeftBGTex.color = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)currentSeason.CurrentUserTeam].PrimaryColor;

                //Update color on all texures based on team colors
                UITexture[] textureChildren = _menuVariables.LeftBarContainer.GetComponentsInChildren<UITexture>();
                foreach (UITexture tex in textureChildren)
                {
                    tex.color = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)currentSeason.CurrentUserTeam].Tint1Color;
                }

                _menuVariables.RightBGTex.color = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)currentSeason.CompTeam].PrimaryColor;
                //Update color on all texures based on team colors
                textureChildren = _menuVariables.RightBarContainer.GetComponentsInChildren<UITexture>();
                foreach (UITexture tex in textureChildren)
                {
                    tex.color = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)currentSeason.CompTeam].Tint1Color;
                }
                MLBTeamInfo homeTeamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(currentSeason.HomeTeam);
                // Asset paths are built from the uppercased team abbreviation. Resources.Load
                // returns null when no asset exists at that path.
                _menuVariables.StadiumPreviewPhoto = Resources.Load<Texture2D>("StadiumPreviewPhotos/" + homeTeamInfo.Abbreviation.ToUpper());

                MLBTeamInfo left = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(currentSeason.CurrentUserTeam);
                _menuVariables.LeftSideTeamLogo = Resources.Load<Texture2D>("HighResTeamLogos/" + left.Abbreviation.ToUpper());

                MLBTeamInfo right = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(currentSeason.CompTeam);
                _menuVariables.RightSideTeamLogo = Resources.Load<Texture2D>("HighResTeamLogos/" + right.Abbreviation.ToUpper());

                MLBTeamInfo selectedTeamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(currentSeason.ChosenUserTeam);

                // Win-loss strings are left empty when the current user team is an all-star side.
                bool isAllStarGame = currentSeason.CurrentUserTeam.IsAllStar();
                // This order must match LabelsToLocalize: the loop runs over that array's length,
                // so it needs at most these 12 entries, and any entries past its length are
                // ignored.
                string[] labels = new string[]
                {
                    UILocalization.kSeasonHubTitle,
                    LocalizeDivisionAndLeague.GetLocalizedDivisionAndLeague(selectedTeamInfo),
                    UILocalization.kSeasonHubWinSpreadsheetLabel,
                    UILocalization.kSeasonHubLossSpreadsheetLabel,
                    UILocalization.kSeasonHubGamesBackSpreadsheetLabel,
                    BuildNextGameString(homeTeamInfo),
                    left.Name.ToUpper(),
                    right.Name.ToUpper(),
                    left.City.ToUpper(),
                    right.City.ToUpper(),
                    isAllStarGame ? String.Empty : BuildWinLossRecordString(currentSeason.CurrentUserTeam),
                    isAllStarGame ? String.Empty : BuildWinLossRecordString(currentSeason.CompTeam),
                };
                for (int i = 0; i < _menuVariables.LabelsToLocalize.Length; i++)
                {
                    _menuVariables.LabelsToLocalize[i].text = labels[i];
                }
            }
            else if (_screenState == eScreenState.SeasonFinished)
            {
                // Finished layouts replace only the first label, the title. The team shown is the
                // user's current team.
                _menuVariables.LabelsToLocalize[0].text = UILocalization.kSeasonHubSeasonFinishedTitle;

                MLBTeamInfo teamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(currentSeason.CurrentUserTeam);
                _menuVariables.SeasonFinishedLogo = Resources.Load<Texture2D>("HighResTeamLogos/" + teamInfo.Abbreviation.ToUpper());

                _menuVariables.TeamCity.text = teamInfo.City.ToUpper();
                _menuVariables.TeamName.text = teamInfo.Name.ToUpper();
            }
            else if (_screenState == eScreenState.PostSeasonFinished)
            {
                _menuVariables.LabelsToLocalize[0].text = UILocalization.kSeasonHubPlayoffsFinishedTitle;

                Postseason postseason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActivePostseason;
                // The World Series is looked up with no league, the WorldSeries level and series
                // index 0, and its winner supplies the logo and names.
                PostseasonSeries wsSeries = postseason.GetSeries(eLeague.None, ePostseasonLevel.WorldSeries, 0);

                MLBTeamInfo teamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(wsSeries.Winner);
                _menuVariables.WorldSeriesWinnerTeamLogo = Resources.Load<Texture2D>("HighResTeamLogos/" + teamInfo.Abbreviation.ToUpper());

                _menuVariables.TeamCity.text = teamInfo.City.ToUpper();
                _menuVariables.TeamName.text = teamInfo.Name.ToUpper();
                
            }
            
            List<CommonButtonData> dataList = new List<CommonButtonData>();
            for (int i = 0; i < _navTargets.Count; i++)
            {
                CommonButtonData item = new CommonButtonData();
                // Setting Uid to the list index is what lets GetNavigationTarget map a selected
                // button back to its context.
                item.Uid = i;
                item.Label = _navTargets[i]._navLabel.ToUpper();
                dataList.Add(item);
            }

            if (_scrollList != null)
            {
                // The previous list is reset before a new one is built on the same container.
                _scrollList.Reset();
            }

            _scrollList = new UIScrollList<CommonButtonData>(_menuVariables.MenuContainer, _menuVariables.NavItemRenderer, _navTargets.Count, kButtonDelta, false);
            _scrollList.SetData(dataList);
            _scrollList.OnScrollListEvent += OnScrollListEvent;
            // The first button starts selected.
            _scrollList.SetSelectedIndex(0);

            // Passes the state so the variables component can switch the child objects for the
            // matching layout.
            _menuVariables.UpdateChildren(_screenState);
        }

        /// <summary>
        /// Registers the back handler and builds a focus group with one single-item row per button
        /// renderer, looping vertically, then focuses the first button. RedrawView always adds the
        /// roster, stats and leaders buttons, so focusList[0] exists once it has run.
        /// </summary>
        public void ActivateInput()
        {
            AddInputBackListener(new UIFocusController.InputBackReceived(OnBackInput));

            List<List<GameObject>> focusList = new List<List<GameObject>>();

            for (int i = 0; i < _scrollList.Data.Count; i++)
            {
                focusList.Add(new List<GameObject>() {
                    _scrollList.Renderers[i].gameObject
                });
            }

            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(focusList, PrimaryDevice, UINavigation.eLoopType.Vertical, UISound.SoundEvent.eGeneric, true);
            UIScreenViewMgr.Instance.FocusController.Activate();
            UIScreenViewMgr.Instance.FocusController.SetFocus(focusList[0][0], PrimaryDevice);
        }

        public override void Hide()
        {
            if (!_forceContextEnd)
            {
                RemoveInputGenericListener();
                RemoveInputBackListener();
                RemoveInputSelectListener();
                _scrollList.OnScrollListEvent -= OnScrollListEvent;
                UIScreenViewMgr.Instance.FocusController.Deactivate();

                // When not entering a game, the outro plays and the actual hide happens later, in
                // OnAnimationFinished.
                if (!GoingIntoGame)
                {
                    if (_screenState == eScreenState.InSeason || _screenState == eScreenState.InPostSeason)
                    {
                        PlayAnimation(_menuVariables.AnimationController, (int)SeasonHubVariables.eAnimationList.Outro);
                    }
                    else
                    {
                        PlayAnimation(_menuVariables.AnimationController, (int)SeasonHubVariables.eAnimationList.Outro2);
                    }
                }
                else
                {
                    _isInputEnabled = false;
                    // With a zero delay the wipe starts at once. The base hide, OnLeft and the
                    // unsubscribe run only once the wipe reports it is closed.
                    ManagerSingleton<BladeScreenWipe>.Instance.WipeScreenToStateWithDelay(0.0f, BladeScreenWipe.eWipeState.Closed, () =>
                    {
                        base.Hide();
                        OnLeft();
                        _menuVariables.OnAnimationFinished -= OnAnimationFinished;
                    });
                }
            }
            else
            {
                base.Hide();
                OnLeft();
            }
            // Prompts are cleared right away on every path, even when the actual hide is deferred.
            ManagerSingleton<PromptsManager>.Instance.Clear();
        }

        /// <summary>
        /// obj carries the item index as a boxed int. Selection forwards the item's data, while
        /// focus and unfocus recolor the button's label.
        /// </summary>
        private void OnScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<CommonButtonData> scrollList, GameFramework.Device device, object obj)
        {
            switch (scrollListEvent)
            {
                case eScrollListEvents.ItemSelected:
                    {
                        // The data's Uid is the index that GetNavigationTarget expects.
                        CommonButtonData itemData = _scrollList.Data[(int)obj];
                        OnItemSelected(itemData, device);
                    }
                    break;
                case eScrollListEvents.ItemFocused:
                    {
                        _scrollList.Renderers[(int)obj].GetComponentInChildren<UILabel>().color = ManagerSingleton<MenuColors>.Instance.FocusTextColor;
                    }
                    break;
                case eScrollListEvents.ItemUnfocused:
                    {
                        _scrollList.Renderers[(int)obj].GetComponentInChildren<UILabel>().color = ManagerSingleton<MenuColors>.Instance.UnFocusTextColor;
                    }
                    break;
            }
        }

        protected override void ResolveAssets()
        {
            base.ResolveAssets();
            // Caches the component that holds every widget reference and animation hook this view
            // uses.
            _menuVariables = uiObject.GetComponent<SeasonHubVariables>();
        }

        protected void OnBackInput(bool isDown, GameFramework.Device device)
        {
            // Only a press-down from the primary device triggers back; releases and other devices
            // are ignored.
            if (isDown && device == PrimaryDevice)
            {
                OnBackSelected(null);
            }
        }

        /// <summary>
        /// An intro finishing dispatches the intro-complete event and enables input once per visit.
        /// An outro finishing unsubscribes from the event, clears the input flag and completes the
        /// hide that Hide deferred.
        /// </summary>
        private void OnAnimationFinished(SeasonHubVariables.eAnimationList clip)
        {
            switch (clip)
            {
                case SeasonHubVariables.eAnimationList.Intro:
                case SeasonHubVariables.eAnimationList.Intro2:
                    DispatchEvent(UIEventID.eIntroAnimationComplete, PrimaryDevice);
                    if (!_isInputEnabled)
                    {
                        ActivateInput();
                        _isInputEnabled = true;
                    }
                    break;
                case SeasonHubVariables.eAnimationList.Outro:
                case SeasonHubVariables.eAnimationList.Outro2:
                    _menuVariables.OnAnimationFinished -= OnAnimationFinished;
                    _isInputEnabled = false;
                    base.Hide();
                    OnLeft();
                    break;
            }
        }
    }
}
