/*
 * Runs the leaderboard screen: it turns LeaderboardData rows into a scrolling, focusable list,
 * keeps a scroll position in step with the scrollbar on LeaderboardVariables, and dispatches
 * filter and sort events from controller input. Show registers input and header-button listeners
 * and marks the screen as waiting for data. The first SetLeaderboardMenu after that builds the
 * list and plays the Intro animation. Hide removes the listeners at once, but if the intro has
 * finished it only starts the Outro, and base.Hide and OnLeft then run from the Outro callback.
 * _menuVariables is assigned only in ResolveAssets, so the other methods depend on it having run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Game
{
	public class LeaderboardView : UIScreenView
	{
        /// <summary>
        /// Indexes _sortingHeaders, which has three entries, so Count is a sentinel and would be
        /// out of range in SetLeaderboardFilterType.
        /// </summary>
        public enum eFilterType
        {
            TopPerformers,
            Friends,
            AroundYou,
            Count,
        }

        /// <summary>
        /// Each member's position is used as a column index by SetColumnFocus, so StatWinPer (4)
        /// highlights ColumnBackgrounds[4]. Reordering the members moves the highlight.
        /// </summary>
        public enum eSortingStats
        {
            PlayerRank,     // Not provided by RBI, but rank is shown in top title;  defaulting to a value, ignoring the sort
            PlayerTeam,     // Not provided by RBI
            PlayerName,     // Not provided by RBI

            // Ignorable Columns
            StatWins,       // Not provided by RBI
            StatWinPer,     // Winning Percentage
            StatWinStreak,  // Not provided by RBI
            StatRuns,       // Not provided by RBI
            StatHits,       // Not provided by RBI
            StatDoubles,    // Not provided by RBI
            StatTriples,    // Not provided by RBI
            StatHomeRuns,   // Not provided by RBI
            StatWalksTaken, // Not provided by RBI
            StatStolenBases,    // Not provided by RBI
            StatCaughtStealing, // Not provided by RBI
            StatBattingAvg, // Batting Avg
            StatSlugging,   // Slugging Percentage
            StatEra,        // Earned Runs average    
            StatStrikeouts, // Not provided by RBI
            StatWhip,       // WHIP

            Count
        };

        /// <summary>
        /// Rows shown at once. It sizes each UIScrollList and the scrollbar step count, and the
        /// literal 12 in SetLeaderboardFocus equals this value minus one.
        /// </summary>
        private const int kNumberOfVisibleItems = 13;
        private const int kScrollbarMinStep = 1;
        private const float kDeltaBetweenLtAndRtPrompts = 40;
        /// <summary>
        /// Applied to the LT/RT prompt when its trigger is pressed, and restored to full size on
        /// release.
        /// </summary>
        private const float kBumperPressScale = 0.8f;   // 80%
        private const float kBumperReleaseScale = 1.0f; // 100%
        
        private readonly Vector3 kLeaderboardButtonDelta = new Vector3(0, -40, 0);
        protected LeaderboardVariables _menuVariables;

        /// <summary>
        /// Rebuilt by every SetLeaderboardMenu and set to null by ResetLeaderboardMenu. The same
        /// instance is shared through _menuVariables.ScrollList.
        /// </summary>
        private UIScrollList<LeaderboardData> _scrollList;

        /// <summary>
        /// One-based index of the first visible step while a list is shown. ResetLeaderboardMenu
        /// sets it to 0 directly, bypassing the setter so the scrollbar is not moved.
        /// </summary>
        private int _scrollCount;

		// Navigation
        private List<List<GameObject>> _nav;
        /// <summary>
        /// While true, OnGenericInput drops every trigger and action input. Show clears it.
        /// </summary>
        public bool RetrievingStats = false;

        private string[] _sortingHeaders =
        {
            UILocalization.kLeaderboardFilterType1,
            UILocalization.kLeaderboardFilterType2,
            UILocalization.kLeaderboardFilterType3,
        };

        /// <summary>
        /// Set by Show so that only the first SetLeaderboardMenu afterwards plays Intro. It is
        /// cleared there and by Hide.
        /// </summary>
        private bool _waitingForData = false;
        private bool _showingSinglePlayer = false;
        /// <summary>
        /// Becomes true when the Intro clip reports it has finished. Hide uses it to choose between
        /// the animated path and the immediate one.
        /// </summary>
        private bool _isIntroDone = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public LeaderboardView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj) : base(uiScreenId, prefab, destObj)
        {
            _isIntroDone = false;
        }

        /// <summary>
        /// Set and get the current scroll count
        /// </summary>
        public int ScrollCount
        {
            get
            { 
                return _scrollCount; 
            }
            set
            {
                _scrollCount = value;
                // Maps a 1-based count onto 0..1: with numberOfSteps 8, a count of 1 gives 0 and a
                // count of 8 gives 1. SetLeaderboardMenu sets at least 2 steps whenever it shows
                // the scrollbar, so the divisor is not zero then.
                _menuVariables.Scrollbar.value = (float)(_scrollCount-1) / (float)(_menuVariables.Scrollbar.numberOfSteps-1);
            }
        }

        public bool ShowingSinglePlayer
        {
            get { return _showingSinglePlayer; }
        }

        protected override void Reset()
        {
            base.Reset();
            ResetLeaderboardMenu();
        }

        public override void Show()
        {
            RetrievingStats = false;
            base.Show();
            _waitingForData = true;
            SetCommonBackgroundVisibility(true);
            OnEntered();
            
            UIScreenViewMgr.Instance.FocusController.Activate();
            AddInputBackListener(OnBackInput);
            AddInputGenericListener(OnGenericInput);

            // Each Show adds a handler and each Hide removes one. Two Shows without a Hide would
            // make the delegate call OnHeaderButtonSelect twice per press.
            foreach (GameObject button in _menuVariables.StatHeaderButtons)
            {
                UIEventDeviceListener.Get(button).onItemPressed += OnHeaderButtonSelect;
            }
        }

        public override void Hide()
        {
            _waitingForData = false;
            RemoveInputBackListener();
            RemoveInputGenericListener();
            foreach (GameObject button in _menuVariables.StatHeaderButtons)
            {
                UIEventDeviceListener.Get(button).onItemPressed -= OnHeaderButtonSelect;
            }

            UIScreenViewMgr.Instance.FocusController.Deactivate();

            // If the intro never finished, for example because slot 0 has no animator and so no
            // callback arrives, the screen hides immediately instead of waiting for an Outro
            // callback that would not come.
            if (_isIntroDone)
            {
                PlayScreenAnimation(LeaderboardVariables.eAnimationControllerType.FrontPanel, LeaderboardVariables.eAnimationList.Outro);
            }
            else
            {
                ManagerSingleton<PromptsManager>.Instance.Clear();
                base.Hide();
                OnLeft();
            }
        }

        private void PlayScreenAnimation(LeaderboardVariables.eAnimationControllerType controllerType, LeaderboardVariables.eAnimationList animationType)
        {
            int animationControllerSlot = (int)controllerType;
            int animationClipSlot = (int)animationType;
            // Any missing piece makes this a silent no-op, and then no OnAnimationFinished follows
            // for that clip.
            if (_menuVariables.AnimationController != null
                && _menuVariables.AnimationController.Length > animationControllerSlot
                && _menuVariables.AnimationController[animationControllerSlot] != null)
            {
                PlayAnimation(_menuVariables.AnimationController[animationControllerSlot], animationClipSlot);
            }
        }

        private void OnAnimationFinished(LeaderboardVariables.eAnimationList clip)
        {
            switch(clip)
            {
                // Init is not handled, so callbacks with id 0 change nothing.
                case LeaderboardVariables.eAnimationList.Intro:
                    _isIntroDone = true;
                    break;

                // Completes the hide that was deferred while the Outro played.
                case LeaderboardVariables.eAnimationList.Outro:
                    ManagerSingleton<PromptsManager>.Instance.Clear();
                    base.Hide();
                    OnLeft();
                    break;
            }
        }

        protected override void ResolveAssets()
        {
            _menuVariables = uiObject.GetComponent<LeaderboardVariables>();
            // Subscribed once here and removed in Destroy.
            _menuVariables.OnAnimationFinished += OnAnimationFinished;

            Transform currentBoard = uiObject.transform.FindChild("LeaderboardFrontPanel");

            // Reads _menuVariables, so it must follow the GetComponent call above.
            ResetPrompts(true);
            _menuVariables.ScreenTitle.text = UILocalization.kRankedLeaderBoardTitle;
            _menuVariables.GamerTagTitle.text = UILocalization.kOnlineID;
        }

        // INPUT HANDLING
        /////////////////////////////////////////////////////

        private void OnBackInput(bool isDown, GameFramework.Device device)
        {
            // Back acts only on a press from the primary device. Releases and other controllers
            // are ignored.
            if (isDown && device == PrimaryDevice)
            {
                OnBackSelected(null, true);
            }
        }

        /// <summary>
        /// Left empty so speech back commands do nothing on this screen.
        /// </summary>
        protected override void OnSpeechBackEvent()
        {
        }

        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, GameFramework.Device device)
        {
            // Checked before the device test, so while stats are being retrieved no controller can
            // change the filter or the sort.
            if (RetrievingStats) return;

            if (device == PrimaryDevice)
            {
                if (isDown)
                {
                    // A trigger press only shrinks its prompt, and the filter changes on release
                    // (below). Action1 dispatches the sort event on press, and its release is
                    // ignored.
                    switch (input)
                    {
                        case UIFocusController.GenericInputs.LeftTrigger:
                            _menuVariables.LtPrompt.transform.localScale = new Vector3(kBumperPressScale, kBumperPressScale, kBumperPressScale);
                            break;
                        case UIFocusController.GenericInputs.RightTrigger:
                            _menuVariables.RtPrompt.transform.localScale = new Vector3(kBumperPressScale, kBumperPressScale, kBumperPressScale);
                            break;
                        case UIFocusController.GenericInputs.Action1:
                            DispatchEvent(UIEventID.eLeaderboardSortingStats, device);
                            break;
                    }
                }
                else
                {
                    switch (input)
                    {
                        case UIFocusController.GenericInputs.LeftTrigger:
                            _menuVariables.LtPrompt.transform.localScale = new Vector3(kBumperReleaseScale, kBumperReleaseScale, kBumperReleaseScale);
                            DispatchEvent(UIEventID.eLeaderboardFilterTypeDecreased, device);
                            break;
                        case UIFocusController.GenericInputs.RightTrigger:
                            _menuVariables.RtPrompt.transform.localScale = new Vector3(kBumperReleaseScale, kBumperReleaseScale, kBumperReleaseScale);
                            DispatchEvent(UIEventID.eLeaderboardFilterTypeIncreased, device);
                            break;
                    }
                }
            }
        }

        public override void Destroy()
        {
            // Reset runs before the unsubscribe and before _menuVariables is nulled, while the
            // view is still fully wired.
            Reset();
            _menuVariables.OnAnimationFinished -= OnAnimationFinished;
            _menuVariables = null;
            base.Destroy();
        }

        // PUBLIC MENU CALLS
        /////////////////////////////////////////////

        public void SetLeaderboardMenu(List<LeaderboardData> data, bool focus = false)
        {
            // Drops any previous list first, so its OnScrollListEvent handler is removed before a
            // new list is created.
            ResetLeaderboardMenu();
            _scrollList = new UIScrollList<LeaderboardData>(_menuVariables.MenuContainer, _menuVariables.RendererPrefab, kNumberOfVisibleItems,
                kLeaderboardButtonDelta);
            _menuVariables.ScrollList = _scrollList;
            _menuVariables.LeaderBoardView = this;

            if (data.Count > 0)
            {
                _scrollList.SetData(data);

                // scrollbar
                if (data.Count > kNumberOfVisibleItems)
                {
                    _menuVariables.Scrollbar.gameObject.SetActive(true);
                    // Steps count the possible first rows: 20 rows with 13 visible give 20 - 13 +
                    // 1 = 8 steps and a bar size of 1/8.
                    _menuVariables.Scrollbar.numberOfSteps = data.Count - kNumberOfVisibleItems + 1;
                    _menuVariables.Scrollbar.barSize = (_menuVariables.Scrollbar.numberOfSteps == 0) ? 1 : 1.0f / _menuVariables.Scrollbar.numberOfSteps;
                }
                else
                {
                    // With 13 or fewer rows everything fits, so the scrollbar is hidden and its
                    // numberOfSteps keeps its previous value.
                    _menuVariables.Scrollbar.gameObject.SetActive(false);
                }
            }

            _scrollList.OnScrollListEvent += OnScrollListEvent;

            // Each data item gets a single-element row, forming a one-column focus grid. The loop
            // reads Renderers[i] for every data index, so the list needs at least data.Count
            // renderers.
            _nav = new List<List<GameObject>>();
            for (int i = 0; i < data.Count; ++i)
            {
                _nav.Add(new List<GameObject>() { _scrollList.Renderers[i].gameObject });
            }

            // An empty data list skips focus setup, but the intro below still plays if the screen
            // was waiting.
            if (data.Count > 0)
            {
                UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_nav, PrimaryDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);

                // center things out           
                int btnId = (int)Math.Abs(_menuVariables.CurrentPlayerRenderer.Data.Rank - data[0].Rank);
                SetLeaderboardFocus(focus && btnId < _nav.Count ? btnId : 0);
            }

            // Runs once per Show, on the first data set, so later refreshes rebuild the list
            // without replaying the intro.
            if (_waitingForData)
            {
                _waitingForData = false;
                PlayScreenAnimation(LeaderboardVariables.eAnimationControllerType.FrontPanel, LeaderboardVariables.eAnimationList.Intro);
            }
        }

        public void SetLeaderboardFocus(int btnId)
        {
            _scrollList.SetSelectedIndex(btnId);
            UIScreenViewMgr.Instance.FocusController.SetFocus(_nav[btnId][0], PrimaryDevice, true);

            // Keeps the focused row on the last visible line: btnId 20 gives 20 - 12 + 1 = 9, so
            // rows 8 to 20 are visible. Any btnId below 13 leaves the count at 1.
            ScrollCount = (btnId >= kNumberOfVisibleItems) ? btnId - 12 + 1 : 1; // don't show the top value
        }

        protected void ResetLeaderboardMenu()
        {
            // Does nothing when no list exists, so it can be called from both Reset and
            // SetLeaderboardMenu.
            if (_scrollList != null)
            {
                _scrollCount = 0;
                _scrollList.OnScrollListEvent -= OnScrollListEvent;
                _scrollList.Reset();
                _scrollList = null;
            }
        }

        public void SetCurrentPlayerData(LeaderboardData data)
        {
            _menuVariables.CurrentPlayerRenderer.SetData(data);
        }

        public void SetLeaderboardFilterType(eFilterType type)
        {
            // Looks up the header text by the enum's position. Count, or any value outside 0..2,
            // throws IndexOutOfRangeException.
            _menuVariables.CurrentBoardTitle.text = _sortingHeaders[(int)type];
        }

        public void SetLeaderboardSortingColumn(eSortingStats stats)
        {
            // Highlights the column at the enum's position and plays the highlight sound.
            SetColumnFocus((int)stats);

            switch (stats)
            {
                case eSortingStats.StatWins:
                    break;
                case eSortingStats.StatWinPer:
                    break;
                case eSortingStats.StatWinStreak:
                    break;
                case eSortingStats.StatRuns:
                    break;
                case eSortingStats.StatHits:
                    break;
                case eSortingStats.StatDoubles:
                    break;
                case eSortingStats.StatTriples:
                    break;
                case eSortingStats.StatHomeRuns:
                    break;
                case eSortingStats.StatWalksTaken:
                    break;
                case eSortingStats.StatStolenBases:
                    break;
                case eSortingStats.StatCaughtStealing:
                    break;
                case eSortingStats.StatBattingAvg:
                    break;
                case eSortingStats.StatSlugging:
                    break;
                case eSortingStats.StatEra:
                    break;
                case eSortingStats.StatStrikeouts:
                    break;
                case eSortingStats.StatWhip:
                    break;
            }
        }

        // LOADING CHANGES
        /////////////////////////////
        public void StartLoading()
        {
            ManagerSingleton<PromptsManager>.Instance.Clear();
        }

        public void StopLoading()
        {
            ResetPrompts();
        }

        // PROMPTS
        /////////////////////////////////////////
        private void ResetPrompts()
        {
            ResetPrompts(true);
        }

        private void ResetPrompts(bool sortable)
        {
            ManagerSingleton<PromptsManager>.Instance.Clear();

            List<ButtonPrompt> prompts = new List<ButtonPrompt>();
            if (sortable)
            {
                // The X sort prompt appears only when sortable is true. The B back prompt is
                // always added after it.
                prompts.Add(new ButtonPrompt(PromptType.eX_Button, UILocalization.kLeaderboardPromptSort));
            }
            prompts.Add(new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack));

            // The trigger prompt sprites are pointed at the PromptsManager atlas every time the
            // prompts are rebuilt.
            _menuVariables.LtPrompt.GetComponent<UISprite>().atlas = ManagerSingleton<PromptsManager>.Instance.PromptAtlas;
            _menuVariables.RtPrompt.GetComponent<UISprite>().atlas = ManagerSingleton<PromptsManager>.Instance.PromptAtlas;

            ManagerSingleton<PromptsManager>.Instance.Set(prompts, true);
        }

        // COLORS
        /////////////////////////

        // set the focus colors for the sorting columns
        private void SetColumnFocus(int statColumn)
        {
            // sound
            UISound.Play(UISound.SoundType.eHighlight, UISound.SoundEvent.eGeneric, true);

            // colors
            for (int i = 0; i < _menuVariables.ColumnBackgrounds.Length; ++i)
            {
                // Only the background matching statColumn gets alpha 0.4. An index past the end of
                // the array leaves every column transparent.
                _menuVariables.ColumnBackgrounds[i].alpha = (i == statColumn) ? 0.4f : 0.0f;
            }
        }

        // EVENTS
        ///////////////////////////////////////////////
        protected void OnScrollListEvent(eScrollListEvents scrollListEvent,
            UIScrollList<LeaderboardData> scrollList, GameFramework.Device device, object obj)
        {
            // Only primary-device events act. For ItemSelected, obj carries the row index, which
            // is unboxed to int to fetch that row's data.
            if (device == PrimaryDevice)
            {
                switch (scrollListEvent)
                {
                    case eScrollListEvents.ItemSelected:
                        LeaderboardData data = _scrollList.Data[(int)obj];
                        OnItemSelected(data, device);
                        break;

                    case eScrollListEvents.ScrollingNext:
                        // Moves the scroll count and, through its setter, the scrollbar by one
                        // step.
                        ScrollCount++;
                        break;

                    case eScrollListEvents.ScrollingPrev:
                        ScrollCount--;
                        break;
                }
            }
        }

        protected void OnHeaderButtonSelect(GameObject source, GameFramework.Device device)
        {
            Debug.Log(source);
        }

	}
}
