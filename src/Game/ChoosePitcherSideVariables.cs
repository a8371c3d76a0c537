/*
 * Builds and drives one side's half of the choose-pitcher screen. It loads the team's pitchers,
 * splits them into a rotation of up to five and a bullpen, and lets that side's device focus,
 * inspect and confirm a starting pitcher. Init runs either on two fixed-size scroll lists or on
 * NGUI grids with a scroll view, and the two modes keep the highlighted pitcher in different
 * places: scroll-list mode uses _highlightedScrollList and _highlightedIndex, while grid mode
 * leaves the list null and relies on the view's selected player. Confirming stores the pitcher's
 * index and throwing hand in the game setup, and online the left side mirrors its actions to the
 * peer through RPCs that the OnlineOpponent methods replay. Init detaches the scroll-list handler
 * at its end, so list events do nothing until EnableScrollListInput is called.
 */
using UnityEngine;
using System.Collections.Generic;
using GameFramework;

namespace Game
{
    public class ChoosePitcherSideVariables : MonoBehaviour
    {
        [SerializeField]
        private GameObject _rotationContainer;
        [SerializeField]
        private GameObject _bullpenContainer;
        [SerializeField]
        private UILabel _rotationHeaderTitle;
        [SerializeField]
        private UILabel _bullpenHeaderTitle;
        [SerializeField]
        private UILabel _playerReadyTitle;
        [SerializeField]
        private UIScrollBar _bullPenScrollBar = null;
        [SerializeField]
        private PlayerInfoPanelSidePanelVariables _playerPanel;
        [SerializeField]
        private PlayerInfoPanelColoredLayerVariables _coloredPanel;
        [SerializeField]
        private GameObject _rotationList;
        [SerializeField]
        private GameObject _bullpenList;
        [SerializeField]
        private GameObject _scrimRoot;
        /// <summary>
        /// Left maps to Player1 and any other side to Player2; it also decides which side sends
        /// RPCs and which half the info card is laid out for.
        /// </summary>
        [SerializeField]
        private eListSide _side;

        [SerializeField]
        private GameObject _bullPenRoot;
        [SerializeField]
        private GameObject _scrimNoBullPen;
        [SerializeField]
        private GameObject _scrimWithBullPen;

        /// <summary>
        /// True while the info card is open or the side has confirmed; generic input is then
        /// ignored and Back closes the card instead of passing through.
        /// </summary>
        private bool _inputLocked = false;
        private bool _teamReadyToAdvance = false;
        private bool _rosterInited = false;
        /// <summary>
        /// Number of steps the bullpen list has scrolled, kept in step with the scroll bar through
        /// the property below.
        /// </summary>
        private int  _bullPenScrollCount = 0;
        private UIScrollList<RostersPlayerData> _rotationScrollList;
        private UIScrollList<RostersPlayerData> _bullpenScrollList;
        /// <summary>
        /// The scroll list holding the focused row; it stays null in scroll-view mode, where the
        /// view's SelectedPlayer stands in for it.
        /// </summary>
        private UIScrollList<RostersPlayerData> _highlightedScrollList = null;

        /// <summary>
        /// Focus rows for the side's device, each holding a single object, rotation first then
        /// bullpen, so a global pitcher index is also an index into this list.
        /// </summary>
        private List<List<GameObject>> _navs;
        /// <summary>
        /// Index of the focused pitcher within _highlightedScrollList only, not across both lists.
        /// </summary>
        private int _highlightedIndex = 0;
        private PlayerInfoCard _playerInfoCard;

        public bool TeamReadyToAdvance { get { return _teamReadyToAdvance; } }
        public bool IsRosterInited { get { return _rosterInited; } }

        /// <summary>
        /// Team side, team and device are all derived from this mapping.
        /// </summary>
        private PlayingUser PlayingUser
        {
            get { return _side == eListSide.Left ? PlayingUser.Player1 : PlayingUser.Player2; }
        }

