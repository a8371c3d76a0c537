/*
 * Runs an in-game substitutions screen for one team: its batting lineup, bench, bullpen and
 * current pitcher appear as four scroll lists, and one controller device can swap players and
 * field positions between them. SetTeam picks the team whose user owns _fromDevice and copies the
 * lineup card's field positions. UpdateScreen and UpdateList then turn lineup card players into
 * FullSubstitutionsData rows, and PopulateScreen binds those rows to the lists and builds focus
 * groups from them. A first list selection marks a source row and a second either swaps at once
 * (player, pitcher or position swaps) or moves _curSwitchState through a double switch, designated
 * hitter or pinch hitter flow; some of these flows pause on a dispatched event until
 * DoDoubleSwitch or DoDesignatedHitterSwitch is called. Edits stay in the working lists and
 * _fieldPositions until back is pressed with _lineupDirty set, when MakeSwaps writes them to the
 * lineup card and the ball game model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;

namespace Game
{
    /// <summary>
    /// Screen view whose lifecycle runs through the UIScreenView overrides: ResolveAssets and Init
    /// build the UI objects, and SetTeam fills the data. Show wires up input, and Hide plays an
    /// outro whose end calls the base Hide.
    /// </summary>
    public class FullSubstitutionsView : UIScreenView
    {
        /// <summary>
        /// The four lists on screen. Each value doubles as the index into _currentList,
        /// _currentNav, _currentScrollCount and _isNavSelectable, so the order here must match the
        /// arrays built in PopulateScreen; Count serves as "no block" in _unselectableNav.
        /// </summary>
        public enum eNavBlock : int
        {
            Lineup = 0,
            Bench,
            Bullpen,
            OnTheMound,
            Count
        }

        /// <summary>
        /// Franchise makes UpdateList build the displayed stats from the season record plus the
        /// current game record, and use saved stamina. SetScreenMode picks Franchise for franchise
        /// and postseason games.
        /// </summary>
        public enum eScreenMode : int
        {
            Regular = 0,
            Franchise,
            Count
        }

        /// <summary>
        /// Rotation is the only value the code compares against. It drops the swap-position prompt,
        /// blocks Action1 position swaps and reverses which selections
        /// SwitchToLineupIfSwapCompatible lets into the lineup.
        /// </summary>
        public enum eLineupType : int
        {
            LHnoDH = 0,
            LHwDH,
            RHnoDH,
            RHwDH,
            Rotation,
            Count
        }

        /// <summary>
        /// Progress of a multi-step substitution; None means plain two-pick swapping. The two-phase
        /// states are started by DoDoubleSwitch and finished by the next bench pick. The Phase1
        /// states lead to ThreePhaseSwitchPhase2, then ThreePhaseSwitchPhase3, then None. The
        /// designated hitter states are completed by SwitchPosition or DoDesignatedHitterSwitch.
        /// </summary>
        public enum eSwitchStates : int
        {
            None = 0,
            FielderToPitcher,
            BullpenPitcherToFielder,
            PitcherToFielderPhase1,
            BenchFielderToPitcherPhase1,
            ThreePhaseSwitchPhase2,
            ThreePhaseSwitchPhase3,
            DesignatedHitterToFielder,
            FielderToDesignatedHitter,
            DesignatedHitterToPitcher,
            AddPitcherToDesignatedHitterTeam,
            Count
        }

        private FullSubstitutionsView.eScreenMode _screenMode;
        private FullSubstitutionsView.eSwitchStates _curSwitchState;

        /// <summary>
        /// Latch for SwitchNav: the first time focus reaches the edge row it sets this, and the
        /// next edge move reports that the block should change.
        /// </summary>
        private bool _readyToSwitch;
        /// <summary>
        /// True while an Action1 position-swap selection is pending. OnScrollListEvent ignores
        /// ItemSelected in that time, so only another Action1 press can complete it.
        /// </summary>
        private bool _switchingPosition;
        /// <summary>
        /// True while a player-swap selection is pending; it stops Action1 from starting a position
        /// swap at the same time.
        /// </summary>
        private bool _switchingPlayer;
        /// <summary>
        /// While set, OnScrollListEvent drops every list event and the back input closes the cards
        /// instead of acting on selections.
        /// </summary>
        private bool _showingInfoCard;

        /// <summary>
        /// Vertical step between rows, handed to all four scroll lists.
        /// </summary>
        private static readonly Vector3 _kLineupButtonDelta = new Vector3(0.0f, -32.0f, 0.0f);
		/// <summary>
		/// Visible row counts per list. The bench and bullpen counts also feed the scrollbar steps
		/// in PopulateScreen and the bench scroll step in SetFullSubstitutionsFocus.
		/// </summary>
		private static readonly int _kNumberOfVisibleItems = 9;
		private static readonly int _kNumberOfVisibleBenchItems = 7;
        private static readonly int _kNumberOfVisibleReserves = 4;
        private static readonly int _kNumberOfVisibleOnTheMound = 1;
        
        /// <summary>
        /// Scroll counts are 1-based: the value (count - 1) / (steps - 1) maps step 1 to 0 and the
        /// last step to 1.
        /// </summary>
        private static readonly int _kScrollbarMinStep = 1;
        /// <summary>
        /// Id every row starts with in UpdateList before a player is read. MakeSwaps skips a mound
        /// row still carrying it.
        /// </summary>
        private static readonly int _kNullPlayerId = -1;
        /// <summary>
        /// Rows with this id, or with the pitcher batter entry id, make DisplayPlayerDataInPanel
        /// hide the player info instead of looking the player up.
        /// </summary>
        private static readonly int kEmptyLineupSlotPlayerId = -999;

        /// <summary>
        /// UI component references. _menuVariables comes from ResolveAssets, the side panels and
        /// badge from InitPlayerInfoPanels; everything that draws depends on them.
        /// </summary>
        protected FullSubstitutionsVariables _menuVariables;
		private PlayerInfoPanelSidePanelVariables _leftPlayerInfoPanelVariables;
		private PlayerInfoPanelSidePanelVariables _rightPlayerInfoPanelVariables;
        private PlayerInfoPanelBadgeVariables _badgeVariables;
		private PlayerInfoPanelColoredLayerVariables _leftPanelColoredLayerVariables;
		private PlayerInfoPanelColoredLayerVariables _rightPanelColoredLayerVariables;

        /// <summary>
        /// Chosen in SetTeam; _curTeamSide is the key for every lineup card lookup and for the
        /// offense and defense checks.
        /// </summary>
        private int _curTeamId;
        private TeamSide _curTeamSide;

        /// <summary>
        /// State of the first pick of a swap: the list, its eNavBlock index, the row object and,
        /// for position swaps, the position it had. It is only valid while _selectedIndex is not
        /// -1.
        /// </summary>
        private UIScrollList<FullSubstitutionsData> _selectedList;
        private int _selectedLineup;
        private FullSubstitutionsData _selectedData;
        private eRBITeamPosition _selectedPosition;

        /// <summary>
        /// Row of the focused item inside the block named by _currentLineup; list events and focus
        /// moves keep it current.
        /// </summary>
        private int _index;
        /// <summary>
        /// Last enabled row that took focus. The skip logic returns focus here when it leaves a
        /// block.
        /// </summary>
        private int _prevIndex;

        /// <summary>
        /// True once any swap has changed the working lists. OnBackInput then commits them through
        /// MakeSwaps before leaving.
        /// </summary>
        public bool LineupDirty
        {
            get { return _lineupDirty; }
        }
        
        private bool _lineupDirty;
        private bool _currTeamDirty;
        
        /// <summary>
        /// Working lists built by UpdateScreen and changed in place by the swap methods;
        /// PopulateScreen rebinds them to the scroll lists after structural changes.
        /// </summary>
        private List<FullSubstitutionsData> _lineup;
        private List<FullSubstitutionsData> _bench;
        private List<FullSubstitutionsData> _bullpen;
        private List<FullSubstitutionsData> _onTheMound;
        
        /// <summary>
        /// Deep-cloned snapshot taken by BackupLists when a double switch starts; RestoreLists
        /// rebuilds the working lists from it when the user backs out.
        /// </summary>
        private List<FullSubstitutionsData> _lineupBackup;
        private List<FullSubstitutionsData> _benchBackup;
        private List<FullSubstitutionsData> _bullpenBackup;
        private List<FullSubstitutionsData> _onTheMoundBackup;
        private List<eRBITeamPosition> _fieldPositionsBackup;
        
        /// <summary>
        /// Team shown on screen. UpdateList compares its id with the home team to find which side's
        /// stats and lineup card to read.
        /// </summary>
        private MLBTeamInfo _teamInfo;
        
        private eLineupType _curLineupType;
        
        /// <summary>
        /// Scroll lists indexed by eNavBlock. PopulateScreen rebuilds this array, so it has no
        /// value before the first PopulateScreen.
        /// </summary>
        private UIScrollList<FullSubstitutionsData>[] _currentList;
        private UIScrollList<FullSubstitutionsData> _lineupList;
        private UIScrollList<FullSubstitutionsData> _benchList;
        private UIScrollList<FullSubstitutionsData> _bullpenList;
        private UIScrollList<FullSubstitutionsData> _onTheMoundList;
        /// <summary>
        /// eNavBlock index of the list that currently has focus; most lookups go through
        /// _currentList[_currentLineup].
        /// </summary>
        private int _currentLineup;
        /// <summary>
        /// Lineup row that took the bench player in phase 1 of a three-phase double switch, or -1.
        /// Phase 3 disables it so it can't be picked, and the finish re-enables it and resets it to
        /// -1.
        /// </summary>
        private int _lineupIndeSubbedInDuringDoubleSwap;

        /// <summary>
        /// Set through SetErrorFromSwitchNavBlockForSwap together with the event to dispatch.
        /// SwitchNavBlockForSwap reads it right after its own dispatch, and OnScrollListEvent
        /// clears it, undoes the pick and dispatches the stored event.
        /// </summary>
        public bool ErrorFromSwitchNavBlockForSwap;
        private UIEventID _errorFromSwitchNavBlockForSwapEvent;

        /// <summary>
        /// Current 1-based scroll step per block. ScrollingNext and ScrollingPrev change it, and
        /// ScrollLists turns it into a scrollbar value.
        /// </summary>
        private int[] _currentScrollCount;
        public int LineupScrollCount
        {
            get { return _lineupScrollCount; }
            set { _lineupScrollCount = value;
                  _menuVariables.BullpenScrollbar.value = (float)(_lineupScrollCount - _kScrollbarMinStep) / (float)(_menuVariables.BullpenScrollbar.numberOfSteps - _kScrollbarMinStep); }
        }
        public int BenchScrollCount
        {
            get { return _benchScrollCount; }
            set { _benchScrollCount = value;
                  _menuVariables.BullpenScrollbar.value = (float)(_benchScrollCount - _kScrollbarMinStep) / (float)(_menuVariables.BullpenScrollbar.numberOfSteps - _kScrollbarMinStep); }
        }
        /// <summary>
        /// The setter maps the count onto the bullpen scrollbar: with count 3 and 5 steps the value
        /// is (3 - 1) / (5 - 1) = 0.5.
        /// </summary>
        public int BullpenScrollCount
        {
            get { return _bullpenScrollCount; }
            set { _bullpenScrollCount = value;
                  _menuVariables.BullpenScrollbar.value = (float)(_bullpenScrollCount - _kScrollbarMinStep) / (float)(_menuVariables.BullpenScrollbar.numberOfSteps - _kScrollbarMinStep); }
        }
        public int OnTheMoundScrollCount
        {
            get { return _onTheMoundScrollCount; }
            set { _onTheMoundScrollCount = value;
                  _menuVariables.BullpenScrollbar.value = (float)(_onTheMoundScrollCount - _kScrollbarMinStep) / (float)(_menuVariables.BullpenScrollbar.numberOfSteps - _kScrollbarMinStep); }
        }
        private int _lineupScrollCount;
        private int _benchScrollCount;
        private int _bullpenScrollCount;
        private int _onTheMoundScrollCount;

        /// <summary>
        /// Focus groups per block, indexed like _currentList. Each row is a one-element list
        /// holding that row's renderer GameObject, so focus calls use [row][0].
        /// </summary>
        private List<List<GameObject>>[] _currentNav;
        private List<List<GameObject>> _lineupNav;
        private List<List<GameObject>> _benchNav;
        private List<List<GameObject>> _bullpenNav;
        private List<List<GameObject>> _onTheMoundNav;

        /// <summary>
        /// Block the user may not enter during a swap, or Count for none; ClearSwap resets it.
        /// </summary>
        private eNavBlock _unselectableNav = eNavBlock.Count;
        /// <summary>
        /// One flag per eNavBlock, all set true in Init. Swap steps clear flags to keep focus out
        /// of blocks that can't be a valid partner, and ClearSwap sets them back.
        /// </summary>
        private bool[] _isNavSelectable = new bool[4];

        /// <summary>
        /// Only input and list events from this device are handled. SetTeam also uses it to decide
        /// which team the screen edits.
        /// </summary>
        private Device _fromDevice;
        public Device FromDevice
        {
            get { return _fromDevice; }
            set { _fromDevice = value; }
        }

        /// <summary>
        /// Last directional input, set from outside; SkipCurrentIndex uses it to choose which way
        /// to step past a disabled row.
        /// </summary>
        private InputUtils.eInputQuadrant _directionalInput;
        public InputUtils.eInputQuadrant DirectionalInput
        {
            get { return _directionalInput; }
            set { _directionalInput = value; }
        }

        /// <summary>
        /// Copied from the lineup card in SetTeam. The designated hitter switches set it false once
        /// the lineup card drops the designated hitter.
        /// </summary>
        public bool UseDesignatedHitter
        {
            get { return _useDesignatedHitter; }
        }

        /// <summary>
        /// Field position for each lineup row, by row index, copied from the lineup card. Every
        /// swap keeps it in step with the rows, and MakeSwaps writes it back to the card.
        /// </summary>
        private List<eRBITeamPosition> _fieldPositions;
        private bool _useDesignatedHitter;

        /// <summary>
        /// Lineup row of the first pitcher position. StartThreePhaseDoubleSwitch and
        /// DoPinchHitterSwap set it, and FinishThreePhaseDoubleSwitch reuses it.
        /// </summary>
        private int _pitcherIndex;
        /// <summary>
        /// Row of the first pick, or -1 when nothing is selected; most input branches test it
        /// first.
        /// </summary>
        private int _selectedIndex = -1;

        private string[] _lineupFilter = new string[5];

        /// <summary>
        /// True until Init finishes. UpdateScreen and SetTeam skip PopulateScreen and SetFocusGroup
        /// while it is true, because those need the scroll lists Init creates.
        /// </summary>
        private bool _firstRun = true;

        /// <summary>
        /// Roster used for every player lookup. It starts from the user's options and SetScreenMode
        /// replaces it with the active season's roster in franchise and postseason games.
        /// </summary>
        private eRosterType rosterType = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType;

        public FullSubstitutionsView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj)
            : base(uiScreenId, prefab, destObj)
        { }

        /// <summary>
        /// The animation-finished handler subscribed here is what lets Hide complete, since Hide
        /// only starts the outro.
        /// </summary>
        public override void Show()
        {
            base.Show();
            OnEntered();
            UIScreenViewMgr.Instance.FocusController.Activate();
            _menuVariables.OnAnimationFinished += OnAnimationFinished;
            AddInputBackListener(OnBackInput);
            AddInputGenericListener(OnGenericInput);
        }

        /// <summary>
        /// The base Hide is not called here: the outro plays, and OnAnimationFinished calls
        /// base.Hide and OnLeft when the clip ends.
        /// </summary>
        public override void Hide()
        {
            RemoveInputBackListener();
            RemoveInputGenericListener();
            
            UIScreenViewMgr.Instance.FocusController.Deactivate();

            ManagerSingleton<PromptsManager>.Instance.Clear();

            PlayAnimation(_menuVariables.AnimationController, (int)FullSubstitutionsVariables.eAnimationList.Outro);
        }

		/// <summary>
		/// Creates the four scroll lists with their visible row counts and routes all of them to
		/// one handler. That handler tells the lists apart by _currentLineup, not by its scrollList
		/// argument. Init reads _menuVariables, which ResolveAssets sets.
		/// </summary>
		protected override void Init()
		{
			base.Init();
            
            ErrorFromSwitchNavBlockForSwap = false;
            _lineupIndeSubbedInDuringDoubleSwap = -1;

            _lineupList = new UIScrollList<FullSubstitutionsData>(_menuVariables.LineupListContainer, _menuVariables.RendererPrefab, _kNumberOfVisibleItems, _kLineupButtonDelta, false);
            _lineupList.OnScrollListEvent += OnScrollListEvent;
            
            _benchList = new UIScrollList<FullSubstitutionsData>(_menuVariables.BenchListContainer, _menuVariables.RendererPrefab, _kNumberOfVisibleBenchItems, _kLineupButtonDelta, false);
            _benchList.OnScrollListEvent += OnScrollListEvent;
            
            _bullpenList = new UIScrollList<FullSubstitutionsData>(_menuVariables.BullpenListContainer, _menuVariables.RendererPrefab, _kNumberOfVisibleReserves, _kLineupButtonDelta, false);
            _bullpenList.OnScrollListEvent += OnScrollListEvent;
            
            _onTheMoundList = new UIScrollList<FullSubstitutionsData>(_menuVariables.OnTheMoundListContainer, _menuVariables.RendererPrefab, _kNumberOfVisibleOnTheMound, _kLineupButtonDelta, false);
            _onTheMoundList.OnScrollListEvent += OnScrollListEvent;
            
            // Every block starts selectable; UpdateScreen and ClearSwap later clear the mound flag
            // when no pitchers are available.
            for (int index = 0; index < (int)eNavBlock.Count; index++)
            {
                _isNavSelectable[index] = true;
            }
            
            _currentLineup = 0;

            // From here on, UpdateScreen and SetTeam can populate and focus the lists.
            _firstRun = false;
		}

		/// <summary>
		/// Caches the screen's variables component, fills the title and filter labels, sets up the
		/// side panels and publishes the button prompts. Rotation gets three prompts; every other
		/// lineup type adds the swap-position prompt on X.
		/// </summary>
		protected override void ResolveAssets()
		{
            _menuVariables = uiObject.GetComponent<FullSubstitutionsVariables>();

            _menuVariables.ScreenTitle.text = UILocalization.kFullSubstitutionsLabel;
            
            _lineupFilter[0] = UILocalization.kLineupFilterType1;
            _lineupFilter[1] = UILocalization.kLineupFilterType2;
            _lineupFilter[2] = UILocalization.kLineupFilterType3;
            _lineupFilter[3] = UILocalization.kLineupFilterType4;
            _lineupFilter[4] = UILocalization.kLineupFilterType5;

			Transform menuTransform = uiObject.transform.FindChild ("FullSubstitutionsFrontPanel");

            List<ButtonPrompt> prompts;
            
            if (_curLineupType == eLineupType.Rotation)
            {
                prompts = new List<ButtonPrompt>
                {
                    new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                    new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSwapPlayer),
                    new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard)
                };
            }
            else
            {
                prompts = new List<ButtonPrompt>
                {
                    new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                    new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSwapPlayer),
                    new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard),
                    new ButtonPrompt(PromptType.eX_Button, UILocalization.kPromptSwapPosition)
                };
            }

            InitPlayerInfoPanels();

            ManagerSingleton<PromptsManager>.Instance.Set(prompts);
		}

        /// <summary>
        /// Looks up the side panels, colored layers and badge by child name; Unity's FindChild
        /// returns null for a missing name, and the next member access would then throw.
        /// </summary>
        private void InitPlayerInfoPanels()
        {
            Transform menuTransform = uiObject.transform.FindChild("FullSubstitutionsFrontPanel");

			Transform leftPlayerInfoPanel = menuTransform.FindChild("LeftSidePlayerInfoPanel");
			Transform rightPlayerInfoPanel = menuTransform.FindChild("RightSidePlayerInfoPanel");
			Transform leftPanel = leftPlayerInfoPanel.FindChild("LeftPanel");
			Transform rightPanel = rightPlayerInfoPanel.FindChild("RightPanel");
			Transform leftPanelColoredLayer = leftPlayerInfoPanel.FindChild("ColoredLayer");
			Transform rightPanelColoredLayer = rightPlayerInfoPanel.FindChild("ColoredLayer");

			_leftPlayerInfoPanelVariables = leftPanel.gameObject.GetComponent<PlayerInfoPanelSidePanelVariables>();
			_rightPlayerInfoPanelVariables = rightPanel.gameObject.GetComponent<PlayerInfoPanelSidePanelVariables>();
			_leftPanelColoredLayerVariables = leftPanelColoredLayer.gameObject.GetComponent<PlayerInfoPanelColoredLayerVariables>();
			_rightPanelColoredLayerVariables = rightPanelColoredLayer.gameObject.GetComponent<PlayerInfoPanelColoredLayerVariables>();
			
			// Only the left panel starts visible. DisplayPlayerData shows the right one while a
			// selection is pending.
			_leftPlayerInfoPanelVariables.PlayerInfo.SetActive(true);
			_rightPlayerInfoPanelVariables.PlayerInfo.SetActive(false);

            Transform badge = menuTransform.FindChild("BadgeTeamLogo");
			badge.gameObject.SetActive(true);
            _badgeVariables = badge.gameObject.GetComponent<PlayerInfoPanelBadgeVariables>();
        }

        /// <summary>
        /// Handles back in three cases. With info cards open it closes them. With a pick or a
        /// switch state pending it cancels: for the double switch states it restores the snapshot
        /// taken by BackupLists, then clears the selection. With nothing pending it commits the
        /// working lists through MakeSwaps if anything changed, then leaves the screen. The back
        /// sound plays on every press from the owning device.
        /// </summary>
        private void OnBackInput(bool isDown, Device device)
		{
			if(isDown && device == _fromDevice)
			{
			    if (!_showingInfoCard)
			    {
			        // A switch state can be pending while _selectedIndex is -1, because the
			        // two-phase starts clear the selection, so both conditions are tested.
			        if (_selectedIndex != -1 || _curSwitchState != eSwitchStates.None)
			        {
			            if (_curSwitchState != eSwitchStates.None)
			            {
                            // The designated-hitter-to-fielder and fielder-to-designated-hitter
                            // states never took a BackupLists snapshot, so for them only the state
                            // and selection are cleared.
                            if (_curSwitchState != eSwitchStates.DesignatedHitterToFielder && 
			                    _curSwitchState != eSwitchStates.FielderToDesignatedHitter )
                        {
			                    RestoreLists();
			                }

			                _curSwitchState = eSwitchStates.None;
			            }

			            ClearSwap();
	                }
                    else
                    {
                        // Dirty edits are committed only on this exit path; leaving any other way
                        // drops them.
                        if (_lineupDirty)
                        {
                            MakeSwaps();
                        }
                        
                        OnBackSelected(null, true);
                    }
			    }
			    else
			    {
			        // Back pressed while cards are shown only closes them; selections and switch
			        // state stay as they were.
			        HideInfoCards();
                }

                UISound.Play(UISound.SoundType.eBack, UISound.SoundEvent.eUnready);
			}
		}

        /// <summary>
        /// base.Reset runs before the four lists are unsubscribed, and base.Destroy runs last,
        /// after _menuVariables is cleared.
        /// </summary>
        public override void Destroy()
		{
			base.Reset ();
            _lineupList.OnScrollListEvent -= OnScrollListEvent;
            _benchList.OnScrollListEvent -= OnScrollListEvent;
            _bullpenList.OnScrollListEvent -= OnScrollListEvent;
            _onTheMoundList.OnScrollListEvent -= OnScrollListEvent;
			_menuVariables = null;
			
            base.Destroy();
		}

        /// <summary>
        /// Maps generic buttons for the owning device on press only: Start acts as back, Action1
        /// swaps positions, Action2 opens info cards, Back closes them.
        /// </summary>
        private void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
        {
            if (device == _fromDevice)
            {
                if (isDown)
                {
                    switch (input)
                    {
                        // Start goes through the full back logic, so it can also commit swaps and
                        // leave the screen.
                        case UIFocusController.GenericInputs.Start:
                            OnBackInput(isDown, device);
                            break;
                        case UIFocusController.GenericInputs.Action1:

                            // Position swaps are allowed only in the lineup block, only when no
                            // player swap is pending, and never for a Rotation lineup.
                            if (_currentLineup == (int)eNavBlock.Lineup && !_switchingPlayer && _curLineupType != eLineupType.Rotation)
                            {
                                SwitchPosition();
                                // Marked dirty even when this press only starts the selection.
                                _lineupDirty = true;
                                _currTeamDirty = true;
                            }

                            break;
                        case UIFocusController.GenericInputs.Action2:

                            // With a pick pending and a different row focused (another index or
                            // another list), both players' cards are shown; otherwise only the
                            // focused player's card.
                            if (_selectedIndex != -1 && (_selectedIndex != _index || _selectedList != _currentList[_currentLineup]))
                            {
                                ShowInfoCards((int)device, true);
                            }
                            else
                            {
                                ShowInfoCards((int)device);
                            }
                            
                            UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eOpen);

                            break;
                        case UIFocusController.GenericInputs.Back:
                            HideInfoCards();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Valid only after PopulateScreen has built _currentList.
        /// </summary>
        public int GetListSize(eNavBlock nav)
        {
            return _currentList[(int)nav].Data.Count;
        }

        /// <summary>
        /// Rebuilds the four working lists from the current lineup card. Lineup rows take positions
        /// from _fieldPositions, so GetFieldPositions must run first, as SetTeam does. Enabled rows
        /// for available players come before disabled rows for players already subbed out, which
        /// keeps used players visible but not selectable.
        /// </summary>
        public void UpdateScreen()
        {
            _lineup = new List<FullSubstitutionsData>();
            _bench = new List<FullSubstitutionsData>();
            _bullpen = new List<FullSubstitutionsData>();
            _onTheMound = new List<FullSubstitutionsData>();

            LineupCard lineupCard = ManagerSingleton<GlobalData>.Instance.GameSetup.GetLineupCard(_curTeamSide);

            // Lineup rows use _fieldPositions by batting order index rather than natural position,
            // so the row order must match the card's field position order.
            UpdateList(lineupCard.GetCurrentBattersInBattingOrder(), _lineup, false, false, true);
            UpdateList(lineupCard.GetAvailableBatters(), _bench, false, true, true);
            // Subbed-out batters go after the available ones, disabled, and their numbers continue
            // from the bench count.
            UpdateList(lineupCard.GetSubbedBatters(), _bench, false, true, false);

            // The lineup card gives pitcher info entries; each is resolved to PlayerData through
            // the player list for the card's roster type.
            List<PlayerData> fullListAvailablePitchers = new List<PlayerData>();
            List<RBITeam.PitcherInfo> availablePitchers = lineupCard.GetAvailablePitchers();
            for (int index = 0; index < availablePitchers.Count; ++index)
            {
                PlayerData player = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(lineupCard.RosterType).GetPlayer(availablePitchers[index].PlayerId);
                fullListAvailablePitchers.Add(player);
            }

            // Same pattern as the bench: available pitchers are enabled, subbed pitchers disabled
            // and appended after them.
            UpdateList(fullListAvailablePitchers, _bullpen, true, true, true);
            UpdateList(lineupCard.GetSubbedPitchers(), _bullpen, true, true, false);

			PlayerData currentPitcher = lineupCard.GetCurrentPitcherData();
			if (currentPitcher != null)
            {
				List<PlayerData> currentPitcherList = new List<PlayerData>();
				currentPitcherList.Add(currentPitcher);
				bool isPlayerPitcherEnabled = true;
				// With no pitcher left to bring in, the mound row is shown disabled and the mound
				// block can't be entered.
				if (availablePitchers.Count == 0)
				{
					isPlayerPitcherEnabled = false;
					_isNavSelectable[(int)eNavBlock.OnTheMound] = false;
				}
				
                UpdateList(currentPitcherList, _onTheMound, true, true, isPlayerPitcherEnabled);
            }

            // Before Init has run the scroll lists don't exist yet, so only the data is built
            // here.
            if (!_firstRun)
            {
                PopulateScreen();
            }
        }

		/// <summary>
		/// Appends one row per source player to tgtDataList. Each row is first filled with
		/// placeholder values and then overwritten from the player where data exists, so a null
		/// entry keeps the placeholders and _kNullPlayerId. useNaturalPosition false takes the
		/// position from _fieldPositions at the same index, which is only meaningful for the lineup
		/// call. enableListItems sets the row's Enabled flag.
		/// </summary>
		private void UpdateList(List<PlayerData> srcPlayers, List<FullSubstitutionsData> tgtDataList, bool isPitcherList, bool useNaturalPosition = true, bool enableListItems = true)
		{
			int numPlayers = srcPlayers.Count;
			for (int index = 0; index < numPlayers; index++)
			{
				FullSubstitutionsData lineupData = new FullSubstitutionsData();

				// Set null settings for scrolling past list data
				lineupData.PlayerId = _kNullPlayerId;
				lineupData.Position = eRBITeamPosition.BenchPlayer;
				lineupData.PlayerName = "NO PLAYER DATA";
				lineupData.Handedness = eHandedness.None;
				lineupData.GamesPlayed = 999;
				lineupData.GamesPlayedPitcher = 99;
				lineupData.InningsPitched = "99";
				lineupData.EarnedRunAverage = "0.05";
				lineupData.StrikeOuts = 99;
				lineupData.WalksHitsInningsPitched = "1.01";
				lineupData.StaminaMin = 40f;
				lineupData.StaminaMax = 60f;
				lineupData.AtBats = 999;
				lineupData.RunsBattedIn = 10;
				lineupData.Average = "300";
				lineupData.HomeRuns = 160;
				lineupData.StolenBases = 40;
				lineupData.Enabled = enableListItems;
				lineupData.DisplayPitcherStats = isPitcherList;
				lineupData.IsPinchHitter = false;

				// srcPlayers already holds PlayerData, so this is null only for a null entry.
				PlayerData player = srcPlayers[index] as PlayerData;

				if (player != null)
				{
					lineupData.PlayerId = player.Id;
                    
                    // actual swap, standard position display
                    if(useNaturalPosition)
                    {
                        lineupData.Position = player.NaturalPosition;
                    }
                    // pitcher swap for pinch hit or defense uses field position as display position
                    else
                    {
                        // _fieldPositions[index] must exist for every source index. A non-pitcher
                        // in a pitcher slot is a pinch hitter, and later swap logic treats that
                        // row as a batter rather than a pitcher.
                        lineupData.Position = _fieldPositions[index];

                        if (_fieldPositions[index].IsPitcher() && 
                            !player.NaturalPosition.IsPitcher())
                        {
                            lineupData.IsPinchHitter = true;
                        }
                    }
                    
					// Shown as the first initial of the first name, a period and the last name.
					lineupData.PlayerName = player.FirstName[0] + ". " + player.LastName;
					lineupData.Handedness = player.BatSide;

					// The row's team side is Home when the shown team is the home team, otherwise
					// Away; it selects which lineup card and game stats are read below.
					GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
					TeamSide teamSide = TeamSide.Home;
					if (gameSetup.GetTeam(TeamSide.Home) != _teamInfo.Id)
					{
						teamSide = TeamSide.Away;
					}

					PlayerStats currPlayerStats = null;
					float savedStamina = 0.0f;
					// In franchise games the displayed stats are a fresh record: the season record
					// for the player, then the current game's record added on top, each through
					// UpdatePlayerStats.
					if (_screenMode == eScreenMode.Franchise)
					{
						int currPlayerProfileId = player.Id;
						
                        eTeam currTeam = _teamInfo.Id;

                        // An all-star team keeps no season stats of its own, so the player's own
                        // team is used for the season record.
                        if (currTeam.IsAllStar())
                        {
                            currTeam = player.Team;
                        }

						// Get current stats and current game lineup stats to accumulate displayed stats
						TeamPlayerStats currTeamPlayerStats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason.GetTeamPlayerStatsForTeam(currTeam);
						PlayerStats currStats = currTeamPlayerStats.GetPlayerStatsRecord(currPlayerProfileId);
						currPlayerStats = new PlayerStats();
						currPlayerStats.InitRecord(currPlayerProfileId, currStats.MaxStamina);
						currPlayerStats.UpdatePlayerStats(currStats, false);
						currPlayerStats.UpdatePlayerStats(gameSetup.GetTeamPlayerStats(teamSide).GetPlayerStatsRecord(currPlayerProfileId), false);
						savedStamina = currStats.SavedStamina;
					}

					// Stamina comes first from the lineup card's pitcher entry (current game
					// stamina against max). Without an entry it is the full stamina rating outside
					// franchise, or saved stamina against the rating in franchise.
					if (player.NaturalPosition.IsPitcher())
					{
						LineupCard lineupCard = gameSetup.GetLineupCard(teamSide);

						// LineupCard pitcher entry is a clone, not a reference, so need to always retrieve it from the card.
						LineupCard.PitcherEntry pitcherEntry = lineupCard.GetPitcherEntryByPlayerId(player.Id);
						if (pitcherEntry != null)
						{
							lineupData.StaminaMin = pitcherEntry.GameData.Stamina;
							lineupData.StaminaMax = pitcherEntry.GameData.MaxStamina;
						}
						else
						{
							// Outside franchise, min and max are both the rating, so the stamina
							// shows as full.
							if (_screenMode != eScreenMode.Franchise)
							{
								lineupData.StaminaMin = player.PitchingStats.Stamina;
								lineupData.StaminaMax = player.PitchingStats.Stamina;
							}
							else
							{
								lineupData.StaminaMin = savedStamina;
								lineupData.StaminaMax = player.PitchingStats.Stamina;
							}
						}
					}

					// currPlayerStats exists only in franchise mode; otherwise the rating-based
					// stats on PlayerData are shown, and missing stat blocks leave the
					// placeholders in place.
					if (currPlayerStats != null)
					{
						lineupData.GamesPlayedPitcher = currPlayerStats.PitcherGames;
						lineupData.InningsPitched = currPlayerStats.GetInningsPitchedAsString();
						lineupData.EarnedRunAverage = currPlayerStats.GetERAasString();
						lineupData.StrikeOuts = currPlayerStats.StrikeOuts;
						lineupData.WalksHitsInningsPitched = currPlayerStats.GetWHIPasString();

						lineupData.Average = currPlayerStats.GetAVGasString();
						lineupData.HomeRuns = currPlayerStats.HomeRuns;
						lineupData.StolenBases = currPlayerStats.StolenBases;
						lineupData.GamesPlayed = currPlayerStats.BatterGames;
						lineupData.RunsBattedIn = currPlayerStats.RunsBattedIn;
						lineupData.AtBats = currPlayerStats.AtBats;
					}
					else
					{
						if (player.PitchingStats != null)
						{
							lineupData.GamesPlayedPitcher = (int)player.PitchingStats.GetStat(eStats.G, true);
							lineupData.InningsPitched = player.PitchingStats.GetStat(eStats.IP, true).ToString();
							lineupData.EarnedRunAverage = player.PitchingStats.GetStat(eStats.ERA, true).ToString();
							lineupData.StrikeOuts = (int) player.PitchingStats.GetStat(eStats.SO, true);
							// WHIP uses two decimals; for example 1.234 displays as 1.23.
							lineupData.WalksHitsInningsPitched = player.PitchingStats.GetStat(eStats.WHIP, true).ToString("0.00");
						}

						if (player.BattingStats != null)
						{
							// The "#.000" format drops the leading zero, so 0.3 displays as .300.
							lineupData.Average = player.BattingStats.GetStat(eStats.Avg, true).ToString("#.000");
							lineupData.HomeRuns = (int) player.BattingStats.GetStat(eStats.HR, true);
							lineupData.StolenBases = (int) player.BattingStats.GetStat(eStats.SB, true);
							lineupData.GamesPlayed = (int) player.BattingStats.GetStat(eStats.G, true);
							lineupData.RunsBattedIn = (int) player.BattingStats.GetStat(eStats.RBI, true);
							lineupData.AtBats = (int) player.BattingStats.GetStat(eStats.AB, true);
						}
					}
				}

				// Numbers continue from the rows already in the target, so subbed players appended
				// by a second call follow on; SetLineupNumbers renumbers lineup rows later anyway.
				lineupData.LineupNumber = tgtDataList.Count + 1;

				tgtDataList.Add(lineupData);
			}
		}

		/// <summary>
		/// Runs after the first pick of a player swap. It grays out and blocks the picked block,
		/// plus each block that can't be a partner for it. Mound blocks lineup, and also bench with
		/// a designated hitter. Lineup blocks mound. Bench blocks bullpen, and also mound with a
		/// designated hitter. Bullpen blocks bench, and also lineup with a designated hitter. A
		/// listener of the dispatched event may report an error through
		/// SetErrorFromSwitchNavBlockForSwap, in which case focus isn't moved.
		/// </summary>
		private void SwitchNavBlockForSwap()
		{
			_index = 0;

			// _selectedLineup has to be set before this call; it decides which blocks get blocked.
			_isNavSelectable[_selectedLineup] = false;
			SetNavColor(_currentList[_selectedLineup], Color.gray);

			switch ((eNavBlock)_selectedLineup)
			{
				case eNavBlock.OnTheMound:
					{
						_isNavSelectable[(int)eNavBlock.Lineup] = false;
						SetNavColor(_currentList[(int)eNavBlock.Lineup], Color.gray);

						if (_useDesignatedHitter)
						{
							_isNavSelectable[(int)eNavBlock.Bench] = false;
							SetNavColor(_currentList[(int)eNavBlock.Bench], Color.gray);
						}

					}
					break;
				case eNavBlock.Lineup:
					{
						_isNavSelectable[(int)eNavBlock.OnTheMound] = false;
						SetNavColor(_currentList[(int)eNavBlock.OnTheMound], Color.gray);
					}
					break;
				case eNavBlock.Bench:
					{
						_isNavSelectable[(int)eNavBlock.Bullpen] = false;
						SetNavColor(_currentList[(int)eNavBlock.Bullpen], Color.gray);

						if (_useDesignatedHitter)
						{
							_isNavSelectable[(int)eNavBlock.OnTheMound] = false;
							SetNavColor(_currentList[(int)eNavBlock.OnTheMound], Color.gray);
						}
					}
					break;
				case eNavBlock.Bullpen:
					{
						_isNavSelectable[(int)eNavBlock.Bench] = false;
						SetNavColor(_currentList[(int)eNavBlock.Bench], Color.gray);

						if (_useDesignatedHitter)
						{
							_isNavSelectable[(int)eNavBlock.Lineup] = false;
							SetNavColor(_currentList[(int)eNavBlock.Lineup], Color.gray);
						}
					}
					break;
			}
			
			// The flag is read right after this dispatch, so any error has to be reported while
			// the event is handled.
			DispatchEvent(UIEventID.eFullSubstitutionsSwitchNavBlockForSwap, _fromDevice);

			// Focus goes to row 0 of whichever block _currentLineup names at this point.
			if (!ErrorFromSwitchNavBlockForSwap)
			{
				UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
			}
		}

		/// <summary>
		/// Blocks the picked block, records it as the unselectable one and moves focus to row 0 of
		/// the current block after announcing the switch to the lineup list.
		/// </summary>
		private void SwitchToLineupForSwap() 
		{
			_unselectableNav = (eNavBlock)_selectedLineup;
			_isNavSelectable[_selectedLineup] = false;
			SetNavColor(_currentList[_selectedLineup], Color.gray);

			_index = 0;

			DispatchEvent(UIEventID.eFullSubstitutionsSwitchToLineupList, _fromDevice);
			UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
		}

		/// <summary>
		/// In a Rotation lineup only pitchers may move into the lineup; in every other lineup type
		/// only non-pitchers may. A compatible pick switches to the lineup; an incompatible one
		/// marks the lineup unselectable.
		/// </summary>
		private void SwitchToLineupIfSwapCompatible()
		{
			// Only StartingPitcher and ReliefPitcher count as pitchers here, not IsPitcher.
			bool isSelectedDataPitcher = _selectedData.Position == eRBITeamPosition.StartingPitcher || _selectedData.Position == eRBITeamPosition.ReliefPitcher;
			if(isSelectedDataPitcher && _curLineupType == eLineupType.Rotation ||
               !isSelectedDataPitcher && _curLineupType != eLineupType.Rotation)
			{
				SetNavColor(_currentList[(int)eNavBlock.Lineup], Color.white);
				SwitchToLineupForSwap();
			}
			else
			{
				_unselectableNav = eNavBlock.Lineup;
				_isNavSelectable[(int)eNavBlock.Lineup] = false;
				SetNavColor(_currentList[(int)eNavBlock.Lineup], Color.gray);
			}
		}

		/// <summary>
		/// Ends the current pick and returns every block to normal: all blocks white and
		/// selectable, except mound when the lineup card has no available pitchers. The selected
		/// row's highlight is removed and numbers and stat formats are recomputed. _curSwitchState
		/// is left alone, so callers reset it themselves when a flow ends.
		/// </summary>
		private void ClearSwap()
        {
            _switchingPlayer = false;
            _switchingPosition = false;

            for (int index = 0; index < (int)eNavBlock.Count; index++)
            {
                SetNavColor(_currentList[index], Color.white);
            }

            _unselectableNav = eNavBlock.Count;
            
            for (int index = 0; index < (int)eNavBlock.Count; index++)
            {
                _isNavSelectable[index] = true;
            }
			// Recomputed from the lineup card each time, so a bullpen emptied by substitutions
			// keeps the mound block closed.
			LineupCard lineupCard = ManagerSingleton<GlobalData>.Instance.GameSetup.GetLineupCard(_curTeamSide);
			if (lineupCard.GetAvailablePitchers().Count <= 0)
			{
				_isNavSelectable[(int)eNavBlock.OnTheMound] = false;
			}

			SetButtonMode(FullSubstitutionsRenderer.eButtonMode.PlayerSwap);

            // The range check covers a selected list that was rebuilt with fewer renderers than
            // the old index.
            if (_selectedIndex != -1 && _selectedList.Renderers.Count > _selectedIndex)
            {
                ((FullSubstitutionsRenderer)_selectedList.Renderers[_selectedIndex]).SetSelected(Color.white, false);
            }
            
            _selectedIndex = -1;
            
            SetLineupNumbers();
			SetDisplayFormats();
		}

        /// <summary>
        /// Disables the row that ended up in the bench or bullpen so a player taken out can't come
        /// back. The source row is disabled when the source list is bench or bullpen, otherwise the
        /// destination row. For example, lineup row 3 picked first and swapped with bench row 1
        /// disables bench row 1, which now holds the old lineup player.
        /// </summary>
        private void DisableSwappedPlayer(int sourceList, int sourceIdx, int destList, int destIdx)
        {
            int list = sourceList;
            int idx = sourceIdx;

            if (list != (int)eNavBlock.Bench && list != (int)eNavBlock.Bullpen)
            {
                list = destList;
                idx = destIdx;
            }

            _currentList[list].Data[idx].Enabled = false;
        }

        /// <summary>
        /// Expects one side to be the lineup and the other the bench; whichever side is the bench
        /// supplies the bench index. The incoming lineup player takes the slot's field position,
        /// and the outgoing player returns to natural position on the bench.
        /// </summary>
        private void SetSwappedPlayerPositions(int sourceList, int sourceIdx, int destList, int destIdx)
        {
            int lineupIdx = sourceIdx;
            int benchIdx = destIdx;

            if (sourceList == (int)eNavBlock.Bench)
            {
                lineupIdx = destIdx;
                benchIdx = sourceIdx;
            }

            eRBITeamPosition fieldPosition = _fieldPositions[lineupIdx];
            
            _currentList[(int)eNavBlock.Lineup].Data[lineupIdx].Position = fieldPosition;

            int playerId = _currentList[(int)eNavBlock.Bench].Data[benchIdx].PlayerId;
            PlayerData playerData = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(playerId);

            _currentList[(int)eNavBlock.Bench].Data[benchIdx].Position = playerData.NaturalPosition;
        }

		/// <summary>
		/// Puts the bullpen pick on the mound and puts a copy of the old mound pitcher into that
		/// bullpen slot, where it is disabled. Without a designated hitter the lineup's pitcher
		/// slot also becomes the new pitcher, keeping its lineup number and showing batting stats.
		/// The bullpen index is the source index unless the destination is the bullpen, so either
		/// pick order works.
		/// </summary>
		private void DoPitcherSwap(int sourceList, int sourceIdx, int destList, int destIdx)
        {
            int moundIdx = 0;
            int bullpenIdx = sourceIdx;

            if (destList == (int)eNavBlock.Bullpen)
            {
                bullpenIdx = destIdx;
            }

            // Index of the first pitcher field position; 0 if the lineup has none.
            int startingPitcherIdx = 0;

            for (int index = 0, count = _fieldPositions.Count; index < count; index++)
            {
                if (_fieldPositions[index].IsPitcher())
                {
                    startingPitcherIdx = index;
                    break;
                }
            }

            // Row objects are read and their lineup numbers saved before any list entry is
            // replaced.
            FullSubstitutionsData moundData = _currentList[(int)eNavBlock.OnTheMound].Data[moundIdx];
            FullSubstitutionsData lineupData = _currentList[(int)eNavBlock.Lineup].Data[startingPitcherIdx];
            FullSubstitutionsData bullpenData = _currentList[(int)eNavBlock.Bullpen].Data[bullpenIdx];

            int moundLineupNumber = moundData.LineupNumber;
            int lineupLineupNumber = lineupData.LineupNumber;
            int bullpenLineupNumber = bullpenData.LineupNumber;

            FullSubstitutionsData moundDataClone = new FullSubstitutionsData();
            FullSubstitutionsData lineupDataClone = new FullSubstitutionsData();

            moundDataClone.CloneFullSubstitutionsData(bullpenData);
            lineupDataClone.CloneFullSubstitutionsData(moundData);

            _currentList[(int)eNavBlock.OnTheMound].Data[moundIdx].LineupNumber = moundLineupNumber;
            _currentList[(int)eNavBlock.Bullpen].Data[bullpenIdx].LineupNumber = bullpenLineupNumber;
            _currentList[(int)eNavBlock.OnTheMound].Data[moundIdx] = moundDataClone;
            _currentList[(int)eNavBlock.OnTheMound].Renderers[moundIdx].SetData(_currentList[(int)eNavBlock.OnTheMound].Data[moundIdx]);
            _currentList[(int)eNavBlock.Bullpen].Data[bullpenIdx] = lineupDataClone;
            _currentList[(int)eNavBlock.Bullpen].Renderers[bullpenIdx].SetData(_currentList[(int)eNavBlock.Bullpen].Data[bullpenIdx]);

            // With a designated hitter the pitcher doesn't bat, so the lineup is left unchanged.
            if (!_useDesignatedHitter)
            {
                _currentList[(int)eNavBlock.Lineup].Data[startingPitcherIdx].CloneFullSubstitutionsData(bullpenData);
                _currentList[(int)eNavBlock.Lineup].Data[startingPitcherIdx].LineupNumber = lineupLineupNumber;
                _currentList[(int)eNavBlock.Lineup].Data[startingPitcherIdx].DisplayPitcherStats = false;
                _currentList[(int)eNavBlock.Lineup].Renderers[startingPitcherIdx].SetData(_currentList[(int)eNavBlock.Lineup].Data[startingPitcherIdx]);
            }

            ((FullSubstitutionsRenderer)_currentList[sourceList].Renderers[sourceIdx]).SetSelected(Color.white);
            
            // The old mound pitcher's clone in the bullpen is the row disabled here, whichever
            // list was picked first.
            DisableSwappedPlayer(sourceList, sourceIdx, destList, destIdx);
            
            ClearSwap();
            
			// When the swap began on the mound, the nav switch is announced and focus restored;
			// the bullpen path doesn't re-announce.
			if (sourceList == (int)eNavBlock.OnTheMound)
			{
				DispatchEvent(UIEventID.eFullSubstitutionsSwitchNavBlockForSwap, _fromDevice);
				UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
			}
		}

		/// <summary>
		/// Exchanges two row objects between lists while each slot keeps its own lineup number and
		/// number-display flag, so the batting order number stays with the slot. For example,
		/// swapping lineup slot 5 with bench row 2 leaves the bench player in slot 5 showing 5.
		/// Positions are then refit, renderers redrawn, the highlight cleared and the outgoing
		/// player disabled.
		/// </summary>
		private void DoFielderSwap(int sourceList, int sourceIdx, int destList, int destIdx)
		{
			FullSubstitutionsData sourceData = _currentList[sourceList].Data[sourceIdx];
			// The destination's number and display flag are saved before its slot is overwritten.
			int destLineupNumber = _currentList[destList].Data[destIdx].LineupNumber;
			bool destDisplayLineupNumber = _currentList[destList].Data[destIdx].DisplayLineupNumber;
			// sourceData still references the original source row, so its number can be copied
			// onto the incoming row before the row itself moves.
			_currentList[sourceList].Data[sourceIdx] = _currentList[destList].Data[destIdx];
			_currentList[sourceList].Data[sourceIdx].LineupNumber = sourceData.LineupNumber;
			_currentList[sourceList].Data[sourceIdx].DisplayLineupNumber = sourceData.DisplayLineupNumber;
			_currentList[destList].Data[destIdx] = sourceData;
			_currentList[destList].Data[destIdx].LineupNumber = destLineupNumber;
			_currentList[destList].Data[destIdx].DisplayLineupNumber = destDisplayLineupNumber;

			// Expects one side to be the lineup and the other the bench; SetSwappedPlayerPositions
			// indexes _fieldPositions with the lineup side's index.
			SetSwappedPlayerPositions(sourceList, sourceIdx, destList, destIdx);

			_currentList[sourceList].Renderers[sourceIdx].SetData(_currentList[sourceList].Data[sourceIdx]);
			_currentList[destList].Renderers[destIdx].SetData(_currentList[destList].Data[destIdx]);

			((FullSubstitutionsRenderer)_currentList[sourceList].Renderers[sourceIdx]).SetSelected(Color.white);

			// Runs after positions are set, so the disabled row already has its natural position.
			DisableSwappedPlayer(sourceList, sourceIdx, destList, destIdx);

			ClearSwap();
            
			if (sourceList == (int)eNavBlock.Lineup)
			{
				DispatchEvent(UIEventID.eFullSubstitutionsSwitchNavBlockForSwap, _fromDevice);
				UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
			}
		}

		/// <summary>
		/// Selects the lineup row whose field position is StartingPitcher, the first one found, as
		/// if the user had picked it. This sets up the bench pick that finishes a two-phase double
		/// switch. It relies on ClearSwap having just reset the selection, and on _fieldPositions
		/// still showing the old pitcher slot.
		/// </summary>
		private void MarkPitcherAsSelected()
		{
			for (int index = 0, count = _fieldPositions.Count; index < count; index++)
			{
				if (_fieldPositions[index] == eRBITeamPosition.StartingPitcher)
				{
					_selectedIndex = index;
					break;
				}
			}
						
            // Sets the selection flags the same way a user pick does, so later code treats this
            // row as the first pick.
            _switchingPlayer = true;
            _selectedLineup = (int)eNavBlock.Lineup;
            _selectedData = _currentList[_selectedLineup].Data[_selectedIndex];
            _selectedList = _currentList[_selectedLineup];
		}

        /// <summary>
        /// Leaves exactly one block selectable and white and grays out the other three, keeping
        /// focus inside the block the next step needs.
        /// </summary>
        private void EnableSingleNavBlock(eNavBlock blockToEnable)
        {
            _isNavSelectable[(int)eNavBlock.Lineup]     = eNavBlock.Lineup     == blockToEnable;
            _isNavSelectable[(int)eNavBlock.Bench]      = eNavBlock.Bench      == blockToEnable;
            _isNavSelectable[(int)eNavBlock.Bullpen]    = eNavBlock.Bullpen    == blockToEnable;
            _isNavSelectable[(int)eNavBlock.OnTheMound] = eNavBlock.OnTheMound == blockToEnable;

            for (int index = 0, count = (int)eNavBlock.Count; index < count; index++)
            {
                if (index == (int)blockToEnable)
                {
                    SetNavColor(_currentList[index], Color.white);
                }
                else
                {
                    SetNavColor(_currentList[index], Color.gray);
                }
            }
        }

        /// <summary>
        /// Starts a double switch where a lineup fielder, picked first, is replaced by a bullpen
        /// pitcher. The fielder goes to the bench disabled. Copies of the pitcher take the
        /// fielder's batting slot and the mound. The old pitcher's slot is then selected so the
        /// next bench pick fills it with a player who takes the fielder's position. The lists are
        /// snapshotted first so backing out can restore them.
        /// </summary>
        private void StartDoubleSwitchFielderToPitcher()
        {
            BackupLists();
            
			// Position and lineup number of the outgoing fielder are kept for the slot that
			// changes hands.
			FullSubstitutionsData fieldData = _currentList[_selectedLineup].Data[_selectedIndex];
			eRBITeamPosition savedPos = fieldData.Position;
			int savedLineupNumber = fieldData.LineupNumber;
            fieldData.Enabled = false;

            // The outgoing fielder stays visible on the bench but can't be chosen again.
            _bench.Add(fieldData);

            FullSubstitutionsData pitcher1 = new FullSubstitutionsData();
            FullSubstitutionsData pitcher2 = new FullSubstitutionsData();
            // Two separate copies, so changing the batting row's display flags doesn't affect the
            // mound row.
            pitcher1.CloneFullSubstitutionsData(_currentList[_currentLineup].Data[_index]);
            pitcher2.CloneFullSubstitutionsData(_currentList[_currentLineup].Data[_index]);

            _currentList[_selectedLineup].Data[_selectedIndex] = pitcher1;
            _currentList[(int)eNavBlock.OnTheMound].Data[0] = pitcher2;

            // The pitcher inherits the fielder's batting slot number.
            _currentList[_selectedLineup].Data[_selectedIndex].LineupNumber = savedLineupNumber;

			int savedSelectedIndex = _selectedIndex;

            // _index is the bullpen row picked second, so the chosen pitcher leaves the bullpen
            // list.
            _bullpen.RemoveAt(_index);
            PopulateScreen(false);
			ClearSwap();
            // Must run before _fieldPositions is updated below, so it finds the old pitcher slot
            // rather than the slot just given to the new pitcher.
            MarkPitcherAsSelected();
            EnableSingleNavBlock(eNavBlock.Bench);
			((FullSubstitutionsRenderer)_currentList[_selectedLineup].Renderers[_selectedIndex]).SetSelected(Color.white, true);
            
            // The fielder's old slot now pitches, and the old pitcher's slot takes the fielder's
            // position for whoever the bench pick puts there.
            _fieldPositions[savedSelectedIndex] = eRBITeamPosition.StartingPitcher;
            _fieldPositions[_selectedIndex] = savedPos;
            DispatchEvent(UIEventID.eFullSubstitutionsSwitchToBenchList, _fromDevice);
            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
        }

        /// <summary>
        /// Mirror of the fielder-to-pitcher start for when a bullpen pitcher was picked first and a
        /// lineup fielder second. The fielder goes to the bench disabled, and copies of the pitcher
        /// take the fielder's slot and the mound. The old pitcher slot is then selected so the
        /// bench pick can replace it.
        /// </summary>
        private void StartDoubleSwitchBullpenPitcherToFielder()
        {
            BackupLists();
            
            FullSubstitutionsData pitcherData = _currentList[_currentLineup].Data[_index];
            pitcherData.Enabled = false;

            _bench.Add(pitcherData);

            // The batting copy shows a lineup number and batting stats; the mound copy shows
            // pitcher stats and no number.
            FullSubstitutionsData list1 = new FullSubstitutionsData();
            FullSubstitutionsData list2 = new FullSubstitutionsData();
            list1.CloneFullSubstitutionsData(_currentList[_selectedLineup].Data[_selectedIndex]);
            list2.CloneFullSubstitutionsData(_currentList[_selectedLineup].Data[_selectedIndex]);
            list1.DisplayLineupNumber = true;
            list1.DisplayPitcherStats = false;
            list2.DisplayLineupNumber = false;
            list2.DisplayPitcherStats = true;

            _currentList[_currentLineup].Data[_index] = list1;
            _currentList[(int)eNavBlock.OnTheMound].Data[0] = list2;

			int savedSelectedIndex = _index;

            // _selectedIndex is still the bullpen pick here; it changes only at
            // MarkPitcherAsSelected below.
            _bullpen.RemoveAt(_selectedIndex);
            PopulateScreen(false);
			ClearSwap();
            MarkPitcherAsSelected();
            EnableSingleNavBlock(eNavBlock.Bench);
            ((FullSubstitutionsRenderer)_currentList[_selectedLineup].Renderers[_selectedIndex]).SetSelected(Color.white, true);
            
            // savedSelectedIndex holds the fielder's slot, which becomes the pitcher's, and the
            // old pitcher slot takes the fielder's position.
            _fieldPositions[savedSelectedIndex] = eRBITeamPosition.StartingPitcher;
            _fieldPositions[_selectedIndex] = pitcherData.Position;
            DispatchEvent(UIEventID.eFullSubstitutionsSwitchToBenchList, _fromDevice);
            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
        }

        /// <summary>
        /// Second phase of a two-phase double switch. The old pitcher's lineup slot, selected by
        /// MarkPitcherAsSelected, goes to the bullpen disabled. The bench pick takes that slot with
        /// the position _fieldPositions already holds for it, and the switch state returns to None.
        /// </summary>
        private void FinishTwoPhaseDoubleSwitch()
        {
            FullSubstitutionsData fielderData =_currentList[_selectedLineup].Data[_selectedIndex];
            fielderData.Enabled = false;

            _bullpen.Add(fielderData);

            // The incoming bench player's position comes from _fieldPositions, which the start of
            // the switch already set to the outgoing fielder's position.
            _currentList[_selectedLineup].Data[_selectedIndex] = _currentList[_currentLineup].Data[_index];
            _currentList[_selectedLineup].Data[_selectedIndex].Position = _fieldPositions[_selectedIndex];

            _bench.RemoveAt(_index);
            PopulateScreen();
			ClearSwap();
            
            _curSwitchState = eSwitchStates.None;
            // This event carries the target block; the other focus events in this screen carry the
            // device.
            DispatchEvent(UIEventID.eFullSubstitutionsSwitchNav, eNavBlock.Lineup);
            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
        }

        /// <summary>
        /// Phase 1 of a three-phase double switch, reached on defense when a pitcher and a bench
        /// batter were paired. The lineup's pitcher slot gets the bench batter, and the old pitcher
        /// goes to the bullpen disabled. Only the bullpen stays selectable so the user can pick the
        /// new pitcher next, and the state moves to ThreePhaseSwitchPhase2.
        /// </summary>
        private void StartThreePhaseDoubleSwitch()
        {
            BackupLists();
            
            for (int index = 0, count = _fieldPositions.Count; index < count; index++)
            {
                if (_fieldPositions[index].IsPitcher())
                {
                    _pitcherIndex = index;
                    break;
                }
            }

            FullSubstitutionsData pitcherData =_currentList[(int)eNavBlock.Lineup].Data[_pitcherIndex];
            pitcherData.Enabled = false;

            _bullpen.Add(pitcherData);

            // The bench batter is the second pick for PitcherToFielderPhase1 and the first pick
            // for the other entry state, so the index used depends on the state.
            if (_curSwitchState == eSwitchStates.PitcherToFielderPhase1)
            {
                _currentList[(int)eNavBlock.Lineup].Data[_pitcherIndex] = _currentList[_currentLineup].Data[_index];
                _bench.RemoveAt(_index);
            }
            else
            {
                _currentList[(int)eNavBlock.Lineup].Data[_pitcherIndex] = _currentList[_selectedLineup].Data[_selectedIndex];
                _bench.RemoveAt(_selectedIndex);
            }
            
            // Remembered so phase 2 can disable this row and the finish can re-enable it.
            _lineupIndeSubbedInDuringDoubleSwap = _pitcherIndex;

            PopulateScreen(false);
			ClearSwap();

            // Set after ClearSwap, which would otherwise make all blocks selectable again.
            _isNavSelectable[(int)eNavBlock.Lineup] = false;
            _isNavSelectable[(int)eNavBlock.Bench] = false;
            _isNavSelectable[(int)eNavBlock.Bullpen] = true;
            _isNavSelectable[(int)eNavBlock.OnTheMound] = false;

            SetNavColor(_currentList[(int)eNavBlock.Lineup], Color.gray);
            SetNavColor(_currentList[(int)eNavBlock.Bench], Color.gray);
            SetNavColor(_currentList[(int)eNavBlock.Bullpen], Color.white);
            SetNavColor(_currentList[(int)eNavBlock.OnTheMound], Color.gray);
            
            DispatchEvent(UIEventID.eFullSubstitutionsSwitchToBullpenList, _fromDevice);
            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);

            // Set last; the next ItemSelected goes through CheckDoubleSwitch to
            // ContinueThreePhaseDoubleSwitch.
            _curSwitchState = eSwitchStates.ThreePhaseSwitchPhase2;
        }

        /// <summary>
        /// Phase 2: the focused bullpen pitcher becomes the selection. Only the lineup stays
        /// selectable, and the row filled in phase 1 is disabled so the user picks which fielder
        /// the new pitcher replaces. The state moves to ThreePhaseSwitchPhase3.
        /// </summary>
        private void ContinueThreePhaseDoubleSwitch()
        {
            _switchingPlayer = true;
            _selectedIndex = _index;
            _selectedData = _currentList[_currentLineup].Data[_selectedIndex];
            _selectedList = _currentList[_currentLineup];
            _selectedLineup = _currentLineup;

            _isNavSelectable[(int)eNavBlock.Lineup] = true;
            _isNavSelectable[(int)eNavBlock.Bench] = false;
            _isNavSelectable[(int)eNavBlock.Bullpen] = false;
            _isNavSelectable[(int)eNavBlock.OnTheMound] = false;

            SetNavColor(_currentList[(int)eNavBlock.Lineup], Color.white);
            SetNavColor(_currentList[(int)eNavBlock.Bench], Color.gray);
            SetNavColor(_currentList[(int)eNavBlock.Bullpen], Color.gray);
            SetNavColor(_currentList[(int)eNavBlock.OnTheMound], Color.gray);

            ((FullSubstitutionsRenderer)_currentList[_selectedLineup].Renderers[_selectedIndex]).SetSelected(Color.white, true);
            
            DispatchEvent(UIEventID.eFullSubstitutionsSwitchToLineupList, _fromDevice);
            _index = 0;
            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
         
            // Disabled only for the duration of phase 3; FinishThreePhaseDoubleSwitch turns it
            // back on.
            if (_lineupIndeSubbedInDuringDoubleSwap != -1)
            {
                _currentList[(int)eNavBlock.Lineup].Data[_lineupIndeSubbedInDuringDoubleSwap].Enabled = false;
                ((FullSubstitutionsRenderer)_currentList[(int)eNavBlock.Lineup].Renderers[_lineupIndeSubbedInDuringDoubleSwap]).SetData(_currentList[(int)eNavBlock.Lineup].Data[_lineupIndeSubbedInDuringDoubleSwap]);
            }

            _curSwitchState = eSwitchStates.ThreePhaseSwitchPhase3;
        }

        /// <summary>
        /// Phase 3: the focused lineup fielder goes to the bench disabled, and copies of the phase
        /// 2 pitcher take that slot and the mound. Positions swap: the phase 1 batter takes the
        /// fielder's position and the fielder's slot becomes StartingPitcher. For example, with the
        /// pitcher in slot index 8 and a fielder at index 3 playing X, _fieldPositions[8] becomes X
        /// and [3] becomes StartingPitcher.
        /// </summary>
        private void FinishThreePhaseDoubleSwitch()
        {
            FullSubstitutionsData fielderData =_currentList[_currentLineup].Data[_index];
            fielderData.Enabled = false;

            _bench.Add(fielderData);

            eRBITeamPosition savedPos = fielderData.Position;

            FullSubstitutionsData list1 = new FullSubstitutionsData();
            FullSubstitutionsData list2 = new FullSubstitutionsData();
            list1.CloneFullSubstitutionsData(_currentList[_selectedLineup].Data[_selectedIndex]);
            list2.CloneFullSubstitutionsData(_currentList[_selectedLineup].Data[_selectedIndex]);
            list1.DisplayLineupNumber = true;
            list1.DisplayPitcherStats = false;
            list2.DisplayLineupNumber = false;
            list2.DisplayPitcherStats = true;

            // The fielder row was added to the bench before being replaced, so it isn't lost.
            _currentList[_currentLineup].Data[_index] = list1;
            _currentList[(int)eNavBlock.OnTheMound].Data[0] = list2;

            // _pitcherIndex was set in phase 1 and is the slot the bench batter now occupies.
            _fieldPositions[_pitcherIndex] = savedPos;
            _fieldPositions[_index] = eRBITeamPosition.StartingPitcher;

            // The phase 1 row was a bench batter showing pitcher-free stats; its displayed
            // position is refit to its new field position.
            _currentList[_currentLineup].Data[_pitcherIndex].Position = _fieldPositions[_pitcherIndex];
            _currentList[_currentLineup].Data[_pitcherIndex].DisplayPitcherStats = false;

            _bullpen.RemoveAt(_selectedIndex);

            PopulateScreen();
			ClearSwap();

            // Re-enabled after PopulateScreen, because the rebuild keeps the row's disabled flag
            // and the row must be selectable again.
            if (_lineupIndeSubbedInDuringDoubleSwap != -1)
            {
                _currentList[(int)eNavBlock.Lineup].Data[_lineupIndeSubbedInDuringDoubleSwap].Enabled = true;
                ((FullSubstitutionsRenderer)_currentList[(int)eNavBlock.Lineup].Renderers[_lineupIndeSubbedInDuringDoubleSwap]).SetData(_currentList[(int)eNavBlock.Lineup].Data[_lineupIndeSubbedInDuringDoubleSwap]);
                _lineupIndeSubbedInDuringDoubleSwap = -1;
            }
            
            _curSwitchState = eSwitchStates.None;
            DispatchEvent(UIEventID.eFullSubstitutionsSwitchToLineupList, _fromDevice);
            _index = 0;
            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
        }

        /// <summary>
        /// On offense, sends a bench batter in for the lineup's pitcher slot as a pinch hitter. The
        /// pitcher goes to the bullpen disabled and the mound list is cleared, since the team isn't
        /// pitching. The bench batter is the focused row when focus is on the bench, otherwise the
        /// first pick.
        /// </summary>
        private void DoPinchHitterSwap()
        {
            for (int index = 0, count = _fieldPositions.Count; index < count; index++)
            {
                if (_fieldPositions[index].IsPitcher())
                {
                    _pitcherIndex = index;
                    break;
                }
            }
            
            FullSubstitutionsData pitcherData = _currentList[(int)eNavBlock.Lineup].Data[_pitcherIndex];
            pitcherData.Enabled = false;

            _bullpen.Add(pitcherData);

            FullSubstitutionsData listData = null;

            // Either pick order reaches here, so the bench row is taken from whichever pick lies
            // in the bench.
            if (_currentLineup == (int)eNavBlock.Bench)
            {
                listData = _currentList[_currentLineup].Data[_index];
                _bench.RemoveAt(_index);
            }
            else
            {
                listData = _currentList[_selectedLineup].Data[_selectedIndex];
                _bench.RemoveAt(_selectedIndex);
            }

            // Marked so later swaps treat this row as a batter even though it fills the pitcher
            // slot.
            listData.IsPinchHitter = true;
            _currentList[(int)eNavBlock.Lineup].Data[_pitcherIndex] = listData;

            // The mound stays empty until DoPinchHitterPitcherSwap puts a pitcher back;
            // CheckDoubleSwitch refuses other pitcher swaps while it is empty.
            _currentList[(int)eNavBlock.OnTheMound].Data.Clear();

            PopulateScreen();
			ClearSwap();

            DispatchEvent(UIEventID.eFullSubstitutionsSwitchToLineupList, _fromDevice);
            _index = 0;
            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
        }

        /// <summary>
        /// Replaces a pinch hitter in the lineup with a bullpen pitcher, in either pick order. The
        /// pinch hitter goes to the bench disabled, the pitcher takes that batting slot, and a copy
        /// without a lineup number goes on the mound. That copy is added when the mound list is
        /// empty and replaces the mound row otherwise.
        /// </summary>
        private void DoPinchHitterPitcherSwap(int sourceList, int sourceIdx, int destList, int destIdx)
        {
            int lineupIdx = sourceIdx;
            int bullpenIdx = destIdx;

            // Default is lineup picked first; the indices are swapped when the bullpen was picked
            // first.
            if (sourceList == (int)eNavBlock.Bullpen && destList == (int)eNavBlock.Lineup)
            {
                lineupIdx = destIdx;
                bullpenIdx = sourceIdx;
            }

            FullSubstitutionsData pitcherData =_currentList[(int)eNavBlock.Lineup].Data[lineupIdx];
            FullSubstitutionsData listData = _currentList[(int)eNavBlock.Bullpen].Data[bullpenIdx];
            
            // Copied before the original row moves into the lineup, so the mound row is a separate
            // object.
            FullSubstitutionsData pinchHitter = new FullSubstitutionsData();
            pinchHitter.CloneFullSubstitutionsData(listData);
            pinchHitter.DisplayLineupNumber = false;

            pitcherData.Enabled = false;

            _bench.Add(pitcherData);
            _bullpen.RemoveAt(bullpenIdx);

            _currentList[(int)eNavBlock.Lineup].Data[lineupIdx] = listData;

            // DoPinchHitterSwap clears the mound, so it may be empty here.
            int moundCount = _onTheMound.Count;

            if (moundCount == 0)
            {
                _onTheMound.Add(pinchHitter);
            }
            else
            {
                _currentList[(int)eNavBlock.OnTheMound].Data[0] = pinchHitter;
            }

            PopulateScreen();
			ClearSwap();

            DispatchEvent(UIEventID.eFullSubstitutionsSwitchToLineupList, _fromDevice);
            _index = 0;
            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
        }

        /// <summary>
        /// Finishes the fielder-to-designated-hitter switch, where a fielder was picked first and
        /// the designated hitter second. The designated hitter takes the fielder's position and the
        /// fielder goes to the bench disabled. A copy of the mound pitcher, showing batting stats,
        /// takes the fielder's batting slot. DoDesignatedHitterSwitch then turns off the designated
        /// hitter and rebuilds the screen.
        /// </summary>
        private void DoFielderToDesignatedHitterSwitch()
        {
            eRBITeamPosition originalPos1 = _currentList[_selectedLineup].Data[_selectedIndex].Position;
            FullSubstitutionsData originalData1 = _currentList[_selectedLineup].Data[_selectedIndex];

            _currentList[_currentLineup].Data[_index].Position = originalPos1;
            
            _currentList[_currentLineup].Renderers[_index].SetData(_currentList[_currentLineup].Data[_index]);

            originalData1.Enabled = false;
            
            _bench.Add(originalData1);

            // Copied so the batting row and the mound row are separate objects with different
            // display flags.
            FullSubstitutionsData pitcher = new FullSubstitutionsData();
            pitcher.CloneFullSubstitutionsData(_currentList[(int) eNavBlock.OnTheMound].Data[0]);
            pitcher.DisplayPitcherStats = false;
            
            _currentList[_selectedLineup].Data[_selectedIndex] = pitcher;
            _currentList[_selectedLineup].Renderers[_selectedIndex].SetData(_currentList[_selectedLineup].Data[_selectedIndex]);

            // Keeps _fieldPositions matching the rows: the designated hitter's slot gets the
            // fielder's position and the fielder's slot now pitches.
            _fieldPositions[_index] = originalPos1;
            _fieldPositions[_selectedIndex] = eRBITeamPosition.StartingPitcher;
        }

        /// <summary>
        /// Action1 handler for lineup position swaps. The first press on a non-pitcher row selects
        /// it, locks focus to the lineup and steps focus to the next row, or the previous one at
        /// the end. If that row is the designated hitter, the designated-hitter-to-fielder flow
        /// starts. The second press completes the flow by target. A designated hitter target starts
        /// the fielder-to-designated-hitter flow, which waits for DoDesignatedHitterSwitch. Any
        /// other non-pitcher target swaps positions. A pitcher target does nothing and keeps the
        /// selection.
        /// </summary>
        public void SwitchPosition()
        {
            eRBITeamPosition originalPos = _currentList[_currentLineup].Data[_index].Position;
            FullSubstitutionsData originalData = _currentList[_currentLineup].Data[_index];

            // No first pick yet; a pitcher row can't start a position swap.
            if (_selectedIndex == -1)
            {
                if (!originalPos.IsPitcher())
                {
                    UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eSwapHome);

                    SetButtonMode(FullSubstitutionsRenderer.eButtonMode.PositionSwap);

                    _switchingPosition = true;
                    _selectedIndex = _index;
                    _selectedData = originalData;
                    _selectedPosition = originalPos;
                    _selectedList = _currentList[_currentLineup];
                    _selectedLineup = _currentLineup;

                    EnableSingleNavBlock(eNavBlock.Lineup);
                    
                    ((FullSubstitutionsRenderer)_currentList[_selectedLineup].Renderers[_selectedIndex]).SetSelected(Color.white, true);
                    
                    // Focus moves off the selected row so the next press can pick a different one.
                    if (_index + 1 >= _currentList[_currentLineup].Renderers.Count)
                    {
                        UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index - 1][0], _fromDevice);
                    }
                    else
                    {
                        UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index + 1][0], _fromDevice);
                    }

                    // Player that will switch position is DH
                    if (_selectedData.Position == eRBITeamPosition.DesignatedHitter)
                    {
                        _curSwitchState = eSwitchStates.DesignatedHitterToFielder;
                        DispatchEvent(UIEventID.eFullSubstitutionsShowDesignatedHitterSwitch, _fromDevice);
                    }
                }
            }
            else
            {
                // The designated hitter was picked first, so the second pick is the fielder it
                // replaces.
                if (_curSwitchState == eSwitchStates.DesignatedHitterToFielder)
                {
                    UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric);
                    DoDesignatedHitterToFielderSwitch();
                }
                else
                {
                    UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eGeneric);
                
                    // Player switching is DH
                    if (originalPos == eRBITeamPosition.DesignatedHitter)
                    {
                        _curSwitchState = eSwitchStates.FielderToDesignatedHitter;
                        DispatchEvent(UIEventID.eFullSubstitutionsShowDesignatedHitterSwitch, _fromDevice);
                    }
                    else
                    {
                        // Pitcher targets are ignored and the selection stays open.
                        if (!originalPos.IsPitcher())
                        {
                            FinishSwitchPosition();
                        }
                    }
                }
            }
        }

        public bool IsSwitchingPosition()
        {
            return _switchingPosition;
        }

		/// <summary>
		/// Swaps the positions of the selected row and the focused row, in the row data and in
		/// _fieldPositions. For example, rows 2 and 6 playing A and B become B and A. The selected
		/// row's position is taken from _selectedPosition, saved at the first press.
		/// </summary>
		private void FinishSwitchPosition()
		{
			eRBITeamPosition originalPos1 = _currentList[_currentLineup].Data[_index].Position;
			FullSubstitutionsData originalData1 = _currentList[_currentLineup].Data[_index];
			
			// The focused row's position is read first, so the exchange doesn't use an already
			// overwritten value.
			originalData1.Position = _selectedPosition;
			_selectedData.Position = originalPos1;
			_currentList[_currentLineup].Renderers[_index].SetData(originalData1);
			_currentList[_selectedLineup].Renderers[_selectedIndex].SetData(_selectedData);
            _fieldPositions[_index] = _selectedPosition;
            _fieldPositions[_selectedIndex] = originalPos1;
			ClearSwap();
		}

        /// <summary>
        /// Completes the designated-hitter-to-fielder switch. The designated hitter (first pick)
        /// takes the focused fielder's position, and the fielder goes to the bench disabled. A copy
        /// of the mound pitcher takes the fielder's batting slot. The lineup card stops using the
        /// designated hitter at once, and the screen is rebuilt and focus returned to the lineup.
        /// </summary>
        private void DoDesignatedHitterToFielderSwitch()
        {
            eRBITeamPosition originalPos1 = _currentList[_currentLineup].Data[_index].Position;
            FullSubstitutionsData originalData1 = _currentList[_currentLineup].Data[_index];

            // _selectedData is the row object in the lineup list, so changing it changes the row
            // in place.
            _selectedData.Position = originalPos1;
            
            _currentList[_selectedLineup].Renderers[_selectedIndex].SetData(_selectedData);

            originalData1.Enabled = false;
            
            _bench.Add(originalData1);

            FullSubstitutionsData pitcher = new FullSubstitutionsData();
            pitcher.CloneFullSubstitutionsData(_currentList[(int) eNavBlock.OnTheMound].Data[0]);
            pitcher.DisplayPitcherStats = false;
            
            _currentList[_currentLineup].Data[_index] = pitcher;
            _currentList[_currentLineup].Renderers[_index].SetData(_currentList[_currentLineup].Data[_index]);

            _fieldPositions[_index] = eRBITeamPosition.StartingPitcher;
            _fieldPositions[_selectedIndex] = originalPos1;

            // This flow changes the lineup card directly instead of waiting for MakeSwaps.
            LineupCard lineupCard = ManagerSingleton<GlobalData>.Instance.GameSetup.GetLineupCard(_curTeamSide);
            lineupCard.UseDesignatedHitter = false;
            
            _useDesignatedHitter = lineupCard.UseDesignatedHitter;
            
            PopulateScreen(false);
            ClearSwap();
            _curSwitchState = eSwitchStates.None;
            DispatchEvent(UIEventID.eFullSubstitutionsSwitchToLineupList, _fromDevice);
            _index = 0;
            UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
        }

        /// <summary>
        /// Replaces the designated hitter (first pick) with the focused pitcher, who then both bats
        /// in that slot and takes the mound. The designated hitter goes to the bench at natural
        /// position, disabled. The old mound pitcher goes to the bullpen, disabled. The mound gets
        /// a copy of the new pitcher showing pitcher stats.
        /// </summary>
        private void DoDesignatedHitterToPitcherSubstitution()
        {
            FullSubstitutionsData subbedOutPitcher = _currentList[_selectedLineup].Data[_selectedIndex];
            
            FullSubstitutionsData subbedInPitcher = _currentList[_currentLineup].Data[_index];
            
            // Reset before moving to the bench so the bench shows the player's natural position,
            // not the designated hitter slot.
            ResetToNaturalPosition(subbedOutPitcher);
            subbedInPitcher.DisplayPitcherStats = false;
            subbedOutPitcher.Enabled = false;
            
            _bench.Add(subbedOutPitcher);
            _bullpen.Remove(subbedInPitcher);

            _currentList[_selectedLineup].Data[_selectedIndex] = subbedInPitcher;
            
            _currentList[_selectedLineup].Renderers[_selectedIndex].SetData(subbedInPitcher);
            
            // The current mound row goes to the bullpen as a player who has been used.
            FullSubstitutionsData pitcher = _currentList[(int)eNavBlock.OnTheMound].Data[0];
            pitcher.Enabled = false;
            _bullpen.Add(pitcher);
            
            FullSubstitutionsData moundPitcher = new FullSubstitutionsData();
            moundPitcher.CloneFullSubstitutionsData(subbedInPitcher);
            moundPitcher.DisplayPitcherStats = true;
            
            _currentList[(int)eNavBlock.OnTheMound].Data[0] = moundPitcher;
            
            _currentList[(int)eNavBlock.OnTheMound].Renderers[0].SetData(subbedInPitcher);
        }

        /// <summary>
        /// For a designated hitter team when a fielder (first pick) is paired with a pitcher. The
        /// designated hitter takes the fielder's position, and the fielder goes to the bench at
        /// natural position, disabled. The pitcher takes the fielder's batting slot and the mound,
        /// and the old mound pitcher goes to the bullpen disabled.
        /// </summary>
        private void DoAddPitcherToDesignatedHitterTeam()
        {
            FullSubstitutionsData pitcherToAdd = _currentList[_selectedLineup].Data[_selectedIndex];
            
            FullSubstitutionsData subbedInPitcher = _currentList[_currentLineup].Data[_index];

            // Expects the lineup to hold a designated hitter row; the lookup returns -1 when none
            // is found.
            int index = GetDesignatedHitterIndexFromLineup();
            FullSubstitutionsData dh = _lineupList.Data[index];
            UIRenderer<FullSubstitutionsData> dhRenderer = _lineupList.Renderers[index];
            
            dh.Position = pitcherToAdd.Position;
            dhRenderer.SetData(dh);
            
            subbedInPitcher.DisplayPitcherStats = false;
            
            AddPlayerToBench(pitcherToAdd);
            _bullpen.Remove(subbedInPitcher);

            _currentList[_selectedLineup].Data[_selectedIndex] = subbedInPitcher;
            
            _currentList[_selectedLineup].Renderers[_selectedIndex].SetData(subbedInPitcher);
            
            FullSubstitutionsData pitcher = _currentList[(int)eNavBlock.OnTheMound].Data[0];
            pitcher.Enabled = false;
            _bullpen.Add(pitcher);
            
            FullSubstitutionsData moundPitcher = new FullSubstitutionsData();
            moundPitcher.CloneFullSubstitutionsData(subbedInPitcher);
            moundPitcher.DisplayPitcherStats = true;
            
            _currentList[(int)eNavBlock.OnTheMound].Data[0] = moundPitcher;
            _currentList[(int)eNavBlock.OnTheMound].Renderers[0].SetData(subbedInPitcher);
        }

        /// <summary>
        /// Handles a pitcher and non-pitcher pairing, or the next pick of a running double switch.
        /// In state None it first rejects the move with an error event when the bullpen or bench
        /// has no enabled rows or the mound list is empty, checked in that order. It then picks a
        /// flow from the pick order and blocks. Pinch hitters are swapped immediately. Offense
        /// picks pinch hit. The other pairings set a double switch state and dispatch an event, and
        /// the switch starts only when DoDoubleSwitch is called. In later states it runs the
        /// matching next phase; it does nothing for the designated hitter states.
        /// </summary>
        private void CheckDoubleSwitch(bool isSourcePitcher, bool isTargetPitcher)
        {
            LineupCard lineupCard = ManagerSingleton<GlobalData>.Instance.GameSetup.GetLineupCard(_curTeamSide);
            
            switch (_curSwitchState)
            {
                // An error path clears the selection but leaves the state at None.
                case eSwitchStates.None:
                    // No bullpen players available
                    if (GetNumEnabledPlayersInNavBlock(eNavBlock.Bullpen) <= 0)
                    {
                        ClearSwap();
                        DispatchEvent(UIEventID.eInvalidPitcherSubEmptyBullpen, _fromDevice);
                    }
                    // No bench players available
                    else if (GetNumEnabledPlayersInNavBlock(eNavBlock.Bench) <= 0)
                    {
                        ClearSwap();
                        DispatchEvent(UIEventID.eInvalidPitcherSubEmptyBench, _fromDevice);
                    }
                    // No pitcher in mound
                    else if (_currentList[(int)eNavBlock.OnTheMound].Renderers.Count <= 0)
                    {
                        ClearSwap();
                        DispatchEvent(UIEventID.eInvalidPitcherSubEmptyMound, _fromDevice);
                    }
                    // Bullpen pitcher swap with fielder
                    else if (_selectedLineup == (int)eNavBlock.Lineup && 
                             !isSourcePitcher && isTargetPitcher && _currentLineup == (int)eNavBlock.Bullpen)
                    {
                        // A pinch hitter in the lineup is swapped for the pitcher directly,
                        // without a double switch prompt.
                        if (!_currentList[_selectedLineup].Data[_selectedIndex].IsPinchHitter)
                        {
                            _curSwitchState = eSwitchStates.FielderToPitcher;
                            DispatchEvent(UIEventID.eFullSubstitutionsShowDoubleSwitch, _fromDevice);
                        }
                        else
                        {
                            DoPinchHitterPitcherSwap(_selectedLineup, _selectedIndex, _currentLineup, _index);
                            _lineupDirty = true;
                        }
                    }
                    // Batter switch with pitcher
                    else if (_selectedLineup == (int)eNavBlock.Bullpen && 
                             isSourcePitcher && !isTargetPitcher && _currentLineup == (int)eNavBlock.Lineup)
                    {
                        if (!_currentList[_currentLineup].Data[_index].IsPinchHitter)
                        {
                            _curSwitchState = eSwitchStates.BullpenPitcherToFielder;
                            DispatchEvent(UIEventID.eFullSubstitutionsShowDoubleSwitch, _fromDevice);
                        }
                        else
                        {
                            DoPinchHitterPitcherSwap(_selectedLineup, _selectedIndex, _currentLineup, _index);
                            _lineupDirty = true;
                        }
                    }
                    // Bench Batter switch with pitcher
                    else if (_selectedLineup == (int)eNavBlock.Bench && 
                             !isSourcePitcher && isTargetPitcher)
                    {
                        // On offense a pitcher slot is filled by pinch hitting; on defense it
                        // needs the three-phase switch to bring in a new pitcher.
                        if (IsUserOnOffense())
                        {
                            DoPinchHitterSwap();
                            _lineupDirty = true;
                        }
                        else
                        {
                            _curSwitchState = eSwitchStates.BenchFielderToPitcherPhase1;
                            DispatchEvent(UIEventID.eFullSubstitutionsShowDoubleSwitch, _fromDevice);
                        }
                    }
                    // Pitcher switch with Batter
                    else if (isSourcePitcher && !isTargetPitcher && _currentLineup == (int)eNavBlock.Bench)
                    {
                        if (IsUserOnOffense())
                        {
                            DoPinchHitterSwap();
                            _lineupDirty = true;
                        }
                        else
                        {
                            _curSwitchState = eSwitchStates.PitcherToFielderPhase1;
                            DispatchEvent(UIEventID.eFullSubstitutionsShowDoubleSwitch, _fromDevice);
                        }
                    }
                    // 3 phase switch for batter to pitcher
                    else if (!isSourcePitcher && isTargetPitcher && 
                             (_currentLineup == (int) eNavBlock.Lineup || _currentLineup == (int) eNavBlock.OnTheMound))
                    {
                        if (IsUserOnOffense())
                        {
                            DoPinchHitterSwap();
                            _lineupDirty = true;
                        }
                        else
                        {
                            _curSwitchState = eSwitchStates.BenchFielderToPitcherPhase1;
                            DispatchEvent(UIEventID.eFullSubstitutionsShowDoubleSwitch, _fromDevice);
                        }
                    }
                    break;
                // Reached on the bench pick after StartDoubleSwitchFielderToPitcher or
                // StartDoubleSwitchBullpenPitcherToFielder; both finish the same way.
                case eSwitchStates.FielderToPitcher:
                    FinishTwoPhaseDoubleSwitch();
                    _lineupDirty = true;
                    break;
                case eSwitchStates.BullpenPitcherToFielder:
                    FinishTwoPhaseDoubleSwitch();
                    _lineupDirty = true;
                    break;
                // Phase 2 only moves the selection to the pitcher, so nothing is marked dirty
                // until phase 3 finishes.
                case eSwitchStates.ThreePhaseSwitchPhase2:
                    ContinueThreePhaseDoubleSwitch();
                    break;
                case eSwitchStates.ThreePhaseSwitchPhase3:
                    FinishThreePhaseDoubleSwitch();
                    _lineupDirty = true;
                    break;
            }
        }

        /// <summary>
        /// Starts the double switch that CheckDoubleSwitch chose before dispatching
        /// eFullSubstitutionsShowDoubleSwitch; any other state does nothing.
        /// </summary>
        public void DoDoubleSwitch()
        {
            switch (_curSwitchState)
            {
                case eSwitchStates.FielderToPitcher:
                    StartDoubleSwitchFielderToPitcher();
                    break;
                case eSwitchStates.BullpenPitcherToFielder:
                    StartDoubleSwitchBullpenPitcherToFielder();
                    break;
                case eSwitchStates.PitcherToFielderPhase1:
                case eSwitchStates.BenchFielderToPitcherPhase1:
                    StartThreePhaseDoubleSwitch();
                    break;
            }
        }

        /// <summary>
        /// Performs the pending designated hitter action. It then copies the lineup rows' positions
        /// into _fieldPositions, turns the designated hitter off on the lineup card, rebuilds the
        /// lists, returns focus to the lineup and marks everything dirty. The common tail runs even
        /// when the state matches none of the cases.
        /// </summary>
        public void DoDesignatedHitterSwitch()
        {
            switch (_curSwitchState)
            {
                case eSwitchStates.FielderToDesignatedHitter:
                    DoFielderToDesignatedHitterSwitch();
                    break;
                case eSwitchStates.DesignatedHitterToPitcher:
                    DoDesignatedHitterToPitcherSubstitution();
                    break;
                case eSwitchStates.AddPitcherToDesignatedHitterTeam:
                    DoAddPitcherToDesignatedHitterTeam();
                    break;
            }

            // The substitution methods above leave positions in the row data, so _fieldPositions
            // is resynchronized from the lineup rows here.
            UpdateFieldPositionsFromLineupList();

			// Every designated hitter action ends the designated hitter for the team, so the card
			// and local flag are both cleared.
			LineupCard lineupCard = ManagerSingleton<GlobalData>.Instance.GameSetup.GetLineupCard(_curTeamSide);
			lineupCard.UseDesignatedHitter = false;
			_useDesignatedHitter = lineupCard.UseDesignatedHitter;
			
			PopulateScreen(false);
			ClearSwap();
            _curSwitchState = eSwitchStates.None;
			DispatchEvent(UIEventID.eFullSubstitutionsSwitchToLineupList, _fromDevice);
            _index = 0;
			UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);

            _lineupDirty = true;
            _currTeamDirty = true;
        }

        /// <summary>
        /// _selectedData is only meaningful while a pick is pending.
        /// </summary>
        public bool IsSelectedItemPitcher()
        {
            return _selectedData.Position.IsPitcher();
        }

        /// <summary>
        /// Reads the bound lineup list, so it reflects the rows after the last PopulateScreen; -1
        /// when no row plays designated hitter.
        /// </summary>
        public int GetDesignatedHitterIndexFromLineup()
        {
            List<FullSubstitutionsData> lineupData = _lineupList.Data;
            for (int index = 0; index < lineupData.Count; index++)
            {
                if (lineupData[index].Position == eRBITeamPosition.DesignatedHitter)
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Needs _fieldPositions to have an entry for every lineup row; entries past the lineup
        /// length are left as they are.
        /// </summary>
        private void UpdateFieldPositionsFromLineupList()
        {
            List<FullSubstitutionsData> lineupData = _lineupList.Data;
            for (int index = 0; index < lineupData.Count; index++)
            {
                _fieldPositions[index] = lineupData[index].Position;
            }
        }

        /// <summary>
        /// The player's natural position comes from the roster, and the row is disabled before it
        /// joins the bench.
        /// </summary>
        private void AddPlayerToBench(FullSubstitutionsData subData)
        {
            RBIPlayerList rbiPlayerList = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType);
            PlayerData player = rbiPlayerList.GetPlayer(subData.PlayerId);
            
            subData.Enabled = false;
            subData.Position = player.NaturalPosition;
            
            _bench.Add(subData);
        }

        private void ResetToNaturalPosition(FullSubstitutionsData subData)
        {
            RBIPlayerList rbiPlayerList = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType);
            PlayerData player = rbiPlayerList.GetPlayer(subData.PlayerId);
            
            subData.Position = player.NaturalPosition;
        }

        /// <summary>
        /// Only the designated-hitter-to-fielder state has its selection cleared. In every other
        /// state the pending pick stays, and only the state goes back to None.
        /// </summary>
        public void CancelDesignatedHitterSwitch()
        {
            if (_curSwitchState == eSwitchStates.DesignatedHitterToFielder)
            {
                ClearSwap();
            }

            _curSwitchState = eSwitchStates.None;
        }

        /// <summary>
        /// Drops the switch state but keeps the pending pick, so the user carries on with a regular
        /// swap.
        /// </summary>
        public void ResumeSwitch()
        {
            _curSwitchState = eSwitchStates.None;
        }

        /// <summary>
        /// Reports whether a move past the edge of a block should change block. Lineup and bench
        /// use their last row as the edge; bullpen and mound use row 0. The edge has to be reached
        /// first, which sets _readyToSwitch, and the next call at the edge returns true. For
        /// example, in a nine-row lineup the first call at row 8 returns false and the next one
        /// returns true.
        /// </summary>
        public bool SwitchNav(eNavBlock currentNav)
        {
            bool readyForSwitch = false;

            switch (currentNav)
            {
                case eNavBlock.Bench:
                    {
                        // Leaving the edge row in any block clears the latch, so one press never
                        // both arrives at the edge and switches.
                        if (_index + 1 == _benchNav.Count && _readyToSwitch)
                        {
                            readyForSwitch = true;
                        }
                        else if (_index + 1 >= _benchNav.Count)
                        {
                            _readyToSwitch = true;
                        }
                        else if (_benchNav.Count == 1)
                        {
                            readyForSwitch = true;
                        }
                        else
                        {
                            _readyToSwitch = false;
                        }
                    }
                    break;
                case eNavBlock.Lineup:
                    {
                        if (_index + 1 == _lineupNav.Count && _readyToSwitch)
                        {
                            readyForSwitch = true;
                        }
                        else if (_index + 1 >= _lineupNav.Count)
                        {
                            _readyToSwitch = true;
                        }
                        else if (_lineupNav.Count == 1)
                        {
                            readyForSwitch = true;
                        }
                        else
                        {
                            _readyToSwitch = false;
                        }
                    }
                    break;
                case eNavBlock.Bullpen:
                    {
                        if (_index == 0 && _readyToSwitch)
                        {
                            readyForSwitch = true;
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
                    break;
                case eNavBlock.OnTheMound:
                    {
                        if (_index == 0 && _readyToSwitch)
                        {
                            readyForSwitch = true;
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
                    break;
                default:
                    {
                        _readyToSwitch = false;
                    }
                    break;
            }

            return readyForSwitch;
        }

        /// <summary>
        /// Gray marks blocks that can't be entered during a swap and white restores them; this
        /// passes the color to every renderer's SetSelected.
        /// </summary>
        public void SetNavColor(UIScrollList<FullSubstitutionsData> nav, Color newColor)
        {
            for (int index = 0; index < nav.Renderers.Count; index++)
            {
                ((FullSubstitutionsRenderer)nav.Renderers[index]).SetSelected(newColor);
            }
        }

        public eNavBlock GetUnselectableNav()
        {
            return _unselectableNav;
        }

        /// <summary>
        /// A block is selectable only if its flag is set and it has rows. Bench and bullpen also
        /// need at least one enabled row. Lineup and mound count as selectable even when every row
        /// is disabled.
        /// </summary>
        public bool IsNavBlockSelectable(eNavBlock blockToCheck)
        {
            bool isNavSelectable = _isNavSelectable[(int)blockToCheck];

			if (_currentList[(int)blockToCheck].Data.Count == 0)
			{
				isNavSelectable = false;
			}
			else
			{
				// Only bench and bullpen hold disabled rows of players taken out, so only they are
				// scanned.
				if (isNavSelectable && blockToCheck != eNavBlock.Lineup && blockToCheck != eNavBlock.OnTheMound)
				{
					bool isOneEnabled = false;
					for (int index = 0; index < _currentList[(int)blockToCheck].Data.Count; index++)
					{
						if (_currentList[(int)blockToCheck].Data[index].Enabled)
						{
							isOneEnabled = true;
							break;
						}
					}

					if (!isOneEnabled)
					{
						isNavSelectable = false;
					}
				}
			}
            
            return isNavSelectable;
        }

		/// <summary>
		/// Counts enabled rows, using the renderer count as the bound and reading Data at the same
		/// indices.
		/// </summary>
		public int GetNumEnabledPlayersInNavBlock(eNavBlock blockToCheck)
		{
			int numEnabled = 0;
			int blockCount = _currentList[(int)blockToCheck].Renderers.Count;
			for (int index = 0; index < blockCount; index++)
			{
				if (_currentList[(int)blockToCheck].Data[index].Enabled)
				{
					numEnabled++;
				}
			}

			return numEnabled;
		}

        /// <summary>
        /// Regular is the default. Franchise and postseason games switch to franchise stats and the
        /// active season's roster; otherwise rosterType keeps its value.
        /// </summary>
        public void SetScreenMode()
        {
            _screenMode = eScreenMode.Regular;
            eGameMode gameMode = ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode;
			if (gameMode == eGameMode.Franchise || gameMode == eGameMode.Postseason)
			{
                _screenMode = eScreenMode.Franchise;
				rosterType = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason.RosterType;
			}
        }

        public bool ValidateCurrTeamRoster()
        {
            bool isDirty = false;
            
            if (!_currTeamDirty)
            {
                return isDirty;
            }
            
            return isDirty;
        }

        /// <summary>
        /// Picks the team whose user owns _fromDevice: home when the home user's device matches,
        /// otherwise away. Team info, designated hitter flag and field positions are loaded before
        /// UpdateScreen, because UpdateList reads _teamInfo and _fieldPositions. Focus is set only
        /// after Init has created the lists.
        /// </summary>
        public void SetTeam()
        {
            _currTeamDirty = false;
            
		    _curTeamSide = TeamSide.Home;
            User user = ManagerSingleton<GlobalData>.Instance.GameSetup.GetUser(TeamSide.Home);
            if (user.Device != _fromDevice)
            {
                _curTeamSide = TeamSide.Away;
            }
            _curTeamId = (int)ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(_curTeamSide);
			_teamInfo = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo((eTeam)_curTeamId);

            _menuVariables.CurrentTeamTitle.text = _teamInfo.Name;
            
            LineupCard lineup = ManagerSingleton<GlobalData>.Instance.GameSetup.GetLineupCard(_curTeamSide);
            // Must be read before GetFieldPositions and UpdateScreen so the lineup is built for
            // the right lineup type.
            _useDesignatedHitter = lineup.UseDesignatedHitter;
            GetFieldPositions();
            
            UpdateScreen();

            if (!_firstRun)
            {
                SetFocusGroup();
            }
            
            DisplayTeamLogo();
        }

        /// <summary>
        /// The logo goes to both side panels, and a high resolution copy is loaded from Resources
        /// at "HighResTeamLogos/" plus the upper-cased abbreviation. Resources.Load returns null
        /// when no such texture exists. The team's tint color is indexed by team id and colors the
        /// badge and both panel layers.
        /// </summary>
        private void DisplayTeamLogo()
        {
            string abbreviation = _teamInfo.Abbreviation.ToUpper();
            _leftPlayerInfoPanelVariables.DisplayTeamLogo(abbreviation);
            _rightPlayerInfoPanelVariables.DisplayTeamLogo(abbreviation);

			string resourcesPath = "HighResTeamLogos/";
			resourcesPath += _teamInfo.Abbreviation.ToUpper();
			_badgeVariables.BadgeTeamPicture.mainTexture = Resources.Load<Texture2D>(resourcesPath);
            Color colorSet = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[_curTeamId].Tint3Color;
            _badgeVariables.BadgeTintedBottom.color = colorSet;

            _leftPanelColoredLayerVariables.ColorSquare.color = colorSet;
            _rightPanelColoredLayerVariables.ColorSquare.color = colorSet;
        }

        /// <summary>
        /// Moves focus into a block, choosing the entry row from the block being left. Lineup
        /// entered from the mound starts at its last row, and the row is clamped to the lineup's
        /// size. Bench entered from the bullpen starts at its last row, and from the lineup at row
        /// 0. Bullpen and mound start at row 0. The prompts, scrollbars and panel are then
        /// refreshed.
        /// </summary>
        public void SetNavPointer(eNavBlock nav)
        {
            List<ButtonPrompt> prompts;

            switch (nav)
            {
                case eNavBlock.Lineup:
                    {
                        UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_lineupNav, _fromDevice);
                        
                        // _currentLineup still names the block being left until it is updated
                        // below, so these checks must come first.
                        if (_currentLineup == (int)eNavBlock.OnTheMound)
                        {
                            _index = _lineupNav.Count - 1;
                        }
                        
                        // Leaving the bullpen resets its scroll step so the bullpen next shows
                        // from the top.
                        _currentScrollCount[(int)eNavBlock.Bullpen] = _kScrollbarMinStep;

                        int count = _lineupList.Renderers.Count;
                        if (_index >= count)
                        {
                            _index = count - 1;
                        }

                        // Set after the index adjustments and before focus, because
                        // SetFullSubstitutionsFocus writes the scroll count of the block
                        // _currentLineup names.
                        _currentLineup = (int)nav;

                        SetFullSubstitutionsFocus(_lineupList, _lineupNav, _index);

                        ManagerSingleton<PromptsManager>.Instance.Clear();

                        if (_curLineupType == eLineupType.Rotation)
                        {
                            prompts = new List<ButtonPrompt>
                            {
                                new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                                new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSwapPlayer),
                                new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard)
                            };
                        }
                        else
                        {
                            prompts = new List<ButtonPrompt>
                            {
                                new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                                new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSwapPlayer),
                                new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard),
                                new ButtonPrompt(PromptType.eX_Button, UILocalization.kPromptSwapPosition)
                            };
                        }
                    }
                    break;
                case eNavBlock.Bench:
                    {
                        UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_benchNav, _fromDevice);

                        // Coming up from the bullpen lands on the bench's last row; coming from
                        // the lineup lands on its first.
                        if (_currentLineup == (int)eNavBlock.Bullpen)
                        {
                            _index = _benchNav.Count - 1;
                        }

                        if (_currentLineup == (int)eNavBlock.Lineup)
                        {
                            _index = 0;
                        }
                        
						_currentScrollCount[(int)eNavBlock.Bullpen] = _kScrollbarMinStep;
                        
                        _currentLineup = (int)nav;
                        
                        SetFullSubstitutionsFocus(_benchList, _benchNav, _index);

                        ManagerSingleton<PromptsManager>.Instance.Clear();

                        prompts = new List<ButtonPrompt>
                        {
                            new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                            new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSwapPlayer),
                            new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard)
                        };
                    }
                    break;
                case eNavBlock.Bullpen:
                    {
                        UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_bullpenNav, _fromDevice);
                        
                        _index = 0;
                        
                        _currentLineup = (int)nav;
                        
                        SetFullSubstitutionsFocus(_bullpenList, _bullpenNav, _index);

                        ManagerSingleton<PromptsManager>.Instance.Clear();

                        prompts = new List<ButtonPrompt>
                        {
                            new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                            new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSwapPlayer),
                            new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard)
                        };
                    }
                    break;
                case eNavBlock.OnTheMound:
                    {
                        UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_onTheMoundNav, _fromDevice);
                        
                        _index = 0;
                        
                        _currentLineup = (int)nav;

                        SetFullSubstitutionsFocus(_onTheMoundList, _onTheMoundNav, _index);

                        ManagerSingleton<PromptsManager>.Instance.Clear();

                        prompts = new List<ButtonPrompt>
                        {
                            new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                            new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSwapPlayer),
                            new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard)
                        };
                    }
                    break;
                default:
                    {
                        prompts = new List<ButtonPrompt>
                        {
                            new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                            new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSwapPlayer),
                            new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard)
                        };
                    }
                    break;
            }

            ManagerSingleton<PromptsManager>.Instance.Set(prompts);

            ScrollLists();
            DisplayPlayerData();
        }

        /// <summary>
        /// Writes the working state back to the game. Field positions go to the lineup card. Each
        /// batting order slot whose player changed is replaced through BallGameModel for the batter
        /// currently at bat, and through the lineup card for the others. A changed mound pitcher is
        /// replaced through BallGameModel when this team is on defense, otherwise on the lineup
        /// card.
        /// </summary>
        private void MakeSwaps()
        {
            LineupCard lineupCard = ManagerSingleton<GlobalData>.Instance.GameSetup.GetLineupCard(_curTeamSide);

            // Assumes the lineup card has at least as many field position entries as
            // _fieldPositions.
            for (int i = 0, iMax = _fieldPositions.Count; i < iMax; ++i)
            {
                lineupCard.FieldPositions[i] = _fieldPositions[i];
            }

            List<PlayerData> battingOrder = lineupCard.GetCurrentBattersInBattingOrder();
            
            PlayerData currentBatter = ManagerSingleton<BallGameModel>.Instance.GetCurrentBatter();

            // Walks the card's batting order against _lineup by the same index, so both have to be
            // in batting order.
            for (int index = 0; index < battingOrder.Count; index++)
            {
                // A slot where both the card's player and the working row are pitchers is skipped
                // here; pitcher changes are applied from the mound row after this loop.
                bool bothIsPitchers = battingOrder[index].NaturalPosition.IsPitcher() && 
                    _lineup[index].Position.IsPitcher();
                
                if (battingOrder[index].Id != _lineup[index].PlayerId && !bothIsPitchers)
                {
                    PlayerData newPlayer = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(_lineup[index].PlayerId);

                    // The player at bat has to be replaced through the game model.
                    if (currentBatter.Id == battingOrder[index].Id)
                    {
                        ManagerSingleton<BallGameModel>.Instance.ReplaceBatter(newPlayer);
                    }
                    else
                    {
                        lineupCard.ReplaceBatter(index, newPlayer);
                    }
                }
            }

            PlayerData currentPitcher = lineupCard.GetCurrentPitcherData();
            // An empty mound list (after a pinch hitter) or a placeholder id skips the pitcher
            // change.
            if (_onTheMound.Count > 0 && _onTheMound[0].PlayerId != _kNullPlayerId)
            {
                if (currentPitcher == null || currentPitcher.Id != _onTheMound[0].PlayerId)
                {
                    PlayerData newPitcher = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(_onTheMound[0].PlayerId);

                    // Only the defending team's pitcher is live in the game model; the other
                    // team's change is only recorded on its lineup card.
                    if (ManagerSingleton<BallGameModel>.Instance.GetDefenseSide() == _curTeamSide)
                    {
                        ManagerSingleton<BallGameModel>.Instance.ReplacePitcher(newPitcher);
                    }
                    else
                    {
                        lineupCard.ReplacePitcher(newPitcher, (eTeam)_curTeamId);
                    }
                }
            }
        }

		/// <summary>
		/// Rebinds the four working lists to their scroll lists and rebuilds everything derived
		/// from them: numbers and stat formats, scrollbars, focus groups, the per-block arrays,
		/// prompts, button atlases and modes, focus and the info panel. The current block resets to
		/// the lineup and every block is repainted white, so callers needing gray blocks set them
		/// after this call. setFocus false leaves focus for the caller.
		/// </summary>
		public void PopulateScreen(bool setFocus = true)
		{
			// Released first so renderers from the previous binding don't remain.
			_lineupList.ReleaseData();
			_benchList.ReleaseData();
			_bullpenList.ReleaseData();
			_onTheMoundList.ReleaseData();

			SetLineupNumbers();
			SetDisplayFormats();

			_lineupList.SetData(_lineup);
			_benchList.SetData(_bench);
			_bullpenList.SetData(_bullpen);
			_onTheMoundList.SetData(_onTheMound);

			// The bench scrollbar appears only when rows exceed the visible count. For example, 10
			// rows with 7 visible give 10 - 7 + 1 = 4 steps and a bar size of 0.25.
			if (_benchList.Data.Count > _kNumberOfVisibleBenchItems)
			{
				_menuVariables.BenchScrollbar.gameObject.SetActive(true);
				_menuVariables.BenchScrollbar.fillDirection = UIProgressBar.FillDirection.TopToBottom;
				_menuVariables.BenchScrollbar.numberOfSteps = _benchList.Data.Count - _kNumberOfVisibleBenchItems + _kScrollbarMinStep;
				_menuVariables.BenchScrollbar.barSize = (_menuVariables.BenchScrollbar.numberOfSteps == 0) ? 1.0f : (1.0f / _menuVariables.BenchScrollbar.numberOfSteps);
			}
			else
			{
				_menuVariables.BenchScrollbar.gameObject.SetActive(false);
			}

			// Same scheme for the bullpen: 6 rows with 4 visible give 3 steps and a bar size of
			// one third.
			if (_bullpenList.Data.Count > _kNumberOfVisibleReserves)
			{
				_menuVariables.BullpenScrollbar.gameObject.SetActive(true);
				_menuVariables.BullpenScrollbar.fillDirection = UIProgressBar.FillDirection.TopToBottom;
				_menuVariables.BullpenScrollbar.numberOfSteps = _bullpenList.Data.Count - _kNumberOfVisibleReserves + _kScrollbarMinStep;
				_menuVariables.BullpenScrollbar.barSize = (_menuVariables.BullpenScrollbar.numberOfSteps == 0) ? 1.0f : (1.0f / _menuVariables.BullpenScrollbar.numberOfSteps);
			}
			else
			{
				_menuVariables.BullpenScrollbar.gameObject.SetActive(false);
			}

			// One focus entry per data row, each holding that row's renderer object.
			_lineupNav = new List<List<GameObject>>();
			for (int index = 0; index < _lineupList.Data.Count; index++)
			{
				_lineupNav.Add(new List<GameObject> { _lineupList.Renderers[index].gameObject });
			}

			_benchNav = new List<List<GameObject>>();
			for (int index = 0; index < _benchList.Data.Count; index++)
			{
				_benchNav.Add(new List<GameObject> { _benchList.Renderers[index].gameObject });
			}

			_bullpenNav = new List<List<GameObject>>();
			for (int index = 0; index < _bullpenList.Data.Count; index++)
			{
				_bullpenNav.Add(new List<GameObject> { _bullpenList.Renderers[index].gameObject });
			}

			_onTheMoundNav = new List<List<GameObject>>();
			for (int index = 0; index < _onTheMoundList.Data.Count; index++)
			{
				_onTheMoundNav.Add(new List<GameObject> { _onTheMoundList.Renderers[index].gameObject });
			}

			// Rebuilt every time, so the eNavBlock index order here must match the enum.
			_currentNav = new List<List<GameObject>>[4] { _lineupNav, _benchNav, _bullpenNav, _onTheMoundNav };
			_currentList = new UIScrollList<FullSubstitutionsData>[4] { _lineupList, _benchList, _bullpenList, _onTheMoundList };
			// Reseeded from the stored scroll counts; scroll events and ScrollLists change this
			// array afterwards, not the properties.
			_currentScrollCount = new int[4] { LineupScrollCount, BenchScrollCount, BullpenScrollCount, OnTheMoundScrollCount };

			_currentLineup = 0;
			if (_currentLineup == (int)eNavBlock.Count || _currentList[_currentLineup].Data.Count == 0)
			{
				_currentLineup = (int)eNavBlock.Lineup;
			}

			ManagerSingleton<PromptsManager>.Instance.Clear();

            List<ButtonPrompt> prompts;
            if (_curLineupType == eLineupType.Rotation)
            {
                prompts = new List<ButtonPrompt>
                {
                    new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                    new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSwapPlayer),
                    new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard)
                };
            }
            else
            {
                prompts = new List<ButtonPrompt>
                {
                    new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
                    new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSwapPlayer),
                    new ButtonPrompt(PromptType.eY_Button, UILocalization.kShowPlayerInfoCard),
                    new ButtonPrompt(PromptType.eX_Button, UILocalization.kPromptSwapPosition)
                };
            }

            for (int index = 0; index < _lineupList.Data.Count; index++)
			{
				((FullSubstitutionsRenderer)_lineupList.Renderers[index]).SetPlatformAtlas(ManagerSingleton<PromptsManager>.Instance.PromptAtlas);
			}

			for (int index = 0; index < _benchList.Data.Count; index++)
			{
				((FullSubstitutionsRenderer)_benchList.Renderers[index]).SetPlatformAtlas(ManagerSingleton<PromptsManager>.Instance.PromptAtlas);
			}

			for (int index = 0; index < _bullpenList.Data.Count; index++)
			{
				((FullSubstitutionsRenderer)_bullpenList.Renderers[index]).SetPlatformAtlas(ManagerSingleton<PromptsManager>.Instance.PromptAtlas);
			}

			for (int index = 0; index < _onTheMoundList.Data.Count; index++)
			{
				((FullSubstitutionsRenderer)_onTheMoundList.Renderers[index]).SetPlatformAtlas(ManagerSingleton<PromptsManager>.Instance.PromptAtlas);
			}

			SetButtonMode(FullSubstitutionsRenderer.eButtonMode.PlayerSwap);

			// Focus is clamped to the last row when the list shrank below _index.
			if (_currentLineup != (int)eNavBlock.Bullpen && setFocus)
			{
				int count = _currentList[_currentLineup].Renderers.Count;
				if (count > 0)
				{
					if (_index >= count)
					{
						_index = count - 1;
					}

					UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index][0], _fromDevice);
				}
			}

			// Clears any gray left by a swap, since the swap state is reset around this rebuild.
			for (int index = 0; index < (int)eNavBlock.Count; index++)
			{
				SetNavColor(_currentList[index], Color.white);
			}

			DisplayPlayerData();

			ManagerSingleton<PromptsManager>.Instance.Set(prompts);
		}

		/// <summary>
		/// Sets every row's button mode: PositionSwap while an Action1 selection is pending,
		/// PlayerSwap otherwise.
		/// </summary>
		private void SetButtonMode(FullSubstitutionsRenderer.eButtonMode buttonMode)
		{
			int index = 0;

			int count = _lineupList.Data.Count;
			for (index = 0; index < count; index++)
			{
				((FullSubstitutionsRenderer)_lineupList.Renderers[index]).SetButtonState(buttonMode);
			}

			int count_b1 = _benchList.Data.Count;
			for (index = 0; index < count_b1; index++)
			{
				((FullSubstitutionsRenderer)_benchList.Renderers[index]).SetButtonState(buttonMode);
			}

			int count_b2 = _bullpenList.Data.Count;
			for (index = 0; index < count_b2; index++)
			{
				((FullSubstitutionsRenderer)_bullpenList.Renderers[index]).SetButtonState(buttonMode);
			}

			int munoud = _onTheMoundList.Data.Count;

			for (index = 0; index < munoud; index++)
			{
				((FullSubstitutionsRenderer)_onTheMoundList.Renderers[index]).SetButtonState(buttonMode);
			}
		}

		/// <summary>
		/// Focus uses no looping navigation; nothing happens when the lineup is empty.
		/// </summary>
		public void SetFocusGroup(int curIndex = 0)
		{
			if (_lineupList.Data.Count > 0)
			{
				UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_currentNav[_currentLineup], _fromDevice, UINavigation.eLoopType.None);

				SetFullSubstitutionsFocus(_currentList[_currentLineup], _currentNav[_currentLineup], curIndex);
			}
		}

		/// <summary>
		/// Selects and focuses a row, then updates the scroll step. The bullpen resets to step 1.
		/// For the bench, rows beyond the visible count scroll the list so the focused row is at
		/// the bottom.
		/// </summary>
		public void SetFullSubstitutionsFocus(UIScrollList<FullSubstitutionsData> list, List<List<GameObject>> nav, int btnId)
		{
			list.SetSelectedIndex(btnId);
			UIScreenViewMgr.Instance.FocusController.SetFocus(nav[btnId][0], _fromDevice);

			if (nav == _bullpenNav)
			{
				_currentScrollCount[(int)eNavBlock.Bullpen] = _kScrollbarMinStep;
			}
			else if (nav == _benchNav)
			{
				// For example, bench row 9 with 7 visible gives 9 - 6 + 1 = 4; any row below 7
				// gives step 1.
				if (btnId >= _kNumberOfVisibleBenchItems)
				{
					_currentScrollCount[_currentLineup] = btnId - (_kNumberOfVisibleBenchItems - 1) + _kScrollbarMinStep;
				}
				else
				{
					_currentScrollCount[_currentLineup] = _kScrollbarMinStep;
				}
			}
		}

		/// <summary>
		/// One handler for all four lists; it ignores events while info cards are open or from
		/// another device. ItemSelected runs the swap logic. Scrolling events step the current
		/// block's scroll count. ItemFocused steps past disabled rows and refreshes the header and
		/// panel.
		/// </summary>
		protected void OnScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<FullSubstitutionsData> scrollList, Device device, object obj)
		{
            // Info cards take over input, so list events would otherwise act on hidden rows.
            if (_showingInfoCard)
            {
                return;
            }

            if (device == _fromDevice)
			{
				switch(scrollListEvent)
				{
					case eScrollListEvents.ItemSelected:
					{
						_index = (int)obj;
							
						// During a pending Action1 position swap, selection clicks are ignored;
						// only Action1 completes it.
						if (!_switchingPosition)
						{
                            FullSubstitutionsData currentDataItem = _currentList[_currentLineup].Data[_index];

                            // Double swap mode
                            if(_curSwitchState != eSwitchStates.None)
                            {
                                // In a running double switch, pinch hitters are not treated as
                                // batters here, unlike in the regular path below.
                                bool isSourcePitcher = _selectedData.Position.IsPitcher();
                                FullSubstitutionsData targetData = _currentList[_currentLineup].Data[_index];
                                bool isTargetPitcher = targetData.Position.IsPitcher();
                                CheckDoubleSwitch(isSourcePitcher, isTargetPitcher);
                            }
                            // Regular Swap Mode
                            else
                            {
                                // No index set, so set the index
                                if (_selectedIndex == -1)
                                {
                                    // First pick: remember it, block partner lists, and highlight
                                    // it unless a listener reported an error.
                                    _switchingPlayer = true;
                                    _selectedIndex = _index;
                                    _selectedData = _currentList[_currentLineup].Data[_selectedIndex];
                                    _selectedList = _currentList[_currentLineup];
                                    _selectedLineup = _currentLineup;
                                    SwitchNavBlockForSwap();

                                    // The error path clears the flag, undoes the pick and shows
                                    // the error event stored by SetErrorFromSwitchNavBlockForSwap.
                                    if (!ErrorFromSwitchNavBlockForSwap)
                                    {
                                        ((FullSubstitutionsRenderer)_currentList[_selectedLineup].Renderers[_selectedIndex]).SetSelected(Color.white, true);                                        
                                    }
                                    else
                                    {
                                        ErrorFromSwitchNavBlockForSwap = false;
                                        ClearSwap();
                                        DispatchEvent(_errorFromSwitchNavBlockForSwapEvent, _fromDevice);
                                    }
                                }
                                // Swap between lists
                                else 
                                {
                                    bool isSourcePitcher = _selectedData.Position.IsPitcher();
                                    
                                    // A pinch hitter fills a pitcher slot but bats, so it counts
                                    // as a non-pitcher for swapping.
                                    bool isSourcePinchHitter = _selectedData.IsPinchHitter;
                                    if (isSourcePinchHitter)
                                    {
                                        isSourcePitcher = false;
                                    }
                                    
                                    FullSubstitutionsData targetData = _currentList[_currentLineup].Data[_index];
                                    bool isTargetPitcher = targetData.Position.IsPitcher();
                                    
                                    bool isTargetPinchHitter = targetData.IsPinchHitter;
                                    if (isTargetPinchHitter)
                                    {
                                        isTargetPitcher = false;
                                    }
                                    
                                    // True when both picks are the same kind: two pitchers go to
                                    // DoPitcherSwap and two non-pitchers to DoFielderSwap. A mixed
                                    // pair goes to CheckDoubleSwitch.
                                    bool bothIsPitchers = !(isSourcePitcher ^ isTargetPitcher);

                                    // DH case
                                    if (_useDesignatedHitter && isTargetPitcher)
                                    {
                                        // In a designated hitter game, a designated hitter or
                                        // fielder paired with a pitcher only sets a designated
                                        // hitter state and dispatches. The CheckDoubleSwitch call
                                        // below then has no case for that state and does nothing,
                                        // leaving the work to DoDesignatedHitterSwitch.
                                        if (_selectedData.Position == eRBITeamPosition.DesignatedHitter)
                                        {
                                            _curSwitchState = eSwitchStates.DesignatedHitterToPitcher;
                                            DispatchEvent(UIEventID.eFullSubstitutionsShowDesignatedHitterSwitch, _fromDevice);
                                        }
                                        else if (_selectedData.Position.IsFielder())
                                        {
                                            _curSwitchState = eSwitchStates.AddPitcherToDesignatedHitterTeam;
                                            DispatchEvent(UIEventID.eFullSubstitutionsShowDesignatedHitterSwitch, _fromDevice);
                                        }
                                    }

                                    // Cannot be pitcher/fielder swap
                                    if (bothIsPitchers)
                                    {
                                        // Perform swap
                                        if (isSourcePitcher || isTargetPitcher)
                                        {
                                            // Both swaps also mark the team dirty; the double
                                            // switch paths mark only _lineupDirty.
                                            DoPitcherSwap(_selectedLineup, _selectedIndex, _currentLineup, _index);
                                            _lineupDirty = true;
                                            _currTeamDirty = true;
                                        }
                                        else
                                        {
                                            DoFielderSwap(_selectedLineup, _selectedIndex, _currentLineup, _index);
                                            _lineupDirty = true;
                                            _currTeamDirty = true;
                                        }
                                    }
                                    // Special case of double switch for pitchers
                                    else
                                    {
                                        CheckDoubleSwitch(isSourcePitcher, isTargetPitcher);
                                    }
                                }
                            }

                            DisplayPlayerData();
                            // Passes the row captured before any swap, not the row now in that
                            // slot.
                            OnItemSelected(currentDataItem, device, false, true);
                        }
                    }
					break;
					case eScrollListEvents.ScrollingNext:
					{
						// The counts change without bounds checks here; ScrollLists turns them
						// into a scrollbar value.
						_currentScrollCount[_currentLineup]++;
						ScrollLists();
					}
					break;
					case eScrollListEvents.ScrollingPrev:
					{
						_currentScrollCount[_currentLineup]--;
						ScrollLists();
					}
					break;
					case eScrollListEvents.ItemFocused:
					{
						_index = (int)obj;
						// A disabled row can't keep focus, so focus moves on in the direction of
						// the last input.
						if (!_currentList[_currentLineup].Data[_index].Enabled)
						{
                            SkipCurrentIndex();
						}
						else
						{
							_prevIndex = _index;
						}

						SetCurrentListHeader();
						DisplayPlayerData();
					}
					break;
				}
			}
		}

        /// <summary>
        /// Right is treated like Down; Left and any other direction leave focus on the disabled
        /// row.
        /// </summary>
        private void SkipCurrentIndex()
        {
            switch (_directionalInput)
            {
                case InputUtils.eInputQuadrant.Right:
                    SkipCurrentIndexDownward();
                    break;
                case InputUtils.eInputQuadrant.Down:
                    SkipCurrentIndexDownward();
                    break;
                case InputUtils.eInputQuadrant.Up:
                    SkipCurrentIndexUpward();
                    break;
            }
        }

        /// <summary>
        /// Moves focus to the next row. At the end of the list it does one of two things. On the
        /// bench it hands off to the bullpen, if the bullpen is selectable. Anywhere else it
        /// reverses direction and moves back one row.
        /// </summary>
        private void SkipCurrentIndexDownward()
        {
            // The focused row is the last one, so there is no next row to land on.
            if (_index + 1 >= _currentList[_currentLineup].Renderers.Count)
            {
                // Check if should wrap to bullpen
                if (_currentLineup == (int) eNavBlock.Bench && IsNavBlockSelectable(eNavBlock.Bullpen))
                {
                    // Focus goes back to the last enabled row before the block change is
                    // announced.
                    UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_prevIndex][0], _fromDevice);

                    DispatchEvent(UIEventID.eFullSubstitutionsSwitchNav, eNavBlock.Bullpen);
                }
                else
                {
                    // Direction is flipped so that further disabled rows are skipped upward.
                    _directionalInput = InputUtils.eInputQuadrant.Up;
                    _prevIndex = _index - 1;
                    UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index - 1][0], _fromDevice);
                }
            }
            else
            {
                _prevIndex = _index + 1;
                UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index + 1][0], _fromDevice);
            }
        }

        /// <summary>
        /// Moves focus to the previous row, with special cases at both ends. At the top of the
        /// bullpen it hands off to the bench if selectable, otherwise reverses downward. At the top
        /// of the bench it reverses downward. At the top of any other block it returns to the last
        /// enabled row. At the bottom, only the bench steps back one.
        /// </summary>
        private void SkipCurrentIndexUpward()
        {
            // Top of the list: there is no previous row.
            if (_index - 1 < 0)
            {
                // Check if should wrap to bench
                if (_currentLineup == (int) eNavBlock.Bullpen)
                {
                    if (IsNavBlockSelectable(eNavBlock.Bench))
                    {
                        UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_prevIndex][0], _fromDevice);

                        DispatchEvent(UIEventID.eFullSubstitutionsSwitchNav, eNavBlock.Bench);
                    }
                    else
                    {
                        _directionalInput = InputUtils.eInputQuadrant.Down;
                        _prevIndex = _index + 1;
                        UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index + 1][0], _fromDevice);
                    }
                }
                else if (_currentLineup == (int) eNavBlock.Bench)
                {
                    _directionalInput = InputUtils.eInputQuadrant.Down;
                    _prevIndex = _index + 1;
                    UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index + 1][0], _fromDevice);
                }
                else
                {
                    UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_prevIndex][0], _fromDevice);
                }
            }
            else if(_index + 1 >= _currentList[_currentLineup].Renderers.Count)
            {
                // On the last row only the bench steps back; other blocks leave focus where it is.
                if (_currentLineup == (int)eNavBlock.Bench)
                {
                    _prevIndex = _index - 1;
                    UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index - 1][0], _fromDevice);
                }
            }
            else
            {
                _prevIndex = _index - 1;
                UIScreenViewMgr.Instance.FocusController.SetFocus(_currentNav[_currentLineup][_index - 1][0], _fromDevice);
            }
        }

		/// <summary>
		/// Only bench and bullpen have scrollbars; the 1-based step maps to 0..1, so step 1 of 4 is
		/// 0 and step 4 is 1.
		/// </summary>
		private void ScrollLists()
		{
			switch ((eNavBlock)_currentLineup)
			{
				case eNavBlock.Bench:
					{
	                    _menuVariables.BenchScrollbar.value = (float)(_currentScrollCount[_currentLineup] - _kScrollbarMinStep) / (float)(_menuVariables.BenchScrollbar.numberOfSteps - _kScrollbarMinStep);
					}
					break;
				case eNavBlock.Bullpen:
					{
	                    _menuVariables.BullpenScrollbar.value = (float)(_currentScrollCount[_currentLineup] - _kScrollbarMinStep) / (float)(_menuVariables.BullpenScrollbar.numberOfSteps - _kScrollbarMinStep);
					}
					break;
			}
		}
        
		/// <summary>
		/// Shows the focused row's player in the given side panel, looked up by id in the current
		/// roster. Rows with the pitcher batter entry id or the empty slot id hide the panel
		/// instead.
		/// </summary>
		private void DisplayPlayerDataInPanel(PlayerInfoPanelSidePanelVariables curSidePanelVariables, eListSide side)
		{
			FullSubstitutionsData data = _currentList[_currentLineup].Data[_index];
			if (data.PlayerId != RBITeam.kPitcherBatterEntryId && data.PlayerId != kEmptyLineupSlotPlayerId)
			{
				curSidePanelVariables.PlayerInfo.SetActive(true);
				PlayerData player = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(data.PlayerId);
				curSidePanelVariables.UpdateAndRedraw(player, rosterType, side, eStatType.Natural, (eTeam)_curTeamId);
			}
			else
			{
				curSidePanelVariables.PlayerInfo.SetActive(false);
			}
		}

		/// <summary>
		/// With no pick pending, the left panel follows focus and the right panel is hidden. While
		/// a pick is pending, the right panel follows focus and the left panel keeps the selected
		/// player, so both can be compared.
		/// </summary>
		private void DisplayPlayerData()
        {
            if (_selectedIndex == -1)
            {
				_rightPlayerInfoPanelVariables.PlayerInfo.SetActive(false);
				DisplayPlayerDataInPanel(_leftPlayerInfoPanelVariables, eListSide.Left);
			}
			else
            {
				_rightPlayerInfoPanelVariables.PlayerInfo.SetActive(true);
				DisplayPlayerDataInPanel(_rightPlayerInfoPanelVariables, eListSide.Right);
			}
		}

		/// <summary>
		/// Shows the batting columns or the pitching columns, never both.
		/// </summary>
		private void SetListHeaders(FullSubstitutionsStats header, bool isPitcherLineup)
		{
			header.AtBats.gameObject.SetActive(!isPitcherLineup);
			header.BattingAverage.gameObject.SetActive(!isPitcherLineup);
			header.HomeRuns.gameObject.SetActive(!isPitcherLineup);
			header.RunsBattedIn.gameObject.SetActive(!isPitcherLineup);
			header.StolenBases.gameObject.SetActive(!isPitcherLineup);
			header.GamesPlayed.gameObject.SetActive(!isPitcherLineup);

			header.Stamina.gameObject.SetActive(isPitcherLineup);
			header.InningsPitched.gameObject.SetActive(isPitcherLineup);
			header.EarnedRunAverage.gameObject.SetActive(isPitcherLineup);
			header.StrikeOuts.gameObject.SetActive(isPitcherLineup);
			header.WalksHitsInningsPitched.gameObject.SetActive(isPitcherLineup);
			header.GamesPlayedPitcher.gameObject.SetActive(isPitcherLineup);
		}

		/// <summary>
		/// Starting headers: lineup and bench show batting columns, bullpen and mound show pitching
		/// columns.
		/// </summary>
		public void InitListHeaders()
		{
			SetListHeaders(_menuVariables.LineupHeader, false);
			SetListHeaders(_menuVariables.BenchHeader, false);
			SetListHeaders(_menuVariables.BullpenHeader, true);
			SetListHeaders(_menuVariables.OnTheMoundHeader, true);
		}

		/// <summary>
		/// The lineup and bench headers follow the focused row's DisplayPitcherStats flag; bullpen
		/// and mound headers stay on pitching columns. Empty lists are skipped because there is no
		/// row to read.
		/// </summary>
		private void SetCurrentListHeader()
		{
			int bufferLength = _currentList[_currentLineup].Data.Count;
			if (bufferLength > 0)
			{
				FullSubstitutionsData listData = _currentList[_currentLineup].Data[_index];
				bool isPitcherLineup = listData.DisplayPitcherStats;

				switch (_currentLineup)
				{
					case (int)eNavBlock.Lineup:
					{
						SetListHeaders(_menuVariables.LineupHeader, isPitcherLineup);
					}
					break;
					case (int)eNavBlock.Bench:
					{
						SetListHeaders(_menuVariables.BenchHeader, isPitcherLineup);
					}
					break;
					case (int)eNavBlock.Bullpen:
					{
						SetListHeaders(_menuVariables.BullpenHeader, true);
					}
					break;
					case (int)eNavBlock.OnTheMound:
					{
						SetListHeaders(_menuVariables.OnTheMoundHeader, true);
					}
					break;
				}
			}
		}
		
		/// <summary>
		/// Numbers come from row order: lineup row i shows i + 1, and no other list shows numbers.
		/// </summary>
		private void SetLineupNumbers()
		{
			// Clear all numbers in other lineups
			for (int index = 0, count = _bench.Count; index < count; index++)
			{
				_bench[index].DisplayLineupNumber = false;
			}

			for (int index = 0, count = _bullpen.Count; index < count; index++)
			{
				_bullpen[index].DisplayLineupNumber = false;
			}

			for (int index = 0, count = _onTheMound.Count; index < count; index++)
			{
				_onTheMound[index].DisplayLineupNumber = false;
			}
			
			// Only show numbers in lineup list
			for (int index = 0, count = _lineup.Count; index < count; index++)
			{
				// This renumbering makes lineup numbers set by the swap code temporary until the
				// next rebuild or ClearSwap.
				_lineup[index].DisplayLineupNumber = true;
				_lineup[index].LineupNumber = index + 1;
			}
		}
		
		/// <summary>
		/// Lineup and bench rows show batting stats, bullpen and mound rows pitching stats; this
		/// overrides per-row display flags set by the swap code.
		/// </summary>
		private void SetDisplayFormats()
		{
			for (int index = 0, count = _lineup.Count; index < count; index++)
			{
				_lineup[index].DisplayPitcherStats = false;
			}

			for (int index = 0, count = _bench.Count; index < count; index++)
			{
				_bench[index].DisplayPitcherStats = false;
			}

			for (int index = 0, count = _bullpen.Count; index < count; index++)
			{
				_bullpen[index].DisplayPitcherStats = true;
			}

			for (int index = 0, count = _onTheMound.Count; index < count; index++)
			{
				_onTheMound[index].DisplayPitcherStats = true;
			}
		}

        /// <summary>
        /// A copy, so position edits stay local until MakeSwaps writes them back.
        /// </summary>
        private void GetFieldPositions()
        {
            _fieldPositions = new List<eRBITeamPosition>();

            LineupCard lineupCard = ManagerSingleton<GlobalData>.Instance.GameSetup.GetLineupCard(_curTeamSide);
            for (int index = 0, count = lineupCard.FieldPositions.Count; index < count; index++)
            {
                eRBITeamPosition pos = lineupCard.FieldPositions[index];
                _fieldPositions.Add(pos);
            }
        }

        /// <summary>
        /// Takes deep clones of every row, so later changes to row objects (Enabled, Position,
        /// display flags) don't reach the snapshot. Field positions are copied too.
        /// </summary>
        private void BackupLists()
        {
            _lineupBackup = new List<FullSubstitutionsData>();
            _benchBackup = new List<FullSubstitutionsData>();
            _bullpenBackup = new List<FullSubstitutionsData>();
            _onTheMoundBackup = new List<FullSubstitutionsData>();
            _fieldPositionsBackup = new List<eRBITeamPosition>(_fieldPositions);

            int count = _lineup.Count;
            for (int index = 0; index < count; index++)
            {
                FullSubstitutionsData newClone = new FullSubstitutionsData();
                newClone.CloneFullSubstitutionsData(_lineup[index]);
                _lineupBackup.Add(newClone);
            }

            count = _bench.Count;
            for (int index = 0; index < count; index++)
            {
                FullSubstitutionsData newClone = new FullSubstitutionsData();
                newClone.CloneFullSubstitutionsData(_bench[index]);
                _benchBackup.Add(newClone);
            }

            count = _bullpen.Count;
            for (int index = 0; index < count; index++)
            {
                FullSubstitutionsData newClone = new FullSubstitutionsData();
                newClone.CloneFullSubstitutionsData(_bullpen[index]);
                _bullpenBackup.Add(newClone);
            }

            count = _onTheMound.Count;
            for (int index = 0; index < count; index++)
            {
                FullSubstitutionsData newClone = new FullSubstitutionsData();
                newClone.CloneFullSubstitutionsData(_onTheMound[index]);
                _onTheMoundBackup.Add(newClone);
            }
        }

		/// <summary>
		/// Rebuilds the working lists from fresh clones of the snapshot, so the snapshot stays
		/// intact for another restore, then rebinds the screen.
		/// </summary>
		private void RestoreLists()
        {
            _lineup = new List<FullSubstitutionsData>();
            _bench = new List<FullSubstitutionsData>();
            _bullpen = new List<FullSubstitutionsData>();
            _onTheMound = new List<FullSubstitutionsData>();
            
            _fieldPositions = new List<eRBITeamPosition>(_fieldPositionsBackup);

            int count = _lineupBackup.Count;
            for (int index = 0; index < count; index++)
            {
                FullSubstitutionsData newClone = new FullSubstitutionsData();
                newClone.CloneFullSubstitutionsData(_lineupBackup[index]);
                _lineup.Add(newClone);
            }

            count = _benchBackup.Count;
            for (int index = 0; index < count; index++)
            {
                FullSubstitutionsData newClone = new FullSubstitutionsData();
                newClone.CloneFullSubstitutionsData(_benchBackup[index]);
                _bench.Add(newClone);
            }
            
            count = _bullpenBackup.Count;
            for (int index = 0; index < count; index++)
            {
                FullSubstitutionsData newClone = new FullSubstitutionsData();
                newClone.CloneFullSubstitutionsData(_bullpenBackup[index]);
                _bullpen.Add(newClone);
            }
            
            count = _onTheMoundBackup.Count;
            for (int index = 0; index < count; index++)
            {
                FullSubstitutionsData newClone = new FullSubstitutionsData();
                newClone.CloneFullSubstitutionsData(_onTheMoundBackup[index]);
                _onTheMound.Add(newClone);
            }
            
            // Rebinding also moves focus back to the lineup block.
            PopulateScreen();
        }

        /// <summary>
        /// True when the offense side in the game model is this screen's team side.
        /// </summary>
        public bool IsUserOnOffense()
        {
            bool isOnOffense = true;
            TeamSide offenseSide = ManagerSingleton<BallGameModel>.Instance.GetOffenseSide();
            if (offenseSide != _curTeamSide)
            {
                isOnOffense = false;
            }

            return isOnOffense;
        }
        
        /// <summary>
        /// Hook for listeners of eFullSubstitutionsSwitchNavBlockForSwap; the stored event is
        /// dispatched after the pick is undone.
        /// </summary>
        public void SetErrorFromSwitchNavBlockForSwap(UIEventID errorEvent)
        {
            ErrorFromSwitchNavBlockForSwap = true;
            _errorFromSwitchNavBlockForSwapEvent = errorEvent;
        }

        /// <summary>
        /// Completes Hide once the outro finishes; unsubscribing here keeps a later Show from
        /// adding a second handler.
        /// </summary>
        private void OnAnimationFinished(FullSubstitutionsVariables.eAnimationList clip)
        {
            switch (clip)
            {
                case FullSubstitutionsVariables.eAnimationList.Outro:
                {
                    _menuVariables.OnAnimationFinished -= OnAnimationFinished;
                    base.Hide();
                    OnLeft();
                }
                break;
            }
        }

        /// <summary>
        /// Opens player info cards. With showRight, the selected player's card comes first and the
        /// focused player's second; otherwise only the focused player's card. The A, Y and X
        /// prompts are disabled and the generic input listener removed, so only back input reaches
        /// the screen until HideInfoCards restores them. Focus is reset for
        /// Device.UnityInputDevice1.
        /// </summary>
        public void ShowInfoCards(int deviceNumber, bool showRight = false)
        {
            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, false);
            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, false);
            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, false);

            _showingInfoCard = true;

            FullSubstitutionsData data = _currentList[_currentLineup].Data[_index];
            PlayerData player = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(data.PlayerId);

            // The selected player comes from _selectedData, so this needs a pick pending, as
            // OnGenericInput checks.
            if (showRight)
            {
                PlayerData player2 = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(rosterType).GetPlayer(_selectedData.PlayerId);
                
                _menuVariables.InfoCardsOverlay.ShowInfoCards(deviceNumber, player2, eStatType.Natural, (eTeam)_curTeamId, player, (eTeam)_curTeamId);
            }
            else
            {
                _menuVariables.InfoCardsOverlay.ShowInfoCards(deviceNumber, player, eStatType.Natural, (eTeam)_curTeamId);
            }
            
            // Action buttons would otherwise act on the lists beneath the cards.
            RemoveInputGenericListener();
            
            UIScreenViewMgr.Instance.FocusController.ResetFocusGroup(Device.UnityInputDevice1);
            
            DispatchEvent(UIEventID.ePlayerInfoCardShow, _fromDevice);
        }

        /// <summary>
        /// Everything is restored in the overlay's completion callback, so input and focus return
        /// only after the cards finish hiding. The X prompt comes back only outside Rotation,
        /// matching the prompts set elsewhere.
        /// </summary>
        public void HideInfoCards()
        {
            // _index still holds the row focused when the cards opened, so focus returns there.
            _menuVariables.InfoCardsOverlay.HideInfoCards(() =>
            {
                _showingInfoCard = false;
                AddInputGenericListener(OnGenericInput);
                SetFocusGroup(_index);
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eA_Button, true);
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, true);
                if (_curLineupType != eLineupType.Rotation)
                {
                    ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, true);
                }            
                DispatchEvent(UIEventID.ePlayerInfoCardHide, _fromDevice);
            });
        }
    }
}
