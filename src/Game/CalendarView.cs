/*
 * Builds and drives a calendar screen that lays out one month of a season schedule as a
 * six-by-seven grid of day cells, one column per weekday. Each cell shows the opponent's logo and
 * either the final score with a win or loss mark or the start time of an unplayed game.
 * SetVisualForMonth fills the grid; the cell objects are created on its first call and reused by
 * every later call. Focus callbacks brighten the focused cell and record its schedule. Swipes,
 * triggers and the select button only dispatch month events. Hide starts the outro, and
 * OnAnimationFinished completes the actual hide once that clip ends.
 */
using GameFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class CalendarView : UIScreenView
    {
        /// <summary>
        /// Taken from the screen object in ResolveAssets. It is dereferenced by Show, Hide and the
        /// input handlers, and Destroy sets it back to null.
        /// </summary>
        protected CalendarVariables _menuVariables;
        public CalendarVariables MenuVariables
        {
            get { return _menuVariables; }
        }

        /// <summary>
        /// Holds all 42 cells in row-major order once built, so the cell at column c and row r is
        /// at index c + r * 7.
        /// </summary>
        protected List<GameObject> _generatedDays = new List<GameObject>();
        /// <summary>
        /// Filled only while the cells are being created and never cleared, so it covers every cell
        /// in _generatedDays.
        /// </summary>
        protected Dictionary<GameObject, CalendarDayVariable> _gameObjectToVariableMapping = new Dictionary<GameObject, CalendarDayVariable>();
        /// <summary>
        /// Rebuilt on each month change and holds only the cells that carry a scheduled game, which
        /// is why lookups into it use TryGetValue.
        /// </summary>
        protected Dictionary<GameObject, GameSchedule> _gameObjectToGameScheduleMapping = new Dictionary<GameObject, GameSchedule>();
        /// <summary>
        /// Turns true at the end of the first SetVisualForMonth; after that the grid reuses
        /// _generatedDays instead of instantiating new cells.
        /// </summary>
        protected bool _daysPrefabAreInstanciated = false;

        //Store user choice
        protected GameSchedule _selectedSchedule = null;

        /// <summary>
        /// Scale applied to a trigger prompt while its trigger is held; kBumperReleaseScale
        /// restores it on release.
        /// </summary>
        private static readonly float kBumperPressScale = 0.8f;
        private static readonly float kBumperReleaseScale = 1f;

        /// <summary>
        /// Base alpha of an unfocused cell's content. The CurrentDay alpha is added to it, giving
        /// 0.5 for an ordinary day and 0.5 + 0.5 = 1.0 for the next-game day.
        /// </summary>
        private static readonly float kUnfocusAlpha = 0.5f;
        /// <summary>
        /// One list per grid row with seven entries each; cells that are not days of the month hold
        /// null.
        /// </summary>
        protected List<List<GameObject>> _focusableButtons = null;
        /// <summary>
        /// Holds the cell to focus after a month is drawn; OnDayFocused then keeps it pointing at
        /// the focused cell.
        /// </summary>
        protected GameObject _onFocusGameObject;

        protected int _currentMonthDisplayed;

        /// <summary>
        /// Set to the cell matching the date given to SetNextGameDate when that date falls in the
        /// displayed month; otherwise it stays null.
        /// </summary>
        protected GameObject _nextGameFocus;
        protected int _nextGameDay;
        protected int _nextGameMonth;

        private float _dateSwipeCache; //Used to know when swipe relese which gesture was made

        public CalendarView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj)
        : base(uiScreenId, prefab, destObj)
        {
        }

        protected override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// The handler subscriptions made here are undone by Hide and by OnAnimationFinished, so
        /// they are added again on every show.
        /// </summary>
        public override void Show()
        {
            base.Show();
            SetCommonBackgroundVisibility(true);

            OnEntered();

            // Removed only when the outro clip finishes, which keeps the handler alive while Hide
            // waits on that animation.
            MenuVariables.OnAnimationFinished += OnAnimationFinished;

            _menuVariables.DataSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _menuVariables.DataSwipeMonitor.OnSwipeEnded += OnSwipeEnded;

            UIScreenViewMgr.Instance.FocusController.Activate();

            AddInputBackListener(OnBackInput);
            AddInputSelectListener(OnSelectInput);
            AddInputGenericListener(OnGenericInput);
        }

        public override void Hide()
        {
            // Input listeners and swipe handlers are detached before the outro plays, so the
            // screen takes no further input while it animates out.
            RemoveInputBackListener();
            RemoveInputSelectListener();
            RemoveInputGenericListener();

            _menuVariables.DataSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _menuVariables.DataSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;
            UIScreenViewMgr.Instance.FocusController.Deactivate();

            // base.Hide and OnLeft are not called here; OnAnimationFinished calls them once this
            // Outro clip reports it has finished.
            PlayAnimation(MenuVariables.AnimationController, (int)CalendarVariables.eAnimationList.Outro);

            ManagerSingleton<PromptsManager>.Instance.Clear();
        }

        /// <summary>
        /// Checks the monitor's instance ID so that only swipes on the date monitor are recorded.
        /// </summary>
        public void OnSwipeStarted(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
        {
            if (mntr.GetInstanceID() == _menuVariables.DataSwipeMonitor.GetInstanceID())
            {
                _dateSwipeCache = swipePos.x;
            }
        }

        public void OnSwipeEnded(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
        {
            if (mntr.GetInstanceID() == _menuVariables.DataSwipeMonitor.GetInstanceID())
            {
                // The swipe direction is the sign of the x change since the start. For example, a
                // start at 100 and an end at 250 moves right and raises the month. An equal x
                // dispatches nothing.
                if (swipePos.x > _dateSwipeCache)
                {
                    DispatchEvent(UIEventID.eMonthIncrease);
                }
                else if (swipePos.x < _dateSwipeCache)
                {
                    DispatchEvent(UIEventID.eMonthDecrease);
                }

                // Clears the start position so the next swipe begins from a fresh value.
                _dateSwipeCache = 0.0f;
            }
        }
        protected override void ResolveAssets()
        {
            // Every other step in this method, and every later use of _menuVariables, depends on
            // this component being found.
            _menuVariables = uiObject.GetComponent<CalendarVariables>();
            // Looks up the user's current franchise team so its logo can be used as the screen
            // background.
            MLBTeamInfo userTeamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.CurrentUserTeam);
            _menuVariables.TeamBackground.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)userTeamInfo.Id];
            _menuVariables.ScreenTitle.text = UILocalization.kCalendarTitle;
            _menuVariables.SundayLabel.text = UILocalization.kCalendarDaySunday;
            _menuVariables.MondayLabel.text = UILocalization.kCalendarDayMonday;
            _menuVariables.TuesdayLabel.text = UILocalization.kCalendarDayTuesday;
            _menuVariables.WednesdayLabel.text = UILocalization.kCalendarDayWednesday;
            _menuVariables.ThursdayLabel.text = UILocalization.kCalendarDayThursday;
            _menuVariables.FridayLabel.text = UILocalization.kCalendarDayFriday;
            _menuVariables.SaturdayLabel.text = UILocalization.kCalendarDaySaturday;

            _menuVariables.DaySection.gameObject.SetActive(true);

            Transform frontPanel = uiObject.transform.FindChild("CalendarFrontPanel");

            List<ButtonPrompt> pressPromptList = new List<ButtonPrompt>()
            {
                new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack)
            };

            _menuVariables.LtPrompt.GetComponent<UISprite>().atlas = ManagerSingleton<PromptsManager>.Instance.PromptAtlas;
            _menuVariables.RtPrompt.GetComponent<UISprite>().atlas = ManagerSingleton<PromptsManager>.Instance.PromptAtlas;

            // Sets a single back prompt for this screen; Hide clears the prompt manager again.
            ManagerSingleton<PromptsManager>.Instance.Set(pressPromptList, true, null);
        }

        public void OnDayFocused(GameObject go, Device device)
        {
            _onFocusGameObject = go;
            // Lights the highlight and brightens the cell; an unknown object throws here. A day
            // with no game leaves _selectedSchedule null.
            CalendarDayVariable dayVariables = _gameObjectToVariableMapping[go];
            dayVariables.Highlight.alpha = 1.0f;
            dayVariables.TeamIcon.alpha = 1.0f;
            dayVariables.GameInfo.alpha = 1.0f;
            dayVariables.GameVS.alpha = 1.0f;
            dayVariables.DayNumber.alpha = 1.0f;

            GameSchedule dayMatch = null;
            _gameObjectToGameScheduleMapping.TryGetValue(go, out dayMatch);

            // This value is overwritten on every focus change, so it follows whichever cell is
            // currently focused.
            _selectedSchedule = dayMatch;
        }

        /// <summary>
        /// Puts the cell back to its resting look. Adding CurrentDay.alpha lets the next-game cell
        /// stay at full brightness (0.5 + 0.5) while other days fall back to 0.5.
        /// </summary>
        public void OnDayUnfocused(GameObject go, Device device)
        {
            CalendarDayVariable dayVariables = _gameObjectToVariableMapping[go];
            dayVariables.Highlight.alpha = 0.0f;
            dayVariables.TeamIcon.alpha = kUnfocusAlpha + dayVariables.CurrentDay.alpha;
            dayVariables.GameInfo.alpha = kUnfocusAlpha + dayVariables.CurrentDay.alpha;
            dayVariables.GameVS.alpha = kUnfocusAlpha + dayVariables.CurrentDay.alpha;
            dayVariables.DayNumber.alpha = kUnfocusAlpha + dayVariables.CurrentDay.alpha;
        }

        /// <summary>
        /// Only stores the date. It takes effect on the next SetVisualForMonth call, which compares
        /// it with the monthIndex passed in and the day being drawn.
        /// </summary>
        public void SetNextGameDate(int day, int month)
        {
            _nextGameDay = day;
            _nextGameMonth = month;
        }

        /// <summary>
        /// Requires matchForTheMonth to be non-empty, since its first entry sets the year, the
        /// month and the weekday of the 1st. It also requires the games to be in date order with
        /// one per day. resultForTheMonth is read in step with it, so result i belongs to game i
        /// and the played games are the first ones in the list.
        /// </summary>
        public void SetVisualForMonth(List<GameSchedule> matchForTheMonth, List<LWGameScore> resultForTheMonth, eTeam userTeam, int monthIndex)
        {
            UIScreenViewMgr.Instance.FocusController.ResetFocusGroup(PrimaryDevice);

            // Cleared because cells are reused; a cell that held a game last month must not keep
            // that schedule.
            _gameObjectToGameScheduleMapping.Clear();

            GameObject dayPrefab = _menuVariables.DayPrefab;
            // DayOfWeek counts from Sunday as 0, which matches the column order of the weekday
            // labels. A month starting on Wednesday (3) leaves columns 0 to 2 of the first row
            // blank.
            System.DayOfWeek firstDay = new DateTime(matchForTheMonth[0].Date.Year, matchForTheMonth[0].Date.Month, 1).DayOfWeek;
            bool hasSetUnplayedGame = false;
            int matchCount = 0;
            //Create Date UI constuction
            int monthDay = 0;

            _focusableButtons = new List<List<GameObject>>();
            _onFocusGameObject = null;
            _nextGameFocus = null;
            _currentMonthDisplayed = monthIndex;

            // Focus is cleared before the cells change, so no cell is left focused while its
            // contents are rewritten.
            if(UIScreenViewMgr.Instance.FocusController.GetFocus(PrimaryDevice) != null)
            {
                UIScreenViewMgr.Instance.FocusController.SetFocus(null, PrimaryDevice, true);
            }

            // Six rows of seven cells are enough for any month layout. A 31-day month starting on
            // Saturday uses 6 + 25 = 31 cells, reaching into the sixth row.
            for (int verticalIterator = 0; verticalIterator < 6; ++verticalIterator)
            {
                List<GameObject> HorizontaleButListGO = new List<GameObject>();
                for (int horizontalIterator = 0; horizontalIterator < 7; ++horizontalIterator)
                {
                    GameObject day = null;
                    CalendarDayVariable dayVariables = null;
                    if (_daysPrefabAreInstanciated)
                    {
                        // On reuse the cell comes from its fixed row-major slot, matching the
                        // index order used when the cells were built.
                        day = _generatedDays[horizontalIterator + (verticalIterator * 7)];
                        dayVariables = _gameObjectToVariableMapping[day];
                    }
                    else
                    {
                        day = (GameObject)GameObject.Instantiate(dayPrefab);
                        day.transform.parent = _menuVariables.DaySection;
                        UIEventDeviceListener.Get(day).onItemFocused += OnDayFocused;
                        UIEventDeviceListener.Get(day).onItemUnfocused += OnDayUnfocused;
                        // Each cell's position is based on the prefab background's size, so the
                        // cells tile without gaps; the reset transform values come first so the
                        // new parent does not distort them.
                        dayVariables = day.GetComponent<CalendarDayVariable>();;

                        day.transform.localPosition = Vector3.zero;
                        day.transform.localRotation = Quaternion.identity;
                        day.transform.localScale = Vector3.one;

                        _gameObjectToVariableMapping.Add(day, dayVariables);
                        day.transform.localPosition = new Vector3(
                            horizontalIterator * dayVariables.Background.width,
                            -(verticalIterator * dayVariables.Background.height),
                            0);

                        _generatedDays.Add(day);
                    }

                    // Cells before the 1st in the first row are skipped. From the second row on,
                    // every cell counts until the month's day count is used up.
                    if (horizontalIterator >= (int)firstDay || verticalIterator > 0)
                    {
                        if (monthDay < System.DateTime.DaysInMonth(matchForTheMonth[0].Date.Year, matchForTheMonth[0].Date.Month))
                        {
                            // Defaults focus to the first real day; the first unplayed game below
                            // replaces it when one exists.
                            _onFocusGameObject = _onFocusGameObject == null ? day : _onFocusGameObject;
                            HorizontaleButListGO.Add(day);

                            monthDay++;
                            dayVariables.DayNumber.text = monthDay.ToString();

                            dayVariables.GameDaySection.SetActive(true);
                            dayVariables.TeamIcon.gameObject.SetActive(true); //Game
                            dayVariables.Highlight.alpha = 0.0f;

                            dayVariables.CurrentDay.alpha = 0;
                            dayVariables.TeamIcon.alpha = kUnfocusAlpha;
                            dayVariables.GameInfo.alpha = kUnfocusAlpha;
                            dayVariables.GameVS.alpha = kUnfocusAlpha;
                            dayVariables.DayNumber.alpha = kUnfocusAlpha;

                            day.collider.enabled = true;
                            // Games are consumed in order. matchCount advances only when the
                            // current day equals the next game's day, so the days between games
                            // fall through to the empty-day branch.
                            if (matchForTheMonth.Count > matchCount)
                            {
                                if (monthDay == matchForTheMonth[matchCount].Date.Day)
                                {
                                    // The next game's cell gets CurrentDay at half alpha and
                                    // full-brightness content, and OnDayUnfocused keeps that
                                    // boost.
                                    if(_nextGameMonth == monthIndex && _nextGameDay == monthDay)
                                    {
                                        _nextGameFocus = day;

                                        dayVariables.CurrentDay.alpha = kUnfocusAlpha;
                                        dayVariables.TeamIcon.alpha = 1.0f;
                                        dayVariables.GameInfo.alpha = 1.0f;
                                        dayVariables.GameVS.alpha = 1.0f;
                                        dayVariables.DayNumber.alpha = 1.0f;
                                    }

                                    GameSchedule dayMatch = matchForTheMonth[matchCount];
                                    // A game counts as played when a result exists at its index.
                                    // For example, with 3 results, games 0 to 2 show scores and
                                    // game 3 onward show start times.
                                    bool hasPlayed = resultForTheMonth.Count > matchCount;

                                    // Only the first unplayed game of the month takes the initial
                                    // focus.
                                    if (hasPlayed == false && hasSetUnplayedGame == false)
                                    {
                                        _onFocusGameObject = day;
                                        hasSetUnplayedGame = true;
                                    }

                                    // In an all-star game the schedule lists the all-star team, so
                                    // the user's team is mapped to it before the side lookup.
                                    eTeam playerTeamAsPlayed = dayMatch.IsAllStarGame
                                        ? userTeam.CorrespondingAllStar()
                                        : userTeam;

                                    TeamSide playerGameSide = dayMatch.GetPlayerSide(playerTeamAsPlayed);

                                    _gameObjectToGameScheduleMapping.Add(day, dayMatch);

                                    // The logo shown is always the opponent's, taken from
                                    // whichever side the user's team is not on.
                                    MLBTeamInfo versusTeam = playerGameSide == TeamSide.Away
                                        ? ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(dayMatch.HomeTeam)
                                        : ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(dayMatch.AwayTeam);
                                    dayVariables.TeamIcon.gameObject.SetActive(true);
                                    dayVariables.TeamIcon.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)versusTeam.Id];

                                    if (hasPlayed)
                                    {
                                        LWGameScore playDayMatch = resultForTheMonth[matchCount];
                                        bool isGameWin = playDayMatch.WinningSide == playerGameSide;
                                        // The winner's runs are passed first and the loser's
                                        // second whatever the outcome; win or loss is shown only
                                        // through GameVS.
                                        dayVariables.GameInfo.text = string.Format(UILocalization.kCalendarScoreFormat,
                                            playDayMatch.GetTeamRuns(playDayMatch.WinningSide),
                                            playDayMatch.GetTeamRuns(playDayMatch.WinningSide.OtherSide()));
                                        dayVariables.GameVS.text = isGameWin ? UILocalization.kCalendarWinAbbreviation : UILocalization.kCalendarLoseAbbreviation;
                                    }
                                    else
                                    {
                                        // Converts to a 12-hour clock. An hour of 19 becomes 7,
                                        // and 12 gives 0 and is set back to 12.
                                        int hour = dayMatch.Date.Hour % 12;

                                        if (hour == 0)
                                        {
                                            hour = dayMatch.Date.Hour;
                                        }
                                        if (dayMatch.AwayTeam == playerTeamAsPlayed)
                                        {
                                            dayVariables.GameInfo.text = string.Format(UILocalization.kCalendarUnplayedAwayGameInfoFormat, hour, dayMatch.Date.Minute.ToString("D2"));
                                            dayVariables.GameVS.text = UILocalization.kCalendarUnplayedAwayGameVS;
                                        }
                                        else
                                        {
                                            dayVariables.GameInfo.text = string.Format(UILocalization.kCalendarUnplayedHomeGameInfoFormat, hour, dayMatch.Date.Minute.ToString("D2"));
                                            dayVariables.GameVS.text = UILocalization.kCalendarUnplayedHomeGameVS;
                                        }
                                    }

                                    // The continue skips the "not a day" code at the end of the
                                    // loop body, so a game day keeps its collider and its place in
                                    // the row.
                                    ++matchCount;
                                    continue;//Day of match
                                }
                            }

                            // A day without a game is blanked here, since a reused cell may still
                            // show last month's game.
                            dayVariables.GameInfo.text = string.Empty;
                            dayVariables.GameVS.text = string.Empty;
                            dayVariables.TeamIcon.gameObject.SetActive(false);
                            //Normal day
                            continue;
                        }
                    }

                    //Not a day
                    day.collider.enabled = false;
                    // The null keeps every row at seven entries, so positions in _focusableButtons
                    // line up with the weekday columns. The disabled collider makes the blank cell
                    // inert.
                    HorizontaleButListGO.Add(null);

                    dayVariables.GameDaySection.SetActive(false);
                }

                _focusableButtons.Add(HorizontaleButListGO);
            }

            // Focus navigation stops at the grid edges; eLoopType.None means it does not wrap
            // around.
            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_focusableButtons, PrimaryDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
            if (_onFocusGameObject != null)
            {
                UIScreenViewMgr.Instance.FocusController.SetFocus(_onFocusGameObject, PrimaryDevice, true);
            }

            // The label's year is the season's current year, not the schedule date's year.
            int year = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.CurrentSeason.CurrentYear;

            // Month runs from 1 to 12, so subtracting 1 gives the 0 to 11 cases below. For
            // example, April (4) maps to case 3.
            switch (matchForTheMonth[0].Date.Month - 1)
            {
                case 0:
                    _menuVariables.MonthLabel.text = string.Format(UILocalization.kCalendarMonthJanuary, year);
                    break;
                case 1:
                    _menuVariables.MonthLabel.text = string.Format(UILocalization.kCalendarMonthFebruary, year);
                    break;
                case 2:
                    _menuVariables.MonthLabel.text = string.Format(UILocalization.kCalendarMonthMarch, year);
                    break;
                case 3:
                    _menuVariables.MonthLabel.text = string.Format(UILocalization.kCalendarMonthApril, year);
                    break;
                case 4:
                    _menuVariables.MonthLabel.text = string.Format(UILocalization.kCalendarMonthMay, year);
                    break;
                case 5:
                    _menuVariables.MonthLabel.text = string.Format(UILocalization.kCalendarMonthJune, year);
                    break;
                case 6:
                    _menuVariables.MonthLabel.text = string.Format(UILocalization.kCalendarMonthJuly, year);
                    break;
                case 7:
                    _menuVariables.MonthLabel.text = string.Format(UILocalization.kCalendarMonthAugust, year);
                    break;
                case 8:
                    _menuVariables.MonthLabel.text = string.Format(UILocalization.kCalendarMonthSeptember, year);
                    break;
                case 9:
                    _menuVariables.MonthLabel.text = string.Format(UILocalization.kCalendarMonthOctober, year);
                    break;
                case 10:
                    _menuVariables.MonthLabel.text = string.Format(UILocalization.kCalendarMonthNovember, year);
                    break;
                case 11:
                    _menuVariables.MonthLabel.text = string.Format(UILocalization.kCalendarMonthDecember, year);
                    break;
            }

            // Set only after the full grid pass, so an exception during the first build leaves the
            // flag false.
            _daysPrefabAreInstanciated = true;
        }

        /// <summary>
        /// Reacts only to a press on the primary device, not to the release.
        /// </summary>
        private void OnBackInput(bool isDown, Device device)
        {
            if (isDown && device == PrimaryDevice)
            {
                OnBackSelected(null, true);
            }
        }

        /// <summary>
        /// A press of select asks for a month jump. Choosing a day is tracked separately through
        /// _selectedSchedule by the focus callbacks.
        /// </summary>
        private void OnSelectInput(bool isDown, Device device)
        {
            if (device == PrimaryDevice)
            {
                if (isDown)
                {
                    DispatchEvent(UIEventID.eJumpMonth);
                }
            }
        }

        /// <summary>
        /// The month changes on the press; the release only restores the prompt's scale, which
        /// gives the trigger prompts a pressed look.
        /// </summary>
        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
        {
            if (device == PrimaryDevice)
            {
                if (isDown)
                {
                    switch (input)
                    {
                        case UIFocusController.GenericInputs.RightTrigger:
                            _menuVariables.RtPrompt.transform.localScale = new Vector3(kBumperPressScale, kBumperPressScale, kBumperPressScale);
                            DispatchEvent(UIEventID.eMonthIncrease, device); break;
                        case UIFocusController.GenericInputs.LeftTrigger:
                            _menuVariables.LtPrompt.transform.localScale = new Vector3(kBumperPressScale, kBumperPressScale, kBumperPressScale);
                            DispatchEvent(UIEventID.eMonthDecrease, device); break;
                    }
                }
                else
                {
                    switch (input)
                    {
                        case UIFocusController.GenericInputs.RightTrigger:
                            _menuVariables.RtPrompt.transform.localScale = new Vector3(kBumperReleaseScale, kBumperReleaseScale, kBumperReleaseScale);
                            break;
                        case UIFocusController.GenericInputs.LeftTrigger:
                            _menuVariables.LtPrompt.transform.localScale = new Vector3(kBumperReleaseScale, kBumperReleaseScale, kBumperReleaseScale);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Only the Outro clip is handled, and it finishes the hide that Hide started.
        /// Unsubscribing first stops the handler from running again.
        /// </summary>
        private void OnAnimationFinished(CalendarVariables.eAnimationList clip)
        {
            switch (clip)
            {
                case CalendarVariables.eAnimationList.Outro:
                    {
                        MenuVariables.OnAnimationFinished -= OnAnimationFinished;
                        base.Hide();
                        OnLeft();
                    }
                    break;
            }
        }

        /// <summary>
        /// _menuVariables is set to null before base.Destroy runs.
        /// </summary>
        public override void Destroy()
        {
            _menuVariables = null;
            base.Destroy();
        }
    }
}
