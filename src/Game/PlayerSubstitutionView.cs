/*
 * Runs a two-panel substitution screen where each side either picks a player from a scrolling list
 * or views its pitcher of the day, with focus, button prompts and selection events going through
 * the shared focus controller and prompts manager. Showing resets the panels and waits on a
 * multiplayer barrier before the intro animation. Input is switched on only once the intro has
 * finished and the caller has also signalled that the menu is built, through CompleteCreation or
 * SetPitcherOfDayInitialFocus. Per-device dictionaries hold the lists, scroll bars, navigation
 * rows and pitcher data, and every reset empties them. In Friendly and Ranked modes, local focus,
 * selection and closing are sent to the other peer by RPC, and the matching public methods apply
 * what the peer sends back.
 */
using System.Collections;
using UnityEngine;
using GameFramework;
using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Player Substitution menu logic.
    /// </summary>
    public class PlayerSubstitutionView : UIScreenView
    {
        /// <summary>
        /// Scene component that holds the panels, prefabs, labels and animation controllers.
        /// ResolveAssets looks it up, and almost every method reads it, so ResolveAssets must have
        /// run before any of them.
        /// </summary>
        private PlayerSubstitutionVariables     _menuVariables;
        /// <summary>
        /// Device that drives this menu. While it is Ai, OnGenericInput and OnSelectInput ignore
        /// input, and SetPrompts marks the A, B and X prompts unusable.
        /// </summary>
        private GameFramework.Device _drivingDevice = GameFramework.Device.Ai;
        /// <summary>
        /// Scroll lists built by SetAISelectionMenu, keyed by device. The lookup methods index this
        /// dictionary directly, so the device must have been set up there first.
        /// </summary>
        private Dictionary<Device, UIScrollList<PlayerSubstitutionData>> _substitutionCollection;
        private Dictionary<Device, UIScrollBar>                          _substitutionScrollBarCollection;
        /// <summary>
        /// For each device, one single-item row per list renderer. This is handed to the focus
        /// controller as that device's navigation group, and _OnActivateInputsBarrier sets the
        /// first focus inside it.
        /// </summary>
        private Dictionary<Device, List<List<GameObject>>>               _substitutionNavCollection;
        /// <summary>
        /// Elsewhere only its Count is read, as the next panel index in SetPitcherOfDay: the first
        /// pitcher of the day fills panel 0 and the second fills panel 1.
        /// </summary>
        private Dictionary<Device, PlayerData>                           _pitcherOfDayCollection;
        /// <summary>
        /// Prompts collected by SetPrompts and SetForfeitPromptEnable. The list is created in Show
        /// and dropped when hiding completes, so those setters must be called while the screen is
        /// shown.
        /// </summary>
        private List<ButtonPrompt> _buttonPrompts;

        /// <summary>
        /// Scene references for one side of the screen. The panel array is indexed by the
        /// PlayingUser value or by SetPitcherOfDay's running count, and Reset touches indices 0 and
        /// 1.
        /// </summary>
        [Serializable]
        public class PlayerSubstitutionPanel
        {
            public GameObject               Panel;
            public GameObject               PlayerSelectView;       
			public GameObject               PitcherOfTheDayView; 
			public PitcherOfDayRenderer     PitcherOfTheDayRenderer;
            public GameObject               MenuContainer;
            public GameObject               SwipeMenu;
            public UIScrollBar              ScrollBar;
            public MenuProperties[]         MenuProps;
            public UISprite                 TeamColor;
            public UITexture                TeamLogo;
            public UILabel                  PlayerName;
        }

        /// <summary>
        /// Button layout for a menu. GetMenuproperties returns only the first entry, and only its
        /// DeltaBetweenButtons is passed on to the scroll list.
        /// </summary>
        [Serializable]
        public class MenuProperties
        {
            public int       ButtonsNumber;
            public Vector3   StartPosition;
            public Vector3   DeltaBetweenButtons;
        }

        /// <summary>
        /// Rows visible at once. A list longer than this gets a scroll bar, and the bar's step
        /// count is derived from the overflow beyond it.
        /// </summary>
        private readonly static int _kMaxNumberOfVisibleItems = 5;
        /// <summary>
        /// Added to the overflow row count to give the scroll bar's step count, and subtracted
        /// again when a focused index is mapped to a bar value.
        /// </summary>
        private readonly static int _kScrollbarMinStep = 1;

        /// <summary>
        /// Player the AI should pick. SetAISelectionMenu sets it, and AutoSelectFrame clears it
        /// once that player has been pressed, which stops further auto-selection.
        /// </summary>
        private PlayerSubstitutionData _autoSelectPlayer;
        /// <summary>
        /// Row the AI cursor is on. AutoSelectFrame moves it forward and wraps it to 0 at the end
        /// of the list.
        /// </summary>
        private int _selectedPlayerIndexForAI;
        /// <summary>
        /// Gate for the back action. It changes only through SetBackInput, which also subscribes or
        /// unsubscribes the speech back handler on each change.
        /// </summary>
        private bool _backInputActive;
        /// <summary>
        /// Set by SetForfeitPromptEnable. While it is set, an observer's Select input dispatches a
        /// forfeit event.
        /// </summary>
        private bool _forfeitInputActive;
        /// <summary>
        /// Renderer that a selection acts on. Focus and scroll-list selection set it, and the user
        /// menu clears it when that renderer scrolls out of view.
        /// </summary>
        private UIPlayerSubstitutionRenderer selectedPlayer;
        private bool _isListeningInput;
        /// <summary>
        /// For an observer, Back becomes a quit event and Select can forfeit, as long as the first
        /// back branch in OnGenericInput does not catch the input first.
        /// </summary>
        public bool IsObserver;

        private readonly Vector3 kLeftMenuStartPos = new Vector3(16.5f, -10.2f, 0f); //The position of the first button of the menu relative to the item's top.
        private readonly Vector3 kLeftMenuButtonDelta = new Vector3( 0f, -70f, 0f ); //The distance between the buttons, how far the next button will be relative to the current one.
        private readonly Vector3 kRightMenuStartPos = new Vector3(16.5f, -10.2f, 0f); 
        private readonly Vector3 kRightMenuButtonDelta = new Vector3(0f, -70f, 0f);
        /// <summary>
        /// _introAnimFinished and _menuCreated must both be true before ActivateInputs continues.
        /// The intro can end before or after the creation call, and whichever comes last opens
        /// input.
        /// </summary>
        private bool _introAnimFinished;
        private bool _menuCreated;

        public GameFramework.Device DrivingDevice
        {
            get
            {
                return _drivingDevice;
            }
            set
            {
                _drivingDevice = value;
            }
        }

        /// <summary>
        /// True when the defense lineup reports that its last pitcher was removed. Back navigation
        /// and the Back prompt are then withheld.
        /// </summary>
        public bool IsForcedSubstitution
        {
            get
            {
                bool isForced = true;
                return ManagerSingleton<BallGameModel>.Instance.GetDefenseLineup().LastPitcherRemoved == isForced;
            }
        }

        /// <summary>
        /// Back input starts enabled, which also subscribes the speech back handler.
        /// </summary>
        public PlayerSubstitutionView( UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj )
            : base( uiScreenId, prefab, destObj )
        {
            SetBackInput( true );
        }

        private bool IsMultiplayer
        {
            get
            {
                return ManagerSingleton<GlobalData>.Instance.GameSetup.IsMultiplayer;
            }
        }

        public override void Show()
        {
            base.Show();

            // A fresh prompt list is needed before SetPrompts or SetForfeitPromptEnable add to it.
            _buttonPrompts = new List<ButtonPrompt>();

            // Clears panels and per-device state left from the previous showing. The intro starts
            // only in the barrier callback.
            Reset();
            MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.ShowMenu, _OnShowBarrier);
        }

        /// <summary>
        /// Runs when the ShowMenu barrier completes. When the intro finishes, whether animated or
        /// immediately, OnAnimationFinished tries to turn on input.
        /// </summary>
        private void _OnShowBarrier(object unused)
        {
            PlayScreenAnimation(PlayerSubstitutionVariables.eAnimationControllerType.FrontPanel, PlayerSubstitutionVariables.eAnimationList.Intro);
            OnEntered();
        }

        public override void Hide()
        {
            // Input is removed first so that nothing is handled during the outro.
            DeactivateInputs();

            // Under the scoreboard camera the object is deactivated. The check below then takes
            // the immediate branch, which skips the outro and its barrier.
            if ( ManagerSingleton<CameraManager>.Instance.CurrentMode == CameraMode.Scoreboard )
            {
                uiObject.SetActive( false );
            }

            if (uiObject.activeSelf)
            {
                PlayScreenAnimation(PlayerSubstitutionVariables.eAnimationControllerType.FrontPanel, PlayerSubstitutionVariables.eAnimationList.Outro);
            }
            else
            {
                // Same teardown as _OnOutroAnimationDoneBarrier, done at once when no outro is
                // played.
                base.Hide();
                OnLeft();
                if (_buttonPrompts != null) _buttonPrompts.Clear();
                _buttonPrompts = null;
                ManagerSingleton<PromptsManager>.Instance.Clear();
            }
        }

        public void DeactivateInputs()
        {
            RemoveInputSelectListener();
            GlobalSpeechHelper.onBack -= OnSpeechBackEvent;
            RemoveInputGenericListener();

            _isListeningInput = false;
        }

        /// <summary>
        /// The enum values serve both as the index into the controller array and as the clip
        /// number. If that controller is missing, OnAnimationFinished is called at once, so the
        /// Show and Hide chains still advance without an animator.
        /// </summary>
        private void PlayScreenAnimation(PlayerSubstitutionVariables.eAnimationControllerType controllerType, PlayerSubstitutionVariables.eAnimationList animationType)
        {
            int controller = ( int )controllerType;
            int animation = ( int )animationType;
            if (_menuVariables.AnimationController != null && _menuVariables.AnimationController.Length > controller && _menuVariables.AnimationController[controller] != null)
            {
                PlayAnimation(_menuVariables.AnimationController[controller], animation);
            }
            else
            {
                OnAnimationFinished(animationType);
            }
        }

        private void OnAnimationFinished( PlayerSubstitutionVariables.eAnimationList clip )
        {
            switch ( clip )
            {
            // Input still waits here until _menuCreated is also set.
            case PlayerSubstitutionVariables.eAnimationList.Intro:
                _introAnimFinished = true;
                ActivateInputs();
                break;
            case PlayerSubstitutionVariables.eAnimationList.Outro:
                // The panel is returned to its Initial clip and list events are stopped, then the
                // HideMenu barrier is awaited before the base hide. Initial matches no case, so
                // its own finish does nothing.
                PlayScreenAnimation(PlayerSubstitutionVariables.eAnimationControllerType.FrontPanel, PlayerSubstitutionVariables.eAnimationList.Initial);
                RemoveAllScrollListListeners();
                MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.HideMenu, _OnOutroAnimationDoneBarrier);
                break;
            }
        }

        private void _OnOutroAnimationDoneBarrier(object unused)
        {
            base.Hide();
            OnLeft();
            if (_buttonPrompts != null) _buttonPrompts.Clear();
            _buttonPrompts = null;
            ManagerSingleton<PromptsManager>.Instance.Clear();
        }

        private void ActivateInputs()
        {
            if (_introAnimFinished && _menuCreated)
            {
                MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.InitializeMenuInput, _OnActivateInputsBarrier);
            }
        }

        private void _OnActivateInputsBarrier(object unused)
        {
            // The AI device is focused on its current cursor row, so AutoSelectFrame steps on from
            // there; other devices start on their first row. Devices with no rows are skipped.
            foreach (var entry in _substitutionNavCollection)
            {                
                var currentData = entry.Value;
                var currentDevice = entry.Key;

                if (currentData.Count > 0)
                {
                    if (currentDevice == GameFramework.Device.Ai)
                    {
                        UIScreenViewMgr.Instance.FocusController.SetFocus(currentData[_selectedPlayerIndexForAI][0].gameObject, currentDevice, true);
                    }
                    else
                    {
                        UIScreenViewMgr.Instance.FocusController.SetFocus(currentData[0][0].gameObject, currentDevice, true);
                    }
                }
            }

            // Listeners are added only after focus is placed, then the controller is activated.
            AddInputSelectListener(OnSelectInput);
            AddInputGenericListener(OnGenericInput);

            _isListeningInput = true;
            UIScreenViewMgr.Instance.FocusController.Activate();
        }

        protected override void Init()
        {
            base.Init();
            // These dictionaries are created only here and are only cleared afterwards, so Reset
            // and Destroy depend on Init having run.
            _substitutionCollection = new Dictionary<Device, UIScrollList<PlayerSubstitutionData>>();
            _substitutionScrollBarCollection = new Dictionary<Device, UIScrollBar>();
            _substitutionNavCollection = new Dictionary<Device, List<List<GameObject>>>();
            _pitcherOfDayCollection = new Dictionary<Device, PlayerData>();
        }
       
        protected override void Reset()
        {
            base.Reset();

            // Assumes at least two panels exist. Both sides' panel, pitcher view and player list
            // are hidden until a setter turns them back on.
            for ( int i = 0; i < 2; ++i )
            {
                _menuVariables.PlayerSubstitutionPanel[i].Panel.SetActive(false);
                _menuVariables.PlayerSubstitutionPanel[i].PitcherOfTheDayView.SetActive(false);                
				_menuVariables.PlayerSubstitutionPanel[i].PlayerSelectView.SetActive(false);
            }

            _menuVariables.SelectionButton.SetActive( false );
            
            // Each device's list is torn down (focus cleared, listener removed, list reset) while
            // the dictionary still holds it. The Clear calls have to come after this loop.
            foreach (Device dev in _substitutionCollection.Keys)
            {
                ResetPlayerSelectionMenu( dev );
            }

            _substitutionCollection.Clear();
            _substitutionScrollBarCollection.Clear();
            _substitutionNavCollection.Clear();
            _pitcherOfDayCollection.Clear();
            // Cleared so that the next showing again waits for both the intro and the creation
            // call.
            _introAnimFinished = false;
            _menuCreated = false;
        }

        protected override void ResolveAssets()
        {
            base.ResolveAssets();
            _menuVariables = uiObject.GetComponent<PlayerSubstitutionVariables>();
            Transform panelTransform = uiObject.transform.FindChild("PlayerSubstitutionFrontPanel");
            // Subscribed once here and removed in Destroy.
            _menuVariables.OnAnimationFinished += OnAnimationFinished;
        }

        public override void Destroy()
        {
            // Reset runs before the references are set to null because it uses them.
            Reset();
            _menuVariables.OnAnimationFinished -= OnAnimationFinished;

            _menuVariables = null;
            _substitutionCollection = null;
            _substitutionScrollBarCollection = null;
            _substitutionNavCollection = null;
            _pitcherOfDayCollection = null;

	        base.Destroy();	        
        }
       
        protected override void OnSpeechBackEvent()
        {

        }

        /// <summary>
        /// Turns off further back input and reports back. In Friendly and Ranked modes it also asks
        /// the peer to close its menu.
        /// </summary>
        private void NavigateBack(Device device)
        {
            SetBackInput(false);
            OnBackSelected(null, true);
            if(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly || ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
            {
                OnClosePlayerSubstitutionMenuInFriendlyMode(device);   
            }
        }

        /// <summary>
        /// Handles only key-down from a menu not driven by the AI. Back or LeftBumper from the
        /// primary device in a non-forced substitution takes the first branch even for an observer.
        /// A primary-device observer's Back therefore reaches the quit branch only when the
        /// substitution is forced.
        /// </summary>
        protected void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, Device device)
        {
            if (isDown && _drivingDevice != Device.Ai)
            {               
                if ((input == UIFocusController.GenericInputs.LeftBumper || input == UIFocusController.GenericInputs.Back ) && device == PrimaryDevice && !IsForcedSubstitution)
                {
                    if (_backInputActive)
                    {
                        NavigateBack(device);
                    }
                }
                else if (input == UIFocusController.GenericInputs.Back && IsObserver)
                {
                    DispatchEvent(UIEventID.eNavQuit, device);
                }
                else if( _forfeitInputActive && input == UIFocusController.GenericInputs.Select && isDown && IsObserver)
                {
                    DispatchEvent(UIEventID.eForfeitRankedMatch, device);
                    NavigateBack(device);
                }
            }
        }

        /// <summary>
        /// Only the devices currently assigned to the defending or offensive user can confirm.
        /// Confirming goes through OnContinueSelected and is ignored while the AI drives.
        /// </summary>
        protected void OnSelectInput(bool isDown, Device device)
        {
            var gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;     

            if (isDown)
            {         
                if (gameSetup.GetUserDefense().Device == device || gameSetup.GetUserOffense().Device == device)
                {
                    if (_drivingDevice != GameFramework.Device.Ai)
                    {                        
                        OnContinueSelected(null);                        
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the state changes, so repeated calls do not stack speech handlers.
        /// </summary>
        public void SetBackInput( bool isActive )
        {
            if ( _backInputActive != isActive )
            {
                _backInputActive = isActive;
                if ( isActive )
                {
                    GlobalSpeechHelper.onBack += OnSpeechBackEvent;
                }
                else
                {
                    GlobalSpeechHelper.onBack -= OnSpeechBackEvent;
                }
            }
        }

        public void SetScreenTitle( string title )
        {
            _menuVariables.ScreenTitle.text = title;
        }

        public void SetCurrentDateVisibility( bool isVisible )
        {
            _menuVariables.DayContainer.SetActive( isVisible );
        }

        /// <summary>
        /// Sets the date of the current day. It will be positioned in the screen's top center
        /// </summary>
        /// <param name="date">Date.</param>
        public void SetCurrentDate( string date )
        {
            _menuVariables.Day.text = date;
        }
      
        public void SetPitcherOfDay(Device device, eTeam team, PlayerData data, eRosterType rosterType)
        {
            // The count is read before this device is added. On the first call it is 0, so panel 0
            // is used and the entry written below makes the next call use panel 1.
            int panelId = _pitcherOfDayCollection.Count;
            _menuVariables.PlayerSubstitutionPanel[panelId].PitcherOfTheDayView.SetActive( true );
            SetPlayerSelectionPanel(panelId, device, team);
            _menuVariables.PlayerSubstitutionPanel[panelId].PitcherOfTheDayRenderer.SetData(new PitcherOfDayRenderer.PitcherOfTheDayInfo(data, rosterType));
			_menuVariables.PlayerSubstitutionPanel[panelId].PitcherOfTheDayRenderer.SetTeamData(team);
            _pitcherOfDayCollection[device] = data;
        }

        public void SetPitcherOfDayInitialFocus()
        {
            // Plays the role of CompleteCreation for pitcher-of-the-day screens.
            _menuCreated = true;
            ActivateInputs();
        }

        public void SetUserSelectionMenu(PlayingUser playingUser, Device device, eTeam team, List<PlayerSubstitutionData> data)
        {
            // The panel index is the PlayingUser value. This list is not stored in
            // _substitutionCollection, so the per-device lookups and scroll-list events here do
            // not cover it.
            int panelId = (int)playingUser;
			_menuVariables.PlayerSubstitutionPanel[panelId].PlayerSelectView.SetActive( true );
            SetPlayerSelectionPanel(panelId, device, team);

            UIGrid grid = _menuVariables.PlayerSubstitutionPanel[panelId].SwipeMenu.GetComponent<UIGrid>();
            // One renderer is added to the grid per entry, and the grid is then repositioned once
            // to lay them all out.
            for (int i = 0; i < data.Count; i++)
            {
                GameObject renderer = NGUITools.AddChild(grid.gameObject, _menuVariables.RendererPrefab);
                var comp = renderer.GetComponent<UIPlayerSubstitutionRenderer>();
                comp.SetData(data[i]);
            }

            grid.Reposition();

            var scrollView = _menuVariables.PlayerSubstitutionPanel[panelId].SwipeMenu.GetComponent<UIScrollView>();

            // After scrolling stops, every child whose widget is not visible is unfocused. If that
            // child is the selected renderer, the selection is dropped and the highlight turned
            // off, so a selection cannot act on an off-screen player.
            scrollView.onStoppedMoving = () =>
            {
                foreach (var transform in scrollView.transform)
                {
                    if(!(transform as Transform).gameObject.GetComponent<UIWidget>().isVisible)
                    {
                        (transform as Transform).gameObject.GetComponent<UIPlayerSubstitutionRenderer>().ForceUnfocus();
                        if (selectedPlayer != null && (transform as Transform).gameObject == selectedPlayer.gameObject)
                        {
                            selectedPlayer = null;
                            UpdateSelectedHighlight(false);
                        }
                    }
                }
            };
            // The coroutine runs on the variables component.
            _menuVariables.StartCoroutine(InitializeScrollBar(scrollView));

            _menuVariables.SelectionButton.SetActive(true);
            UpdateSelectedHighlight(false);
        }

        /// <summary>
        /// Waits two frames and then the end of the following frame before ResetPosition, so it
        /// runs after the children added and repositioned this frame.
        /// </summary>
        private IEnumerator InitializeScrollBar(UIScrollView sview)
        {
            yield return null;
            yield return null;
            yield return new WaitForEndOfFrame();
            sview.ResetPosition();
        }

        public void SetAISelectionMenu(PlayingUser playingUser, Device device, eTeam team, List<PlayerSubstitutionData> data, PlayerSubstitutionData wantedPlayer = null)
        {
            int panelId = (int)playingUser;
            // The search keeps the last entry whose Id matches. The cursor starts on row 0 unless
            // the wanted player is on row 0, in which case it starts on row 1. For example, with
            // the wanted player at row 3, AutoSelectFrame steps 0→1→2→3 and presses on its fourth
            // call; with the wanted player at row 0 and four rows, it steps 1→2→3→0 and then
            // presses.
            if ( device == Device.Ai )
            {
                _autoSelectPlayer = wantedPlayer;
                int wantedPosition = 0;
                for ( int i = 0; i < data.Count; ++i )
                {
                    if ( data[i].Id == wantedPlayer.Id )
                    {
                        wantedPosition = i;
                    }
                }
                _selectedPlayerIndexForAI = ( wantedPosition != 0 ) ? 0 : 1;
            }
            // Any list built earlier for this device is torn down before the new one takes the
            // same panel.
            ResetPlayerSelectionMenu( device );

			( _menuVariables.PlayerSubstitutionPanel[panelId].PlayerSelectView ).SetActive( true );
            SetPlayerSelectionPanel(panelId, device, team);
            MenuProperties menuProps = GetMenuproperties(panelId);

            // Shows at most _kMaxNumberOfVisibleItems renderers at a time, spaced by the panel's
            // first DeltaBetweenButtons.
            UIScrollList<PlayerSubstitutionData> screenReferenceList = new UIScrollList<PlayerSubstitutionData>(_menuVariables.PlayerSubstitutionPanel[panelId].MenuContainer,
																												_menuVariables.RendererPrefab,
																												_kMaxNumberOfVisibleItems,
																												menuProps.DeltaBetweenButtons,
																												false );

            _substitutionCollection[device] = screenReferenceList;
        
            screenReferenceList.SetData(data);
            screenReferenceList.OnScrollListEvent += OnScrollListEvent;
            // Row 0 starts selected in the list; focus is set later, when input is activated.
            screenReferenceList.SetSelectedIndex(0);

			UIScrollBar scrollBar = _menuVariables.PlayerSubstitutionPanel[panelId].ScrollBar;
			// With 8 entries, numberOfSteps = (8 - 5) + 1 = 4 and barSize = 1/4 = 0.25. Lists of
			// five or fewer entries hide the bar.
			if ( data.Count > _kMaxNumberOfVisibleItems )
			{
				scrollBar.gameObject.SetActive( true );
				scrollBar.fillDirection = UIProgressBar.FillDirection.TopToBottom;
				scrollBar.numberOfSteps = ( data.Count - _kMaxNumberOfVisibleItems ) + _kScrollbarMinStep;
				scrollBar.barSize = ( scrollBar.numberOfSteps == 0 ) ? 1 : 1 / ( float )scrollBar.numberOfSteps;
			}
			else
			{
				scrollBar.gameObject.SetActive( false );
			}

			_substitutionScrollBarCollection[device] = scrollBar;

            var navigationList = new List<List<GameObject>>();
            _substitutionNavCollection[device] = new List<List<GameObject>>();
            // Each renderer gets its own row with one column, so vertical navigation moves between
            // renderers. The group is set with no looping.
            for (int i = 0; i < screenReferenceList.Renderers.Count; ++i)
            {
                navigationList = _substitutionNavCollection[device];
                var list = new List<GameObject>();
                list.Add(screenReferenceList.Renderers[i].gameObject);
                navigationList.Add(list);
            }

            UIScreenViewMgr.Instance.FocusController.SetFocusGroup(_substitutionNavCollection[device], device, UINavigation.eLoopType.None, UISound.SoundEvent.eGeneric, true);
        }

        public void CompleteCreation()
        {
            _menuCreated = true;
            ActivateInputs();
        }

        /// <summary>
        /// Returns null when no entry has that Id.
        /// </summary>
        private GameObject GetButtonFromPlayerId(Device device, int playerId)
        {
            UIScrollList<PlayerSubstitutionData> list = _substitutionCollection[device];
            for (int i = 0; i < list.Data.Count; ++i)
            {
                if (list.Data[i].Id == playerId)
                {
                    return list.Renderers[i].gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns -1 when the object is not one of the list's renderers.
        /// </summary>
        public int GetPlayerIdFromButton(Device device, GameObject btn)
        {
            UIScrollList<PlayerSubstitutionData> list = _substitutionCollection[device];
            for (int i = 0; i < list.Data.Count; ++i)
            {
                if (list.Renderers[i].gameObject == btn)
                {
                    return list.Data[i].Id;
                }
            }
            return -1;
        }

        private MenuProperties GetMenuproperties(int panelId)
        {
            MenuProperties[] menuProps = _menuVariables.PlayerSubstitutionPanel[panelId].MenuProps;
			return menuProps[0];
        }        

        /// <summary>
        /// For DoublePitcher, A reads Start Game in Franchise or Postseason and Select otherwise.
        /// For Pitcher or Batter, a non-observer gets Back only outside the scoreboard camera and
        /// when the substitution is not forced, and an observer gets Quit.
        /// </summary>
        public void SetPrompts(PlayerSubtitutionType substitutionType, bool isObserver )
        {

			switch( substitutionType )
			{
			case PlayerSubtitutionType.DoublePitcher:
                {
                    if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Franchise || ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason)
                    {
                        _buttonPrompts.Add(new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptStartGame));
                    }
                    else
                    {
                        _buttonPrompts.Add(new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptSelect));
                    }
                }
                break; 
			case PlayerSubtitutionType.Pitcher:			
			case PlayerSubtitutionType.Batter:
                {
                    if ( !isObserver )
                    {
                        if ( ManagerSingleton<CameraManager>.Instance.CurrentMode != CameraMode.Scoreboard && !IsForcedSubstitution )
                        {
                            _buttonPrompts.Add(new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack));
                        }
                    }
                    else
                    {
                        _buttonPrompts.Add(new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptQuit));
                    }
                }
				break;			
			default:
				break;
			}
        
            ManagerSingleton<PromptsManager>.Instance.Set( _buttonPrompts, true );
        
            // With the AI driving, prompts stay on screen but the A, B and X prompts are marked
            // unusable.
            if ( _drivingDevice == Device.Ai )
            {
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable( PromptType.eA_Button, false );
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable( PromptType.eB_Button, false );
                ManagerSingleton<PromptsManager>.Instance.SetPromptUsable( PromptType.eX_Button, false );
            }
        }

        /// <summary>
        /// Enabling clears the prompts manager and adds Quit and Forfeit to the list. Disabling
        /// adds only Quit. The flag gates the forfeit branch of OnGenericInput.
        /// </summary>
        public void SetForfeitPromptEnable( bool isEnabled )
        {
            if (isEnabled)
            {
                if (_buttonPrompts != null)
                {
                    ManagerSingleton<PromptsManager>.Instance.Clear();
                    _buttonPrompts.Add(new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptQuit));
                    _buttonPrompts.Add(new ButtonPrompt(PromptType.eA_Button, UILocalization.kPromptForfeitOpponent));
                }
            }
            else
            {
                _buttonPrompts.Add(new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptQuit));
            }
            _forfeitInputActive = isEnabled;
        }

        public void SetSubstitutionType(PlayerSubtitutionType substitutionType, Device user)
        {
        }

        /// <summary>
        /// Sets the name of the player displayed in the upper portion of the menu.
        /// </summary>
        /// <param name="panelId"></param>
        /// <param name="device"></param>
        private void SetPlayerTag(int panelId, Device device)
        {
            string name;
            // LocalUserCount is the device that gets the opponent's gamer tag. The friendly-mode
            // senders below skip that same device.
            switch (device)
            {
                case Device.Ai: 
                    name = UILocalization.kCPUName; 
                    break;
                case Device.LocalUserCount:
                    name = ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag;
                    break;
                default: 
                    name = MenuComponent.GetDeviceName(device); 
                    break;
            }

			_menuVariables.PlayerSubstitutionPanel[panelId].PlayerName.text = string.Empty;
        }
      
        private void SetPlayerSelectionPanel(int panelId, Device device, eTeam team)
        {
            _menuVariables.PlayerSubstitutionPanel[panelId].Panel.SetActive(true);
            SetPlayerTag(panelId, device);
            // The logo texture is picked by the team info's Id, used as an index into
            // TeamLogoTextures. The color comes from the same team info.
            _menuVariables.PlayerSubstitutionPanel[panelId].TeamLogo.mainTexture = ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[(int)ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team).Id];
            _menuVariables.PlayerSubstitutionPanel[panelId].TeamColor.color = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team).Color;
        }

		public void DisableMenuNavigation( Device device )
		{
			// Focus is cleared before the group is reset.
			UIScreenViewMgr.Instance.FocusController.SetFocus( null, device, true );
			UIScreenViewMgr.Instance.FocusController.ResetFocusGroup( device );
		}

        /// <summary>
        /// The player Id passed in is mapped to its index in the list, as
        /// SetFriendlyOpponentSelection does.
        /// </summary>
        public void SetPlayerSelection(Device device, int playerId)
        {
            // Moves the list's selection and then runs the ItemSelected handling directly, as if
            // the list had raised it for this device.
            UIScrollList<PlayerSubstitutionData> list = _substitutionCollection[device];
            int index = list.Data.FindIndex(data => data.Id == playerId);
            list.SetSelectedIndex(index);
            OnScrollListEvent(eScrollListEvents.ItemSelected, list, device, index);
        }

        protected void OnScrollListEvent(eScrollListEvents scrollListEvent, UIScrollList<PlayerSubstitutionData> scrollList, Device device, object obj)
        {
            switch (scrollListEvent)
            {              
                case eScrollListEvents.ItemSelected:
                    // obj carries the renderer index, which is used to find both the renderer and,
                    // through PlayerSelected, its data.
                    int playerIndex = (int)obj;
                    selectedPlayer = _substitutionCollection[device].Renderers[(int)obj] as UIPlayerSubstitutionRenderer;
                    // Selection is reported with the device that raised the event, so a selection
                    // received from the remote side is not sent back to it.
                    PlayerSelected(device);
                    break;

                // With 8 entries the bar has 4 steps, so the value is (index - 4) / 3: index 7
                // gives 1, index 4 gives 0 and index 5 gives 1/3.
                case eScrollListEvents.ItemFocused:
                    if(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly || ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
                    {
                        OnPlayerHoverInFriendlyMode(device, (int)obj);
                    }
                    _substitutionScrollBarCollection[device].value = ( (( int )obj - _kMaxNumberOfVisibleItems) + 1) / (float) (_substitutionScrollBarCollection[device].numberOfSteps - _kScrollbarMinStep);
                    break;
            } 
        }

        public void SetFocusedPlayer(UIPlayerSubstitutionRenderer focusedPlayer)
        {
            // The previous renderer is unfocused only when focus moves to a different one. The
            // highlight and sound appear only for an Available player.
            if (selectedPlayer != null && selectedPlayer != focusedPlayer)
            {
                selectedPlayer.ForceUnfocus();
            }

            selectedPlayer = focusedPlayer;
            var showHighlight = selectedPlayer != null && selectedPlayer.Data.State == PlayerSubstitutionData.ePlayerState.Available;

            UpdateSelectedHighlight(showHighlight);

            if (showHighlight)
            {
                UISound.Play(UISound.SoundType.eHighlight, UISound.SoundEvent.eGeneric);
            }
        }

        /// <summary>
        /// A selection goes through only for an Available player. It marks the renderer, sends the
        /// Id to the peer in Friendly or Ranked, and dispatches eItemSelection with the device and
        /// data. Any other case plays the error sound.
        /// </summary>
        public void PlayerSelected(Device device = Device.UnityInputDevice1)
        {
            if (selectedPlayer != null && selectedPlayer.Data.State == PlayerSubstitutionData.ePlayerState.Available)
            {
                selectedPlayer.Selected = true;
                if(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Friendly || ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Ranked)
                {
                    OnPlayerSelectionInFriendlyMode(device, selectedPlayer.Data.Id);
                }

                Game.EventData.ItemSelectionData itemSelectionData = new Game.EventData.ItemSelectionData(device, selectedPlayer.Data);
                DispatchEvent(UIEventID.eItemSelection, itemSelectionData);
                PlaySoundEvent(UISound.SoundType.eSelect);
            }
            else
            {
                PlaySoundEvent(UISound.SoundType.eError);
            }
        }

        public void AutoSelectFrame()
        {
            // Each call either presses the cursor's row for the AI, once it holds the wanted Id,
            // or moves the cursor and focus one row on. Pressing is simulated through the row's
            // device listener as Device.Ai.
            if ( _substitutionCollection.ContainsKey(Device.Ai) && _autoSelectPlayer != null && _substitutionCollection[Device.Ai].Data != null)
            {
                if (_substitutionCollection[Device.Ai].Data[_selectedPlayerIndexForAI].Id == _autoSelectPlayer.Id)
                {
                    UIEventDeviceListener.Get(_substitutionCollection[Device.Ai].Renderers[_selectedPlayerIndexForAI].gameObject).onItemPressed(_substitutionCollection[Device.Ai].Renderers[_selectedPlayerIndexForAI].gameObject, Device.Ai);
                    _autoSelectPlayer = null;
                }
                else
                {
                    _selectedPlayerIndexForAI++;
                    if ( _selectedPlayerIndexForAI == _substitutionCollection[Device.Ai].Renderers.Count )
                    {
                        _selectedPlayerIndexForAI = 0;
                    }
                    UIScreenViewMgr.Instance.FocusController.SetFocus(_substitutionCollection[Device.Ai].Renderers[_selectedPlayerIndexForAI].gameObject, Device.Ai, true);
                }
            }
        }

        private void RemoveAllScrollListListeners()
        {
            // Called when the outro finishes so the lists raise no more selection events while the
            // screen closes.
            foreach (UIScrollList<PlayerSubstitutionData> scrollList in _substitutionCollection.Values)
            {
                scrollList.OnScrollListEvent -= this.OnScrollListEvent;
            }
        }

        private void ResetPlayerSelectionMenu(Device device)
        {
            // Does nothing for a device that has no list. Otherwise it clears that device's focus
            // and navigation group, removes this view's listener and resets the list.
            UIScrollList<PlayerSubstitutionData> list;
            if ( _substitutionCollection.TryGetValue( device, out list ) )
            {
                DisableMenuNavigation( device );
                list.OnScrollListEvent -= this.OnScrollListEvent;
                list.Reset();
                list = null;
            }
        }

        public void OnClosePlayerSubstitutionMenuInFriendlyMode(Device device)
        {
            // Sent only in multiplayer while connected, and never for the LocalUserCount device.
            if (IsMultiplayer && device != Device.LocalUserCount && MultiplayerManager.IsConnected)
            {
                ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_PlayerSubstitution_CloseFriendlyOpponentPlayerSubstitutionMenu", RPCMode.Others);
            }
        }

        private void OnPlayerHoverInFriendlyMode(Device device, int buttonId)
        {
            if (IsMultiplayer && device != Device.LocalUserCount && MultiplayerManager.IsConnected)
            {
                // buttonId is the focused row index, converted to a player Id before sending.
                var player = _substitutionCollection[device].Data[buttonId];
                ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_PlayerSubstitution_SetFriendlyOpponentFocus", RPCMode.Others, player.Id);
            }
        }

        private void OnPlayerSelectionInFriendlyMode(Device device, int playerId)
        {
            if (IsMultiplayer && device != Device.LocalUserCount && MultiplayerManager.IsConnected)
            {
                ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_PlayerSubstitution_SetFriendlyOpponentSelection", RPCMode.Others, playerId);
            }
        }

        /// <summary>
        /// Applies the peer's close request as a back selection.
        /// </summary>
        public void CloseFriendlyOpponentPlayerSubstitutionMenu(Device device)
        {
            OnBackSelected(null, true);
        }

        public void SetFriendlyOpponentFocus(Device device, int playerId)
        {
            // Converts the peer's player Id to this device's renderer and focuses it.
            var btn = GetButtonFromPlayerId(device, playerId);
            UIScreenViewMgr.Instance.FocusController.SetFocus(btn, device, true);
        }

        public void SetFriendlyOpponentSelection(Device device, int playerId)
        {
            UIScrollList<PlayerSubstitutionData> list = _substitutionCollection[device];
            int index = list.Data.FindIndex(data => data.Id == playerId);
            // Ids that are not in the list are ignored. Otherwise this runs the same ItemSelected
            // path as a local selection.
            if (index >= 0)
            {
                OnScrollListEvent(eScrollListEvents.ItemSelected, list, device, index);
            }
        }

        private void UpdateSelectedHighlight(bool showHighlight)
        {
            // Highlight on shows the highlight object and the highlight label color; off hides it
            // and uses the unhighlight color.
            if (showHighlight)
            {
                _menuVariables.SelectionButtonHighlight.SetActive(true);
                _menuVariables.SelectionButtonLabel.color = _menuVariables.SelectionHighlightColor;
            }
            else
            {
                _menuVariables.SelectionButtonHighlight.SetActive(false);
                _menuVariables.SelectionButtonLabel.color = _menuVariables.SelectionUnhighlightColor;
            }
        }
    }
}
