/*
 * Drives one side of a two-player lineup editing screen. Init reads this side's fielders from the
 * game setup, puts the first nine in a lineup scroll list and the rest in a bench list, and builds
 * a focus list with one row per player, lineup rows first. Scroll-list events and generic inputs
 * drive a two-press swap: the first press marks a row and locks the rows it may not pair with. The
 * second press exchanges whole players (lineup swap) or only defensive positions (fielding swap),
 * then RestoreNavigation rebuilds the rows. The info card and the ready state lock input until
 * back is pressed, and the left side broadcasts its actions through SendRPC. Public methods such
 * as SetFocusedItem, HandleBackPressForOnlineOpponent and ForceSideReady apply the same changes
 * from outside, and SaveLineupsForGame writes the edited order back into the roster.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

namespace Game
{
    /// <summary>
    /// Init must run before EnableScrollLists or any input handler, because the scroll lists, row
    /// lists and renderer array are only created there.
    /// </summary>
    public class ModifyLineupSideVariables : MonoBehaviour
    {
        [SerializeField] GameObject _lineupContainer;
        [SerializeField] GameObject _benchContainer;
        [SerializeField] UILabel _lineupTitle;
        [SerializeField] UILabel _benchTitle;
        [SerializeField] UIScrollBar _benchScrollBar;
        [SerializeField] UILabel _playerReadyTitle;
        [SerializeField] PlayerInfoPanelSidePanelVariables _playerPanel;
        [SerializeField] PlayerInfoPanelColoredLayerVariables _coloredPanel;
        [SerializeField] GameObject _scrim;
        /// <summary>
        /// Left maps to Player1 and is the only side that sends RPCs; any other value maps to
        /// Player2.
        /// </summary>
        [SerializeField] eListSide _side;

        /// <summary>
        /// Which two-press swap is underway: None when idle, otherwise a row has been marked and
        /// the next press on a highlighted row completes the swap.
        /// </summary>
        enum SwapType
        {
            None,
            Lineup,
            Fielding
        }

        /// <summary>
        /// Bench scroll offset in rows, kept in step with the bench scroll bar through
        /// BenchScrollCount.
        /// </summary>
        private int _benchScrollCount = 0;
        private bool _teamReadyToAdvance = false;
        /// <summary>
        /// Local index within _selectedScrollList, not within _navs; GlobalSelectedIndex converts
        /// it.
        /// </summary>
        private int _selectedIndex = 0; // used for lineup swaps
        /// <summary>
        /// Local index within _highlightedScrollList, set from each ItemFocused event.
        /// </summary>
        private int _highlightedIndex = 0; // used for lineup swaps
        /// <summary>
        /// True while the info card is shown or the side is ready; scroll-list events and generic
        /// inputs are then ignored, and back goes to RestoreDefaultState.
        /// </summary>
        private bool _inputLocked = false;

        /// <summary>
        /// Focusable rows for this side's device, one single-object list per player, lineup rows
        /// then bench rows; it shrinks while a swap is underway.
        /// </summary>
        private List<List<GameObject>> _navs = null;
        /// <summary>
        /// Full row list from the last rebuild, holding the same inner list instances as _navs did,
        /// so a global index still resolves while _navs is restricted.
        /// </summary>
        private List<List<GameObject>> _unmodifiedNavs = null;

        private UIScrollList<RostersPlayerData> _lineupScrollList = null;
        private UIScrollList<RostersPlayerData> _benchScrollList = null;
        private UIScrollList<RostersPlayerData> _selectedScrollList = null;
        private UIScrollList<RostersPlayerData> _highlightedScrollList = null;

        private SwapType _performingSwapType = SwapType.None;
        /// <summary>
        /// Focus saved by ClearFocus and restored by RestoreDefaultState.
        /// </summary>
        private GameObject _lastFocused = null;
        private ManageRostersRenderer[] _allRenderers = null;
        private PlayerInfoCard _playerInfoCard = null;

        /// <summary>
        /// Maps the marked row to its index in the full row list: lineup rows keep their local
        /// index and bench rows are offset by the lineup count, so with 9 lineup rows bench row 2
        /// becomes 11.
        /// </summary>
        private int GlobalSelectedIndex
        {
            get
            {
                if (_selectedScrollList == _lineupScrollList)
                {
                    return _selectedIndex; // _selectedIndex is the local list index
                }

                return _lineupScrollList.Data.Count + _selectedIndex;
            }
        }

        /// <summary>
        /// Same mapping for the highlighted row; the result is broadcast on focus and used by
        /// RestoreNavigation to refocus.
        /// </summary>
        private int GlobalHighlightedIndex
        {
            get
            {
                if (_highlightedScrollList == _lineupScrollList)
                {
                    return _highlightedIndex;
                }

                return _lineupScrollList.Data.Count + _highlightedIndex;
            }
        }

        private PlayingUser PlayingUser
        {
            get 
            {
                if (_side == eListSide.Left)
                {
                    return PlayingUser.Player1;
                }
                else
                {
                    return PlayingUser.Player2;
                }

            }
        }
        /// <summary>
        /// Every focus call in this class targets this device.
        /// </summary>
        public GameFramework.Device SideDevice
        {
            get
            {
                return ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(PlayingUser).Device;
            }
        }

        private TeamSide TeamSide
        {
            get
            {
                return ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamSide(PlayingUser);
            }
        }

        private eTeam Team
        {
            get
            {
                return ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide);

            }
        }

        /// <summary>
        /// Renderers are indexed by the same local index as Data.
        /// </summary>
        private ManageRostersRenderer HighlightedRenderer
        {
            get
            {
                return (ManageRostersRenderer)_highlightedScrollList.Renderers[_highlightedIndex];
            }
        }

        private ManageRostersRenderer SelectedRenderer
        {
            get
            {
                return (ManageRostersRenderer)_selectedScrollList.Renderers[_selectedIndex];
            }
        }

        /// <summary>
        /// The setter replaces the row object in the list's data; the renderer shows the change
        /// only after SetData is called on it.
        /// </summary>
        private RostersPlayerData SelectedData
        {
            get
            {
                return _selectedScrollList.Data[_selectedIndex];
            }
            set
            {
                _selectedScrollList.Data[_selectedIndex] = value;
            }
        }

        private RostersPlayerData HighlightedData
        {
            get
            {
                return _highlightedScrollList.Data[_highlightedIndex];
            }
            set
            {
                _highlightedScrollList.Data[_highlightedIndex] = value;
            }
        }

        /// <summary>
        /// The setter moves the scroll bar to count divided by steps; with 8 bench players there
        /// are 3 steps, so a count of 2 gives about 0.67.
        /// </summary>
        public int BenchScrollCount
        {
            get { return _benchScrollCount; }
            set 
            { 
                _benchScrollCount = value;
                _benchScrollBar.value = (float)_benchScrollCount / (float)_benchScrollBar.numberOfSteps;
            }
        }

        public bool TeamReadyToAdvance
        {
            get { return _teamReadyToAdvance; }
        }

        /// <summary>
        /// Adds one row per data item, each wrapped in its own new list, and records the same
        /// instance in _unmodifiedNavs; Except and Contains later compare these lists by reference.
        /// </summary>
        private void AddScrollListToNav(UIScrollList<RostersPlayerData> scrollList)
        {
            for (int i = 0; i < scrollList.Data.Count; ++i)
            {
                _navs.Add(new List<GameObject>() { scrollList.Renderers[i].gameObject });
                _unmodifiedNavs.Add(_navs[_navs.Count - 1]);
            }
        }

        /// <summary>
        /// Leaves the locked state entered by ShowPlayerInfoCard or SetSideReady: the prompts
        /// return at once, but input stays locked until the card's out-animation callback runs.
        /// </summary>
        private void RestoreDefaultState()
        {
            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, true);
            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, true);
            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, true);
            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eStart_Button, true);

            _playerInfoCard.AnimateOut(() =>
            {
                _inputLocked = false;
                _scrim.SetActive(false);

                _playerReadyTitle.gameObject.SetActive(false);
                _teamReadyToAdvance = false;

                // Reapplies _navs as it stands, so a swap that was underway resumes with the same
                // rows excluded.
                UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_navs, SideDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
                UIScreenViewMgr.Instance.FocusController.SetFocus(_lastFocused, SideDevice);
                // ClearFocus unmarked the selected row, so it is marked again when a swap was
                // underway.
                if (_performingSwapType != SwapType.None)
                {
                    SelectedRenderer.SetSelected();
                }
            });
        }

        /// <summary>
        /// Saves the current focus, unmarks the selected row, and narrows the focus group to this
        /// component's own object so the side's device cannot move among rows while locked.
        /// </summary>
        private void ClearFocus()
        {
            _lastFocused = UIScreenViewMgr.Instance.FocusController.GetFocus(SideDevice);
            SelectedRenderer.SetUnselected();
            List<List<GameObject>> nav;

            List<List<GameObject>> nav1 = new List<List<GameObject>>()
            {
                new List<GameObject>()
                {
                    gameObject
                }
            };
            nav = nav1;
            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(nav, SideDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
            UIScreenViewMgr.Instance.FocusController.SetFocus(gameObject, SideDevice);
        }

        /// <summary>
        /// Fills the card from the highlighted row; the pitcher-batter placeholder resolves to the
        /// chosen pitcher through GetPlayerDataFromId.
        /// </summary>
        private void ShowPlayerInfoCard()
        {
            PlayerData playerData = GetPlayerDataFromId(HighlightedData.PlayerId);

            eTeam team = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide);
            _playerInfoCard.SetPlayerData(playerData, (int)SideDevice, eStatType.Batting, team, _side == eListSide.Left);

            ClearFocus();
            _inputLocked = true;
            _scrim.SetActive(true);
            _playerInfoCard.SetActive(true);
        }

        /// <summary>
        /// Sends no RPC itself; OnGenericInput and ForceSideReady send it.
        /// </summary>
        public void SetSideReady()
        {
            _inputLocked = true;
            _scrim.SetActive(true);
            ClearFocus();
            _teamReadyToAdvance = true;
            _playerReadyTitle.gameObject.SetActive(true);
        }

        public bool IsSideReady()
        {
            return _teamReadyToAdvance;
        }

        // This is the lineup swaps with 9 active players
        public void DoLineupSwap()
        {
            //Open Menu
            if (_performingSwapType == SwapType.Fielding)
            {
                // A fielding swap in progress blocks lineup swaps.
                return;
            }
            // First press: marks the highlighted row and excludes the rows it may not pair with.
            if (_performingSwapType == SwapType.None)
            {
                UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric);
                _performingSwapType = SwapType.Lineup;
                _selectedIndex = _highlightedIndex;
                _selectedScrollList = _highlightedScrollList;
                SelectedRenderer.SetSelected();
                // The marked row is always excluded from navigation, but RestrictNavigation leaves
                // it unlocked.
                var renderersToRemove = new List<List<GameObject>>()
                {
                    _navs[GlobalSelectedIndex]
                };

                // check to see if the bench is selected
                if (_benchScrollList == _highlightedScrollList)
                {
                    // A bench player may only trade with a lineup row other than the
                    // pitcher-batter entry, so that row and every bench row are excluded.
                    AddPitcherRenderer(renderersToRemove);
                    renderersToRemove.AddRange(GetBenchNavsToRemove());
                }
                else if (_lineupScrollList == _highlightedScrollList
                    && SelectedData.PlayerId == RBITeam.kPitcherBatterEntryId)
                {
                    // The pitcher-batter lineup row may only trade with other lineup rows, so
                    // every bench row is excluded.
                    renderersToRemove.AddRange(GetBenchNavsToRemove());
                }

                RestrictNavigation(renderersToRemove);
                // Fielding swaps stay disabled until this swap ends.
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, false);
            }
            //Confirm selection
            else if (_performingSwapType == SwapType.Lineup)
            {
                // Second press: RestoreNavigation resets the swap type and rebuilds every row
                // before the data is exchanged.
                UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric);
                RestoreNavigation();

                // The row objects trade slots, then the lineup numbers are swapped back so each
                // slot keeps its number: A #2 in slot 2 and B #5 in slot 5 become B #2 and A #5.
                RostersPlayerData tmpData = HighlightedData;
                HighlightedData = SelectedData;
                SelectedData = tmpData;

                int tmpLineup = HighlightedData.LineupNumber;
                HighlightedData.LineupNumber = SelectedData.LineupNumber;
                SelectedData.LineupNumber = tmpLineup;

                // If the scroll lists are different, also swap positions
                if (_highlightedScrollList != _selectedScrollList)
                {
                    // Between lineup and bench the position also stays with the slot, so an
                    // incoming bench player takes over the defensive position; within one list
                    // positions move with the players.
                    eRBITeamPosition tmpPosition = HighlightedData.Position;
                    HighlightedData.Position = SelectedData.Position;
                    SelectedData.Position = tmpPosition;
                }

                // Both renderers are redrawn from the swapped rows before the highlight is
                // redrawn.
                HighlightedRenderer.SetData(HighlightedData);
                SelectedRenderer.SetData(SelectedData);
                HighlightedRenderer.SetHighlighted();
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, true);
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, true);
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, true);
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eStart_Button, true);
            }

        }

        /// <summary>
        /// Swaps only defensive positions between two lineup rows; the batting order is untouched.
        /// </summary>
        public void DoFieldingSwap()
        {
            // the pitcher is restricted from fielding swaps
            if (HighlightedData.PlayerId == RBITeam.kPitcherBatterEntryId)
            {
                return;
            }
            // Bench rows can neither start nor complete a fielding swap.
            if (_highlightedScrollList != _lineupScrollList)
            {
                return;
            }
            if (_performingSwapType == SwapType.Lineup)
            {
                return;
            }
            //Open Menu
            UpdateFieldingSwapCallouts(_performingSwapType == SwapType.None);
            if (_performingSwapType == SwapType.None)
            {
                UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eSwapHome);
                _performingSwapType = SwapType.Fielding;
                _selectedIndex = _highlightedIndex;
                _selectedScrollList = _highlightedScrollList;
                SelectedRenderer.SetSelected();

                var renderersToRemove = new List<List<GameObject>>()
                {
                    _navs[GlobalSelectedIndex]
                };

                // Fielding swaps happen only among non-pitcher lineup rows, so the pitcher-batter
                // row and every bench row are excluded.
                AddPitcherRenderer(renderersToRemove);

                renderersToRemove.AddRange(GetBenchNavsToRemove());

                RestrictNavigation(renderersToRemove);
                // The A prompt stays disabled until this swap ends.
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, false);
            }
            //Confirm selection
            else if (_performingSwapType == SwapType.Fielding)
            {
                UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric);
                RestoreNavigation();

                // Only the Position values trade; players, lineup numbers and row order stay where
                // they are.
                eRBITeamPosition tmpPosition = HighlightedData.Position;
                HighlightedData.Position = SelectedData.Position;
                SelectedData.Position = tmpPosition;
                HighlightedRenderer.SetData(HighlightedData);
                SelectedRenderer.SetData(SelectedData);
                HighlightedRenderer.SetHighlighted();
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, true);
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, true);
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, true);
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eStart_Button, true);
            }
        }

        /// <summary>
        /// Adds the pitcher-batter row to the exclusion list when a renderer currently shows that
        /// entry.
        /// </summary>
        private void AddPitcherRenderer(List<List<GameObject>> navsToRemove)
        {
            ManageRostersRenderer pitcherRenderer = GetNewPitcherRenderer();
            if (pitcherRenderer != null)
            {
                navsToRemove.Add(GetNewPitcherNavEntry(pitcherRenderer));
            }
        }

        /// <summary>
        /// Needs _navs to be the full list on entry. Removed rows are locked except the marked one,
        /// the focus group is reset to what remains, and focus moves to the next allowed row.
        /// </summary>
        private void RestrictNavigation(List<List<GameObject>> navsToRemove)
        {
            // locks all the removed renderers except the selected one
            foreach (List<GameObject> nav in navsToRemove)
            {
                ManageRostersRenderer renderer = nav[0].GetComponent<ManageRostersRenderer>();
                if (renderer != SelectedRenderer)
                {
                    renderer.SetLocked(true);
                }
            }

            // The focus target is found before _navs shrinks, because GetNewObjectToFocus indexes
            // the full list.
            GameObject toFocus = GetNewObjectToFocus(navsToRemove);
            // Except compares inner lists by reference, so it only removes entries that were taken
            // from _navs itself.
            _navs = _navs.Except(navsToRemove).ToList();
            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_navs, SideDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
            UIScreenViewMgr.Instance.FocusController.SetFocus(toFocus, SideDevice);
        }

        /// <summary>
        /// Walks forward from _highlightedIndex, wrapping to 0 at the end, and returns the first
        /// row not being removed, or null on reaching _selectedIndex again. With 9 lineup rows, 5
        /// bench rows, row 8 marked and all bench rows removed, the walk visits 8 through 13,
        /// wraps, and returns row 0 unless row 0 is removed too.
        /// </summary>
        private GameObject GetNewObjectToFocus(List<List<GameObject>> navsToRemove)
        {
            int i = _highlightedIndex;
            do 
            {
                if (navsToRemove.Contains(_navs[i]))
                {
                    i++;
                    if (i == _navs.Count)
                    {
                        i = 0;
                    }
                }
                else
                {
                    return _navs[i][0];
                }
            } while (i != _selectedIndex);
            return null;
        }

        /// <summary>
        /// Ends any swap and rebuilds both row lists from the current data with fresh inner lists.
        /// It then unlocks every renderer and refocuses the highlighted row by its global index.
        /// </summary>
        private void RestoreNavigation()
        {
            _performingSwapType = SwapType.None;
            _navs.Clear();
            _unmodifiedNavs.Clear();

            AddScrollListToNav(_lineupScrollList);
            AddScrollListToNav(_benchScrollList);

            foreach (ManageRostersRenderer renderer in _allRenderers)
            {
                renderer.SetLocked(false);
            }

            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_navs, SideDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
            UIScreenViewMgr.Instance.FocusController.SetFocus(_navs[GlobalHighlightedIndex][0], SideDevice);
        }

        /// <summary>
        /// Sets the fielding-swap display flag on every renderer, lineup and bench alike.
        /// </summary>
        private void UpdateFieldingSwapCallouts(bool isFieldingSwap)
        {
            foreach (ManageRostersRenderer renderer in _allRenderers)
            {
                renderer.IsFieldingSwap = isFieldingSwap;
            }
        }

        /// <summary>
        /// Handles events from both scroll lists; nothing runs while input is locked.
        /// </summary>
        private void OnScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<RostersPlayerData> scrollList, GameFramework.Device device, object obj)
        {
            if (_inputLocked)
            {
                return;
            }

            switch (scrollListEvent)
            {
                case eScrollListEvents.ItemSelected:
                    // Broadcast first, then applied locally; SendRPC does nothing on the right
                    // side or when not connected.
                    SendRPC("RPC_ModifyLineup_ItemSelected", RPCMode.Others);
                    DoLineupSwap();
                    break;
                case eScrollListEvents.ScrollingNext:
                    // Only bench scrolling is tracked; the lineup list has nine rows for its nine
                    // players.
                    if (scrollList == _benchScrollList)
                    {
                        SendRPC("RPC_ModifyLineup_ScrollBench", RPCMode.Others, 1);
                        BenchScrollCount++;
                    }
                    break;
                case eScrollListEvents.ScrollingPrev:
                    if (scrollList == _benchScrollList)
                    {
                        SendRPC("RPC_ModifyLineup_ScrollBench", RPCMode.Others, -1);
                        BenchScrollCount--;
                    }
                    break;
                case eScrollListEvents.ItemFocused:
                    // obj carries the local index within the focused list.
                    _highlightedIndex = (int)obj;
                    _highlightedScrollList = scrollList;

                    // Disable field swaps when focused on bench
                    if (scrollList == _benchScrollList)
                    {
                        ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, false);
                    }
                        // Enable field swaps when returning to lineup, but only if it's not a parallel swap
                    else if (_performingSwapType == SwapType.None || _selectedScrollList != _benchScrollList)
                    {
                        ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, true);
                    }
                    UISound.Play(UISound.SoundType.eHighlight, UISound.SoundEvent.eGeneric);
                    // The global index matches what SetFocusedItem looks up in _unmodifiedNavs.
                    SendRPC("RPC_ModifyLineup_ItemFocused", RPCMode.Others, GlobalHighlightedIndex);
                    break;
            }
        }

        /// <summary>
        /// The pitcher-batter entry stands for the pitcher the game setup has chosen for this side,
        /// read from the home or away pitcher index.
        /// </summary>
        private int GetPitcherId()
        {
            int pitcherIndex = TeamSide == TeamSide.Home ? 
                ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamPitcherIndex : ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamPitcherIndex;
            return ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamRosterData(TeamSide).Pitchers[pitcherIndex].PlayerId;
        }

        /// <summary>
        /// Looks the chosen pitcher up in the player list for this side's roster type.
        /// </summary>
        private PlayerData GetPitcherData()
        {

            int pitcherId = GetPitcherId();
            return ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(
                ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(TeamSide)).GetPlayer(pitcherId);
        }

        /// <summary>
        /// Requires at least nine fielders, since GetRange(0, 9) throws otherwise.
        /// </summary>
        public void Init(GameObject rendererPrefab, PlayerInfoCard playerInfoCard)
        {
            _playerInfoCard = playerInfoCard;
            Vector3 scrollBarOffset = new Vector3(0.0f, -31.2f, 0.0f);
            // The lineup list shows 9 rows and the bench 5, both with the same scroll bar offset.
            _lineupScrollList = new UIScrollList<RostersPlayerData>(_lineupContainer, rendererPrefab, 9, scrollBarOffset);
            _benchScrollList = new UIScrollList<RostersPlayerData>(_benchContainer, rendererPrefab, 5, scrollBarOffset);
            _highlightedScrollList = _lineupScrollList;
            _selectedScrollList = _lineupScrollList;

            _lineupTitle.text = UILocalization.kLineupHeaderTitle;
            _benchTitle.text = UILocalization.kBenchHeaderTitle;
            _playerReadyTitle.text = UILocalization.kPromptReady;

            const string FIRST_LAST_FORMAT = "{0} {1}";
            List<RostersPlayerData> allPlayers = new List<RostersPlayerData>();
            var fielders = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamRosterData(TeamSide).Fielders;
            foreach (RBITeam.LineupEntry lineupEntry in fielders)
            {
                RostersPlayerData rostersDataEntry = new RostersPlayerData();
                PlayerData playerDataEntry = GetPlayerDataFromId(lineupEntry.PlayerId);
                rostersDataEntry.PlayerName = string.Format(FIRST_LAST_FORMAT, playerDataEntry.FirstName, playerDataEntry.LastName);
                rostersDataEntry.Handedness = playerDataEntry.BatSide;
                rostersDataEntry.NaturalPosition = playerDataEntry.NaturalPosition;
                rostersDataEntry.Position = lineupEntry.RbiPosition;
                rostersDataEntry.PlayerId = lineupEntry.PlayerId;
                // Count is checked before this entry is added, so entries 0 to 8 take their lineup
                // position and later entries keep the default.
                if (allPlayers.Count < 9) // Only assign the lineup # to the first 9 batters
                {
                    rostersDataEntry.LineupNumber = lineupEntry.LineupPosition;
                }
                rostersDataEntry.ForceBatterDisplay = true;

                eGameMode gameMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
                // Franchise and postseason show current-season stats; every other mode shows the
                // player's base stats.
                if (gameMode == eGameMode.Franchise || gameMode == eGameMode.Postseason)
                {
                    // Show the player's stats during this season (not career)
                    eTeam playerTeam = Team;
                    // For an all-star team the season stats are looked up under the player's own
                    // team instead.
                    if (playerTeam.IsAllStar())
                    {
                        playerTeam = playerDataEntry.Team;
                    }
                    TeamPlayerStats currentTeamPlayerStats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason.GetTeamPlayerStatsForTeam(playerTeam);
                    PlayerStats playerRecord = currentTeamPlayerStats.GetPlayerStatsRecord(playerDataEntry.Id);
                    // record could be null if this isn't the first season the player was available in (i.e. a current year prospect)
                    if (playerRecord != null)
                    {
                        rostersDataEntry.Average = playerRecord.GetAVGasString();
                        rostersDataEntry.HomeRuns = playerRecord.HomeRuns;
                        rostersDataEntry.RunsBattedIn = playerRecord.RunsBattedIn;
                        rostersDataEntry.StolenBases = playerRecord.StolenBases;
                        rostersDataEntry.GamesPlayed = playerRecord.BatterGames;
                        rostersDataEntry.AtBats = playerRecord.AtBats;
                    }
                }
                else
                {
                    // show the player's base batting stats
                    rostersDataEntry.Average = playerDataEntry.BattingStats.GetStat(eStats.Avg, true).ToString("#.000"); // remove any leading zeroes
                    rostersDataEntry.HomeRuns = (int)playerDataEntry.BattingStats.GetStat(eStats.HR, true);
                    rostersDataEntry.RunsBattedIn = (int)playerDataEntry.BattingStats.GetStat(eStats.RBI, true);
                    rostersDataEntry.StolenBases = (int)playerDataEntry.BattingStats.GetStat(eStats.SB, true);
                    rostersDataEntry.GamesPlayed = (int)playerDataEntry.BattingStats.GetStat(eStats.G, true);
                    rostersDataEntry.AtBats = (int)playerDataEntry.BattingStats.GetStat(eStats.AB, true);
                }

                allPlayers.Add(rostersDataEntry);
            }

            _lineupScrollList.ReleaseData();
            _benchScrollList.ReleaseData();
            // The first nine rows form the lineup and the rest the bench; with 14 fielders the
            // bench gets 5.
            _lineupScrollList.SetData(allPlayers.GetRange(0, 9));
            _benchScrollList.SetData(allPlayers.GetRange(9, allPlayers.Count - 9));

            // A scroll bar appears only past five bench rows: 7 bench players give 2 steps and a
            // bar size of 0.5.
            if (_benchScrollList.Data.Count > 5)
            {
                _benchScrollBar.gameObject.SetActive(true);
                _benchScrollBar.numberOfSteps = _benchScrollList.Data.Count - 5;
                _benchScrollBar.barSize = (_benchScrollBar.numberOfSteps == 0) ? 1f : (1f / (float)_benchScrollBar.numberOfSteps);
            }
            else
            {
                _benchScrollBar.gameObject.SetActive(false);
            }

            // Initialize navigation
            _navs = new List<List<GameObject>>();
            _unmodifiedNavs = new List<List<GameObject>>();
            // RestoreNavigation unlocks these renderers, and GetNewPitcherRenderer scans them.
            _allRenderers = GetComponentsInChildren<ManageRostersRenderer>();
            // Builds the first row lists and focuses the first lineup row, since both highlight
            // fields start at the lineup list and index 0.
            RestoreNavigation();


            // Init the pitcher info
            int pitcherId = GetPitcherId();

            eRosterType pitcherRosterType = ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(TeamSide);
            
            PlayerData pitcherData = GetPlayerDataFromId(pitcherId);
            // The side panel shows the chosen pitcher with pitching stats.
            _playerPanel.UpdateAndRedraw(pitcherData, pitcherRosterType, _side, eStatType.Pitching, Team);

            // Get data for the square color behind POS/#
            CYVERATeamInfo cyveraTeamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(Team);
            // The team info Id indexes the team color table.
            _coloredPanel.ColorSquare.color = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)cyveraTeamInfo.Id].Tint3Color;
        }

        /// <summary>
        /// The placeholder id routes to the chosen pitcher; any other id is looked up in this
        /// side's roster type.
        /// </summary>
        private PlayerData GetPlayerDataFromId(int playerId)
        {
            if (playerId != RBITeam.kPitcherBatterEntryId)
            {
                eRosterType playerDataType = ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(TeamSide);
                return ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(playerDataType).GetPlayer(playerId);
            }
            else
            {
                return GetPitcherData();
            }
        }

        /// <summary>
        /// Scans every renderer, bench included, for the first one currently showing the
        /// pitcher-batter entry; returns null when none does.
        /// </summary>
        private ManageRostersRenderer GetNewPitcherRenderer()
        {
            foreach (ManageRostersRenderer renderer in _allRenderers)
            {
                if (renderer.Data.PlayerId == RBITeam.kPitcherBatterEntryId)
                {
                    return renderer;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches by game object so the returned list is the instance held in _navs, which Except
        /// and Contains need.
        /// </summary>
        private List<GameObject> GetNewPitcherNavEntry(ManageRostersRenderer pitcherRenderer)
        {
            foreach (List<GameObject> nav in _navs)
            {
                if (nav[0] == pitcherRenderer.gameObject)
                {
                    return nav;
                }
            }
            return null;
        }

        /// <summary>
        /// Undoes the subscriptions made in EnableScrollLists.
        /// </summary>
        private void OnDestroy()
        {
            _lineupScrollList.OnScrollListEvent -= OnScrollListEvent;
            _benchScrollList.OnScrollListEvent -= OnScrollListEvent;
        }

        /// <summary>
        /// Start marks the side ready, Action1 starts or completes a fielding swap, and Action2
        /// opens the info card; all are ignored while input is locked.
        /// </summary>
        public void OnGenericInput(UIFocusController.GenericInputs input)
        {
            if (_inputLocked)
            {
                return;
            }

            switch (input)
            {
                case UIFocusController.GenericInputs.Start:
                    SendRPC("RPC_ModifyLineup_SetSideReady", RPCMode.Others);
                    SetSideReady();
                    break;
                case UIFocusController.GenericInputs.Action1:
                    SendRPC("RPC_ModifyLineup_FieldingSwap", RPCMode.Others);
                    DoFieldingSwap();
                    break;
                case UIFocusController.GenericInputs.Action2:
                    // All four prompts stay disabled while the card is shown; RestoreDefaultState
                    // enables them again.
                    UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eOpen);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, false);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, false);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, false);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eStart_Button, false);
                    ShowPlayerInfoCard();
                    break;
            }
        }

        /// <summary>
        /// Returns true if a back action event should be propagated, false if it
        /// has already been handled.
        /// </summary>
        public bool OnBackInput()
        {
            // While locked, back closes the card or cancels ready and is consumed.
            if (_inputLocked)
            {
                UISound.Play(UISound.SoundType.eBack, UISound.SoundEvent.eUnready);
                RestoreDefaultState();
            }
            else
            {
                // The RPC goes out even when back is passed on to the caller.
                SendRPC("RPC_ModifyLineup_BackPressed", RPCMode.Others);
                UpdateFieldingSwapCallouts(false);
                if (_performingSwapType != SwapType.None)
                {
                    // Cancels the swap: the rows are rebuilt before the marked row is unmarked and
                    // the highlight redrawn.
                    RestoreNavigation();
                    SelectedRenderer.SetUnselected();
                    HighlightedRenderer.SetHighlighted();
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, true);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, true);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, true);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eStart_Button, true);
                    UISound.Play(UISound.SoundType.eBack, UISound.SoundEvent.eUnready);
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Input from the scroll lists reaches this side only after this call.
        /// </summary>
        public void EnableScrollLists()
        {
            _lineupScrollList.OnScrollListEvent += OnScrollListEvent;
            _benchScrollList.OnScrollListEvent += OnScrollListEvent;
        }

        /// <summary>
        /// Copies the edited rows back into the same Fielders entries in row order. Lineup rows
        /// write position, player and lineup number into the first entries, and bench rows write
        /// position and player into the entries after them.
        /// </summary>
        public void SaveLineupsForGame()
        {
            List<RBITeam.LineupEntry> fielders = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamRosterData(TeamSide).Fielders;
            for (int i = 0; i < _lineupScrollList.Data.Count; ++i)
            {
                RostersPlayerData data = _lineupScrollList.Data[i];
                RBITeam.LineupEntry entry = fielders[i];
                entry.RbiPosition = data.Position;
                entry.PlayerId = data.PlayerId;
                entry.LineupPosition = data.LineupNumber;
            }

            int allPlayerOffset = _lineupScrollList.Data.Count;
            for (int i = 0; i < _benchScrollList.Data.Count; ++i)
            {
                RostersPlayerData data = _benchScrollList.Data[i];
                // Bench rows start after the lineup rows, so with nine lineup rows bench row 0
                // writes entry 9.
                RBITeam.LineupEntry entry = fielders[i + allPlayerOffset];
                entry.RbiPosition = data.Position;
                entry.PlayerId = data.PlayerId;
                // A bench row has no number (0): its entry keeps its place after the batting order.
            }

        }

        /// <summary>
        /// Bench rows sit at the indices after the lineup rows only in the full list, so this is
        /// called before RestrictNavigation shrinks it.
        /// </summary>
        private List<List<GameObject>> GetBenchNavsToRemove()
        {
            return _navs.GetRange(_lineupScrollList.Data.Count, _benchScrollList.Data.Count);
        }

        /// <summary>
        /// Sends only from the left side and only while connected; otherwise the call does nothing.
        /// </summary>
        public void SendRPC(string name, RPCMode mode, params object[] args)
        {
            if (MultiplayerManager.IsConnected && _side == eListSide.Left)
            {
                ManagerSingleton<MultiplayerManager>.Instance.networkView.RPC(name, mode, args);
            }
        }

        /// <summary>
        /// itemIndex is a global row index resolved through the full list, while the focus group
        /// stays the possibly restricted _navs.
        /// </summary>
        public void SetFocusedItem(int itemIndex)
        {
            GameObject objectToFocus = _unmodifiedNavs[itemIndex][0];
            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_navs, SideDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
            UIScreenViewMgr.Instance.FocusController.SetFocus(objectToFocus, SideDevice);
        }

        /// <summary>
        /// Same cancel as OnBackInput, without prompts, sound or RPC.
        /// </summary>
        public void HandleBackPressForOnlineOpponent()
        {
            UpdateFieldingSwapCallouts(false);
            if (_performingSwapType != SwapType.None)
            {
                RestoreNavigation();
                SelectedRenderer.SetUnselected();
                HighlightedRenderer.SetHighlighted();
            }
        }

        /// <summary>
        /// Ends any swap before locking, then readies the side and broadcasts it.
        /// </summary>
        public void ForceSideReady()
        {
            UpdateFieldingSwapCallouts(false);
            if (_performingSwapType != SwapType.None)
            {
                RestoreNavigation();
                SelectedRenderer.SetUnselected();
                HighlightedRenderer.SetHighlighted();
            }
            SetSideReady();
            SendRPC("RPC_ModifyLineup_SetSideReady", RPCMode.Others);
        }
    }
}
