/*
 * Drives a roster-management screen in which the user picks a team, chooses one of four batting
 * lineups or the pitching rotation, and swaps players between a top list (starters or rotation), a
 * bench or bullpen list, and a reserves list. Initialize loads one editable CompleteRosterData per
 * team, ordered by team name, and UpdateScreen and UpdateReserves turn the current team's data
 * into RostersPlayerData rows for three UIScrollLists. Selections arrive through OnScrollListEvent
 * and OnGenericInput, and each completed pick goes to one of the Do*Swap helpers, which edit both
 * the on-screen rows and the roster data. SaveRosterChanges later writes every team's roster data
 * back to its RBITeam and, in exhibition, franchise or postseason play, to the save data. Intro
 * and outro animations gate input, and ActivateInputs runs only after the intro clip finishes.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using System;

namespace Game
{       
    public class ManageRostersView : UIScreenView
    {
        #region Constants
        /// <summary>
        /// Number of lineup filter labels, one for each eLineupType value below Count;
        /// ResolveAssets fills _lineupFilter in enum order so a filter value can index it directly.
        /// </summary>
        private const int _kLineupFilterType = 5;
        /// <summary>
        /// Team count used both to fetch team info for eTeam values 0 to 29 and to size the
        /// per-team arrays, which are indexed by the position in the name-sorted teamInfos list,
        /// not by eTeam.
        /// </summary>
        private const int _kNumTeams = 30;

        /// <summary>
        /// Offset between consecutive renderer rows; every scroll list stacks its rows 32 units
        /// apart going down.
        /// </summary>
        private static readonly Vector3 _kLineupButtonDelta = new Vector3(0, -32, 0);
        /// <summary>
        /// Renderer counts passed to each UIScrollList: nine for the top list (nine batting slots),
        /// and forty for the bench or bullpen and for the reserves.
        /// </summary>
        private static readonly int _kNumberOfVisibleItems = 9;
        private static readonly int _kNumberOfVisibleBenchItems = 40;
        private static readonly int _kNumberOfVisibleReserves = 40;

        private static readonly float kBumperPressScale = 0.8f;
        /// <summary>
        /// Scale restored on LtPrompt and RtPrompt when a mobile team navigation button is clicked.
        /// </summary>
        private static readonly float kBumperReleaseScale = 1f;

        /// <summary>
        /// Player id that marks an empty batting slot; rows with this id get the empty label, are
        /// never looked up as players, block the info card and are counted by
        /// ValidateCurrTeamRoster.
        /// </summary>
        private static readonly int kEmptyLineupSlotPlayerId = -999;
        #endregion Constants

        #region Enums
        /// <summary>
        /// Lineup filters shown in the top list. Values 0 to 3 select one of the batting orders
        /// through GetLineupOrderFromLineupType, and Rotation switches both lists to pitchers;
        /// 16-man rosters cycle only through 0 to 3 when swiping or using the mobile buttons.
        /// </summary>
        public enum eLineupType
        {
            LHnoDH = 0,
            LHwDH = 1,
            RHnoDH = 2,
            RHwDH = 3,
            Rotation = 4,
            Count,
        }
        public enum eScreenMode
        {
            Regular = 0,
            Franchise = 1,
            Count,
        }
        /// <summary>
        /// Order of the three list blocks; the numeric values are used directly as indices into
        /// _currentList and _currentNav, and Count sizes those arrays.
        /// </summary>
        public enum eNavBlock
        {
            Lineup = 0,
            Bench = 1,
            Reserves = 2,
            Count,
        }
        /// <summary>
        /// Indices into the two-element NavRosterTypeButtons and NavRosterTeamButtons arrays.
        /// </summary>
        public enum eMobileNav
        {
            Left = 0,
            Right,
            Count,
        }
        #endregion Enums
        #region Private Variables
        private ManageRostersView.eScreenMode _screenMode;
        // Needed for swiping detection
        private float _teamSwipeCache;
        /// <summary>
        /// X position where the last swipe on the lineup monitor began; OnSwipeEnded compares the
        /// end position with it and then resets it to 0, as with _teamSwipeCache for the team
        /// monitor.
        /// </summary>
        private float _lineupSwipeCache;
        private string[] _lineupFilter = new string[_kLineupFilterType];
        private string[] _teamNames = new string[_kNumTeams];

        /// <summary>
        /// Set by SwitchNav and SetNavPointer when focus has reached the edge row of the bench or
        /// reserves, so the next move off the edge switches blocks instead of being swallowed.
        /// </summary>
        private bool _readyToSwitch;
        /// <summary>
        /// True while a position swap (triggered by SwitchPosition) waits for its second row;
        /// ItemSelected events are ignored until it is finished or cancelled.
        /// </summary>
        private bool _switchingPosition;
        /// <summary>
        /// True while a player swap started by ItemSelected waits for its second row.
        /// </summary>
        private bool _switchingPlayer;
        /// <summary>
        /// Stays true until Initialize finishes, so the first UpdateScreen and SetLineupFilterType
        /// calls skip PopulateScreen and focus changes; Display populates the lists afterwards.
        /// </summary>
        private bool _firstRun = true;
        /// <summary>
        /// True from ShowInfoCards until the HideInfoCards callback runs; swipes and scroll-list
        /// events are ignored while it is set.
        /// </summary>
        private bool _showingInfoCard;

        /// <summary>
        /// Renderers of the top list, cached in Display after PopulateScreen so
        /// UpdatePositionSwapCallouts can flag them all at once.
        /// </summary>
        private ManageRostersRenderer[] _lineupListRenderers;

        protected ManageRostersVariables _menuVariables = null;
        private PlayerInfoPanelSidePanelVariables _leftPlayerInfoPanelVariables;
        private PlayerInfoPanelSidePanelVariables _rightPlayerInfoPanelVariables;
        private PlayerInfoPanelBadgeVariables _badgeVariables;
        private PlayerInfoPanelColoredLayerVariables _leftPanelColoredLayerVariables;
        private PlayerInfoPanelColoredLayerVariables _rightPanelColoredLayerVariables;
      
        private int _currentTeamIdx;

        /// <summary>
        /// Per-team row lists indexed by sorted team index. UpdateScreen rebuilds _bench and
        /// _bullpen for the current team and UpdateReserves rebuilds _reserves, so entries for
        /// teams not yet shown remain null.
        /// </summary>
        private List<RostersPlayerData>[] _bench = new List<RostersPlayerData>[_kNumTeams];
        private List<RostersPlayerData>[] _bullpen = new List<RostersPlayerData>[_kNumTeams];
        private List<RostersPlayerData>[] _reserves = new List<RostersPlayerData>[_kNumTeams];
        /// <summary>
        /// Working copy of every team's roster, in the same sorted order as teamInfos. All swap
        /// helpers edit these objects in place, and SaveRosterChanges pushes them back into the
        /// RBITeam objects.
        /// </summary>
        private List<RBITeam.CompleteRosterData> _completeRosterDatas = new List<RBITeam.CompleteRosterData>();

        /// <summary>
        /// Pending first pick of a two-step swap: the list it came from, its block index, its row
        /// data and, for position swaps, its original fielding position. _selectedIndex holds the
        /// row, with -1 meaning nothing is picked.
        /// </summary>
        private UIScrollList<RostersPlayerData> _selectedList;
        private int _selectedLineup;
        private RostersPlayerData _selectedData;
        private eRBITeamPosition _selectedPosition;

        /// <summary>
        /// Row that currently has focus inside the block at _currentLineup; _prevIndex remembers
        /// the last focused row in the selected list so ItemFocused can tell the direction of
        /// travel.
        /// </summary>
        private int _index;
        private int _prevIndex;

        /// <summary>
        /// Whether the right-hand player panel should be revealed; set when a first pick is made
        /// and cleared once the swap finishes or is cancelled.
        /// </summary>
        private bool _showingRightPlayerInfo;

        /// <summary>
        /// _lineupDirty is set by any completed swap and reported through LineupDirty;
        /// _currTeamDirty is also set by swaps but is cleared whenever another team is shown, so it
        /// only covers the current team.
        /// </summary>
        private bool _lineupDirty;
        private bool _currTeamDirty;
      
        /// <summary>
        /// Sorted team indices whose closer slot was vacated by a pitcher swap; a team can appear
        /// more than once, and SaveRosterChanges picks a new closer for each listed team before
        /// clearing the list.
        /// </summary>
        private List<int> _newClosersRequired;
        
        /// <summary>
        /// Roster size as an eRosterSizes value. Size_25 shows the reserves panel; Size_16 hides
        /// reserves and leaves Rotation out of the filter cycle.
        /// </summary>
        private int _rosterSize;
        /// <summary>
        /// Rows of the top list: up to nine batters in batting order, or the rotation pitchers when
        /// the Rotation filter is active.
        /// </summary>
        private List<RostersPlayerData> _lineup;

        /// <summary>
        /// Team info for every team, sorted by name in Initialize; every "team index" in this class
        /// refers to a position in this list.
        /// </summary>
        private List<MLBTeamInfo> teamInfos;

        /// <summary>
        /// Roster variant used for all player and team lookups; SetScreenMode replaces it with the
        /// active season's variant in franchise and postseason modes.
        /// </summary>
        private eRosterType rosterType = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType;

        /// <summary>
        /// Both fields receive the same value in SetLineupFilterType, but _curLineupType is
        /// assigned only after the reserves re-sort, so during that sort it still holds the
        /// previous filter.
        /// </summary>
        private ManageRostersView.eLineupType _lineupFilterType;
        private ManageRostersView.eLineupType _curLineupType;

        private bool _isDataLoaded;

        /// <summary>
        /// The three lists in eNavBlock order; rebuilt by PopulateScreen and PopulateReserves so a
        /// block value cast to int selects the matching list.
        /// </summary>
        private UIScrollList<RostersPlayerData>[] _currentList;
        private UIScrollList<RostersPlayerData> _lineupList;
        private UIScrollList<RostersPlayerData> _benchList;
        private UIScrollList<RostersPlayerData> _reservesList;

        /// <summary>
        /// Index into _currentList of the block that has focus, not a lineup type; reset to the
        /// lineup block by PopulateReserves.
        /// </summary>
        private int _currentLineup;
        private int _selectedIndex = -1;

        /// <summary>
        /// When set, Display adds the load/delete prompt and the right bumper opens the load/delete
        /// screen.
        /// </summary>
        private bool _isGlobalRosterEditionEnable;

        // Nav structures
        private List<List<GameObject>>[] _currentNav;
        /// <summary>
        /// Focus navigation rows, one single-element list per renderer; rebuilt each time the
        /// matching scroll list is repopulated because its renderers change.
        /// </summary>
        private List<List<GameObject>> _lineupNav;
        private List<List<GameObject>> _benchNav;
        private List<List<GameObject>> _reservesNav;
        /// <summary>
        /// Blocks greyed out while a swap is pending; cleared whenever a swap completes or is
        /// cancelled.
        /// </summary>
        private List<ManageRostersView.eNavBlock> _unnavigable = new List<ManageRostersView.eNavBlock>();

        // Prompts
        private List<ButtonPrompt> _buttonPrompts;
        /// <summary>
        /// False when the focused row, or the pending pick, is a pitcher-batting or empty entry;
        /// drives whether the info-card prompt is usable.
        /// </summary>
        private bool _shouldEnableInfoCardCallout = true;

        // Animation Parameters
        private bool _isOutroAnimPlaying = false; // False when animation is being triggered 
        private bool _isIntroAnimFinished = false; // To control action buttons during intro anim
        /// <summary>
        /// Set from outside through IsPlayerSwapAnimPlaying; while true both input handlers ignore
        /// all input.
        /// </summary>
        private bool _isPlayerSwapAnimPlaying = false;

        // Analog input
        private bool _directionalInputPressed = false;
        private InputUtils.eInputQuadrant _directionalInput;
        #endregion Private Variables

        #region Public Variables
        public GFContextLib.GFContext Context = null;
        #endregion Public Variables

        #region Private ViewModel Variables
        /// <summary>
        /// Backing field for CurrentNavBlock; change it through the property so focus and prompts
        /// follow.
        /// </summary>
        private eNavBlock _currentNavBlock;
        #endregion Private ViewModel Variables

        #region Properties
        public ManageRostersView.eScreenMode ScreenMode
        {
            get
            {
                return _screenMode;
            }
            set
            {
                _screenMode = value;
            }
        }

        /// <summary>
        /// Maps the current sorted team index back to its eTeam value.
        /// </summary>
        public eTeam CurrentTeam
        {
            get
            {
                return teamInfos[_currentTeamIdx].Id;
            }
        }

        public bool LineupDirty
        {
            get
            {
                return _lineupDirty;
            }
        }

        public int RosterSize
        {
            get
            {
                return _rosterSize;
            }
        }

        public ManageRostersView.eLineupType CurLineupType
        {
            get
            {
                return _curLineupType;
            }
        }

        public bool IsDataLoaded
        {
            get
            {
                return _isDataLoaded;
            }
        }

        /// <summary>
        /// Converts a sorted team index to its eTeam; out-of-range indices such as -1 or 30 return
        /// eTeam.None.
        /// </summary>
        public eTeam GetTeamIdFromIndex(int index)
        {
            if (index >= 0 && index < teamInfos.Count)
            {
                return teamInfos[index].Id;
            }

            return eTeam.None;
        }

        public bool IsGlobalRosterEditionEnable
        {
            get
            {
                return _isGlobalRosterEditionEnable;
            }
            set
            {
                _isGlobalRosterEditionEnable = value;
            }
        }

        public bool IsPlayerSwapAnimPlaying
        {
            get
            {
                return _isPlayerSwapAnimPlaying;
            }
            set
            {
                _isPlayerSwapAnimPlaying = value;
            }
        }
        #endregion Properties

        #region ViewModel Variables
        /// <summary>
        /// Assigning this property always calls SetNavPointer, which moves focus and refreshes
        /// prompts, even when the block does not change.
        /// </summary>
        private eNavBlock CurrentNavBlock
        {
            get
            {
                return _currentNavBlock;
            }
            set
            {
                _currentNavBlock = value;
                SetNavPointer(_currentNavBlock);
            }
        }
        #endregion ViewModel Variables

        #region View

        public ManageRostersView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj) : base(uiScreenId, prefab, destObj)
        {
        }

        /// <summary>
        /// Subscribes the swipe handlers to both monitors and resets the prompt list before
        /// OnEntered; Hide undoes exactly these subscriptions.
        /// </summary>
        public override void Show()
        {
            base.Show();

            this.SetCommonBackgroundVisibility(true);
            _menuVariables.TeamSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _menuVariables.TeamSwipeMonitor.OnSwipeEnded += OnSwipeEnded;
            _menuVariables.LineupSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
            _menuVariables.LineupSwipeMonitor.OnSwipeEnded += OnSwipeEnded;

            ManagerSingleton<PromptsManager>.Instance.Clear();
            _buttonPrompts = new List<ButtonPrompt>();

            OnEntered();
        }

        /// <summary>
        /// Starts the exit sequence: input listeners and swipe handlers are removed first so
        /// nothing reacts during the outro, and base.Hide runs later from OnAnimationFinished when
        /// the Outro clip ends.
        /// </summary>
        public override void Hide()
        {
            _isOutroAnimPlaying = true;

            RemoveInputBackListener();
            RemoveInputGenericListener();

            _menuVariables.TeamSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _menuVariables.TeamSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;
            _menuVariables.LineupSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
            _menuVariables.LineupSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;

            UIScreenViewMgr.Instance.FocusController.Deactivate();

            ManagerSingleton<PromptsManager>.Instance.Clear();
            _buttonPrompts.Clear();
            _buttonPrompts = null;

            // Clears the mobile navigation buttons' click handlers; ActivateInputs adds them again
            // on the next entry.
            for (int i = 0; i < (int)eMobileNav.Count; i++)
            {
                _menuVariables.NavRosterTypeButtons[i].onClick.Clear();
                _menuVariables.NavRosterTeamButtons[i].onClick.Clear();
            }

            PlayAnim(ManageRostersVariables.eAnimationList.Outro);
        }

        /// <summary>
        /// Records the starting x position for whichever monitor raised the swipe; the monitor is
        /// identified by instance id because both monitors share these handlers.
        /// </summary>
        public void OnSwipeStarted(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
        {
            if (mntr.GetInstanceID() == _menuVariables.TeamSwipeMonitor.GetInstanceID())
            {
                _teamSwipeCache = swipePos.x;
            }
            else if (mntr.GetInstanceID() == _menuVariables.LineupSwipeMonitor.GetInstanceID())
            {
                _lineupSwipeCache = swipePos.x;
            }
        }

        /// <summary>
        /// Decides the swipe direction by comparing the end x with the cached start x; equal
        /// positions do nothing except reset the cache.
        /// </summary>
        public void OnSwipeEnded(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
        {
            if (_showingInfoCard)
            {
                return;
            }

            if (mntr.GetInstanceID() == _menuVariables.TeamSwipeMonitor.GetInstanceID())
            {
                // A rightward team swipe advances to the next team only when no info-card scrim is
                // showing and the RT prompt is active; SetCityChangingPrompts hides that prompt in
                // franchise mode, which disables team swiping there.
                if (swipePos.x > _teamSwipeCache)
                {
                    if (!_menuVariables.InfoCardsOverlay.InforCardScrim.activeInHierarchy && _menuVariables.RtPrompt.activeInHierarchy)
                    {
                        DispatchEvent(UIEventID.eManageRostersTeamIncreased, _currentTeamIdx);
                    }
                }
                else if (swipePos.x < _teamSwipeCache)
                {
                    if (!_menuVariables.InfoCardsOverlay.InforCardScrim.activeInHierarchy && _menuVariables.LtPrompt.activeInHierarchy)
                    {
                        DispatchEvent(UIEventID.eManageRostersTeamDecreased, _currentTeamIdx);
                    }
                }

                _teamSwipeCache = 0;
            }
            else if (mntr.GetInstanceID() == _menuVariables.LineupSwipeMonitor.GetInstanceID())
            {
                // Lineup swipes cycle the filter and wrap around. On a 16-man roster a right swipe
                // from RHwDH (3) returns to LHnoDH (0); otherwise it goes to Rotation (4), and
                // from Rotation to LHnoDH. Left swipes mirror this.
                if (swipePos.x > _lineupSwipeCache)
                {
                    SetRosters();
                    if (_rosterSize == (int)eRosterSizes.Size_16)
                    {
                        SetLineupFilterType(_lineupFilterType == ManageRostersView.eLineupType.RHwDH ? ManageRostersView.eLineupType.LHnoDH : (ManageRostersView.eLineupType)(_lineupFilterType + 1));
                    }
                    else
                    {
                        SetLineupFilterType(_lineupFilterType == ManageRostersView.eLineupType.Rotation ? ManageRostersView.eLineupType.LHnoDH : (ManageRostersView.eLineupType)(_lineupFilterType + 1));
                    }
                }
                else if (swipePos.x < _lineupSwipeCache)
                {
                    SetRosters();
                    if (_rosterSize == (int)eRosterSizes.Size_16)
                    {
                        SetLineupFilterType((ManageRostersView.eLineupType)(_lineupFilterType == ManageRostersView.eLineupType.LHnoDH ? ManageRostersView.eLineupType.RHwDH : _lineupFilterType - 1));
                    }
                    else
                    {
                        SetLineupFilterType((ManageRostersView.eLineupType)(_lineupFilterType == ManageRostersView.eLineupType.LHnoDH ? ManageRostersView.eLineupType.Rotation : _lineupFilterType - 1));
                    }
                }

                _lineupSwipeCache = 0;
            }
        }

        /// <summary>
        /// Builds all data before Display runs: creates the three scroll lists, loads and sorts the
        /// team list, sets the roster size and screen mode, copies every team's roster, then
        /// selects the starting team and filter while _firstRun still suppresses on-screen
        /// population.
        /// </summary>
        public void Initialize()
        {
            _isDataLoaded = false;

            // Link lists
            _lineupList = new UIScrollList<RostersPlayerData>(_menuVariables.LineupListContainer, _menuVariables.RendererPrefab, _kNumberOfVisibleItems, _kLineupButtonDelta);
            _lineupList.OnScrollListEvent += OnScrollListEvent;
            _benchList = new UIScrollList<RostersPlayerData>(_menuVariables.BenchListContainer, _menuVariables.RendererPrefab, _kNumberOfVisibleBenchItems, _kLineupButtonDelta);
            _benchList.OnScrollListEvent += OnScrollListEvent;
            _reservesList = new UIScrollList<RostersPlayerData>(_menuVariables.ReservesListContainer, _menuVariables.RendererPrefab, _kNumberOfVisibleReserves, _kLineupButtonDelta);
            _reservesList.OnScrollListEvent += OnScrollListEvent;

            // Animation events
            _menuVariables.OnAnimationFinished += OnAnimationFinished;
            _newClosersRequired = new List<int>();
            // Creates the list of closer repairs; it must exist before any pitcher swap can add to
            // it.
            teamInfos = new List<MLBTeamInfo>();

            for (int i = 0; i < _kNumTeams; i++)
            {
                teamInfos.Add(ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo((eTeam)i));
            }
            // Sorts the teams by name, so the index of a team in every per-team array from here on
            // is its alphabetical position rather than its eTeam value.
            teamInfos = teamInfos.OrderBy(team => team.Name).ToList();

            // Exhibition games can change roster sizes
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Exhibition || ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.None)
            {
                // Exhibition play, and the case with no game mode, always uses the 25-man size;
                // other modes take the size stored on the active season.
                _rosterSize = (int)eRosterSizes.Size_25;
            }
            else
            {
                ISeason activeSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;

                _rosterSize = activeSeason.RosterSize;
            }

            // Must run before the roster copy below, because in franchise and postseason it
            // replaces rosterType with the season's roster variant.
            SetScreenMode();

            // Set team list and set local teams
            for (int i = 0; i < teamInfos.Count; i++)
            {
                // Fills _completeRosterDatas and _teamNames in the same sorted order, keeping them
                // parallel to teamInfos.
                RBITeam curTeam = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(teamInfos[i].Id, rosterType);
                _completeRosterDatas.Add(curTeam.GetCompleteRosterData(_rosterSize));

                _teamNames[i] = teamInfos[i].Name;
            }

            // Hides the reserves panel for any size other than 25 and shrinks the bench backing
            // from 246 to 145 to match.
            if (_rosterSize != (int)eRosterSizes.Size_25)
            {
                _menuVariables.FullRosterListPanel.SetActive(false);
                _menuVariables.BenchListBacking.height = 145;
            }
            else
            {
                _menuVariables.FullRosterListPanel.SetActive(true);
                _menuVariables.BenchListBacking.height = 246;
            }

            // Starts focus in the lineup block (index 0).
            _currentLineup = 0;

            // Init starting types
            SetDefaultCity();
            // Loads the starting team's rows; SetDefaultCity has already chosen _currentTeamIdx
            // according to the screen mode.
            SetTeamFilterType(_currentTeamIdx);

            // The first filter shown is the right-handed lineup, with the DH variant chosen when
            // the starting team uses a DH.
            eLineupType type = eLineupType.RHnoDH;
            if (teamInfos[_currentTeamIdx].UsesDH)
            {
                type = eLineupType.RHwDH;
            }

            SetLineupFilterType(type);

            SetCityChangingPrompts();

            // Clears the first-run flag so later filter or team changes repopulate the lists, and
            // resets the animation gates; inputs stay blocked until the intro clip finishes.
            _firstRun = false;
            _isIntroAnimFinished = false;
            _isOutroAnimPlaying = false;
            _isPlayerSwapAnimPlaying = false;
            _isDataLoaded = true;
        }

        /// <summary>
        /// Fills the lists on screen, builds the prompt bar and starts the intro animation; input
        /// is activated only once that animation reports it has finished.
        /// </summary>
        public void Display()
        {
            PopulateScreen();
            // Caches the top-list renderers only after PopulateScreen has created them.
            _lineupListRenderers = _menuVariables.LineupList.GetComponentsInChildren<ManageRostersRenderer>();

            PopulateReserves();

            SetFocusGroup(0);
            ManagerSingleton<PromptsManager>.Instance.Clear();
            _buttonPrompts = new List<ButtonPrompt>
            {
                new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSwapPlayer),
                new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard)
            };

            // The load/delete prompt appears only when global roster editing is on, matching the
            // right-bumper handling in OnGenericInput.
            if (IsGlobalRosterEditionEnable)
            {
                _buttonPrompts.Add(new ButtonPrompt(PromptType.eRB_Button, UILocalization.kManageRosterListLoadDeleteTitle));
            }

            // The position-swap prompt is left out for the Rotation filter, because position swaps
            // only apply to batting lineups.
            if (_curLineupType != ManageRostersView.eLineupType.Rotation)
            {
                _buttonPrompts.Add(new ButtonPrompt(PromptType.eX_Button, UILocalization.kPromptSwapPosition));                
            }

            // List passed to the prompts manager as always-usable prompts; it holds the info-card
            // prompt only when the info-card callout is currently disabled.
            List<PromptType> alwaysUsable = new List<PromptType>();

            if (!_shouldEnableInfoCardCallout)
            {
                alwaysUsable.Add(PromptType.eY_Button);
            }

            ManagerSingleton<PromptsManager>.Instance.Set(_buttonPrompts, true, alwaysUsable);
            PlayAnim(ManageRostersVariables.eAnimationList.Intro);
        }

        /// <summary>
        /// Called from OnAnimationFinished once the intro ends. It registers the generic input
        /// listener, rebinds the four mobile buttons and the back listener, and activates the focus
        /// controller.
        /// </summary>
        private void ActivateInputs()
        {
            AddInputGenericListener(OnGenericInput);
            for (int i = 0; i < (int)eMobileNav.Count; i++)
            {
                // Clears any earlier handlers first so repeated activation does not stack
                // duplicate delegates on the same button.
                _menuVariables.NavRosterTypeButtons[i].onClick.Clear();
                _menuVariables.NavRosterTeamButtons[i].onClick.Clear();
            }

            // Mobile filter buttons follow the same wrap-around rules as lineup swipes: Left steps
            // the filter down, Right steps it up, with 16-man rosters skipping Rotation.
            EventDelegate.Add(_menuVariables.NavRosterTypeButtons[(int)ManageRostersView.eMobileNav.Left].onClick, delegate
            {
                SetRosters();
                UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eDecrease);

                if (_rosterSize == (int)eRosterSizes.Size_16)
                {
                    SetLineupFilterType(_lineupFilterType == ManageRostersView.eLineupType.LHnoDH ? ManageRostersView.eLineupType.RHwDH : (ManageRostersView.eLineupType)(_lineupFilterType - 1));
                }
                else
                {
                    SetLineupFilterType(_lineupFilterType == ManageRostersView.eLineupType.LHnoDH ? ManageRostersView.eLineupType.Rotation : (ManageRostersView.eLineupType)(_lineupFilterType - 1));
                }
            }
            );

            EventDelegate.Add(_menuVariables.NavRosterTypeButtons[(int)ManageRostersView.eMobileNav.Right].onClick, delegate
            {
                SetRosters();
                UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eIncrease);

                if (_rosterSize == (int)eRosterSizes.Size_16)
                {
                    SetLineupFilterType(_lineupFilterType == ManageRostersView.eLineupType.RHwDH ? ManageRostersView.eLineupType.LHnoDH : (ManageRostersView.eLineupType)(_lineupFilterType + 1));
                }
                else
                {
                    SetLineupFilterType(_lineupFilterType == ManageRostersView.eLineupType.Rotation ? ManageRostersView.eLineupType.LHnoDH : (ManageRostersView.eLineupType)(_lineupFilterType + 1));
                }
            }
            );
            
            // Mobile Team Nav Buttons
            EventDelegate.Add(_menuVariables.NavRosterTeamButtons[(int)ManageRostersView.eMobileNav.Left].onClick, delegate
            {
                // Team buttons act only in regular mode. Any revealed right-hand panel is hidden
                // first, then the team change is requested through an event carrying the current
                // sorted index.
                if (_screenMode == eScreenMode.Regular)
                {
                    if (_showingRightPlayerInfo)
                    {
                        _showingRightPlayerInfo = false;
                        PlayAnim(ManageRostersVariables.eAnimationList.HideRightPlayer);
                        DisplayPlayerData();
                    }

                    _menuVariables.LtPrompt.transform.localScale = new Vector3(kBumperReleaseScale, kBumperReleaseScale, kBumperReleaseScale);
                    SetRosters();
                    DispatchEvent(UIEventID.eManageRostersTeamDecreased, _currentTeamIdx);
                }
            }
            );

            EventDelegate.Add(_menuVariables.NavRosterTeamButtons[(int)ManageRostersView.eMobileNav.Right].onClick, delegate
            {
                if (_screenMode == eScreenMode.Regular)
                {
                    if (_showingRightPlayerInfo)
                    {
                        _showingRightPlayerInfo = false;
                        PlayAnim(ManageRostersVariables.eAnimationList.HideRightPlayer);
                        DisplayPlayerData();
                    }

                    _menuVariables.RtPrompt.transform.localScale = new Vector3(kBumperReleaseScale, kBumperReleaseScale, kBumperReleaseScale);
                    SetRosters();
                    DispatchEvent(UIEventID.eManageRostersTeamIncreased, _currentTeamIdx);
                }
            }
            );
            
            AddInputBackListener(OnBackInput);

            UIScreenViewMgr.Instance.FocusController.Activate();
        }

        /// <summary>
        /// Finds the screen's variables component and fills the five filter labels in eLineupType
        /// order so _lineupFilter can be indexed by the filter value.
        /// </summary>
        protected override void ResolveAssets()
        {
            _menuVariables = uiObject.GetComponent<ManageRostersVariables>();
            _menuVariables.ScreenTitle.text = UILocalization.kManageRostersLabel;

            _lineupFilter[(int)ManageRostersView.eLineupType.LHnoDH] = UILocalization.kLineupFilterType1;
            _lineupFilter[(int)ManageRostersView.eLineupType.LHwDH] = UILocalization.kLineupFilterType2;
            _lineupFilter[(int)ManageRostersView.eLineupType.RHnoDH] = UILocalization.kLineupFilterType3;
            _lineupFilter[(int)ManageRostersView.eLineupType.RHwDH] = UILocalization.kLineupFilterType4;
            _lineupFilter[(int)ManageRostersView.eLineupType.Rotation] = UILocalization.kLineupFilterType5;

            Transform manageRostersFrontPanel = uiObject.transform.FindChild("ManageRostersFrontPanel");
            
            InitPlayerInfoPanels();        
        }

        /// <summary>
        /// Initializes all of the variables related to the two side panels info cards
        /// </summary>
        private void InitPlayerInfoPanels()
        {
            // Caches the variable components of both side panels, their colored layers and the
            // team badge.
            Transform manageRostersFrontPanel = uiObject.transform.FindChild("ManageRostersFrontPanel");
            Transform leftPlayerInfo = _menuVariables.LeftPanel.transform;
            Transform rightPlayerInfo = _menuVariables.RightPanel.transform;
            Transform leftBackingColoredLayer = _menuVariables.LeftColorLayer.transform;
            Transform rightBackingColoredLayer = _menuVariables.RightColorLayer.transform;

            //PlayerInfoPanel
            _leftPlayerInfoPanelVariables = leftPlayerInfo.gameObject.GetComponent<PlayerInfoPanelSidePanelVariables>();
            _rightPlayerInfoPanelVariables = rightPlayerInfo.gameObject.GetComponent<PlayerInfoPanelSidePanelVariables>();
            _leftPanelColoredLayerVariables = leftBackingColoredLayer.gameObject.GetComponent<PlayerInfoPanelColoredLayerVariables>();
            _rightPanelColoredLayerVariables = rightBackingColoredLayer.gameObject.GetComponent<PlayerInfoPanelColoredLayerVariables>();

            // Only the left player panel starts visible; the right one is shown for the second row
            // of a pending swap.
            _leftPlayerInfoPanelVariables.PlayerInfo.SetActive(true);
            _rightPlayerInfoPanelVariables.PlayerInfo.SetActive(false);

            //Badge
            Transform badgeTeamLogoObject = manageRostersFrontPanel.FindChild("BadgeTeamLogo");
            badgeTeamLogoObject.gameObject.SetActive(true);
            _badgeVariables = badgeTeamLogoObject.gameObject.GetComponent<PlayerInfoPanelBadgeVariables>();
        }

        /// <summary>
        /// Back on the primary device either closes an open info card, cancels a pending swap or
        /// leaves the screen, checked in that order.
        /// </summary>
        private void OnBackInput(bool isDown, GameFramework.Device device)
        {
            if (isDown && device == PrimaryDevice)
            {
                if (!_showingInfoCard)
                {
                    // A swap is pending: restore the focused row's highlight, clear both swap
                    // modes, ungrey every block and unselect the picked renderer.
                    if (_selectedIndex != -1)
                    {
                        // Cancel swapping player
                        UpdatePositionSwapCallouts(false);
                        ((ManageRostersRenderer)_currentList[_currentLineup].Renderers[_index]).SetHighlighted();
                        _switchingPlayer = false;
                        _switchingPosition = false;
                        GrayOutNav(_currentList[(int)ManageRostersView.eNavBlock.Bench], false);
                        GrayOutNav(_currentList[(int)ManageRostersView.eNavBlock.Lineup], false);
                        if (_rosterSize != (int)eRosterSizes.Size_16)
                        {
                            // The reserves list is only greyed or ungreyed when the roster size is
                            // not 16, because 16-man rosters have no reserves.
                            GrayOutNav(_currentList[(int)ManageRostersView.eNavBlock.Reserves], false);
                        }
                        _unnavigable.Clear();

                        // Cancel Renderer
                        ((ManageRostersRenderer)_selectedList.Renderers[_selectedIndex]).SetUnselected();

                        _selectedIndex = -1;

                        // Update prompts
                        ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, true);

                        // Recomputes the info-card callout for the focused row: pitcher-batting
                        // and empty entries disable both the info card and, in the lineup block,
                        // position swapping.
                        int curPlayerId = _currentList[_currentLineup].Data[_index].PlayerId;
                        _shouldEnableInfoCardCallout = !(curPlayerId == RBITeam.kPitcherBatterEntryId || curPlayerId == kEmptyLineupSlotPlayerId);
                        ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, _shouldEnableInfoCardCallout);

                        // If lineup, check for position switching
                        if (_currentLineup == (int)ManageRostersView.eNavBlock.Lineup)
                        {
                            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, _shouldEnableInfoCardCallout);
                        }
                    }
                    else
                    {
                        // Nothing is pending, so back leaves the screen.
                        SetRosters();
                        OnBackSelected(null, true);
                    }
                }
                else
                {
                    // Check if info card is showing
                    HideInfoCards();
                }
            }
        }

        /// <summary>
        /// Unsubscribes the list and animation handlers that Initialize added before releasing the
        /// variables component.
        /// </summary>
        public override void Destroy()
        {
            base.Reset();
            _lineupList.OnScrollListEvent -= OnScrollListEvent;
            _benchList.OnScrollListEvent -= OnScrollListEvent;
            _reservesList.OnScrollListEvent -= OnScrollListEvent;
            _menuVariables.OnAnimationFinished -= OnAnimationFinished;
            _menuVariables = null;
            base.Destroy();
        }

        /// <summary>
        /// Input is accepted only from the primary device, after the intro animation, and while no
        /// swap animation is playing; only presses (isDown) are handled.
        /// </summary>
        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, GameFramework.Device device)
        {
            if (device == PrimaryDevice && !_isPlayerSwapAnimPlaying && _isIntroAnimFinished)
            {
                if (isDown)
                {
                    switch (input)
                    {
                        // Position swapping
                        case UIFocusController.GenericInputs.Action1:
                            // Action1 starts or completes a position swap. It requires that the
                            // focused row and any pending pick are real players, that focus is in
                            // the lineup block, that no player swap is pending and that the filter
                            // is not Rotation.
                            int curPlayerId = _currentList[_currentLineup].Data[_index].PlayerId;
                            bool selectedIndexCheck = curPlayerId != RBITeam.kPitcherBatterEntryId && curPlayerId != kEmptyLineupSlotPlayerId;

                            bool curIndexCheck = _selectedIndex == -1;
                            if (!curIndexCheck)
                            {
                                int entryPlayerId = _currentList[_selectedLineup].Data[_selectedIndex].PlayerId;
                                curIndexCheck = entryPlayerId != RBITeam.kPitcherBatterEntryId && entryPlayerId != kEmptyLineupSlotPlayerId;
                            }

                            // If lineup pitcher/batting entry positions share same entry (and neither are empty)
                            if (selectedIndexCheck && curIndexCheck &&
                                _currentLineup == (int)ManageRostersView.eNavBlock.Lineup &&
                                !_switchingPlayer &&
                                _curLineupType != ManageRostersView.eLineupType.Rotation)
                            {
                                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, false);
                                SwitchPosition();

                                // Marks changes after SwitchPosition, whether the call started or
                                // finished the swap.
                                _lineupDirty = true;
                                _currTeamDirty = true;

                                DisplayPlayerData();

                                if (_showingRightPlayerInfo)
                                {
                                    PlayAnim(ManageRostersVariables.eAnimationList.RevealRightPlayer);
                                }
                                else
                                {
                                    PlayAnim(ManageRostersVariables.eAnimationList.HideRightPlayer);
                                }
                            }
                            break;

                        // Show player info card
                        case UIFocusController.GenericInputs.Action2:
                            // Action2 opens the info card, using the same player checks for the
                            // focused row and any pending pick.
                            int curId = _currentList[_currentLineup].Data[_index].PlayerId;
                            bool showCurCheck = curId != RBITeam.kPitcherBatterEntryId && curId != kEmptyLineupSlotPlayerId;

                            bool showIndexCheck = _selectedIndex == -1;
                            if (!showIndexCheck)
                            {
                                int entryPlayerId = _currentList[_selectedLineup].Data[_selectedIndex].PlayerId;
                                showIndexCheck = entryPlayerId != RBITeam.kPitcherBatterEntryId && entryPlayerId != kEmptyLineupSlotPlayerId;
                            }

                            if (showCurCheck && showIndexCheck)
                            {
                                // If not first selection, show the right info card
                                if (_selectedIndex != -1 && (_selectedIndex != _index || _selectedList != _currentList[_currentLineup]))
                                {
                                    // When a different row from the pending pick has focus, both
                                    // cards are shown side by side; otherwise only the focused
                                    // player's card is shown.
                                    ShowInfoCards((int)device, true);
                                }
                                else
                                {
                                    ShowInfoCards((int)device);
                                }

                                UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eOpen);
                            }
                            
                            break;

                        // Handle close info card
                        case UIFocusController.GenericInputs.Back:
                            // The generic Back input closes the info cards and hides the
                            // right-hand panel if it was revealed.
                            UISound.Play(UISound.SoundType.eBack, UISound.SoundEvent.eUnready);
                            HideInfoCards();
                            if (_showingRightPlayerInfo)
                            {
                                _showingRightPlayerInfo = false;
                                PlayAnim(ManageRostersVariables.eAnimationList.HideRightPlayer);
                                DisplayPlayerData();
                            }      
                            break;

                        // The right bumper opens the load/delete screen only when global roster
                        // editing is enabled.
                        case UIFocusController.GenericInputs.RightBumper:
                            if (IsGlobalRosterEditionEnable)
                            {
                                HideInfoCards();
                                DispatchEvent(UIEventID.eManageRostersOpenLoadDeleteScreen, device);
                                UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eOpen);
                            }
                            break;

                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Row count of the list for the given block; _currentList must already be built by
        /// PopulateScreen.
        /// </summary>
        public int GetListSize(eNavBlock nav)
        {
            return _currentList[(int)nav].Data.Count;
        }

        /// <summary>
        /// Rebuilds the top-list rows and the bench or bullpen rows for the current team from the
        /// given roster, using the lineup order chosen by the current filter. Rows are only pushed
        /// to the scroll lists after the first run.
        /// </summary>
        public void UpdateScreen(RBITeam.CompleteRosterData rosterData)
        {
            _lineup = new List<RostersPlayerData>();
            _bench[_currentTeamIdx] = new List<RostersPlayerData>();
            _bullpen[_currentTeamIdx] = new List<RostersPlayerData>();

            int lineupSelectValue = GetLineupOrderFromLineupType();
            TeamPlayerStats teamPlayerStats = null;

            if (_screenMode == eScreenMode.Franchise)
            {
                // In franchise mode, season statistics for the current team are fetched once here
                // and passed into FillPlayerData for each player.
                teamPlayerStats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason.GetTeamPlayerStatsForTeam(teamInfos[_currentTeamIdx].Id);
            }

            // For batting filters the lineup list is split: entries 0 to 8 are the batting order,
            // and everything after is the bench.
            if (lineupSelectValue != (int)eLineupOption.PitcherOnly)
            {
                for (int i = 0; i < rosterData.Lineups[lineupSelectValue].Count; i++)
                {
                    var playerId = rosterData.Lineups[lineupSelectValue][i].PlayerId;

                    RostersPlayerData player = new RostersPlayerData();
                    player.Position = rosterData.Lineups[lineupSelectValue][i].RbiPosition;
                    player.NaturalPosition = rosterData.Lineups[lineupSelectValue][i].RbiPosition;

                    FillPlayerData(player, playerId, teamPlayerStats);

                    // Batting slots are numbered 1 to 9; bench rows get lineup number 0. For
                    // example, entry 11 becomes the third bench row, which swap helpers map back
                    // to entry 11 by adding 9.
                    if (i < 9)
                    {
                        player.LineupNumber = i + 1;
                        _lineup.Add(player);
                    }
                    else
                    {
                        player.LineupNumber = 0;
                        _bench[_currentTeamIdx].Add(player);
                    }
                }
            }
            else
            {
                for (int i = 0; i < rosterData.Pitchers.Count; i++)
                {
                    var playerId = rosterData.Pitchers[i].PlayerId;

                    RostersPlayerData player = new RostersPlayerData();
                    player.Position = eRBITeamPosition.StartingPitcher;
                    player.NaturalPosition = eRBITeamPosition.StartingPitcher;

                    FillPlayerData(player, playerId, teamPlayerStats);

                    // Pitchers with a real rotation slot go to the top list and keep that slot
                    // number; unassigned pitchers and the closer go to the bullpen.
                    if (rosterData.Pitchers[i].RotationPosition != -1 && rosterData.Pitchers[i].RotationPosition != RBITeam.kCloserPitcherRotationPosition)
                    {
                        player.LineupNumber = rosterData.Pitchers[i].RotationPosition;
                        _lineup.Add(player);
                    }
                    else
                    {
                        // Bullpen rows are numbered in arrival order, so the first bullpen pitcher
                        // gets 1, the next 2, and so on.
                        player.LineupNumber = _bullpen[_currentTeamIdx].Count + 1;
                        _bullpen[_currentTeamIdx].Add(player);
                    }
                }
            }

            if (!_firstRun)
            {
                PopulateScreen();
            }
        }

        /// <summary>
        /// Fills the display fields of a row. Pitcher-batting and empty entries get a label and no
        /// stats; real players get their name, sides and either franchise season stats or their
        /// stored ratings.
        /// </summary>
        private void FillPlayerData(RostersPlayerData player, int playerId, TeamPlayerStats teamPlayerStats)
        {
            PlayerData curPlayerData = null;
            player.PlayerId = playerId;
            if (playerId == RBITeam.kPitcherBatterEntryId)
            {
                player.PlayerName = UILocalization.kPitcherLineupLabel;
            }
            else if (playerId == kEmptyLineupSlotPlayerId)
            {
                player.PlayerName = UILocalization.kEmptyLineupLabel;
            }
            else
            {
                curPlayerData = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(playerId);
                // Shortens the name to an initial plus the last name, for example first name
                // "John" and last name "Doe" become "J. Doe".
                player.PlayerName = curPlayerData.FirstName[0] + ". " + curPlayerData.LastName;
                player.Handedness = curPlayerData.BatSide;
                player.ThrowSide = curPlayerData.ThrowSide;
            }

            if (playerId != RBITeam.kPitcherBatterEntryId && playerId != kEmptyLineupSlotPlayerId)
            {
                player.EmptyStatsEntry = false;

                // Franchise rows use the season records in teamPlayerStats, so the caller must
                // pass non-null stats in that mode.
                if (_screenMode == eScreenMode.Franchise)
                {
                    PlayerStats playerStats = teamPlayerStats.GetPlayerStatsRecord(playerId);
                    player.StaminaMin = playerStats.SavedStamina;
                    player.StaminaMax = playerStats.MaxStamina;

                    // Record
                    player.GamesPlayedPitcher = playerStats.PitcherGames;
                    player.InningsPitched = playerStats.GetInningsPitchedAsString();
                    player.EarnedRunAverage = playerStats.GetERAasString();
                    player.StrikeOuts = playerStats.StrikeOuts;
                    player.WalksHitsInningsPitched = playerStats.GetWHIPasString();

                    player.Average = playerStats.GetAVGasString();
                    player.HomeRuns = playerStats.HomeRuns;
                    player.StolenBases = playerStats.StolenBases;

                    player.RunsBattedIn = playerStats.RunsBattedIn;
                    player.GamesPlayed = playerStats.BatterGames;
                    player.AtBats = playerStats.AtBats;
                }
                else
                {
                    // Outside franchise mode, pitching and batting fields are filled only when the
                    // matching stats object exists; for a fielder without pitching stats those
                    // fields keep their defaults.
                    if (curPlayerData.PitchingStats != null)
                    {
                        // Stamina
                        player.StaminaMin = curPlayerData.PitchingStats.Stamina;
                        player.StaminaMax = curPlayerData.PitchingStats.Stamina;

                        // Record
                        player.GamesPlayedPitcher = (int)curPlayerData.PitchingStats.GetStat(eStats.G, true);
                        player.InningsPitched = curPlayerData.PitchingStats.GetStat(eStats.IP, true).ToString("0.0");
                        player.EarnedRunAverage = curPlayerData.PitchingStats.GetStat(eStats.ERA, true).ToString("0.00");
                        player.StrikeOuts = (int)curPlayerData.PitchingStats.GetStat(eStats.SO, true);
                        player.WalksHitsInningsPitched = curPlayerData.PitchingStats.GetStat(eStats.WHIP, true).ToString("0.00");
                    }

                    if (curPlayerData.BattingStats != null)
                    {
                        // The "#.000" format drops the leading zero, so an average of 0.3 shows as
                        // ".300" and 0 shows as ".000".
                        player.Average = curPlayerData.BattingStats.GetStat(eStats.Avg, true).ToString("#.000");
                        player.HomeRuns = (int)curPlayerData.BattingStats.GetStat(eStats.HR, true);
                        player.StolenBases = (int)curPlayerData.BattingStats.GetStat(eStats.SB, true);

                        player.RunsBattedIn = (int)curPlayerData.BattingStats.GetStat(eStats.RBI, true);
                        player.GamesPlayed = (int)curPlayerData.BattingStats.GetStat(eStats.G, true);
                        player.AtBats = (int)curPlayerData.BattingStats.GetStat(eStats.AB, true);
                    }
                }
            }
            else
            {
                player.EmptyStatsEntry = true;
            }
        }

        /// <summary>
        /// Rebuilds the current team's reserve rows from the roster's reserve ids; 16-man rosters
        /// have no reserves and return at once.
        /// </summary>
        public void UpdateReserves(RBITeam.CompleteRosterData rosterData)
        {
            if (_rosterSize == (int)eRosterSizes.Size_16)
            {
                return;
            }

            List<RostersPlayerData> reserve = new List<RostersPlayerData>();
            _reserves[_currentTeamIdx] = reserve;
            
            TeamPlayerStats teamPlayerStats = null;

            if (_screenMode == eScreenMode.Franchise)
            {
                teamPlayerStats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason.GetTeamPlayerStatsForTeam(teamInfos[_currentTeamIdx].Id);
            }

            for (int i = 0; i < rosterData.Reserves.Count; i++)
            {
                var playerId = rosterData.Reserves[i];

                RostersPlayerData player = new RostersPlayerData();
                // Reserve rows take the player's natural position, since reserves have no assigned
                // field slot.
                player.Position = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(playerId).NaturalPosition;
                player.NaturalPosition = player.Position;

                FillPlayerData(player, playerId, teamPlayerStats);

                reserve.Add(player);
            }

            // Sorting also repopulates the list, but only when there are two or more rows, so the
            // check below repopulates the list itself for zero or one reserve.
            SortReserves(true);

            if (_reserves[_currentTeamIdx] == null || _reserves[_currentTeamIdx].Count <= 1)
            {
                PopulateReserves();
            }
        }

        /// <summary>
        /// Groups the current team's reserves into fielders and pitchers, with fielders first when
        /// the flag is true and pitchers first when it is false, then repopulates the list. Nothing
        /// happens for 16-man rosters or fewer than two reserves.
        /// </summary>
        private void SortReserves(bool shouldOrderFieldersFirst)
        {
            if (_rosterSize == (int)eRosterSizes.Size_16)
            {
                return;
            }

            if (_reserves[_currentTeamIdx] != null && _reserves[_currentTeamIdx].Count > 1)
            {
                _reserves[_currentTeamIdx].Sort(
                   delegate (RostersPlayerData x, RostersPlayerData y)
                   {
                       int result;
                       // Rows of the same kind compare equal; otherwise a pitcher sorts after a
                       // fielder. For example, fielder x with pitcher y returns -1, putting x
                       // first, and the sign flips when pitchers should come first.
                       if (x.Position.IsPitcher() == y.Position.IsPitcher())
                           result = 0;
                       else if (x.Position.IsPitcher())
                           result = 1;
                       else
                           result = -1;

                       if (!shouldOrderFieldersFirst)
                           result = -result;

                       return result;
                   }
                );

                PopulateReserves();
            }
        }

        /// <summary>
        /// Locks the block of the pending pick, then moves focus to the first row of the target
        /// block; assigning CurrentNavBlock refreshes the focus group and prompts.
        /// </summary>
        private void SwitchToForSwap(ManageRostersView.eNavBlock navBlock)
        {
            SetUnnavigable((ManageRostersView.eNavBlock)_selectedLineup);

            _index = 0;
            CurrentNavBlock = navBlock;
            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], PrimaryDevice, true);
        }

        /// <summary>
        /// After picking a reserve, decides where focus may go. A pitcher with the Rotation filter,
        /// or a fielder with a batting filter, moves straight to the top list; a pitcher under a
        /// batting filter may only reach the bench; in the remaining case (a fielder under
        /// Rotation) the top list is locked.
        /// </summary>
        private void SwitchToLineupIfSwapCompatible()
        {
            bool shouldSwitchToLineup = (_selectedData.Position == eRBITeamPosition.StartingPitcher || _selectedData.Position == eRBITeamPosition.ReliefPitcher);
            // && binds tighter than ||, so this reads as (pitcher and Rotation) or (not pitcher
            // and not Rotation).
            if (shouldSwitchToLineup && _curLineupType == eLineupType.Rotation || !shouldSwitchToLineup && _curLineupType != eLineupType.Rotation)
            {
                SwitchToForSwap(ManageRostersView.eNavBlock.Lineup);
            }
            else if (shouldSwitchToLineup && _curLineupType != eLineupType.Rotation)
            {
                SetUnnavigable(ManageRostersView.eNavBlock.Lineup);
                CurrentNavBlock = ManageRostersView.eNavBlock.Bench;
            }
            else
            {
                SetUnnavigable(ManageRostersView.eNavBlock.Lineup);
            }
        }

        /// <summary>
        /// Records the block as locked and greys all of its renderers.
        /// </summary>
        private void SetUnnavigable(ManageRostersView.eNavBlock navBlock)
        {
            _unnavigable.Add(navBlock);
            GrayOutNav(_currentList[(int)navBlock], true);
        }

        /// <summary>
        /// Swaps two pitcher rows between blocks, leaving each slot's lineup number in place, then
        /// mirrors the change in the team's Pitchers list and, when reserves are involved, in its
        /// reserve ids. A closer slot that changes hands loses its closer marker and the team is
        /// queued for a new closer.
        /// </summary>
        private void DoPitcherSwap(int sourceList, int sourceIdx, int destList, int destIdx)
        {
            RostersPlayerData sourceData = _currentList[sourceList].Data[sourceIdx];
            int sourcePlayerId = sourceData.PlayerId;
            int destPlayerId = _currentList[destList].Data[destIdx].PlayerId;
            int destLineupNumber = _currentList[destList].Data[destIdx].LineupNumber;
            // Swaps the row objects but keeps the slot numbers: the incoming row takes the source
            // slot's number and the outgoing row takes the destination's.
            _currentList[sourceList].Data[sourceIdx] = _currentList[destList].Data[destIdx];
            _currentList[sourceList].Data[sourceIdx].LineupNumber = sourceData.LineupNumber;
            _currentList[destList].Data[destIdx] = sourceData;
            _currentList[destList].Data[destIdx].LineupNumber = destLineupNumber;

            // Swap pitchers RBITeam structures
            if (sourceList == (int)eNavBlock.Reserves || destList == (int)eNavBlock.Reserves)
            {
                // One side is a reserve, so only the non-reserve side has a slot in Pitchers;
                // rosterList and rosterIdx pick that side.
                bool reserveSwap = sourceList == (int)eNavBlock.Reserves;
                int rosterList;
                int rosterIdx;

                if (reserveSwap)
                {
                    rosterList = destList;
                    rosterIdx = destIdx;
                }
                else
                {
                    rosterList = sourceList;
                    rosterIdx = sourceIdx;
                }

                // Rotation rows map directly to Pitchers indices; bullpen rows are offset by the
                // full-rotation count, so bullpen row 2 maps to Pitchers[2 +
                // _kNumPitchersInFullRotation].
                int rosterFullIdx = rosterIdx;
                if (rosterList != (int)eNavBlock.Lineup)
                {
                    rosterFullIdx += GameSetup._kNumPitchersInFullRotation;
                }

                int rosterPlayerId = _completeRosterDatas[_currentTeamIdx].Pitchers[rosterFullIdx].PlayerId;

                // Whichever of the two ids is not already in that Pitchers slot is the incoming
                // reserve; it is written into the slot, and the reserve id list receives the
                // pitcher it replaces.
                int updatedPlayerId = sourcePlayerId == rosterPlayerId ? destPlayerId : sourcePlayerId;
                _completeRosterDatas[_currentTeamIdx].Pitchers[rosterFullIdx].PlayerId = updatedPlayerId;

                int count = _completeRosterDatas[_currentTeamIdx].Reserves.Count;
                for (int i = 0; i < count; i++)
                {
                    if (_completeRosterDatas[_currentTeamIdx].Reserves[i] == updatedPlayerId)
                    {
                        _completeRosterDatas[_currentTeamIdx].Reserves[i] = rosterPlayerId;
                    }
                }

                // If closer, update the closer's rotation position. 
                if (_completeRosterDatas[_currentTeamIdx].Pitchers[rosterFullIdx].RotationPosition == RBITeam.kCloserPitcherRotationPosition)
                {
                    // Closer status belongs to the slot, so the incoming reserve is cleared to -1
                    // and SaveRosterChanges later chooses a closer from the bullpen.
                    _completeRosterDatas[_currentTeamIdx].Pitchers[rosterFullIdx].RotationPosition = -1;

                    // Mark for update
                    _newClosersRequired.Add(_currentTeamIdx);
                }
            }
            else
            {
                // Both rows are rotation or bullpen rows, so both map into Pitchers with the same
                // bullpen offset and only the player ids are exchanged; rotation positions stay
                // with their slots.
                int sourceFullIdx = sourceIdx;
                int destFullIdx = destIdx;

                if (sourceList == (int)eNavBlock.Bench)
                {
                    sourceFullIdx += GameSetup._kNumPitchersInFullRotation;
                }

                if (destList == (int)eNavBlock.Bench)
                {
                    destFullIdx += GameSetup._kNumPitchersInFullRotation;
                }

                // Exchanges ids in place; each slot's RotationPosition is not touched.
                int cachePlayerId = _completeRosterDatas[_currentTeamIdx].Pitchers[sourceFullIdx].PlayerId;
                _completeRosterDatas[_currentTeamIdx].Pitchers[sourceFullIdx].PlayerId = _completeRosterDatas[_currentTeamIdx].Pitchers[destFullIdx].PlayerId;
                _completeRosterDatas[_currentTeamIdx].Pitchers[destFullIdx].PlayerId = cachePlayerId;

                // If closer, update the closer's rotation position. 
                if (_completeRosterDatas[_currentTeamIdx].Pitchers[sourceFullIdx].RotationPosition == RBITeam.kCloserPitcherRotationPosition)
                {
                    _completeRosterDatas[_currentTeamIdx].Pitchers[sourceFullIdx].RotationPosition = -1;

                    // Mark for update
                    _newClosersRequired.Add(_currentTeamIdx);
                }

                // If closer, update the closer's rotation position. 
                if (_completeRosterDatas[_currentTeamIdx].Pitchers[destFullIdx].RotationPosition == RBITeam.kCloserPitcherRotationPosition)
                {
                    _completeRosterDatas[_currentTeamIdx].Pitchers[destFullIdx].RotationPosition = -1;

                    // Mark for update
                    _newClosersRequired.Add(_currentTeamIdx);
                }
            }

            // Update view
            _currentList[sourceList].Renderers[sourceIdx].SetData(_currentList[sourceList].Data[sourceIdx]);
            // Redraws both rows, clears the highlight from the picked row and plays the selection
            // animation on the destination row.
            _currentList[destList].Renderers[destIdx].SetData(_currentList[destList].Data[destIdx]);

            ((ManageRostersRenderer)_currentList[sourceList].Renderers[sourceIdx]).SetUnselected();
            ((ManageRostersRenderer)_currentList[destList].Renderers[destIdx]).PlaySelectedAnimation();

            // Ends the swap: no pending pick, no locked blocks, and the source list is ungreyed.
            _selectedIndex = -1;
            _switchingPlayer = false;
            _unnavigable.Clear();
            GrayOutNav(_currentList[sourceList], false);
        }

        /// <summary>
        /// Fills an empty batting slot from a player row. Within one list the two rows and their
        /// lineup entries swap while keeping each slot's batting number; across lists (bench to
        /// lineup) the bench player moves into the empty slot and its bench entry is removed from
        /// the lineup data.
        /// </summary>
        private void DoEmptySlotSwap(int emptyEntryList, int emptyEntryIndex, int otherList, int otherIdx)
        {
            if (emptyEntryList == otherList)
            {
                // Same-list case: the rows trade places and each keeps the lineup number of the
                // slot it lands in.
                RostersPlayerData emptyEntryData = _currentList[emptyEntryList].Data[emptyEntryIndex];
                int otherLineupNumber = _currentList[otherList].Data[otherIdx].LineupNumber;

                // Swap lineup numbers
                _currentList[emptyEntryList].Data[emptyEntryIndex] = _currentList[otherList].Data[otherIdx];
                _currentList[emptyEntryList].Data[emptyEntryIndex].LineupNumber = emptyEntryData.LineupNumber;
                _currentList[otherList].Data[otherIdx] = emptyEntryData;
                _currentList[otherList].Data[otherIdx].LineupNumber = otherLineupNumber;

                // Validate if DH/PitcherBatting entry
                int rosterOrder = GetLineupOrderFromLineupType();

                // Only the lineup order for the current filter is changed; the other batting
                // orders keep their empty slot.
                RBITeam.LineupEntry emptyLineupEntry = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][emptyEntryIndex];

                // Swap entries
                _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][emptyEntryIndex] = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][otherIdx];
                _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][emptyEntryIndex].LineupPosition = emptyLineupEntry.LineupPosition;

                _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][otherIdx] = emptyLineupEntry;
                _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][otherIdx].LineupPosition = otherLineupNumber;

                _currentList[emptyEntryList].Renderers[emptyEntryIndex].SetData(_currentList[emptyEntryList].Data[emptyEntryIndex]);
                _currentList[otherList].Renderers[otherIdx].SetData(_currentList[otherList].Data[otherIdx]);

                ((ManageRostersRenderer)_currentList[emptyEntryList].Renderers[emptyEntryIndex]).SetUnselected();
            }
            else
            {
                // Cross-list case: the bench row fills the empty slot but keeps that slot's
                // batting number and fielding position.
                RostersPlayerData emptyEntryData = _currentList[emptyEntryList].Data[emptyEntryIndex];

                // Update view
                _currentList[emptyEntryList].Data[emptyEntryIndex] = _currentList[otherList].Data[otherIdx];
                _currentList[emptyEntryList].Data[emptyEntryIndex].LineupNumber = emptyEntryData.LineupNumber;
                _currentList[emptyEntryList].Data[emptyEntryIndex].Position = emptyEntryData.Position;

                // The bench row is removed from the current team's bench list, so otherIdx is
                // expected to be a bench row.
                _bench[_currentTeamIdx].RemoveAt(otherIdx);

                _currentList[emptyEntryList].Renderers[emptyEntryIndex].SetData(_currentList[emptyEntryList].Data[emptyEntryIndex]);

                // Update RBITeam structure
                // Validate if DH/PitcherBatting entry
                int rosterOrder = GetLineupOrderFromLineupType();
                // Bench rows follow the nine batting slots in the lineup data, so bench row 1 is
                // lineup entry 10.
                int otherFullIdx = otherIdx + 9;

                _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][emptyEntryIndex].PlayerId = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][otherFullIdx].PlayerId;

                // After the bench entry is removed, the entries that follow are renumbered
                // starting at its old position. For example, removing an entry at position 12
                // gives the next entry 12, the one after it 13, and so on.
                int previousPosition = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][otherFullIdx].LineupPosition;
                _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder].RemoveAt(otherFullIdx);

                // Update lineup number
                for (int i = otherFullIdx; i < _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder].Count; i++)
                {
                    _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][i].LineupPosition = previousPosition++;
                }


                // The bench shrank by one row, so both lists are rebuilt instead of just redrawn.
                PopulateScreen();
            }

            _selectedIndex = -1;
            _switchingPlayer = false;
            _unnavigable.Clear();
            GrayOutNav(_currentList[emptyEntryList], false);
        }

        /// <summary>
        /// Swaps two fielder rows. With reserves involved it replaces the player id in all four
        /// batting orders and the reserve ids; otherwise it edits only the current batting order,
        /// swapping whole entries within one block or just player ids between a lineup slot and a
        /// bench entry.
        /// </summary>
        private void DoFielderSwap(int sourceList, int sourceIdx, int destList, int destIdx)
        {
            // If there is reserves == Switching to/from bench
            if (sourceList == (int)eNavBlock.Reserves || destList == (int)eNavBlock.Reserves)
            {
                // Normalises the arguments so "source" is always the reserves side and "dest" is
                // the lineup or bench side.
                bool reserveSwap = sourceList == (int)eNavBlock.Reserves;
                int destFullIdx;
                int sourceFullIdx;
                int destListId;
                int sourceListId;
                if (reserveSwap)
                {
                    destFullIdx = destIdx;
                    sourceFullIdx = sourceIdx;

                    destListId = destList;
                    sourceListId = sourceList;
                }
                else
                {
                    destFullIdx = sourceIdx;
                    sourceFullIdx = destIdx;

                    sourceListId = destList;
                    destListId = sourceList;
                }

                RostersPlayerData sourceData = _currentList[sourceListId].Data[sourceFullIdx];
                RostersPlayerData destData = _currentList[destListId].Data[destFullIdx];
                // Copies keep the original lineup numbers and the destination's position after the
                // row objects have been swapped.
                RostersPlayerData cacheSourceData = new RostersPlayerData(_currentList[sourceListId].Data[sourceFullIdx]);
                RostersPlayerData cacheDestData = new RostersPlayerData(_currentList[destListId].Data[destFullIdx]);

                // Check for natural position
                PlayerData sourcePlayer = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(sourceData.PlayerId);

                // Swap fielders
                for (int i = (int)eLineupOption.RHandedNoDH; i <= (int)eLineupOption.LHandedWithDH; ++i)
                {
                    // Replaces the outgoing player with the reserve in every batting order from
                    // RHandedNoDH through LHandedWithDH, stopping at the first match in each.
                    List<RBITeam.LineupEntry> curLineup = _completeRosterDatas[_currentTeamIdx].Lineups[i];
                    for (int l = 0; l < curLineup.Count; ++l)
                    {
                        if (curLineup[l].PlayerId == destData.PlayerId)
                        {
                            curLineup[l].PlayerId = sourceData.PlayerId;

                            // Bench entries take the incoming player's natural position; batting
                            // slots keep their assigned fielding position.
                            if (l >= 9)      // Bench
                            {
                                curLineup[l].RbiPosition = sourcePlayer.NaturalPosition;
                            }
                            break;
                        }
                    }
                }

                // Update Reserves
                int count = _completeRosterDatas[_currentTeamIdx].Reserves.Count;
                for (int i = 0; i < count; i++)
                {
                    if (_completeRosterDatas[_currentTeamIdx].Reserves[i] == sourceData.PlayerId)
                    {
                        _completeRosterDatas[_currentTeamIdx].Reserves[i] = destData.PlayerId;
                    }
                }

                // Update view
                _currentList[sourceListId].Data[sourceFullIdx] = _currentList[destListId].Data[destFullIdx];
                // Row objects trade places while each slot keeps its lineup number.
                _currentList[sourceListId].Data[sourceFullIdx].LineupNumber = cacheSourceData.LineupNumber;
                _currentList[destListId].Data[destFullIdx] = sourceData;
                _currentList[destListId].Data[destFullIdx].LineupNumber = cacheDestData.LineupNumber;

                // Update positions if going to the lineup
                if (destListId == (int)eNavBlock.Lineup)
                {
                    // Update source (current reserves)
                    PlayerData destPlayer = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(destData.PlayerId);
                    // When the swap lands in the lineup, the player now in reserves shows his
                    // natural position and the incoming player inherits the lineup slot's
                    // position.
                    _currentList[sourceListId].Data[sourceFullIdx].Position = destPlayer.NaturalPosition;

                    // Update Destination (current field)
                    _currentList[destListId].Data[destFullIdx].Position = cacheDestData.Position;
                }
            }
            else
            {
                // Update positions
                int cacheSourceIdx = sourceIdx;
                // Bench rows are offset by the nine batting slots in the lineup data, so bench row
                // 0 is entry 9.
                int cacheDestIdx = destIdx;

                // Lineup is in bench data
                if (sourceList == (int)eNavBlock.Bench)
                {
                    cacheSourceIdx += 9;
                }

                if (destList == (int)eNavBlock.Bench)
                {
                    cacheDestIdx += 9;
                }

                // Non-reserve swaps change only the batting order selected by the current filter.
                int rosterOrder = GetLineupOrderFromLineupType();

                // If both are field position and neither are DH entry
                if (sourceList == (int)eNavBlock.Lineup && destList == (int)eNavBlock.Lineup || sourceList == (int)eNavBlock.Bench && destList == (int)eNavBlock.Bench)
                {
                    // Swap lineup numbers
                    RostersPlayerData sourceData = _currentList[sourceList].Data[sourceIdx];
                    // Both rows are in the same block, so rows and whole lineup entries swap while
                    // each slot keeps its batting number.
                    int destLineupNumber = _currentList[destList].Data[destIdx].LineupNumber;

                    _currentList[sourceList].Data[sourceIdx] = _currentList[destList].Data[destIdx];
                    _currentList[sourceList].Data[sourceIdx].LineupNumber = sourceData.LineupNumber;
                    _currentList[destList].Data[destIdx] = sourceData;
                    _currentList[destList].Data[destIdx].LineupNumber = destLineupNumber;

                    // Swap entries
                    RBITeam.LineupEntry destLineupEntry = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][cacheSourceIdx];

                    // Saves the destination entry's lineup position before the entries are
                    // overwritten.
                    int cachSourceLineupNumber = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][cacheDestIdx].LineupPosition;

                    _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][cacheSourceIdx] = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][cacheDestIdx];
                    _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][cacheSourceIdx].LineupPosition = destLineupEntry.LineupPosition;

                    _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][cacheDestIdx] = destLineupEntry;
                    _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][cacheDestIdx].LineupPosition = cachSourceLineupNumber;
                }
                else
                {
                    // If one of the entries is a field position, and other is a DH entry
                    RostersPlayerData sourceData = _currentList[sourceList].Data[sourceIdx];
                    // One row is in the lineup and the other is on the bench; rows swap as above,
                    // but in the lineup data only the player ids move so the lineup slot keeps its
                    // fielding position.
                    int destLineupNumber = _currentList[destList].Data[destIdx].LineupNumber;

                    _currentList[sourceList].Data[sourceIdx] = _currentList[destList].Data[destIdx];
                    _currentList[sourceList].Data[sourceIdx].LineupNumber = sourceData.LineupNumber;
                    _currentList[destList].Data[destIdx] = sourceData;
                    _currentList[destList].Data[destIdx].LineupNumber = destLineupNumber;

                    // Swap entries
                    int fieldIdx = cacheSourceIdx;
                    // fieldIdx is the batting-slot entry (below 9) and dhIdx is the bench entry,
                    // whichever order the arguments came in.
                    int dhIdx = cacheDestIdx;

                    if (cacheSourceIdx >= 9)
                    {
                        fieldIdx = cacheDestIdx;
                        dhIdx = cacheSourceIdx;
                    }

                    // cachePlayerId is the player leaving the lineup slot for the bench.
                    int cachePlayerId = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][fieldIdx].PlayerId;

                    _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][fieldIdx].PlayerId = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][dhIdx].PlayerId;
                    _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][dhIdx].PlayerId = cachePlayerId;

                    // Update positions
                    PlayerData newPLayer = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(cachePlayerId);
                    // The player going to the bench gets his natural position on the bench entry.
                    _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][dhIdx].RbiPosition = newPLayer.NaturalPosition;

                    // The row now on the bench shows the player's natural position, and the row
                    // now in the lineup shows the slot's fielding position.
                    if (sourceList == (int)eNavBlock.Bench)
                    {
                        _currentList[sourceList].Data[sourceIdx].Position = newPLayer.NaturalPosition;
                        _currentList[destList].Data[destIdx].Position = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][fieldIdx].RbiPosition;
                    }
                    else
                    {
                        _currentList[destList].Data[destIdx].Position = newPLayer.NaturalPosition;
                        _currentList[sourceList].Data[sourceIdx].Position = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][fieldIdx].RbiPosition;
                    }
                }
            }

            // Update view
            _currentList[sourceList].Renderers[sourceIdx].SetData(_currentList[sourceList].Data[sourceIdx]);
            _currentList[destList].Renderers[destIdx].SetData(_currentList[destList].Data[destIdx]);

            ((ManageRostersRenderer)_currentList[sourceList].Renderers[sourceIdx]).SetUnselected();
            ((ManageRostersRenderer)_currentList[destList].Renderers[destIdx]).PlaySelectedAnimation();

            // Clears the pending swap and the locked blocks; only the source list is ungreyed
            // here.
            _selectedIndex = -1;
            _switchingPlayer = false;
            _unnavigable.Clear();
            GrayOutNav(_currentList[sourceList], false);
        }

        /// <summary>
        /// Swaps the pitcher-batting entry with another batting-order row inside the lineup block,
        /// keeping each slot's batting number in both the rows and the lineup entries of the
        /// current filter.
        /// </summary>
        private void DoPitcherBattingEntrySwap(int sourceIdx, int destIdx)
        {
            RostersPlayerData sourceData = _currentList[(int)eNavBlock.Lineup].Data[sourceIdx];
            int destLineupNumber = _currentList[(int)eNavBlock.Lineup].Data[destIdx].LineupNumber;

            _currentList[(int)eNavBlock.Lineup].Data[sourceIdx] = _currentList[(int)eNavBlock.Lineup].Data[destIdx];
            _currentList[(int)eNavBlock.Lineup].Data[sourceIdx].LineupNumber = sourceData.LineupNumber;
            _currentList[(int)eNavBlock.Lineup].Data[destIdx] = sourceData;
            _currentList[(int)eNavBlock.Lineup].Data[destIdx].LineupNumber = destLineupNumber;

            // Validate if DH/PitcherBatting entry
            int rosterOrder = GetLineupOrderFromLineupType();

            // Entries trade places but each keeps its LineupPosition, so only the batting order
            // changes.
            RBITeam.LineupEntry tempLineupEntry = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][sourceIdx];
            int destLineupPosition = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][destIdx].LineupPosition;
            _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][sourceIdx] = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][destIdx];
            _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][sourceIdx].LineupPosition = tempLineupEntry.LineupPosition;
            _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][destIdx] = tempLineupEntry;
            _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][destIdx].LineupPosition = destLineupPosition;

            _currentList[(int)eNavBlock.Lineup].Renderers[sourceIdx].SetData(_currentList[(int)eNavBlock.Lineup].Data[sourceIdx]);
            _currentList[(int)eNavBlock.Lineup].Renderers[destIdx].SetData(_currentList[(int)eNavBlock.Lineup].Data[destIdx]);

            // Returns focus to the destination row in the lineup block, then ends the swap.
            _currentLineup = (int)eNavBlock.Lineup;
            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[(int)eNavBlock.Lineup][destIdx][0], PrimaryDevice, true);
            CurrentNavBlock = eNavBlock.Lineup;
            _selectedIndex = -1;
            _switchingPlayer = false;
            _unnavigable.Clear();
            GrayOutNav(_currentList[_selectedLineup], false);
        }

        /// <summary>
        /// Exchanges a bench or bullpen player with a reserve of the other kind (pitcher for
        /// fielder, or fielder for pitcher). Both rows are removed, the bench player joins the
        /// reserves, the reserve joins the bench or bullpen, the roster data is updated to match,
        /// and the filter switches so the newcomer's list is shown.
        /// </summary>
        private void DoFielderPitcherBenchReservesSwap(int benchList, int benchIndex, int reservesIndex)
        {
            RostersPlayerData sourceData = _reserves[_currentTeamIdx][reservesIndex];
            RostersPlayerData destData = _currentList[benchList].Data[benchIndex];

            // Both rows are removed before the outgoing bench player is appended to the reserves.
            _reserves[_currentTeamIdx].RemoveAt(reservesIndex);
            _currentList[benchList].Data.RemoveAt(benchIndex);

            _reserves[_currentTeamIdx].Add(destData);
            
            // Update List
            int last = _reserves[_currentTeamIdx].Count - 1;

            // Reserves carry no slot number, so the newly added reserve gets 0.
            _reserves[_currentTeamIdx][last].LineupNumber = 0;

            // Update roster data: pitchers
            int count = _completeRosterDatas[_currentTeamIdx].Reserves.Count;

            // Find reserves
            for (int i = 0; i < count; i++)
            {
                // Replaces the first matching reserve id with the outgoing bench player's id.
                if (_completeRosterDatas[_currentTeamIdx].Reserves[i] == sourceData.PlayerId)
                {
                    _completeRosterDatas[_currentTeamIdx].Reserves[i] = destData.PlayerId;
                    break;
                }
            }

            // An outgoing pitcher leaves Pitchers at the bullpen offset; an outgoing fielder is
            // removed from every batting order.
            if (destData.Position.IsPitcher())
            {
                _completeRosterDatas[_currentTeamIdx].Pitchers.RemoveAt(benchIndex + GameSetup._kNumPitchersInFullRotation);
            }
            else
            {
                for (int i = (int)eLineupOption.RHandedNoDH; i <= (int)eLineupOption.LHandedWithDH; ++i)
                {
                    List<RBITeam.LineupEntry> curLineup = _completeRosterDatas[_currentTeamIdx].Lineups[i];
                    for (int l = 0; l < curLineup.Count; ++l)
                    {
                        if (curLineup[l].PlayerId == destData.PlayerId)
                        {
                            // A fielder found in a batting slot leaves the empty sentinel behind,
                            // so that order keeps nine slots and ValidateCurrTeamRoster will see
                            // it; a bench entry is removed outright.
                            if (l < 9)
                            {
                                curLineup[l].PlayerId = ManageRostersView.kEmptyLineupSlotPlayerId;
                            }
                            else
                            {
                                curLineup.RemoveAt(l);
                            }

                            break;
                        }
                    }
                }
            }

            // Update Roster data
            if (sourceData.Position.IsPitcher())
            {
                // An incoming pitcher joins Pitchers with no rotation slot (-1) and is added to
                // the bullpen, and the Rotation filter is selected so he is shown.
                _completeRosterDatas[_currentTeamIdx].Pitchers.Add(new RBITeam.PitcherInfo(sourceData.PlayerId, -1));
                _bullpen[_currentTeamIdx].Add(sourceData);
                // Swap filter
                eLineupType filterType = eLineupType.Rotation;
                SetLineupFilterType(filterType);
            }
            else
            {
                for (int i = (int)eLineupOption.RHandedNoDH; i <= (int)eLineupOption.LHandedWithDH; ++i)
                {
                    List<RBITeam.LineupEntry> curLineup = _completeRosterDatas[_currentTeamIdx].Lineups[i];
                    // An incoming fielder is appended to every batting order with position count +
                    // 1 and his natural position; for example, a lineup with 12 entries gives him
                    // position 13.
                    curLineup.Add(new RBITeam.LineupEntry(sourceData.PlayerId, curLineup.Count + 1, sourceData.NaturalPosition));
                }

                _bench[_currentTeamIdx].Add(sourceData);
                eLineupType filterType = eLineupType.LHnoDH;
                SetLineupFilterType(filterType);
            }

            // Rebuilds the reserves list, which also resets the pending pick and the focused
            // block.
            PopulateReserves();

            _currentLineup = (int)eNavBlock.Bench;

            // Focuses the last bench row, where the newcomer was appended.
            int index = _currentList[benchList].Data.Count - 1;
            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[benchList][index][0], PrimaryDevice, true);
            CurrentNavBlock = eNavBlock.Bench;
            _selectedIndex = -1;
            _switchingPlayer = false;
            _unnavigable.Clear();
            GrayOutNav(_currentList[_selectedLineup], false);
        }

        /// <summary>
        /// Handles selection and focus events from all three scroll lists. Selection either starts
        /// a swap or completes one through the matching helper; focus keeps the cursor off a
        /// pending pick and refreshes prompts, headers and the player panel.
        /// </summary>
        protected void OnScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<RostersPlayerData> scrollList, GameFramework.Device device, object obj)
        {
            if (_showingInfoCard)
            {
                return;
            }

            if (device == PrimaryDevice && !_isPlayerSwapAnimPlaying && _isIntroAnimFinished)
            {
                // The block is found from the list that raised the event, so _currentLineup always
                // follows the list being used.
                _currentLineup = Array.IndexOf(_currentList, scrollList);

                switch (scrollListEvent)
                {
                    case eScrollListEvents.ItemSelected:
                        // The event object carries the row index of the selected renderer.
                        _index = (int)obj;

                        if (!_switchingPosition)
                        {
                            RostersPlayerData newData = _currentList[_currentLineup].Data[_index];

                            bool shouldSwap = false;

                            // First pick: remember the row, its list and its block, then move
                            // focus to where the second pick can be made.
                            if (_selectedIndex == -1)
                            {
                                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, false);
                                _switchingPlayer = true;
                                _selectedIndex = _index;
                                _selectedData = _currentList[_currentLineup].Data[_selectedIndex];
                                _selectedList = _currentList[_currentLineup];
                                _selectedLineup = _currentLineup;

                                // A bench pick can only be swapped with the top list, so the bench
                                // is locked and focus jumps there.
                                if (_currentLineup == (int)eNavBlock.Bench)
                                {
                                    SwitchToForSwap(eNavBlock.Lineup);
                                    ((ManageRostersRenderer)_currentList[_selectedLineup].Renderers[_selectedIndex]).SetSelected();
                                }
                                else if (_currentLineup == (int)eNavBlock.Reserves)
                                {
                                    // A reserve pick locks the reserves and lets
                                    // SwitchToLineupIfSwapCompatible decide which other block is
                                    // reachable.
                                    SetUnnavigable(eNavBlock.Reserves);
                                    SwitchToLineupIfSwapCompatible();
                                    ((ManageRostersRenderer)_currentList[_selectedLineup].Renderers[_selectedIndex]).SetSelected();
                                }
                                else
                                {
                                    // Skip the currently selected renderer if needed
                                    if (_index + 1 >= _currentList[_currentLineup].Renderers.Count)
                                    {
                                        // A top-list pick moves focus to the next row, or to the
                                        // previous one when the pick is the last row, so the
                                        // picked row is not immediately selected again.
                                        UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index - 1][0], PrimaryDevice, true);
                                    }
                                    else
                                    {
                                        UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index + 1][0], PrimaryDevice, true);
                                    }

                                    ((ManageRostersRenderer)_currentList[_selectedLineup].Renderers[_selectedIndex]).SetSelected();
                                }

                                // Second pick: first refresh the position-swap prompt, which is
                                // usable only in the lineup block outside Rotation.
                                _showingRightPlayerInfo = true;
                            }
                            else
                            {
                                // Update X-Button prompt usable
                                if (_currentLineup != (int)eNavBlock.Lineup || _curLineupType == eLineupType.Rotation)
                                {
                                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, false);
                                }
                                else
                                {
                                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, true);
                                }

                                bool isPitchingEntryIdCheck = false;
                                // The pitcher-batting entry is involved in a batting filter; it
                                // can only trade places inside the lineup block, so any other
                                // combination is ignored.
                                if (_curLineupType != eLineupType.Rotation && (_currentLineup == (int)eNavBlock.Lineup || _selectedLineup == (int)eNavBlock.Lineup) &&
                                    (_currentList[_currentLineup].Data[_index].PlayerId == RBITeam.kPitcherBatterEntryId || _currentList[_selectedLineup].Data[_selectedIndex].PlayerId == RBITeam.kPitcherBatterEntryId))
                                {
                                    isPitchingEntryIdCheck = true;
                                }

                                // Pitcher batting entry selected
                                if (isPitchingEntryIdCheck)
                                {
                                    if (_currentLineup == (int)eNavBlock.Lineup && _selectedLineup == (int)eNavBlock.Lineup)
                                    {
                                        DoPitcherBattingEntrySwap(_index, _selectedIndex);

                                        _lineupDirty = true;
                                        _currTeamDirty = true;
                                    }
                                }
                                else
                                {
                                    // Swap player positions

                                    // Check if swap is validation
                                    bool selectedIsPitcher = _selectedData.Position.IsPitcher();
                                    // A swap is allowed only between two pitchers or two
                                    // non-pitchers; positionCheck is true when both flags match.
                                    RostersPlayerData cacheData = _currentList[_currentLineup].Data[_index];
                                    bool listIsPitcher = cacheData.Position.IsPitcher();

                                    bool positionCheck = !(selectedIsPitcher ^ listIsPitcher);

                                    // Same type position
                                    if (positionCheck)
                                    {
                                        // Pitchers/Relief
                                        if (selectedIsPitcher || listIsPitcher)
                                        {
                                            DoPitcherSwap(_selectedLineup, _selectedIndex, _currentLineup, _index);

                                            _lineupDirty = true;
                                            _currTeamDirty = true;
                                        }
                                        // Swapping with empty batting entry
                                        else
                                        {
                                            // Empty slots can only be filled from the lineup or
                                            // bench, so a reserve paired with an empty slot is
                                            // ignored.
                                            bool swappingWithEmptyEntry = false;
                                            if (_currentList[_currentLineup].Data[_index].PlayerId == kEmptyLineupSlotPlayerId ||
                                                _currentList[_selectedLineup].Data[_selectedIndex].PlayerId == kEmptyLineupSlotPlayerId)
                                            {
                                                swappingWithEmptyEntry = true;
                                            }

                                            if (!swappingWithEmptyEntry)
                                            {
                                                DoFielderSwap(_selectedLineup, _selectedIndex, _currentLineup, _index);
                                                _lineupDirty = true;
                                                _currTeamDirty = true;
                                            }
                                            else if (swappingWithEmptyEntry && _selectedLineup != (int)eNavBlock.Reserves && _currentLineup != (int)eNavBlock.Reserves)
                                            {
                                                // The helper expects the empty row first, so the
                                                // arguments are ordered according to which side
                                                // holds the sentinel.
                                                if (_currentList[_currentLineup].Data[_index].PlayerId == kEmptyLineupSlotPlayerId)
                                                {
                                                    DoEmptySlotSwap(_currentLineup, _index, _selectedLineup, _selectedIndex);
                                                }
                                                else
                                                {
                                                    DoEmptySlotSwap(_selectedLineup, _selectedIndex, _currentLineup, _index);
                                                }

                                                _lineupDirty = true;
                                                _currTeamDirty = true;
                                            }
                                        }
                                    }
                                    // Different types of position
                                    else
                                    {
                                        // Must enforce the pitcher limit on the current list form using
                                        // this rule: moving a pitcher to a lineup that previously had no pitchers
                                        // will increase the lineup's size by one.  Vice Versa
                                        int numPitchersChange = 0;

                                        // Moving from reserves field player to normal pitcher
                                        if ((selectedIsPitcher && _selectedLineup == (int)eNavBlock.Reserves) || (listIsPitcher && _currentLineup == (int)eNavBlock.Reserves))
                                        {
                                            // A reserve pitcher moving in adds one pitcher to the
                                            // roster; otherwise a pitcher leaves and the count
                                            // drops by one.
                                            numPitchersChange = 1;
                                        }
                                        else
                                        {
                                            numPitchersChange = -1;
                                        }

                                        // The resulting pitcher count must not exceed the roster
                                        // size minus RBITeam.kRequiredFielders; a swap that would
                                        // break this raises the minimum-fielders event instead.
                                        if ((_completeRosterDatas[_currentTeamIdx].Pitchers.Count + numPitchersChange) <= (_rosterSize - RBITeam.kRequiredFielders))
                                        {
                                            // Reserve Field Player <--> Bench Pitcher
                                            if (_selectedLineup == (int)eNavBlock.Reserves && _currentLineup == (int)eNavBlock.Bench)
                                            {
                                                // Only reserve-to-bench mixes of pitcher and fielder
                                                // are supported; the helper takes the bench block,
                                                // the bench row and the reserve row.
                                                DoFielderPitcherBenchReservesSwap(_currentLineup, _index, _selectedIndex);
                                                _lineupDirty = true;
                                                _currTeamDirty = true;
                                            }
                                            // Reserved Field Player <--> Pitcher
                                            else if (_currentLineup == (int)eNavBlock.Reserves && _selectedLineup == (int)eNavBlock.Bench)
                                            {
                                                DoFielderPitcherBenchReservesSwap(_selectedLineup, _selectedIndex, _index);
                                                _lineupDirty = true;
                                                _currTeamDirty = true;
                                            }
                                            // Unnavigable, going backwards in lists
                                            else
                                            {
                                                // Other mixed pairs are not swapped; shouldSwap is
                                                // passed on to OnItemSelected.
                                                shouldSwap = true;
                                            }
                                        }
                                        else
                                        {
                                            // Too many pitchers would result, so the event is
                                            // raised and the swap is skipped.
                                            DispatchEvent(UIEventID.eManageRostersMinFieldersReached, device);
                                            shouldSwap = true;
                                        }
                                    }
                                }

                                // Every helper resets _selectedIndex to -1 when it finishes, which
                                // is what hides the right-hand panel here.
                                if (_selectedIndex == -1)
                                {
                                    _showingRightPlayerInfo = false;
                                }
                            }

                            DisplayPlayerData();

                            if (_showingRightPlayerInfo)
                            {
                                PlayAnim(ManageRostersVariables.eAnimationList.RevealRightPlayer);
                            }
                            else
                            {
                                PlayAnim(ManageRostersVariables.eAnimationList.HideRightPlayer);
                            }

                            // Passes the selected row data and whether the swap was skipped to the
                            // base screen's selection handling.
                            OnItemSelected(newData, device, shouldSwap, true);
                        }

                        break;

                    case eScrollListEvents.ItemFocused:
                        _index = (int)obj;
                        // Focus is moving inside the list that holds the pending pick, so landing
                        // on the picked row must be skipped.
                        if (_currentList[_currentLineup] == _selectedList)
                        {
                            // Going forwards
                            if (_index == _selectedIndex)
                            {
                                // Moving down: focus skips to the row after the pick. If the pick
                                // is the last row, focus returns to the previous row, clamped to
                                // the last navigation row.
                                if (_prevIndex < _index)
                                {
                                    if ((_index + 1) >= _currentList[_currentLineup].Renderers.Count)
                                    {
                                        if (_prevIndex >= _currentNav[_currentLineup].Count)
                                        {
                                            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_currentNav[_currentLineup].Count - 1][0], PrimaryDevice, true);
                                        }
                                        else
                                        {
                                            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_prevIndex][0], PrimaryDevice, true);
                                        }
                                    }
                                    else
                                    {
                                        UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index + 1][0], PrimaryDevice, true);
                                        _prevIndex = (_index + 1);
                                    }
                                }
                                // Going backwards
                                else
                                {
                                    // Moving up: focus skips to the row before the pick, or at the
                                    // top returns to the previous row, clamped to the last
                                    // navigation row.
                                    if ((_index - 1) < 0)
                                    {
                                        if (_prevIndex >= _currentNav[_currentLineup].Count)
                                        {
                                            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_currentNav[_currentLineup].Count - 1][0], PrimaryDevice, true);
                                        }
                                        else
                                        {
                                            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_prevIndex][0], PrimaryDevice, true);
                                        }
                                    }
                                    else
                                    {
                                        UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index - 1][0], PrimaryDevice, true);
                                        _prevIndex = (_index - 1);
                                    }
                                }
                            }
                            else
                            {
                                // Any other row only records the focused index for the next
                                // direction check.
                                _prevIndex = _index;
                            }
                        }

                        int curPlayerId = _currentList[_currentLineup].Data[_index].PlayerId;
                        bool curCheck = curPlayerId != RBITeam.kPitcherBatterEntryId && curPlayerId != kEmptyLineupSlotPlayerId;

                        bool indexCheck = _selectedIndex == -1;
                        if (!indexCheck)
                        {
                            int entryPlayerId = _currentList[_selectedLineup].Data[_selectedIndex].PlayerId;
                            indexCheck = entryPlayerId != RBITeam.kPitcherBatterEntryId && entryPlayerId != kEmptyLineupSlotPlayerId;
                        }

                        // The info card is available only when the focused row and any pending
                        // pick are real players.
                        _shouldEnableInfoCardCallout = curCheck && indexCheck;

                        ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, _shouldEnableInfoCardCallout);

                        // If lineup, check for position switching
                        if (_currentLineup != (int)eNavBlock.Lineup || _curLineupType == eLineupType.Rotation)
                        {
                            // The position-swap prompt is usable only in the lineup block outside
                            // Rotation, for a real player, and while no player swap is pending.
                            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, false);
                        }
                        else
                        {
                            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, _shouldEnableInfoCardCallout && !_switchingPlayer);
                        }

                        UISound.Play(UISound.SoundType.eHighlight, UISound.SoundEvent.eGeneric);

                        // Updates the focused list's header to pitcher or batter columns based on
                        // the focused row.
                        SetCurrentListHeader();

                        DisplayPlayerData();

                        break;
                }
            }
        }

        /// <summary>
        /// Shows the focused row's player in the given side panel, or hides the panel's player info
        /// for pitcher-batting and empty entries.
        /// </summary>
        private void DisplayPlayerDataInPanel(PlayerInfoPanelSidePanelVariables curSidePanelVariables, eListSide side)
        {
            RostersPlayerData playerData = _currentList[_currentLineup].Data[_index];
            int selectedPlayerId = playerData.PlayerId;
            if (selectedPlayerId != RBITeam.kPitcherBatterEntryId && selectedPlayerId != ManageRostersView.kEmptyLineupSlotPlayerId)
            {
                curSidePanelVariables.PlayerInfo.SetActive(true);

                PlayerData curPlayerData = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(selectedPlayerId);
                curSidePanelVariables.UpdateAndRedraw(curPlayerData, rosterType, side, eStatType.Natural, CurrentTeam);
            }
            else
            {
                curSidePanelVariables.PlayerInfo.SetActive(false);
            }
        }

        /// <summary>
        /// With no pending pick the focused player goes in the left panel; while a pick is pending
        /// the right panel shows the focused candidate and the left keeps the picked player.
        /// </summary>
        private void DisplayPlayerData()
        {
            if (_selectedIndex == -1)        // Show only the left one and hide the right one 
            {
                DisplayPlayerDataInPanel(_leftPlayerInfoPanelVariables, eListSide.Left);
            }
            else
            {
                DisplayPlayerDataInPanel(_rightPlayerInfoPanelVariables, eListSide.Right);
            }
        }

        /// <summary>
        /// Pushes the top and bench or bullpen rows into their scroll lists, rebuilds navigation
        /// rows for both, clamps the focused row and refreshes the player panel. The reserves list
        /// is rebuilt separately by PopulateReserves.
        /// </summary>
        private void PopulateScreen()
        {
            _lineupList.ReleaseData();
            _benchList.ReleaseData();

            _lineupList.SetData(_lineup);
            if (_curLineupType == eLineupType.Rotation)
            {
                // The Rotation filter shows the bullpen in the second list; batting filters show
                // the bench.
                _benchList.SetData(_bullpen[_currentTeamIdx]);
            }
            else
            {
                _benchList.SetData(_bench[_currentTeamIdx]);
            }

            // Navigation rows must be rebuilt after SetData because the lists' renderers are
            // replaced.
            _lineupNav = new List<List<GameObject>>();
            for (int i = 0; i < _lineupList.Data.Count; i++)
            {
                _lineupNav.Add(new List<GameObject> { _lineupList.Renderers[i].gameObject });
            }

            _benchNav = new List<List<GameObject>>();
            for (int i = 0; i < _benchList.Data.Count; i++)
            {
                _benchNav.Add(new List<GameObject> { _benchList.Renderers[i].gameObject });
            }

            // Uses the current _reservesNav as is, so the reserves navigation built by
            // PopulateReserves is kept.
            _currentNav = new List<List<GameObject>>[(int)eNavBlock.Count] { _lineupNav, _benchNav, _reservesNav };

            _currentList = new UIScrollList<RostersPlayerData>[(int)eNavBlock.Count] { _lineupList, _benchList, _reservesList };

            // An out-of-range block or an empty list sends focus back to the lineup block.
            if (_currentLineup == (int)eNavBlock.Count || _currentList[_currentLineup].Data.Count == 0)
            {
                _currentLineup = (int)eNavBlock.Lineup;
            }

            // Focus is moved only when outside the reserves block; _index is clamped to the last
            // renderer, so for example index 8 becomes 4 when the list has five rows.
            if (_currentLineup != (int)eNavBlock.Reserves)
            {
                int count = _currentList[_currentLineup].Renderers.Count;
                if (count > 0)
                {
                    if (_index >= count)
                    {
                        _index = count - 1;
                    }

                    UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], PrimaryDevice, true);
                }
            }

            DisplayPlayerData();
        }

        /// <summary>
        /// Rebuilds the reserves list for the current team, or leaves it empty when the team has no
        /// reserves, then rebuilds the navigation arrays and applies the prompt atlas to each
        /// renderer. It also clears the pending pick and resets focus to the lineup block, so
        /// callers must restore them if needed.
        /// </summary>
        private void PopulateReserves()
        {
            _selectedIndex = -1;
            _reservesList.ReleaseData();
            if (_reserves[_currentTeamIdx] != null && _reserves[_currentTeamIdx].Count > 0)
            {
                _reservesList.SetData(_reserves[_currentTeamIdx]);
            }

            // The data may be null after ReleaseData when nothing was set, hence the checks before
            // building navigation rows.
            _reservesNav = new List<List<GameObject>>();
            if (_reservesList.Data != null)
            {
                for (int i = 0; i < _reservesList.Data.Count; i++)
                {
                    _reservesNav.Add(new List<GameObject> { _reservesList.Renderers[i].gameObject });
                }
            }

            // Preventing null refs
            _currentNav = new List<List<GameObject>>[(int)eNavBlock.Count] { _lineupNav, _benchNav, _reservesNav };

            _currentList = new UIScrollList<RostersPlayerData>[(int)eNavBlock.Count] { _lineupList, _benchList, _reservesList };

            _currentLineup = (int)eNavBlock.Lineup;

            if (_reservesList.Data != null)
            {
                for (int i = 0; i < _reservesList.Data.Count; i++)
                {
                    ((ManageRostersRenderer)_reservesList.Renderers[i]).SetPlatformAtlas(ManagerSingleton<PromptsManager>.Instance.PromptAtlas);
                }
            }
        }

        /// <summary>
        /// Makes the focused block's navigation rows the active focus group and focuses row
        /// curIndex; only the lineup block wraps vertically. Nothing happens while the top list is
        /// empty.
        /// </summary>
        private void SetFocusGroup(int curIndex = 0)
        {
            if (_lineupList.Data.Count > 0)
            {
                if (_currentLineup == (int)eNavBlock.Lineup)
                {
                    UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_currentNav[_currentLineup], PrimaryDevice, UINavigation.eLoopType.Vertical, UISound.SoundEvent.eGeneric, true);
                }
                else
                {
                    UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_currentNav[_currentLineup], PrimaryDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
                }

                SetManageRostersFocus(_currentList[_currentLineup], _currentNav[_currentLineup], curIndex);
            }
        }

        /// <summary>
        /// Selects the row in the scroll list and gives focus to its game object; btnId must be a
        /// valid row in both the list and nav.
        /// </summary>
        public void SetManageRostersFocus(UIScrollList<RostersPlayerData> list, List<List<GameObject>> nav, int btnId)
        {
            list.SetSelectedIndex(btnId);
            UIScreenViewMgr.Instance.FocusController.SetFocus(nav[btnId][0], PrimaryDevice, true);
        }

        private void SetListHeaders(ManageRosterStats header, bool isPitcherLineup)
        {
            header.SetPitcherOrBatterMode(isPitcherLineup);
        }

        /// <summary>
        /// Switches the focused list's header columns to pitcher or batter mode based on the
        /// focused row's position.
        /// </summary>
        private void SetCurrentListHeader()
        {
            int dataCount = _currentList[_currentLineup].Data.Count;
            if (dataCount > 0)
            {
                RostersPlayerData newData = _currentList[_currentLineup].Data[_index];
                bool isPitcherLineup = newData.Position.IsPitcher();

                switch (_currentLineup)
                {
                    case (int)eNavBlock.Lineup:
                        SetListHeaders(_menuVariables.LineupHeader, isPitcherLineup);
                        break;

                    case (int)eNavBlock.Bench:
                        SetListHeaders(_menuVariables.BenchHeader, isPitcherLineup);
                        break;

                    case (int)eNavBlock.Reserves:
                        SetListHeaders(_menuVariables.ReservesHeader, isPitcherLineup);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Applies a new lineup filter: re-sorts the reserves for the new mode, restores any
        /// pending reserve pick, updates the titles and headers, rebuilds the top and bench lists
        /// and refocuses. The order matters because sorting repopulates the reserves and resets
        /// selection state.
        /// </summary>
        public void SetLineupFilterType(ManageRostersView.eLineupType type)
        {
            _lineupFilterType = type;
            // The pending pick is kept because SortReserves calls PopulateReserves, which sets
            // _selectedIndex to -1.
            int pendingSelectedIndex = _selectedIndex;

            // Leaving Rotation puts fielders first in the reserves; entering Rotation below puts
            // pitchers first.
            if (_curLineupType == eLineupType.Rotation)
            {
                SortReserves(true);
            }

            _curLineupType = type;

            if (_curLineupType == eLineupType.Rotation)
            {
                SortReserves(false);
            }

            // Sorting repopulates the reserves, so a pending pick is restored at its current row.
            if (pendingSelectedIndex != -1)
            {
                // A pending reserve pick is found again by object identity; for example, if
                // sorting moved it from row 0 to row 3, _selectedIndex becomes 3.
                _selectedIndex = _selectedLineup == (int)eNavBlock.Reserves ? _reserves[_currentTeamIdx].IndexOf(_selectedData) : pendingSelectedIndex;
            }

            _menuVariables.LineupListTitle.text = _lineupFilter[(int)_curLineupType];

            bool isPitcherLineup = false;
            if (_curLineupType == eLineupType.Rotation)
            {
                isPitcherLineup = true;
                _menuVariables.BenchListTitle.text = UILocalization.kManageRostersBullpenListTitle;
            }
            else
            {
                _menuVariables.BenchListTitle.text = UILocalization.kManageRostersBenchListTitle;
            }

            if (_selectedIndex != -1)
            {
                // A pending reserve pick survives the filter change and its reachable blocks are
                // recalculated; a pick from any other block is dropped because its rows are
                // rebuilt.
                if (_selectedLineup == (int)eNavBlock.Reserves)
                {
                    SwitchToLineupIfSwapCompatible();
                    ((ManageRostersRenderer)_currentList[_selectedLineup].Renderers[_selectedIndex]).SetSelected();
                }
                else
                {
                    _selectedIndex = -1;
                    _switchingPlayer = false;
                    _unnavigable.Clear();
                }
            }

            SetListHeaders(_menuVariables.BenchHeader, isPitcherLineup);
            SetListHeaders(_menuVariables.LineupHeader, isPitcherLineup);
            SetListHeaders(_menuVariables.ReservesHeader, isPitcherLineup);

            // Rebuilds the rows for the new filter from the current team's working roster.
            UpdateScreen(_completeRosterDatas[_currentTeamIdx]);

            // Keeps the focused row when not in the reserves block and outside the first run.
            if (!_firstRun && _currentLineup != (int)eNavBlock.Reserves)
            {
                SetFocusGroup(_index);
            }

            _menuVariables.ReservesListTitle.text = UILocalization.kManageRostersReservesListTitle;
        }

        /// <summary>
        /// Switches to the team at the given sorted index: clears the current-team dirty flag,
        /// updates the title, rebuilds all three lists from that team's working roster and shows
        /// its logo and colors.
        /// </summary>
        public void SetTeamFilterType(int filterTeam)
        {
            _currTeamDirty = false;

            _currentTeamIdx = filterTeam;
            _menuVariables.CurrentTeamTitle.text = _teamNames[filterTeam];

            UpdateScreen(_completeRosterDatas[filterTeam]);
            UpdateReserves(_completeRosterDatas[filterTeam]);

            if (!_firstRun)
            {
                SetFocusGroup(0);
            }

            DisplayTeamLogo();
        }

        /// <summary>
        /// Displays the new team
        /// </summary>
        private void DisplayTeamLogo()
        {
            // The upper-case abbreviation selects the team logo in both side panels.
            string teamName = teamInfos[_currentTeamIdx].Abbreviation.ToUpper();

            _leftPlayerInfoPanelVariables.DisplayTeamLogo(teamName);
            _rightPlayerInfoPanelVariables.DisplayTeamLogo(teamName);

            // Badge Texture
            _badgeVariables.BadgeTeamPicture.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)(teamInfos[_currentTeamIdx].Id)];
            // Logo textures and team colors are indexed by eTeam value, not by the sorted team
            // index.
            Color curTeamColor = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)(teamInfos[_currentTeamIdx].Id)].Tint3Color;
            _badgeVariables.BadgeTintedBottom.color = curTeamColor;

            //info panel team colored layer
            _leftPanelColoredLayerVariables.ColorSquare.color = curTeamColor;
            _rightPanelColoredLayerVariables.ColorSquare.color = curTeamColor;
        }

        /// <summary>
        /// Moves focus to the given block: sets it as the focus group, clamps or resets the focused
        /// row, focuses that row and refreshes the info-card and position-swap prompts.
        /// </summary>
        public void SetNavPointer(ManageRostersView.eNavBlock nav)
        {
            List<PromptType> alwaysUsable = new List<PromptType>();

            // Cache out current nav
            int cacheLineup = _currentLineup;
         
            // The previous block is kept so entering the bench from reserves can start at its last
            // row.
            _currentLineup = (int)nav;
            switch (nav)
            {
                case ManageRostersView.eNavBlock.Lineup:
                    // Only the lineup block wraps vertically; the bench and reserves do not loop.
                    UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_lineupNav, PrimaryDevice, UINavigation.eLoopType.Vertical, UISound.SoundEvent.eGeneric, true);

                    int curRenderers = _lineupList.Renderers.Count;
                    if (_index >= curRenderers)
                    {
                        _index = curRenderers - 1;
                    }

                    SetManageRostersFocus(_lineupList, _lineupNav, _index);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, _shouldEnableInfoCardCallout);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, !_switchingPlayer);
                    break;

                case ManageRostersView.eNavBlock.Bench:
                    UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_benchNav, PrimaryDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);

                    // Select the last position if coming from reserves
                    if (cacheLineup == (int)eNavBlock.Reserves)
                    {
                        // Entering the bench from the reserves starts at its bottom row, the one
                        // nearest the reserves list.
                        _index = _benchNav.Count - 1;
                    }

                    // A row past the end is clamped to the last row, and _readyToSwitch is set so
                    // the next move off the edge leaves the block.
                    int count = _benchList.Renderers.Count;
                    if (_index >= count)
                    {
                        _index = count - 1;
                        _readyToSwitch = true;
                    }

                    SetManageRostersFocus(_benchList, _benchNav, _index);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, _shouldEnableInfoCardCallout);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, !_switchingPlayer);
                    break;

                case ManageRostersView.eNavBlock.Reserves:
                    UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_reservesNav, PrimaryDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
                    
                    // The reserves block always starts at its first row.
                    _index = 0;
                    
                    SetManageRostersFocus(_reservesList, _reservesNav, _index);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, _shouldEnableInfoCardCallout);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, !_switchingPlayer);
                    break;

                default:
                    break;
            }

            DisplayPlayerData();
        }

        public void SetRosters()
        {
            List<int> curList = new List<int>();
            List<eRBITeamPosition> curLineup = new List<eRBITeamPosition>();

            int count = _currentList[(int)eNavBlock.Lineup].Data.Count;

            for (int j = 0; j < count; j++)
            {
                curList.Add(_currentList[(int)eNavBlock.Lineup].Data[j].PlayerId);
                curLineup.Add(_currentList[(int)eNavBlock.Lineup].Data[j].Position);
            }
        }

        /// <summary>
        /// Reports whether a move off the edge should leave the current block. Leaving takes two
        /// moves at the edge: the first sets _readyToSwitch, the second returns true. A bench with
        /// one row switches immediately.
        /// </summary>
        public bool SwitchNav(ManageRostersView.eNavBlock currentNav)
        {
            bool switchNav = false;
            if (currentNav == ManageRostersView.eNavBlock.Bench)
            {
                // Bench: the edge is the last row. For example, with 6 rows and _index 5, the
                // first call sets the flag and the second returns true.
                if (_index + 1 == _benchNav.Count && _readyToSwitch)
                {

                    switchNav = true;
                }
                else if (_index + 1 >= _benchNav.Count)
                {
                    _readyToSwitch = true;
                }
                else if (_benchNav.Count == 1)
                {
                    switchNav = true;
                }
                else
                {
                    _readyToSwitch = false;
                }
            }
            else if (currentNav == ManageRostersView.eNavBlock.Reserves)
            {
                // Reserves: the edge is the first row.
                if (_index == 0 && _readyToSwitch)
                {
                    switchNav = true;
                }
                else if (_index == 0)
                {
                    _readyToSwitch = true;
                }
                else
                {
                    _readyToSwitch = false;
                }
            }
            else
            {
                _readyToSwitch = false;
            }

            return switchNav;
        }

        /// <summary>
        /// Runs a two-step position swap in the lineup: the first call marks the focused row and
        /// greys the other blocks, the second exchanges the two rows' fielding positions in both
        /// the display and the current batting order. The pitcher-batting entry is ignored at
        /// either step.
        /// </summary>
        public void SwitchPosition()
        {
            eRBITeamPosition cachePosition = _currentList[_currentLineup].Data[_index].Position;
            RostersPlayerData cacheData = _currentList[_currentLineup].Data[_index];

            // First step: records the pick with its original position and moves focus to an
            // adjacent row so the pick cannot be chosen twice.
            if (_selectedIndex == -1)
            {
                if (_currentList[_currentLineup].Data[_index].PlayerId != RBITeam.kPitcherBatterEntryId)
                {
                    UpdatePositionSwapCallouts(true);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, false);
                    _switchingPosition = true;
                    _selectedIndex = _index;
                    _selectedData = cacheData;
                    _selectedPosition = cachePosition;
                    _selectedList = _currentList[_currentLineup];
                    _selectedLineup = _currentLineup;

                    ((ManageRostersRenderer)_currentList[_selectedLineup].Renderers[_selectedIndex]).SetSelected();

                    // Skip the currently selected renderer if needed
                    if (_index + 1 >= _currentList[_currentLineup].Renderers.Count)
                    {
                        UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index - 1][0], PrimaryDevice, true);
                    }
                    else
                    {
                        UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index + 1][0], PrimaryDevice, true);
                    }

                    // Position swaps stay inside the lineup, so the bench and (for non-16-man
                    // rosters) the reserves are greyed.
                    GrayOutNav(_currentList[(int)eNavBlock.Bench], true);
                    if (_rosterSize != (int)eRosterSizes.Size_16)
                    {
                        GrayOutNav(_currentList[(int)eNavBlock.Reserves], true);
                    }

                    _showingRightPlayerInfo = true;
                    UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eSwapHome);
                }
            }
            else
            {
                // Second step: the two rows exchange positions while keeping their batting-order
                // places.
                if (_currentList[_currentLineup].Data[_index].PlayerId != RBITeam.kPitcherBatterEntryId)
                {
                    UpdatePositionSwapCallouts(false);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, true);
                    _switchingPosition = false;

                    // cacheData and _selectedData are the row objects themselves, so setting
                    // Position here updates the list data before the redraw.
                    cacheData.Position = _selectedPosition;
                    _selectedData.Position = cachePosition;
                    _currentList[_currentLineup].Renderers[_index].SetData(cacheData);
                    _currentList[_selectedLineup].Renderers[_selectedIndex].SetData(_selectedData);

                    // The lineup rows and the batting-order entries share indices, so the same
                    // indices swap RbiPosition in the roster data.
                    int rosterOrder = GetLineupOrderFromLineupType();
                    eRBITeamPosition tempPosition = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][_selectedIndex].RbiPosition;
                    _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][_selectedIndex].RbiPosition = _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][_index].RbiPosition;
                    _completeRosterDatas[_currentTeamIdx].Lineups[rosterOrder][_index].RbiPosition = tempPosition;

                    ((ManageRostersRenderer)_currentList[_selectedLineup].Renderers[_selectedIndex]).SetUnselected();
                    ((ManageRostersRenderer)_currentList[_selectedLineup].Renderers[_index]).SetHighlighted();

                    _selectedIndex = -1;
                    GrayOutNav(_currentList[(int)eNavBlock.Bench], false);
                    if (_rosterSize != (int)eRosterSizes.Size_16)
                    {
                        GrayOutNav(_currentList[(int)eNavBlock.Reserves], false);
                    }

                    _showingRightPlayerInfo = false;

                    UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric);
                }
            }
        }

        public bool IsSwitchingPosition()
        {
            return _switchingPosition;
        }

        /// <summary>
        /// Locks or unlocks every renderer of the given list; the renderers are cast to
        /// ManageRostersRenderer.
        /// </summary>
        public void GrayOutNav(UIScrollList<RostersPlayerData> nav, bool locked)
        {
            foreach (ManageRostersRenderer rend in nav.Renderers)
            {
                rend.SetLocked(locked);
            }
        }

        /// <summary>
        /// Counts renderers rather than data rows in the given block.
        /// </summary>
        public int GetNumPlayersInNavBlock(eNavBlock blockToCheck)
        {
            return _currentList[(int)blockToCheck].Renderers.Count;
        }

        /// <summary>
        /// Regular mode by default; franchise and postseason games use franchise mode and the
        /// season's roster variant.
        /// </summary>
        private void SetScreenMode()
        {
            _screenMode = eScreenMode.Regular;

            eGameMode gameMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
            bool isPostseason = (gameMode == eGameMode.Postseason);
            if (gameMode == eGameMode.Franchise || isPostseason)
            {
                _screenMode = eScreenMode.Franchise;

                rosterType = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason.RosterType;
            }

        }

        /// <summary>
        /// Team-changing prompts and their backgrounds are shown only in regular mode; OnSwipeEnded
        /// checks these prompts, so hiding them also blocks team swipes.
        /// </summary>
        public void SetCityChangingPrompts()
        {
            switch (_screenMode)
            {
                case eScreenMode.Regular:
                    _menuVariables.LtPrompt.SetActive(true);
                    _menuVariables.RtPrompt.SetActive(true);
                    _menuVariables.LtBGImage.SetActive(true);
                    _menuVariables.RtBGImage.SetActive(true);
                    break;
                case eScreenMode.Franchise:
                    _menuVariables.LtPrompt.SetActive(false);
                    _menuVariables.RtPrompt.SetActive(false);
                    _menuVariables.LtBGImage.SetActive(false);
                    _menuVariables.RtBGImage.SetActive(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Chooses the starting sorted team index: the user's favourite team in regular mode, or
        /// the season's chosen team in franchise mode. If no team matches, the index is left
        /// unchanged.
        /// </summary>
        public void SetDefaultCity()
        {
            switch (_screenMode)
            {
                case eScreenMode.Regular:
                    User user = ManagerSingleton<GlobalData>.Instance.Session.MainUser;
                    // The favourite team is converted to its sort index so it matches the
                    // name-ordered teamInfos list.
                    _currentTeamIdx = ManagerSingleton<GlobalData>.Instance.Session.FindUser(user.Device).Options.FavoriteTeam.GetSortIndexFromTeam();
                    break;
                case eScreenMode.Franchise:
                    ISeason activeSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
                    for (int i = 0; i < teamInfos.Count; i++)
                    {
                        if (teamInfos[i].Id == activeSeason.ChosenUserTeam)
                        {
                            _currentTeamIdx = i;
                            break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps the current filter to the roster's lineup option; Rotation falls through to
        /// PitcherOnly, which UpdateScreen uses to show pitchers.
        /// </summary>
        public int GetLineupOrderFromLineupType()
        {
            int lineupOrderId = 0;

            switch (_curLineupType)
            {
                case eLineupType.LHnoDH:
                    lineupOrderId = (int)eLineupOption.LHandedNoDH;
                    break;
                case eLineupType.LHwDH:
                    lineupOrderId = (int)eLineupOption.LHandedWithDH;
                    break;
                case eLineupType.RHnoDH:
                    lineupOrderId = (int)eLineupOption.RHandedNoDH;
                    break;
                case eLineupType.RHwDH:
                    lineupOrderId = (int)eLineupOption.RHandedWithDH;
                    break;
                default:
                    lineupOrderId = (int)eLineupOption.PitcherOnly;
                    break;
            }

            return lineupOrderId;
        }

        public bool ValidateCurrTeamRoster()
        {
            // First check team dirty
            if (!_currTeamDirty)
            {
                // An unchanged current team reports false without scanning.
                return false;
            }

            bool hasEmptyEntry = false;
            RBITeam.CompleteRosterData curRoster = _completeRosterDatas[_currentTeamIdx];
            // Scans each batting order from RHandedNoDH through LHandedWithDH and returns true as
            // soon as any of them holds an empty slot.
            for (int i = (int)eLineupOption.RHandedNoDH; i <= (int)eLineupOption.LHandedWithDH; ++i)
            {
                List<RBITeam.LineupEntry> curLineup = curRoster.Lineups[i];
                for (int l = 0; l < curLineup.Count; ++l)
                {
                    if (curLineup[l].PlayerId == kEmptyLineupSlotPlayerId)
                    {
                        hasEmptyEntry = true;
                        break;
                    }
                }

                if (hasEmptyEntry)
                {
                    break;
                }
            }

            return hasEmptyEntry;
        }

        /// <summary>
        /// Writes the working roster of every team back to its RBITeam when anything changed, first
        /// choosing new closers for the queued teams, then clears the dirty flags and, in
        /// exhibition, franchise and postseason modes, stores the updated team list in the active
        /// save and saves progress.
        /// </summary>
        public void SaveRosterChanges()
        {
            if (_lineupDirty || _currTeamDirty)
            {
                // Every team is written back, not just the current one, because earlier team views
                // may have edited other rosters.
                for (int i = 0; i < teamInfos.Count; ++i)
                {
                    // Contains handles duplicate entries, so a team queued twice still gets one
                    // new closer.
                    if (_newClosersRequired.Contains(i))
                    {
                        SetNewCloser(_completeRosterDatas[i]);
                    }

                    RBITeam curTeam = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(teamInfos[i].Id, rosterType);
                    curTeam.UpdateRosterData(_rosterSize, _completeRosterDatas[i]);
                }

                _newClosersRequired.Clear();

                _lineupDirty = false;
                _currTeamDirty = false;

                eGameMode curGameMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
                // Only these three modes keep an active roster in the save data.
                if (curGameMode == eGameMode.Exhibition || curGameMode == eGameMode.Franchise || curGameMode == eGameMode.Postseason)
                {
                    // Serialize Roster data if changed
                    SaveGame.RBIRoster activeRoster = null;

                    if (curGameMode == eGameMode.Exhibition)
                    {
                        activeRoster = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Exhibition.ActiveRoster;
                    }
                    else if (curGameMode == eGameMode.Franchise)
                    {
                        activeRoster = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.ActiveRoster;
                    }
                    else if (curGameMode == eGameMode.Postseason)
                    {
                        activeRoster = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActivePostseason.ActiveRoster;
                    }

                    // The team list saved matches the roster variant being edited.
                    activeRoster.TeamList = rosterType == eRosterType.Original ? ManagerSingleton<SimulationDataManager>.Instance.RBITeamList.RBITeams : ManagerSingleton<SimulationDataManager>.Instance.RBITeamListUpdated.RBITeams;

                    ManagerSingleton<GlobalData>.Instance.Session.MainUser.SaveGameProgressData();
                }
            }
        }

        /// <summary>
        /// Flags every top-list renderer as showing a fielding-position swap or not; the cache
        /// comes from Display.
        /// </summary>
        private void UpdatePositionSwapCallouts(bool isPositionSwap)
        {
            foreach (ManageRostersRenderer curRenderer in _lineupListRenderers)
            {
                curRenderer.IsFieldingSwap = isPositionSwap;
            }
        }

        /// <summary>
        /// Opens the info card overlay for the focused player, or for both the pending pick and the
        /// focused player when showRight is set. While it is open every main prompt is disabled and
        /// generic input is removed until HideInfoCards restores them.
        /// </summary>
        public void ShowInfoCards(int deviceNumber, bool showRight = false)
        {
            int playerId = _currentList[_currentLineup].Data[_index].PlayerId;
            if (playerId == RBITeam.kPitcherBatterEntryId || playerId == ManageRostersView.kEmptyLineupSlotPlayerId)
            {
                return;
            }

            // Update prompts to be disabled
            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, false);
            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, false);
            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, false);
            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eRB_Button, false);

            _showingInfoCard = true;

            PlayerData curPlayerData = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(playerId);
            // In the two-card view the pending pick is passed first and the focused candidate
            // second, both with the current team.
            if (showRight)
            {
                PlayerData swappingPlayerData = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(_selectedData.PlayerId);
                _menuVariables.InfoCardsOverlay.ShowInfoCards(deviceNumber, swappingPlayerData, eStatType.Natural, CurrentTeam, curPlayerData, CurrentTeam);
            }
            else
            {
                _menuVariables.InfoCardsOverlay.ShowInfoCards(deviceNumber, curPlayerData, eStatType.Natural, CurrentTeam, null, eTeam.None);
            }
            // The generic listener is removed so the overlay handles input alone, and the focus
            // group on the first input device is reset.
            RemoveInputGenericListener();
            UIScreenViewMgr.Instance.FocusController.ResetFocusGroup(GameFramework.Device.UnityInputDevice1);
        }

        /// <summary>
        /// Closes the overlay and, in its completion callback, re-enables prompts according to the
        /// pending swap state, clears the info-card flag, reinstalls the generic listener and
        /// refocuses the current row.
        /// </summary>
        public void HideInfoCards()
        {
            _menuVariables.InfoCardsOverlay.HideInfoCards(() =>
            {
                // Update prompts to be enabled
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eRB_Button, true);
                
                // With no pending pick both swap prompts come back (the position-swap one only in
                // the lineup block); otherwise only the prompt for the swap in progress is
                // re-enabled.
                if (_selectedIndex == -1)
                {
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, true);

                    if (_currentLineup == (int)eNavBlock.Lineup)
                    {
                        ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, true);
                    }
                }
                else if (_switchingPlayer)
                {
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, true);
                }
                else if (_switchingPosition)
                {
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, true);
                }

                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, true);

                _showingInfoCard = false;

                AddInputGenericListener(OnGenericInput);
                SetFocusGroup(_index);
            });
        }

        /// <summary>
        /// Chooses the bullpen pitcher with the highest averaged rating as closer, moves him to the
        /// first bullpen slot and marks that slot as the closer. The bullpen starts after the
        /// rotation size, which is the full rotation for 25-man rosters and the classic rotation
        /// otherwise.
        /// </summary>
        private void SetNewCloser(RBITeam.CompleteRosterData rosterData)
        {
            int numPitchers;
            if (_rosterSize == (int)eRosterSizes.Size_25)
            {
                numPitchers = GameSetup._kNumPitchersInFullRotation;

            }
            else
            {
                numPitchers = GameSetup._kNumPitchersInClassicRotation;

            }

            List<RBITeam.PitcherInfo> bullpen = rosterData.Pitchers;
            int count = bullpen.Count;

            int newCloserIdx = -1;
            int passingAvg = 0;

            // find a new closer
            for (int i = numPitchers; i < count; i++)
            {
                // Each bullpen pitcher's rating is the truncated mean of speed difference, curve,
                // sink and average fastball speed.
                PlayerData newPitcherData = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(bullpen[i].PlayerId);

                if (newCloserIdx == -1)
                {
                    newCloserIdx = i;
                    // For example, values 60, 70, 50 and 90 sum to 270, and 270 / 4 = 67.5
                    // truncates to 67.
                    passingAvg = (int)((newPitcherData.PitchingStats.SpeedDiff + newPitcherData.PitchingStats.Curve + newPitcherData.PitchingStats.Sink + newPitcherData.PitchingStats.GetPitchAverageSpeed(PitchSpeedType.Fast)) / 4f);
                }
                else
                {
                    int avg = (int)((newPitcherData.PitchingStats.SpeedDiff + newPitcherData.PitchingStats.Curve + newPitcherData.PitchingStats.Sink + newPitcherData.PitchingStats.GetPitchAverageSpeed(PitchSpeedType.Fast)) / 4f);
                    // Only a strictly higher rating replaces the current best, so on a tie the
                    // earlier pitcher stays.
                    if (avg > passingAvg)
                    {
                        passingAvg = avg;
                        newCloserIdx = i;
                    }
                }
            }

            // An empty bullpen leaves the roster unchanged.
            if (newCloserIdx == -1)
            {
                return;
            }

            // The chosen pitcher swaps places with the first bullpen slot, and the pitcher moved
            // out of that slot loses any rotation marker.
            if (newCloserIdx != numPitchers)
            {
                // swap
                RBITeam.PitcherInfo cachedData = bullpen[numPitchers];
                bullpen[numPitchers] = bullpen[newCloserIdx];
                bullpen[newCloserIdx] = cachedData;
                bullpen[newCloserIdx].RotationPosition = -1;
            }

            bullpen[numPitchers].RotationPosition = RBITeam.kCloserPitcherRotationPosition;
        }
        #endregion View

        #region Animation
        /// <summary>
        /// Sets the animator's Transition value to the requested clip; without an animator the
        /// finish handler runs at once so the intro and outro steps still happen.
        /// </summary>
        private void PlayAnim(ManageRostersVariables.eAnimationList animationType)
        {
            if (_menuVariables.ManageRostersAnimator != null)
            {
                _menuVariables.ManageRostersAnimator.SetInteger("Transition", (int)animationType);
            }
            else
            {
                OnAnimationFinished(animationType);
            }
        }

        /// <summary>
        /// The intro end announces that the screen was entered, activates input and opens the input
        /// gate; the outro end completes the base hide and calls OnLeft.
        /// </summary>
        private void OnAnimationFinished(ManageRostersVariables.eAnimationList clip)
        {
            switch (clip)
            {
                case ManageRostersVariables.eAnimationList.Intro:
                    DispatchEvent(UIEventID.eScreenEntered, this);

                    ActivateInputs();
                    _isIntroAnimFinished = true;
                    break;
                case ManageRostersVariables.eAnimationList.Outro:
                    base.Hide();
                    OnLeft();
                    break;
            }
        }
        #endregion Animation

        #region Update
        public void Update()
        {

        }
        #endregion Update
    }
}