        public Device SideDevice
        {
            get { return ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(this.PlayingUser).Device; }
        }

        private TeamSide TeamSide
        {
            get { return ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamSide(this.PlayingUser); }
        }

        private eTeam Team
        {
            get { return ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(this.TeamSide); }
        }

        /// <summary>
        /// Setting it moves the scroll bar to count divided by its step count: with 9 bullpen
        /// pitchers Init sets 3 steps, so a count of 2 gives a bar value of about 0.67.
        /// </summary>
        public int BullPenScrollCount
        {
            get { return _bullPenScrollCount; }
            set
            {
                _bullPenScrollCount = value;
                _bullPenScrollBar.value = ((float)BullPenScrollCount) / ((float)_bullPenScrollBar.numberOfSteps);
            }
        }

        /// <summary>
        /// Index of the focused pitcher across rotation and bullpen: a rotation row keeps its
        /// index, while bullpen row 2 behind a five-pitcher rotation gives 5 + 2 = 7. This is the
        /// value stored as the pitcher index, used to refocus a row and sent to the opponent.
        /// </summary>
        private int GlobalHighlightedIndex
        {
            get
            {
                if (_highlightedScrollList == null)
                {
                    // Seems unlikely to hit this but since we use highlighted index to focus later on, let's just
                    // return whatever we have.
                    if (UIScreenFactory.ChoosePitcherViewInstance.SelectedPlayer != null) { return UIScreenFactory.ChoosePitcherViewInstance.SelectedPlayer.Data.RosterIndex; }
                    // With neither a highlighted list nor a selected player, it falls back to the
                    // first pitcher.
                    return 0;
                }
                else if (_highlightedScrollList == _rotationScrollList) { return _highlightedIndex; }
                else { return _rotationScrollList.Data.Count + _highlightedIndex; }
            }
        }

        /// <summary>
        /// Fills both lists from the team's pitcher list, picks the default starter, builds the
        /// focus rows and colours the panel; useScrollView selects grid rows parented under the
        /// list objects instead of the two scroll lists.
        /// </summary>
        public void Init(GameObject rendererPrefab, PlayerInfoCard playerInfoCard, bool useScrollView)
        {
            _playerInfoCard = playerInfoCard;

            _rotationHeaderTitle.text = UILocalization.kChoosePitcherRotationLabel;
            _bullpenHeaderTitle.text = UILocalization.kChoosePitcherBullpenLabel;

            // Each row in the scroll lists sits 32 units below the previous one.
            Vector3 itemSpacing = new Vector3(0, -32.0f, 0);

            // With or without scroll view option.
            UIGrid rotationGrid = null;
            UIGrid bullpenGrid = null;
            UIScrollView bullpenScrollView = null;
            if (!useScrollView)
            {
                // The rotation list shows five rows and the bullpen six, the same counts used to
                // split the pitchers and to size the scroll bar below.
                _rotationScrollList = new UIScrollList<RostersPlayerData>(_rotationContainer, rendererPrefab, 5, itemSpacing, false);
                _rotationScrollList.OnScrollListEvent += OnScrollListEvent;

                _bullpenScrollList = new UIScrollList<RostersPlayerData>(_bullpenContainer, rendererPrefab, 6, itemSpacing, false);
                _bullpenScrollList.OnScrollListEvent += OnScrollListEvent;

                // Starting with the rotation list highlighted keeps GlobalHighlightedIndex and
                // SetSideReady off their null branches until a row is focused.
                _highlightedScrollList = _rotationScrollList;
            }
            else
            {
                rotationGrid = _rotationList.GetComponent<UIGrid>();
                bullpenGrid = _bullpenList.GetComponent<UIGrid>();
                bullpenScrollView = _bullpenList.GetComponent<UIScrollView>();
            }

            eRosterType rosterType = ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(this.TeamSide);
            RBITeam team = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(this.Team, rosterType);
            List<RBITeam.PitcherInfo> pitcherList;
            // A roster size of 16 selects the classic pitcher list; the same check hides the
            // bullpen panel further down.
            if (ManagerSingleton<GlobalData>.Instance.RosterSize == 16)
            {
                pitcherList = team.ClassicPitcherList;
            }
            else
            {
                pitcherList = team.FullPitcherList;
            }
            int count = 0;
            List<RostersPlayerData> playerData = new List<RostersPlayerData>();

            // Ensure we're back at the starting position
            if (useScrollView) { bullpenScrollView.ResetPosition(); }

            // Each pitcher becomes one RostersPlayerData whose position is set to starting
            // pitcher, whichever list it ends up in.
            foreach (var pitcher in pitcherList)
            {
                RostersPlayerData data = new RostersPlayerData();
                PlayerData playerIndexer = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(pitcher.PlayerId);
                data.PlayerName = playerIndexer.FirstName + " " + playerIndexer.LastName;
                data.PlayerId = pitcher.PlayerId;
                data.Position = eRBITeamPosition.StartingPitcher;
                data.ThrowSide = playerIndexer.ThrowSide;

                // Both modes yield the pitcher's position in list order, but only scroll-view mode
                // records it as RosterIndex, which GlobalHighlightedIndex reads back from the
                // selected player.
                var index = 0;
                if (!useScrollView)
                {
                    index = playerData.Count;
                }
                else
                {
                    index = count;
                    data.RosterIndex = index;
                }

                // Only the first five pitchers get a lineup number, 1 to 5; bullpen entries keep
                // the default.
                if (index < 5) { data.LineupNumber = index + 1; }

                eGameMode mode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
                // Franchise and postseason show the saved season stats, including current and
                // maximum stamina; other modes show the player's fixed ratings, with both stamina
                // values set to the same rating.
                if (mode == eGameMode.Franchise || mode == eGameMode.Postseason)
                {
                    eTeam targetTeamId = this.Team;
                    // For an All-Star team the stats record is taken from the player's own team
                    // instead of the All-Star team.
                    if (this.Team.IsAllStar())
                    {
                        targetTeamId = playerIndexer.Team;
                    }
                    TeamPlayerStats stats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason.GetTeamPlayerStatsForTeam(targetTeamId);
                    PlayerStats pitcherStats = stats.GetPlayerStatsRecord(playerIndexer.Id);
                    data.StaminaMin = pitcherStats.SavedStamina;
                    data.StaminaMax = pitcherStats.MaxStamina;
                    data.GamesPlayedPitcher = pitcherStats.PitcherGames;
                    data.InningsPitched = pitcherStats.GetInningsPitchedAsString();
                    data.EarnedRunAverage = pitcherStats.GetERAasString();
                    data.StrikeOuts = pitcherStats.StrikeOutsThrown;
                    data.WalksHitsInningsPitched = pitcherStats.GetWHIPasString();
                }
                else
                {
                    data.StaminaMin = playerIndexer.PitchingStats.Stamina;
                    data.StaminaMax = playerIndexer.PitchingStats.Stamina;
                    data.GamesPlayedPitcher = (int)playerIndexer.PitchingStats.GetStat(eStats.G);
                    // Innings pitched is shown with one decimal, ERA and WHIP with two.
                    data.InningsPitched = playerIndexer.PitchingStats.GetStat(eStats.IP).ToString("0.0");
                    data.EarnedRunAverage = playerIndexer.PitchingStats.GetStat(eStats.ERA).ToString("0.00");
                    data.StrikeOuts = (int)playerIndexer.PitchingStats.GetStat(eStats.SO);
                    data.WalksHitsInningsPitched = playerIndexer.PitchingStats.GetStat(eStats.WHIP).ToString("0.00");
                }

                if (!useScrollView)
                {
                    playerData.Add(data);
                }
                else
                {
                    GameObject renderer = null;
                    // The first five rows go to the rotation grid and the rest to the bullpen
                    // grid, the same split the scroll-list mode makes with its cutoff.
                    if (count < 5)
                    {
                        renderer = NGUITools.AddChild(rotationGrid.gameObject, rendererPrefab);
                    }
                    else
                    {
                        renderer = NGUITools.AddChild(bullpenGrid.gameObject, rendererPrefab);
                    }

                    if (renderer != null)
                    {
                        ManageRostersRenderer r = renderer.GetComponent<ManageRostersRenderer>();
                        r.SetData(data);
                        // Clicking a row makes it the view's selected player and refreshes the
                        // side panel; that selected player is what SetSideReady and the info card
                        // read in this mode.
                        r.OnClickCallback = () =>
                        {
                            UIScreenFactory.ChoosePitcherViewInstance.SetFocusedPlayer(r);
                            UpdatePlayerPanel(r.Data);
                        };
                        // The pad's focus on the row picks it as a tap does.
                        UIEventDeviceListener.Get(renderer).onItemFocused += (go, device) => r.OnClickCallback();
                    }

                    count++;
                }
            }

            if (!useScrollView)
            {
                _rotationScrollList.ReleaseData();
                _bullpenScrollList.ReleaseData();

                // The rotation takes at most five pitchers: with three pitchers the cutoff is 3
                // and the bullpen gets an empty range.
                int cutoff = Mathf.Clamp(5, 0, playerData.Count);
                _rotationScrollList.SetData(playerData.GetRange(0, cutoff));
                _bullpenScrollList.SetData(playerData.GetRange(cutoff, playerData.Count - cutoff));

                // The scroll bar appears only when the bullpen overflows its six rows: 10 pitchers
                // give 4 steps and a bar size of 6/10 = 0.6.
                if (_bullpenScrollList.Data.Count > 6)
                {
                    _bullPenScrollBar.gameObject.SetActive(true);
                    _bullPenScrollBar.numberOfSteps = _bullpenScrollList.Data.Count - 6;
                    _bullPenScrollBar.barSize = 6.0f / (float)_bullpenScrollList.Data.Count;
                }
                else
                {
                    _bullPenScrollBar.gameObject.SetActive(false);
                }
            }
            else
            {
                // Just reposition and apply scroll bounds.
                rotationGrid.Reposition();
                bullpenGrid.Reposition();
                bullpenScrollView.ResetPosition();
            }

            _navs = new List<List<GameObject>>();

            // The default starter comes from the game setup, which is also told whether this side
            // is AI-controlled.
            this._highlightedIndex = ManagerSingleton<GlobalData>.Instance.GameSetup.GetStartingPitcherIndex(Team, SideDevice == Device.Ai);
            if (!useScrollView)
            {
                ManageRostersRenderer[] renderers = GetComponentsInChildren<ManageRostersRenderer>();
                // In locked mode the only focus row is the default starter's and every other
                // renderer is shown locked, so the device cannot move off it.
                if (ShouldLockNavigationToDefaultPitcher())
                {
                    // _highlightedIndex is used directly as a rotation renderer index here, so the
                    // default starter is expected to be one of the rotation rows.
                    _navs.Add(new List<GameObject> { _rotationScrollList.Renderers[_highlightedIndex].gameObject });
                    foreach (ManageRostersRenderer renderer in renderers)
                    {
                        if (renderer != _rotationScrollList.Renderers[_highlightedIndex]) { renderer.SetLocked(true); }
                    }
                    UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_navs, SideDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
                    UIScreenViewMgr.Instance.FocusController.SetFocus(_navs[0][0], SideDevice, true);
                }
                else
                {
                    // Rotation rows are added before bullpen rows so the row order matches
                    // GlobalHighlightedIndex.
                    AddScrollListToNav(_rotationScrollList);
                    AddScrollListToNav(_bullpenScrollList);
                    UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_navs, SideDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
                    // _highlightedScrollList is still the rotation list here, so this focuses the
                    // default starter's row.
                    UIScreenViewMgr.Instance.FocusController.SetFocus(_navs[GlobalHighlightedIndex][0], SideDevice, true);
                }
            }
            else
            {
                if (ShouldLockNavigationToDefaultPitcher())
                {
                    // In locked grid mode the rotation rows lose their colliders so they take no
                    // pointer clicks; the default starter is selected and shown, and the others
                    // are marked locked.
                    for (int i = 0; i < 5; i++)
                    {
                        Transform child = rotationGrid.GetChild(i);
                        if (child != null)
                        {
                            child.GetComponent<BoxCollider>().enabled = false;
                            ManageRostersRenderer renderer = child.GetComponent<ManageRostersRenderer>();
                            if (i == this._highlightedIndex)
                            {
                                UIScreenFactory.ChoosePitcherViewInstance.SetFocusedPlayer(renderer);
                                UpdatePlayerPanel(renderer.Data);
                            }
                            renderer.SetLocked(i != _highlightedIndex);
                        }
                    }
                    bullpenGrid.enabled = false;
                    rotationGrid.enabled = false;
                }
                else
                {
                    // In open grid mode the default starter is focused and selected up front, so
                    // the panel and SelectedPlayer hold a pitcher before any input.
                    ManageRostersRenderer renderer = rotationGrid.GetChild(this._highlightedIndex).GetComponent<ManageRostersRenderer>();
                    // The side's device moves along the rows, the rotation's then the bullpen's.
                    rotationGrid.GetChildList().ForEach(row => _navs.Add(new List<GameObject> { row.gameObject }));
                    bullpenGrid.GetChildList().ForEach(row => _navs.Add(new List<GameObject> { row.gameObject }));
                    UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_navs, SideDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
                    UIScreenViewMgr.Instance.FocusController.SetFocus(renderer.gameObject, SideDevice, true);
                    UIScreenFactory.ChoosePitcherViewInstance.SetFocusedPlayer(renderer);
                    UpdatePlayerPanel(renderer.Data);
                }
            }

            // The panel's colour square uses the team's third tint, looked up by the id from the
            // team's static info.
            TeamInfo_Static teamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(this.Team);
            _coloredPanel.ColorSquare.color = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)teamInfo.Id].Tint3Color;

            // NOTE: When classic rosters are on we need to visually adjust the scrim.
            if (ManagerSingleton<GlobalData>.Instance.RosterSize == 16)
            {
                // Classic rosters hide the bullpen panel and show the scrim made for the rotation
                // alone; other sizes show the scrim that also covers the bullpen.
                _bullPenRoot.SetActive(false);
                _scrimNoBullPen.SetActive(true);
            }
            else
            {
                _scrimWithBullPen.SetActive(true);
            }

            if (!useScrollView)
            {
                // The handlers attached above are removed again, so list events are ignored until
                // EnableScrollListInput reattaches them.
                _rotationScrollList.OnScrollListEvent -= OnScrollListEvent;
                _bullpenScrollList.OnScrollListEvent -= OnScrollListEvent;
            }
        }

        /// <summary>
        /// Reattaches the scroll-list handler that Init removed; it works on both scroll lists, so
        /// it belongs to scroll-list mode.
        /// </summary>
        public void EnableScrollListInput()
        {
            _bullpenScrollList.OnScrollListEvent += OnScrollListEvent;
            _rotationScrollList.OnScrollListEvent += OnScrollListEvent;
        }

        /// <summary>
        /// Navigation is locked to the default starter for AI-controlled sides, and for classic
        /// 16-man rosters in franchise or postseason; in every other case the player may choose.
        /// </summary>
        private bool ShouldLockNavigationToDefaultPitcher()
        {
            if (ManagerSingleton<GlobalData>.Instance.RosterSize == 16)
            {
                eGameMode mode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
                if (mode == eGameMode.Postseason || mode == eGameMode.Franchise) { return true; }
            }

            if (SideDevice == Device.Ai) { return true; }

            return false;
        }

        /// <summary>
        /// Adds one single-object focus row for each data entry of the list, in list order.
        /// </summary>
        private void AddScrollListToNav(UIScrollList<RostersPlayerData> scrollList)
        {
            for (int i = 0; i < scrollList.Data.Count; i++) { _navs.Add(new List<GameObject> { scrollList.Renderers[i].gameObject }); }
        }

        /// <summary>
        /// Does nothing while the card is open or the side has confirmed. Action2 opens the info
        /// card for the focused pitcher; InputsCountStart confirms the pitcher like a row
        /// selection, telling the peer not to force the default.
        /// </summary>
        public void OnGenericInput(UIFocusController.GenericInputs input)
        {
            if (_inputLocked)
            {
                return;
            }

            switch (input)
            {
                case UIFocusController.GenericInputs.Action2:
                    {
                        UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eOpen);
                        // The A and Y prompts are turned off while the card is up; OnBackInput
                        // turns them back on when it closes.
                        ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, false);
                        ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, false);
                        ShowPlayerInfoCard();
                    }
                    break;
                case UIFocusController.GenericInputs.InputsCountStart:
                    {
                        SendRPC("RPC_ChoosePitcher_ItemSelected", RPCMode.Others, false);
                        SetSideReady();
                    }
                    break;

            }
        }

        /// <summary>
        /// AI sides stay as they are; any other side returns to browsing.
        /// </summary>
        public void OnDialogCancelled()
        {
            if (this.SideDevice != Device.Ai)
            {
                RestoreDefaultState();
            }
        }

        /// <summary>
        /// Returns false when this side consumed Back and true when the caller may handle it. Only
        /// an open info card is animated out, with the side restored once the animation ends; a
        /// confirmed side just plays the unready sound.
        /// </summary>
        public bool OnBackInput()
        {
            if (_inputLocked)
            {
                UISound.Play(UISound.SoundType.eBack, UISound.SoundEvent.eUnready);
                if (_playerInfoCard.gameObject.activeSelf)
                {
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, true);
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, true);
                    _playerInfoCard.AnimateOut(() =>
                    {
                        RestoreDefaultState();
                    });
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Locks input, covers the side with the scrim and moves focus off the rows, then stores
        /// the focused pitcher's global index and throwing hand in the game setup.
        /// </summary>
        public void SetSideReady()
        {
            _inputLocked = true;
            _scrimRoot.SetActive(true);
            ClearFocus();

            _teamReadyToAdvance = true;
            _playerReadyTitle.gameObject.SetActive(true);

            RostersPlayerData data = null;
            // In scroll-view mode there is no highlighted list, so the view's selected player
            // supplies the data; the index still comes from GlobalHighlightedIndex, which reads
            // that player's RosterIndex.
            if (_highlightedScrollList != null)
            {
                data = _highlightedScrollList.Data[_highlightedIndex];
            }
            else
            {
                data = UIScreenFactory.ChoosePitcherViewInstance.SelectedPlayer.Data;
            }

            this.SetPitcherIndex(GlobalHighlightedIndex, data);
            UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric);
        }

        public bool IsSideReady()
        {
            return _teamReadyToAdvance;
        }

        /// <summary>
        /// Replaces the device's focus group with this object alone, so the device can no longer
        /// move among the pitcher rows.
        /// </summary>
        private void ClearFocus()
        {
            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(new List<List<GameObject>> { new List<GameObject>() { this.gameObject } }, SideDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
            UIScreenViewMgr.Instance.FocusController.SetFocus(this.gameObject, SideDevice, true);
        }

        /// <summary>
        /// Undoes the confirmed or card-open state and also clears the roster-inited flag. When
        /// navigation is not locked, focus returns to the row at GlobalHighlightedIndex.
        /// </summary>
        private void RestoreDefaultState()
        {
            _rosterInited = false;
            _teamReadyToAdvance = false;
            _inputLocked = false;
            _scrimRoot.SetActive(false);
            _playerInfoCard.SetActive(false);
            _playerReadyTitle.gameObject.SetActive(false);
            if (!ShouldLockNavigationToDefaultPitcher())
            {
                // The rows take the side's focus back from ClearFocus, on the pitcher it had.
                UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_navs, SideDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
                UIScreenViewMgr.Instance.FocusController.SetFocus(_navs[GlobalHighlightedIndex][0], SideDevice, true);
            }
        }

        /// <summary>
        /// Opens the info card in the same locked state as confirming, then loads the full player
        /// record by id from the side's roster type.
        /// </summary>
        private void ShowPlayerInfoCard()
        {
            _inputLocked = true;
            _scrimRoot.SetActive(true);
            ClearFocus();

            _playerInfoCard.SetActive(true);

            RostersPlayerData data = null;
            if (_highlightedScrollList != null)
            {
                data = _highlightedScrollList.Data[_highlightedIndex];
            }
            else
            {
                data = UIScreenFactory.ChoosePitcherViewInstance.SelectedPlayer.Data;
            }

            eRosterType rosterType = ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(this.TeamSide);
            int playerId = data.PlayerId;
            PlayerData player = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(playerId);
            eTeam team = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(this.TeamSide);
            // The device number and whether this is the left side are passed along with the team.
            _playerInfoCard.SetPlayerData(player, (int)SideDevice, eStatType.Pitching, team, this._side == eListSide.Left);
        }

        /// <summary>
        /// Away writes the away index and hand; any other team side writes the home ones.
        /// </summary>
        private void SetPitcherIndex(int index, RostersPlayerData pitcherData)
        {
            if (this.TeamSide == TeamSide.Away) 
            { 
                ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamPitcherIndex = index;
                ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamPitcherHandedness = pitcherData.ThrowSide;
            }
            else
            {
                ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamPitcherIndex = index;
                ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamPitcherHandedness = pitcherData.ThrowSide;
            }
        }

        /// <summary>
        /// Handles events from either scroll list. Select confirms, scroll next and prev step
        /// BullPenScrollCount, and focus records the list and in-list index, refreshes the panel
        /// and sends the global index; each action is also sent to the peer.
        /// </summary>
        private void OnScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<RostersPlayerData> scrollList, Device device, object obj)
        {
            switch (scrollListEvent)
            {
                case eScrollListEvents.ItemSelected:
                    {
                        SendRPC("RPC_ChoosePitcher_ItemSelected", RPCMode.Others, false);
                        SetSideReady();
                    }
                    break;
                case eScrollListEvents.ScrollingNext:
                    {
                        SendRPC("RPC_ChoosePitcher_ScrollNext", RPCMode.Others);
                        BullPenScrollCount++;
                    }
                    break;
                case eScrollListEvents.ScrollingPrev:
                    {
                        SendRPC("RPC_ChoosePitcher_ScrollPrev", RPCMode.Others);
                        BullPenScrollCount--;
                    }
                    break;

                case eScrollListEvents.ItemFocused:
                    {
                        // For focus events obj carries the row's index within the list that raised
                        // the event.
                        _highlightedIndex = (int)obj;
                        _highlightedScrollList = scrollList;
                        UpdatePlayerPanel();
                        SendRPC("RPC_ChoosePitcher_ItemFocused", RPCMode.Others, GlobalHighlightedIndex);
                    }
                    break;
            }
        }

        /// <summary>
        /// Without an argument it reads the highlighted list's entry, which needs
        /// _highlightedScrollList set; the grid row callbacks pass their own row's data instead.
        /// </summary>
        private void UpdatePlayerPanel(RostersPlayerData data = null)
        {
            RostersPlayerData stats;
            if (data == null)
            {
                stats = _highlightedScrollList.Data[_highlightedIndex];
            }
            else
            {
                stats = data;
            }

            eRosterType rosterType = ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType(this.TeamSide);
            int playerId = stats.PlayerId;
            PlayerData player = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(playerId);
            _playerPanel.UpdateAndRedraw(player, rosterType, _side, eStatType.Pitching, this.Team);
        }

        /// <summary>
        /// Sends only while connected and only from the left side, Player1's; calls from the right
        /// side do nothing.
        /// </summary>
        public void SendRPC(string name, RPCMode mode, params object[] args)
        {
            if (MultiplayerManager.IsConnected && _side == eListSide.Left)
            {
                ManagerSingleton<MultiplayerManager>.Instance.networkView.RPC(name, mode, args);
            }
        }

        // RPCs
        public void OnlineOpponentItemSelected(bool forceDefault)
        {
            // forceDefault true, as ForceSideReady sends it, makes this side take the first
            // rotation pitcher before confirming, the same choice ForceSideReady made on the
            // sending side.
            if (forceDefault)
            {
                _highlightedIndex = 0;
                _highlightedScrollList = _rotationScrollList;
            }

            SetSideReady();
        }

        /// <summary>
        /// Mirrors a peer bullpen scroll by moving the count and the scroll bar.
        /// </summary>
        public void OnlineOpponentScrollNext()
        {
            BullPenScrollCount++;
        }

        public void OnlineOpponentScrollPrev()
        {
            BullPenScrollCount--;
        }

        /// <summary>
        /// Moves this side's focus to the row the peer focused; the index is the global one sent
        /// from OnScrollListEvent, used as an index into _navs. Does nothing before Init builds
        /// _navs or when the side has no valid device.
        /// </summary>
        public void OnlineOpponentItemFocused(int highlightedIndex)
        {
            if (_navs != null && this.SideDevice.IsValid())
            {
                UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_navs, SideDevice, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
                UIScreenViewMgr.Instance.FocusController.SetFocus(_navs[highlightedIndex][0], SideDevice, true);
            }
        }

        /// <summary>
        /// Replays the peer's Back through the same path as a local Back; the result is not used.
        /// </summary>
        public void OnlineOpponentBackPressed()
        {
            OnBackInput();
        }

        /// <summary>
        /// An unconfirmed side gets the first rotation pitcher, is confirmed and tells the peer to
        /// force the same default; a confirmed side is left as it is.
        /// </summary>
        public void ForceSideReady()
        {
            if (!IsSideReady())
            {
                // Set the first pitcher to highlighted and fall through to normal selection.
                _highlightedIndex = 0;
                _highlightedScrollList = _rotationScrollList;
                SetSideReady();
                SendRPC("RPC_ChoosePitcher_ItemSelected", RPCMode.Others, true);
            }
        }

        /// <summary>
        /// Encodes this side's lineup, home or away by team side, into position and player-id
        /// strings and sends them through the manager's SendRPC, which skips the left-side check in
        /// this class.
        /// </summary>
        public void SendRosterToOpponent(bool useDH)
        {
            string positions = string.Empty;
            string playerIds = string.Empty;
            RBITeam.RosterData rosterData = this.TeamSide == TeamSide.Home ? ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamRosterData : ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamRosterData;
            rosterData.ConvertLineupToOnlineData(ref positions, ref playerIds);

            ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_ChoosePitcher_UpdateOpponentRosterData", RPCMode.Others, positions, playerIds);
        }

        /// <summary>
        /// Applies the strings received from the peer to the roster data of this side's team.
        /// </summary>
        public void UpdateOpponentRosterData(string positions, string playerIds)
        {
            RBITeam.RosterData rosterData = this.TeamSide == TeamSide.Home ? ManagerSingleton<GlobalData>.Instance.GameSetup.HomeTeamRosterData : ManagerSingleton<GlobalData>.Instance.GameSetup.AwayTeamRosterData;
            rosterData.UpdateLineupFromOnlineData(positions, playerIds);
        }

        /// <summary>
        /// Only sets the flag; RestoreDefaultState clears it again.
        /// </summary>
        public void SetRosterInited()
        {
            _rosterInited = true;
        }
    }
}
