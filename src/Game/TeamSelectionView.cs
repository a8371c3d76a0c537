/*
 * Drives the team selection screen. Setup fills a scroll list of teams for each side, sets the
 * prompts and rules for the current game mode, and picks the animator controller. When the intro
 * animation finishes, devices are assigned to players, input is turned on and, when online,
 * syncing with the peer begins. Per-player choices live in _teams (device, team and uniform
 * index). The scroll-list centring callbacks, the uniform picker and the incoming network handlers
 * write them, while _homeTeam and _awayTeam record which player owns which team side. Generic
 * controller input goes through OnGenericInput into game options, uniform selection, next and
 * home/away toggling, and the underscore-prefixed public methods apply state sent by the opponent.
 * Setup must run after Reset and after ResolveAssets has set MenuVariables.
 */
namespace Game
{
	using System.Collections;
	using System.Collections.Generic;
	using System;
	using UnityEngine;

	public class TeamSelectionView : UIScreenView 
	{
		/// <summary>
		/// Per-player progress on this screen, stored in _playerState by PlayingUser index. Reset
		/// puts both players at eInactive. The Unfocus handler starts the outro only when both are
		/// eReady, and the friendly opponent's state arrives as this enum's integer value.
		/// </summary>
		public enum PlayerState {
			eInactive = -1,
			eTeamNav,
			eUniformNav,
			eReady,
			eCount
		}

		public enum eRankedState {
			eNone = -1,
			eInitial,
			eLookingForOpponent,
			eNoOpponentFound,
			eOpponentFound,
		}

		////////////////////////////////////////////////////////////////
		#region Private variables

		private enum eTeamSelectLogoLights
		{
			/// <summary>
			/// Indices into MenuVariables.LogoLightAnimations. PlayLogoLightAnimations relies on
			/// LeftLight and RightLight being 0 and 1, because its two-side loop uses the side
			/// index directly as the light index.
			/// </summary>
			LeftLight = 0,
			RightLight,
			CenterLight
		}

		/// <summary>
		/// Player indicator tint. Setup applies it to Player 1's indicator when the left side has
		/// teams.
		/// </summary>
		protected readonly Color kPCColorCode = new Color( 40.0f/256.0f, 156.0f/256.0f, 255.0f/256.0f, 1.0f);
		protected readonly Color kCPUColorCode = new Color( 131.0f/256.0f, 131.0f/256.0f, 131.0f/256.0f, 1.0f);

		/// <summary>
		/// Roster size that UpdateRosterSizeLabel shows with the full label; any other
		/// GlobalData.RosterSize gets the classic label.
		/// </summary>
		private const int kDefaultTeamSize = 25;
		/// <summary>
		/// Inning count shown for franchise and postseason games, whatever GameSetup.NbInnings
		/// holds.
		/// </summary>
		private const int kDefaultInningCount = 9;
		/// <summary>
		/// Offset between consecutive team renderers, passed to each side's UIScrollList; the
		/// negative y stacks them downward.
		/// </summary>
		protected readonly Vector3 kButtonDelta = new Vector3( 0.0f, -600.0f, 0.0f); 
		
		protected readonly int kFullInningSize = 25;
		protected readonly int kClassicInningSize = 16;

		/// <summary>
		/// Clamp bounds for GetRollTimeStep. The step is shortest at the middle of a roll and
		/// reaches the longest at either end.
		/// </summary>
		protected readonly float kMinTimeToRoll = 0.02f;
		protected readonly float kMaxTimeToRoll = 0.1f; 
		/// <summary>
		/// One inner list per uniform renderer, holding only that renderer; ChangeUniform finds the
		/// centred item by comparing element 0. Filled when the uniform picker opens and cleared
		/// when it closes.
		/// </summary>
		private List<List<GameObject>> _leftUniformNav = new List<List<GameObject>>();
		private List<List<GameObject>> _rightUniformNav = new List<List<GameObject>>();

		/// <summary>
		/// Component holding every scene reference used by this view. ResolveAssets sets it, and it
		/// is read through MenuVariables.
		/// </summary>
		private TeamSelectionVariables _menuVariables;
		private eTeamSelectSide _currentSide;
		/// <summary>
		/// Maps each uniform renderer created by EnableUniformSelect to its data, so the centring
		/// and confirm callbacks can turn the centred GameObject back into a uniform id. Setup
		/// recreates both dictionaries empty.
		/// </summary>
		private Dictionary<GameObject, UniformSelectionData> _leftUniformInfos;
		private Dictionary<GameObject, UniformSelectionData> _rightUniformInfos;
		/// <summary>
		/// Per-player choices, indexed by (int)PlayingUser: input device, centred team and selected
		/// uniform index. Reset rebuilds both entries.
		/// </summary>
		private TeamSelectionData[] _teams = new TeamSelectionData[2];
		private PlayerState[] _playerState;

		/// <summary>
		/// Owner of each team side. Home starts as Player2 and away keeps the enum's default value;
		/// ToggleTeamSides, ToggleTeamSideMobile and incoming side changes swap the two.
		/// </summary>
		protected PlayingUser _awayTeam;
		protected PlayingUser _homeTeam = PlayingUser.Player2;

		//########## Variables related to team networking
		private bool _player2HasJoined = false;

		public bool BothPlayersReady = false;

		private bool _soloNavigation;
		private bool _uniformSelectionAllowed = true;
		private bool _canUserSelectRandom = false;
		private bool _isGameOptionsEnabled = true;
		public bool NeedToQuit = false;

		private bool _introAnimFinished;
		private bool _outroAnimFinished = false;
		private bool _isOutroAnimPlaying = false;
		/// <summary>
		/// Cleared by FinishProcessingDeviceInput once a side toggle's glyph animation has ended.
		/// </summary>
		private bool _processingInputP1;
		private bool _processingInputP2;
		/// <summary>
		/// While true, OnGenericInput drops all input. SetMultiplayerInputLock stores the inverse
		/// of its argument here.
		/// </summary>
		private bool _multiplayerInputLock;
		/// <summary>
		/// Set while a randomize roll is pending for that side, so repeated presses cannot start
		/// overlapping coroutines; RandomizeTeam clears both flags. While set, OnGenericInput also
		/// discards input from the matching player.
		/// </summary>
		private bool _blockP1Input;
		private bool _blockP2Input;
		/// <summary>
		/// Set when Action1 opens game options. It blocks back input until UpdateGameSetupLabels
		/// clears it.
		/// </summary>
		private bool _isGameOptionsOpen;
		private bool _isUniformSelectOpenP1;
		private bool _isUniformSelectOpenP2;
		private GameFlowContextMgr.ContextUid _screenState;
		/// <summary>
		/// When true, ToggleTeamSides does nothing. The new-franchise, standalone postseason,
		/// display and ranked branches of SetScreenState set it.
		/// </summary>
		private bool _sideSelectionIsLockedIn;
		/// <summary>
		/// Set by FriendSyncing while connected; friendly hover and select RPCs are sent only after
		/// this is true.
		/// </summary>
		private bool _playersAreSynced = false;
		/// <summary>
		/// False after Reset. InitializePlayers sets it once the intro animation has finished, and
		/// in ranked mode only after the input barrier has passed.
		/// </summary>
		private bool _setupFinished = false;
		private TeamSelectComponent.TeamSelectMode _teamSelectMode;

		/// <summary>
		/// Team renderer to team data, per side. isSideEnabled treats a non-null entry as an active
		/// side, so ResetSide nulls it and SetTeamMenuSideDB creates it.
		/// </summary>
		private Dictionary<GameObject, TeamData>[] _teamInfos = new Dictionary<GameObject, TeamData>[ (int)eTeamSelectSide.Count];
		private List<List<GameObject>>[] _teamNavs = new List<List<GameObject>>[ (int)eTeamSelectSide.Count];
		private UIScrollList<TeamData>[] _scrollLists = new UIScrollList<TeamData>[ (int)eTeamSelectSide.Count];
		/// <summary>
		/// Swipe start y per side. OnSwipeStarted writes it, OnSwipeEnded compares against it and
		/// then resets it to zero.
		/// </summary>
		private float[] _sideSwipeCache = new float[ (int)eTeamSelectSide.Count];
		/// <summary>
		/// Layer names that SetTeamMenuSideDB gives each side's team scroll view, in
		/// eTeamSelectSide order.
		/// </summary>
		private string[] _sideLayerData = new string[] {"UITeamSelectLeftLogo", "UITeamSelectRightLogo"};

		/// <summary>
		/// Animator controllers loaded from Resources in Setup. The single-panel one is used when
		/// either side has no team list, the left-panel one when both sides have teams.
		/// </summary>
		protected readonly string kSinglePlayerController = "UITSSinglePanelController";
		protected readonly string kMultiPlayerController = "UITSLeftPanelController";

		#endregion

		////////////////////////////////////////////////////////////////
		#region Constructor

		public TeamSelectionView( UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj) : base(uiScreenId,prefab,destObj)
		{
		}

		#endregion

		////////////////////////////////////////////////////////////////
		#region Getters

		public static TeamSelectBlackboardData BlackboardData = new TeamSelectBlackboardData();

		public TeamSelectionVariables MenuVariables
		{
			get { return _menuVariables; }
		}

		/// <summary>
		/// Set by the team selection component once it has filled the screen.
		/// </summary>
		public bool IsInitialized { get; set; }

		public bool OutroAnimFinished {
			get {return _outroAnimFinished;}
		}

		public GameFlowContextMgr.ContextUid ScreenState {
			get
			{
				return _screenState;
			}
		}

		public bool ArePlayerSynced {
			get 
			{
				return _playersAreSynced;
			}
		}

		public bool SetupFinished {
			get 
			{
				return _setupFinished;
			}
		}

		#endregion

		////////////////////////////////////////////////////////////////
		#region UIScreenView Functions

		public override void Show( )
		{
			// Input listeners are not added here; ActivateInputs runs only when the intro
			// animation reports finished.
			base.Show ();
			SetCommonBackgroundVisibility( true );

			// play entry animation...
			OnEntered( );
		}
		
		public override void Hide( )
		{
			// Listeners are removed before base.Hide so no input reaches the view while it closes.
			// The swipe handlers are removed for both sides even though only exhibition mode adds
			// them; removing a handler that was never added leaves the delegate unchanged.
			RemoveInputGenericListener();
			RemoveInputBackListener();
			RemoveInputSelectListener();

			for( int i = 0; i < (int)eTeamSelectSide.Count; i++ ) 
			{
				_menuVariables.SideSwipeMonitors[i].OnSwipeStarted -= OnSwipeStarted;
				_menuVariables.SideSwipeMonitors[i].OnSwipeEnded -= OnSwipeEnded;
			}

			ManagerSingleton<PromptsManager>.Instance.Clear();
			base.Hide();
			// When the scene is gone remove the view
			OnLeft( );
		}

		private void CleanUpResourcesForSide( eTeamSelectSide side, UIScrollList<TeamData>.ScrollListEvent scrollListEventHandler ) 
		{
			if( !isSideEnabled( side ) ) 
			{
				return;
			}
		}

		private void SetMultiplayerInputLock( bool value )
		{
			// The stored lock is the inverse of value. It is passed, together with a list holding
			// only the B button prompt, to SetUsableAllPrompts.
			_multiplayerInputLock = !value;

			ManagerSingleton<PromptsManager>.Instance.SetUsableAllPrompts( _multiplayerInputLock, new List<PromptType>{ 	PromptType.eB_Button} );
		}

		private void ActivateInputs()
		{
			// Only the generic and back listeners are added; select input is not routed to this
			// view. Called after the intro finishes and from UpdateGameSetupLabels. The focus
			// controller is activated last, so it starts with both listeners in place.
			AddInputGenericListener( new UIFocusController.InputGenericReceived( OnGenericInput ) );
			AddInputBackListener( new UIFocusController.InputBackReceived( OnBackInput ) );

			UIScreenViewMgr.Instance.FocusController.Activate();
		}

		protected override	void Init( )
		{
			// Reset must follow base.Init so the per-player data exists before any Setup call.
			base.Init();
			Reset();
		}

		protected override void Reset( )
		{
			for( int i = 0; i < 2; i++ ) 
			{
				// New TeamSelectionData for players 0 and 1 discards the previous devices, teams
				// and uniform choices.
				_teams[i] = new TeamSelectionData( (PlayingUser)i );
			}

			InputManagerAbstractionLayer.isTwoPlayerLayout = false;

			_playerState = new PlayerState[ 2 ] { PlayerState.eInactive, PlayerState.eInactive };

			// Clearing both sides makes isSideEnabled false until SetTeamMenuSideDB fills them
			// again.
			ResetSide( eTeamSelectSide.Left );
			ResetSide( eTeamSelectSide.Right );
			base.Reset( );

			_setupFinished = false;
		}

		private void ResetSide( eTeamSelectSide side )
		{
			int sideIndex = (int)side;
			_teamInfos[ sideIndex ] = null;
			if( _teamNavs[ sideIndex ] != null ) 
			{
				_teamNavs[ sideIndex ].Clear();
			}
			_teamNavs[ sideIndex ] = null;
		}
		
		public void Setup( string screenTitle,
		                  GameFlowContextMgr.ContextUid screenState,
		                  List<TeamData> player1TeamDB,
		                  GameFramework.Device player1Device,
		                  string player1Name,
		                  List<TeamData> player2TeamDB,
		                  GameFramework.Device player2Device,
		                  string player2Name
		                  ) 
		{
			// These devices can be replaced later. SetTeamMenuSideDB assigns UnityInputDevice1 to
			// Player1 and Ai to Player2 for each side that has teams, and OnAnimationFinished
			// reassigns Player2 in online modes. They are in place for SetScreenState, which reads
			// Player1's device for multiplayer glyphs and for the exhibition side toggle.
			SetPlayingUserDevice( PlayingUser.Player1, player1Device );
			SetPlayingUserDevice( PlayingUser.Player2, player2Device );

			MenuVariables.LeftGlyphContext.TeamSide = TeamSide.Away;
			MenuVariables.RightGlyphContext.TeamSide = TeamSide.Home;
			MenuVariables.LeftUniformSelect.GetComponent<UIPanel> ().alpha = 0;
			MenuVariables.RightUniformSelect.GetComponent<UIPanel> ().alpha = 0;

			_currentSide = eTeamSelectSide.Left;
			// SetScreenState must run before SetTeamMenuSideDB, which reads _screenState to decide
			// whether teams are selectable. It must also run before InitTeamPanel, which centres
			// on the team that SetScreenState writes into GameSetup.
			SetScreenState( screenState );

			// An empty list leaves that side's _teamInfos null, so every later isSideEnabled check
			// treats the side as absent and its panel root stays inactive.
			if (player1TeamDB.Count > 0 ) {
				SetTeamMenuSideDB ( eTeamSelectSide.Left, player1TeamDB, _menuVariables.LeftTeamPanel );
			}
			else
			{
				_menuVariables.TeamPanelVariables[eTeamSelectSide.Left].RootOfThisTeamPanel.SetActive(false);
			}

			if( player2TeamDB.Count > 0 ) 
			{
				SetTeamMenuSideDB( eTeamSelectSide.Right, player2TeamDB, _menuVariables.RightTeamPanel );
			}
			else
			{
				_menuVariables.TeamPanelVariables[eTeamSelectSide.Right].RootOfThisTeamPanel.SetActive(false);
			}

			// An empty right list is the single-player layout: only the centre logo light is
			// active. With two lists, only the left and right lights are.
			if( player2TeamDB.Count == 0 ) 
			{	// Single Player
				_menuVariables.LogoLightAnimations[(int)eTeamSelectLogoLights.LeftLight].gameObject.SetActive(false);
				_menuVariables.LogoLightAnimations[(int)eTeamSelectLogoLights.RightLight].gameObject.SetActive(false);
				_menuVariables.LogoLightAnimations[(int)eTeamSelectLogoLights.CenterLight].gameObject.SetActive(true);
			}
			else
			{
				_menuVariables.LogoLightAnimations[(int)eTeamSelectLogoLights.LeftLight].gameObject.SetActive(true);
				_menuVariables.LogoLightAnimations[(int)eTeamSelectLogoLights.RightLight].gameObject.SetActive(true);
				_menuVariables.LogoLightAnimations[(int)eTeamSelectLogoLights.CenterLight].gameObject.SetActive(false);
			}

			_introAnimFinished = false;
			_player2HasJoined = false;

			if( isSideEnabled( eTeamSelectSide.Left ) ) 
			{
				MenuVariables.LeftGlyphContext.SetTeamSelectGlyphsActive(true);
				MenuVariables.Player1GamerTag.text = UILocalization.kP1.ToUpperAndBold();
				MenuVariables.Player1Indicator.color = kPCColorCode;
			}
			
			if( isSideEnabled( eTeamSelectSide.Right ) ) 
			{
				MenuVariables.RightGlyphContext.SetTeamSelectGlyphsActive(true);

				// In ranked and friendly modes Player 2 is a human opponent and shows the P2 tag
				// until a gamer tag arrives; in other modes the right side is labelled as the CPU.
				if(_screenState == GameFlowContextMgr.ContextUid.eRankedModeContext || _screenState == GameFlowContextMgr.ContextUid.eFriendlyModeContext){
					MenuVariables.Player2GamerTag.text = UILocalization.kP2.ToUpperAndBold();
				}else{
					MenuVariables.Player2GamerTag.text = UILocalization.kCPUName.ToUpperAndBold();
				}
			}

			UpdateRosterSizeLabel();
			UpdateInningsLabel();
			
			// The handler is subscribed on every Setup call. PlayAnim also calls it directly when
			// an animator is missing.
			MenuVariables.OnAnimationFinished += OnAnimationFinished;

			InitTeamPanel( eTeamSelectSide.Left );
			InitTeamPanel( eTeamSelectSide.Right );

			// If either side is missing, the view switches to the single-panel animator and hides
			// the versus logo.
			if( !isSideEnabled(eTeamSelectSide.Left) || !isSideEnabled(eTeamSelectSide.Right) )
			{
				_menuVariables.VsLogoWithLensFlare.SetActive(false);
				_menuVariables.AnimationControllers[0].runtimeAnimatorController = 
					Resources.Load<RuntimeAnimatorController>(kSinglePlayerController);
			}
			else
			{
				_menuVariables.AnimationControllers[0].runtimeAnimatorController = 
					Resources.Load<RuntimeAnimatorController>(kMultiPlayerController);
			}

			// The uniform dictionaries are replaced rather than cleared. The callbacks registered
			// in SetTeamMenuSideDB read these fields when they run, so they see the new instances.
			_leftUniformInfos = new Dictionary<GameObject, UniformSelectionData>();
			_rightUniformInfos = new Dictionary<GameObject, UniformSelectionData>();

			_isOutroAnimPlaying = false;
		}

		protected override void ResolveAssets() 
		{
			_menuVariables = this.uiObject.GetComponent<TeamSelectionVariables>();
		}

		private void OnBackInput( bool isDown, GameFramework.Device device )
		{
			// Back is ignored while game options are open, and release events are ignored too.
			if( _isGameOptionsOpen )
				return;

			if( isDown )
			{
				// Only Player 1's open flag is checked, but both pickers close because Action2
				// opens them together. Otherwise the press leaves the screen: OnBackSelected gets
				// a null source and the outro plays.
				if( _isUniformSelectOpenP1 )
				{
					EnableUniformSelect( false, _teams[0].TeamData, eTeamSelectSide.Left, device );
					EnableUniformSelect( false, _teams[1].TeamData, eTeamSelectSide.Right, device );
				}
				else
				{
					OnBackSelected( null, true );
					PlayOutroAnimations();
				}
			}
		}

		private void OnGenericInput( UIFocusController.GenericInputs input, bool isDown, GameFramework.Device device )
		{
			// Input is dropped while a randomize roll blocks that player, before the intro
			// animation has finished, while the multiplayer lock is set, and from any device that
			// belongs to neither player.
			bool blockInput = ( ( (int)GetPlayingUserFromDevice( device ) == 0 && _blockP1Input ) 
			                   || ( GetPlayingUserFromDevice( device ) == PlayingUser.Player2 && _blockP2Input )
			                   );

			if( isDown && _introAnimFinished && !blockInput && !_multiplayerInputLock ) 
			{
				GameFramework.Device p1Device = GetPlayingUserDevice(PlayingUser.Player1);
				GameFramework.Device p2Device = GetPlayingUserDevice(PlayingUser.Player2);  
				PlayerState p1State = _playerState[(int)PlayingUser.Player1];


				bool isInputFromKnownSource = ( p1Device == device || p2Device == device );

				if( !isInputFromKnownSource )
				{
					return;
				}

				switch( input )
				{
					case UIFocusController.GenericInputs.Action1: 
					{
						// Game options open only if SetScreenState left them enabled; new
						// franchise, standalone postseason and ranked disable them, and friendly
						// enables them only for the lobby creator. _isGameOptionsOpen then blocks
						// back input until UpdateGameSetupLabels runs.
						if( _isGameOptionsEnabled )
						{
							_isGameOptionsOpen = true;
							DispatchEvent( UIEventID.eOpenGameOptions, device );
						}
						break;
					}

					case UIFocusController.GenericInputs.Action2:
					{
						// Action2 toggles both uniform pickers together, keyed on Player 1's flag.
						// Opening sets each flag before its EnableUniformSelect call; closing
						// leaves clearing the flags to EnableUniformSelect.
						if( _uniformSelectionAllowed )
						{
							if( !_isUniformSelectOpenP1 )
							{
								_isUniformSelectOpenP1 = true;
								EnableUniformSelect( _isUniformSelectOpenP1, _teams[0].TeamData, eTeamSelectSide.Left, device );

								_isUniformSelectOpenP2 = true;
								EnableUniformSelect( _isUniformSelectOpenP2, _teams[1].TeamData, eTeamSelectSide.Right, device );
							}
							else
							{
								EnableUniformSelect( false, _teams[0].TeamData, eTeamSelectSide.Left, device );
								EnableUniformSelect( false, _teams[1].TeamData, eTeamSelectSide.Right, device );
							}
						}
						break;
					}

					case UIFocusController.GenericInputs.RightBumper:
					{
						// Next closes any open pickers first, so their centred uniforms are saved
						// into _teams before the event goes out. The event always carries
						// PrimaryDevice, not the device that pressed.
						if( _isUniformSelectOpenP1 )
						{
							EnableUniformSelect( false, _teams[0].TeamData, eTeamSelectSide.Left, device );
							EnableUniformSelect( false, _teams[1].TeamData, eTeamSelectSide.Right, device );
						}

						DispatchEvent( UIEventID.eMobileTeamSelectNextPressed, PrimaryDevice );
						break;
					}

					case UIFocusController.GenericInputs.LeftBumper:
					{	// If this is P1 and he is not ready, and P2 is a computer, inactive or a remote friend, toggle from the left side
						if((int)GetPlayingUserFromDevice(device) == 0 && p1State != PlayerState.eReady && ((p2Device == GameFramework.Device.Ai) || (p2Device == GameFramework.Device.Invalid) || (p2Device == GameFramework.Device.LocalUserCount && _screenState == GameFlowContextMgr.ContextUid.eFriendlyModeContext)))
						{
							ToggleTeamSides(device, eTeamSelectSide.Left);
						}
						else
						{
							ToggleTeamSides(device, eTeamSelectSide.Right);
						}
						break;
					}
				}
			}
		}

		public void Execute( )
		{
		}

		public void ChangeUniform( eTeamSelectSide side, int dir )
		{
			List<List<GameObject>> uniformNav;
			if( side == eTeamSelectSide.Left )
			{
				uniformNav = _leftUniformNav;
			}
			else
			{
				uniformNav = _rightUniformNav;
			}
			UICenterOnChild centerToTeam = (MenuVariables.SideUniScrollViews[(int)side]).gameObject.GetComponent<UICenterOnChild>();
			GameObject currentFocus = centerToTeam.centeredObject;
			// FindIndex returns -1 when the centred object is not in the list, so dir +1 lands on
			// the first uniform and dir -1 on the last.
			int index = uniformNav.FindIndex( x => x[0] == currentFocus );

			// The index wraps only once past either end: any result at or beyond Count becomes 0
			// and any negative one becomes Count - 1, rather than wrapping by remainder. With 5
			// uniforms, index 4 and dir +1 give 5, reset to 0; index 0 and dir -1 give -1, set to
			// 4.
			int newFocus = index + dir;
			if(newFocus >= uniformNav.Count)
			{
				newFocus = 0;
			}
			else if(newFocus < 0)
			{
				newFocus = uniformNav.Count - 1;
			}

			GameObject target = uniformNav[newFocus][0];
			centerToTeam.CenterOn(target.transform);
		}

		public void ChangeTeam( eTeamSelectSide side, int dir )
		{
			// Starts from the renderer of the team stored for the side, not from the scroll view's
			// centred object. It then steps dir places with the same single wrap as ChangeUniform
			// and centres on the target. The view's onCenter callback, set in SetTeamMenuSideDB,
			// is where _teams gets updated.
			GameObject currentFocus = GetRendererFromTeam( _teams[(int)side].TeamData.Team, side );

			int index = _scrollLists[(int)side].Renderers.IndexOf( _scrollLists[(int)side].Renderers.Find( x=> x.gameObject == currentFocus ) );

			int newFocus = index + dir;
			if(newFocus >= _scrollLists[(int)side].Renderers.Count)
			{
				newFocus = 0;
			}
			else if(newFocus < 0)
			{
				newFocus = _scrollLists[(int)side].Renderers.Count-1;
			}
			
			GameObject target = (_scrollLists[(int)side].Renderers[newFocus]).gameObject;
			MenuVariables.SideScrollViews[(int)side].gameObject.GetComponent<UICenterOnChild>().CenterOn(target.transform);
		}

		private IEnumerator RandomizeTeam( PlayingUser playingUser, GameFramework.Device device, eTeamSelectSide side )
		{
			// Random.Range with integer bounds excludes the maximum, so exhibition rolls 0 to 31
			// and other modes 0 to 29. The roll is cast straight to eTeam and must match a team on
			// this side's list for GetRendererFromTeam to return a renderer.
			int maxRange = _screenState == GameFlowContextMgr.ContextUid.eExhibitionModeContext ?  32 : 30;
			int randomRoll  = UnityEngine.Random.Range(0, maxRange);
			eTeam randomTeam = (eTeam)randomRoll;
			GameObject newFocus = GetRendererFromTeam(randomTeam,side);
			MenuVariables.SideScrollViews[(int)side].gameObject.GetComponent<UICenterOnChild>().CenterOn(newFocus.transform);

			// The coroutine finishes in its first step, and it lifts the randomize block on both
			// sides, not only on the side that asked.
			_blockP1Input = false;
			_blockP2Input = false;

			yield break;
		}

		private float GetRollTimeStep( float maxDiff, float curDiff )
		{
			// The step follows a parabola in curDiff. With m = maxDiff / 2 the coefficient is (max
			// - min) / m², so the step equals kMaxTimeToRoll at curDiff 0 and at maxDiff, and
			// kMinTimeToRoll at m. Example with maxDiff 10: m = 5 and the coefficient is 0.08 / 25
			// = 0.0032. curDiff 0 gives 0.0032 × 25 + 0.02 = 0.1, curDiff 2.5 gives 0.0032 × 6.25
			// + 0.02 = 0.04, and curDiff 5 gives 0.02. Values outside 0 to maxDiff exceed the
			// maximum and are clamped to it.
			float midWordWeightValue = maxDiff/2.0f;
			float eleventyCalc = (kMaxTimeToRoll - kMinTimeToRoll)/( -1.0f * midWordWeightValue * (-1.0f * midWordWeightValue) );
			float rollTimeStep = eleventyCalc * ( curDiff - midWordWeightValue ) * ( curDiff - midWordWeightValue ) + kMinTimeToRoll;

			if(rollTimeStep >= kMaxTimeToRoll)
			{
				rollTimeStep = kMaxTimeToRoll;
			}
			else if(rollTimeStep <= kMinTimeToRoll)
			{
				rollTimeStep = kMinTimeToRoll;
			}
			return rollTimeStep;
		}

		public void SetTeamSidePlayingUser(TeamSide teamSide, PlayingUser playingUser)
		{
			// Sets only the given side and leaves the other owner unchanged, unlike the swap in
			// ToggleTeamSides. Team sides other than Home and Away are ignored.
			switch(teamSide)
			{
				case TeamSide.Home :
					_homeTeam = playingUser;
					break;
				case TeamSide.Away :
					_awayTeam = playingUser;
					break;
			}
		}

		public PlayingUser GetPlayingUserForTeamSide(TeamSide teamSide)
		{
			// Any team side other than Home or Away yields PlayingUser.Invalid.
			switch(teamSide)
			{
				case TeamSide.Home :
				{
					return _homeTeam;
				}
				case TeamSide.Away :
				{
					return _awayTeam;
				}
				default : 
				{
					return PlayingUser.Invalid;
				}
			}
		}

		public void Randomize( GameFramework.Device device, eTeamSelectSide side ) 
		{
			// In modes that do not allow random picks, an error sound plays instead. Each side
			// starts a new roll only while its block flag is clear; the flag is set before the
			// coroutine starts and cleared inside it. Sides other than Left and Right are ignored.
			if(_canUserSelectRandom)
			{
				if( side == eTeamSelectSide.Left ) 
				{
					if( !_blockP1Input ) 
					{
						_blockP1Input = true;
						// The coroutine runs on the SimulationDataManager singleton, so it is
						// hosted by that object rather than by this view.
						ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine( RandomizeTeam( PlayingUser.Player1, device, eTeamSelectSide.Left ) );
					}
				} 
				else if( side == eTeamSelectSide.Right ) 
				{
					if( !_blockP2Input ) 
					{
						_blockP2Input = true;
						ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine( RandomizeTeam( PlayingUser.Player2, device, eTeamSelectSide.Right ) );
					}
				}
			}
			else
			{
				UISound.Play(UISound.SoundType.eError, UISound.SoundEvent.eGeneric, true);
			}
		}

		public void ToggleTeamSides( GameFramework.Device device, eTeamSelectSide side ) 
		{
			// When sides are locked, toggles are ignored entirely: no sound, no swap and no RPC.
			if( _sideSelectionIsLockedIn ) 
			{
				return;
			}

			// Left means the toggle came from the away side. The left glyph gets that value and
			// the right glyph its inverse, so the two animate in opposite directions.
			bool currentSideWasAway = side == eTeamSelectSide.Left ;

			UISound.Play( UISound.SoundType.eSelect, UISound.SoundEvent.eSwapHome, true );

			// Swapping the owners, rather than setting them, keeps one player on each side as long
			// as the two owners differed before.
			Utilities.Swap<PlayingUser>( ref _awayTeam, ref _homeTeam );

			MenuVariables.LeftGlyphContext.ToggleSide( currentSideWasAway );
			MenuVariables.RightGlyphContext.ToggleSide( !currentSideWasAway );

			// Input from this device is released only once both glyph animations have stopped.
			ManagerSingleton<SimulationDataManager>.Instance.StartCoroutine( WaitForToggle( device ) );

			// Tells the peer whether local Player 1 is now home. The false argument marks a
			// change, as opposed to the initial sync that FriendSyncing sends.
			ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_SetFriendOpponentTeamSideChange", RPCMode.Others, new object[]{_homeTeam == PlayingUser.Player1, false});
		}

		public void ToggleTeamSideMobile()
		{
			// Swaps the owners only: no sound, glyph animation or RPC, unlike ToggleTeamSides.
			Utilities.Swap<PlayingUser>( ref _awayTeam, ref _homeTeam );
		}

		public void ToggleSearch_RankedOpponent(){
			_menuVariables.MPStatusDisplay.SearchingFor_RankedOpponent();
		}

		public void EndSearch_RankedOpponent(){
			_menuVariables.MPStatusDisplay.StopSearchingFor_Opponent();
		}

		private IEnumerator WaitForToggle( GameFramework.Device device ) 
		{
			// Checks once per frame until neither glyph context is animating, then clears the
			// processing flag of whichever player owns the device.
			while( _menuVariables.LeftGlyphContext.IsAnimating || _menuVariables.RightGlyphContext.IsAnimating ) 
			{
				yield return null;
			}

			FinishProcessingDeviceInput( device );
		}

		public override void Destroy( ) 
		{
			base.Destroy( );
		}
		
		#endregion
		
		////////////////////////////////////////////////////////////////
		#region Public Functions 

		// Set the current screen state for the view
		private void SetScreenState( GameFlowContextMgr.ContextUid state )
		{
			_screenState = state;

			// Exhibition is the only mode where navigation is not solo.
			_soloNavigation = state != GameFlowContextMgr.ContextUid.eExhibitionModeContext;

			_menuVariables.title.text = UILocalization.kSelectTeamLabel;

			// Clears the previous team selection in GameSetup before the branch below writes this
			// mode's teams.
			ManagerSingleton<GlobalData>.Instance.GameSetup.ResetTeamSelectionData();

			ManagerSingleton<PromptsManager>.Instance.Clear( );

			List<ButtonPrompt> newPrompts = new List<ButtonPrompt>();
			
			switch( state ) 
			{
				case GameFlowContextMgr.ContextUid.eExhibitionModeContext:
				{
					newPrompts.Add( new ButtonPrompt( PromptType.eB_Button, UILocalization.kPromptBack ) );
					newPrompts.Add( new ButtonPrompt( PromptType.eX_Button, UILocalization.kPromptGameOptions ) );
					newPrompts.Add( new ButtonPrompt( PromptType.eY_Button, UILocalization.kPromptUniform ) );
					// Exhibition enables random picks and subscribes the swipe handlers for both
					// sides; Hide removes them.
					_canUserSelectRandom = true;
					newPrompts.Add( new ButtonPrompt( PromptType.eRB_Button, UILocalization.kTeamSelectionNext ) );

					_menuVariables.LeftGlyphContext.HideHomeAndAwayArrows();
					_menuVariables.RightGlyphContext.HideHomeAndAwayArrows();

					for( int i = 0; i < (int)eTeamSelectSide.Count; i++ ) 
					{
						_menuVariables.SideSwipeMonitors[i].OnSwipeStarted += OnSwipeStarted;
						_menuVariables.SideSwipeMonitors[i].OnSwipeEnded += OnSwipeEnded;
					}

					_teamSelectMode = TeamSelectComponent.TeamSelectMode.Exhibition;

					// A saved blackboard restores both teams and both uniform indices. When
					// IsLeftSideHome is set, ToggleTeamSides swaps the owners so that, starting
					// from the initial home owner Player2, Player 1 becomes home. That call also
					// plays the swap sound and sends the side-change RPC.
					if(BlackboardData.ShouldUse)
					{
						ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectLeftTeam = BlackboardData.Teams[0];
						ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectRightTeam = BlackboardData.Teams[1];
						_teams[0].UniformSelectedIndex = BlackboardData.UniformIndices[0];
						_teams[1].UniformSelectedIndex = BlackboardData.UniformIndices[1];
						if(BlackboardData.IsLeftSideHome)
						{
							ToggleTeamSides(GetPlayingUserDevice(PlayingUser.Player1), eTeamSelectSide.Left);
						}
					}
					else
					{
						// Without a blackboard, the left team defaults to the user's favourite
						// team and the right team stays as ResetTeamSelectionData left it.
						// Uniforms default to the away index on the left and the home index on the
						// right.
						ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectLeftTeam = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.FavoriteTeam;
						_teams[0].UniformSelectedIndex = (int)TeamSide.Away;
						_teams[1].UniformSelectedIndex = (int)TeamSide.Home;
					}

					break;
				}
				case GameFlowContextMgr.ContextUid.eNewFranchiseContext:
				case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonModeContext:
				{

					newPrompts.Add( new ButtonPrompt( PromptType.eB_Button, UILocalization.kPromptBack ) );
					newPrompts.Add( new ButtonPrompt( PromptType.eRB_Button, UILocalization.kTeamSelectionNext ) );

					_menuVariables.LeftGlyphContext.HideHomeAndAwayBox();
					_menuVariables.LeftGlyphContext.HideHomeAndAwayArrows();	
					_menuVariables.RightGlyphContext.HideHomeAndAwayBox();
					_menuVariables.RightGlyphContext.HideHomeAndAwayArrows();
					_menuVariables.RightGlyphContext.HideTeamSelectArrows();

					// Side choice and uniforms are locked and game options are off, but random
					// picks stay allowed.
					_sideSelectionIsLockedIn = true;
					_uniformSelectionAllowed = false;
					_canUserSelectRandom = true;
					_isGameOptionsEnabled = false;
					_teamSelectMode = TeamSelectComponent.TeamSelectMode.StartNewSeason;
					break;
				}
				case GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext:
				case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonSelectDisplayContext:
				{
					newPrompts.Add( new ButtonPrompt( PromptType.eB_Button, UILocalization.kPromptBack ) );
					newPrompts.Add( new ButtonPrompt( PromptType.eX_Button, UILocalization.kPromptGameOptions ) );
					newPrompts.Add( new ButtonPrompt( PromptType.eY_Button, UILocalization.kPromptUniform ) );
					newPrompts.Add( new ButtonPrompt( PromptType.eRB_Button, UILocalization.kTeamSelectionNext ) );
					
					// Display modes show a fixed matchup from the active season. Arrows, the side
					// toggle and randomize are hidden on both sides, and the title becomes the
					// season hub title.
					_menuVariables.LeftGlyphContext.HideHomeAndAwayArrows();
					_menuVariables.LeftGlyphContext.HideTeamSelectArrows();
					_menuVariables.LeftGlyphContext.DisableHomeAwayButton();
					_menuVariables.LeftGlyphContext.HideRandomizeButton();
					_menuVariables.RightGlyphContext.HideHomeAndAwayArrows();
					_menuVariables.RightGlyphContext.HideTeamSelectArrows();
					_menuVariables.RightGlyphContext.DisableHomeAwayButton();
					_menuVariables.RightGlyphContext.HideRandomizeButton();

					ISeason activeSeason = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;

					// Each glyph shows home when its team is the season's home team, and away
					// otherwise.
					TeamSide userTeamSide = (activeSeason.CurrentUserTeam == activeSeason.HomeTeam)?TeamSide.Home:TeamSide.Away;
					MenuVariables.LeftGlyphContext.TeamSide = userTeamSide;
					MenuVariables.RightGlyphContext.TeamSide = (activeSeason.CompTeam == activeSeason.HomeTeam)?TeamSide.Home:TeamSide.Away;

					_sideSelectionIsLockedIn = true;
					_menuVariables.title.text = UILocalization.kSeasonHubTitle;
					_canUserSelectRandom = false;
					ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectLeftTeam = activeSeason.CurrentUserTeam;
					ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectRightTeam = activeSeason.CompTeam;
					_teamSelectMode = TeamSelectComponent.TeamSelectMode.SeasonPreGame;

					// An All-Star user team always starts on the home uniform index; otherwise the
					// index follows the user's team side. The opponent's uniform index is not set
					// in this branch.
					_teams [ 0 ].UniformSelectedIndex = ( int )( activeSeason.CurrentUserTeam.IsAllStar( ) ? TeamSide.Home : userTeamSide );
					break;
				}
				case GameFlowContextMgr.ContextUid.eRankedModeContext:
				{
					// Ranked locks sides and uniforms, disables game options, starts from the
					// favourite team, and shows Player 1's multiplayer glyphs for the device that
					// Setup assigned earlier.
					newPrompts.Add( new ButtonPrompt( PromptType.eB_Button, UILocalization.kPromptBack ) );
					newPrompts.Add( new ButtonPrompt( PromptType.eA_Button, UILocalization.kPromptReady ) );
					newPrompts.Add( new ButtonPrompt( PromptType.eRB_Button, UILocalization.kTeamSelectionNext ) );
					
					_menuVariables.LeftGlyphContext.HideHomeAndAwayBox();
					_menuVariables.LeftGlyphContext.HideHomeAndAwayArrows();
					_menuVariables.RightGlyphContext.HideHomeAndAwayBox();
					_menuVariables.RightGlyphContext.HideHomeAndAwayArrows();
					_menuVariables.RightGlyphContext.HideTeamSelectArrows();
					
					_sideSelectionIsLockedIn = true;
					_uniformSelectionAllowed = false;
					_canUserSelectRandom = true;
					_isGameOptionsEnabled = false;
					
					ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectLeftTeam = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.FavoriteTeam;

					_teamSelectMode = TeamSelectComponent.TeamSelectMode.OnlineRanked;
					this.MenuVariables.LeftGlyphContext.SetMultiplayerGlyphsActive (GetPlayingUserDevice (PlayingUser.Player1));

					break;
				}
				case GameFlowContextMgr.ContextUid.eFriendlyModeContext:
				{
					newPrompts.Add( new ButtonPrompt( PromptType.eB_Button, UILocalization.kPromptBack ) );
					newPrompts.Add( new ButtonPrompt( PromptType.eA_Button, UILocalization.kPromptReady ) );
					
					// Only the lobby creator sees the game options prompt, and
					// _isGameOptionsEnabled below follows the same flag.
					if (ManagerSingleton<GlobalData>.Instance.GameSetup.IsFriendlyLobbyCreator) {
						newPrompts.Add( new ButtonPrompt( PromptType.eX_Button, UILocalization.kPromptGameOptions ) );
					}	
					
					newPrompts.Add( new ButtonPrompt( PromptType.eY_Button, UILocalization.kPromptUniform ) );
					newPrompts.Add( new ButtonPrompt( PromptType.eRB_Button, UILocalization.kTeamSelectionNext ) );
					
					_menuVariables.LeftGlyphContext.HideHomeAndAwayArrows();
					
					_menuVariables.RightGlyphContext.HideHomeAndAwayArrows();

					// Guest and creator start with opposite uniform indices: the guest has home on
					// the left and away on the right, the creator the reverse.
					if( !ManagerSingleton<GlobalData>.Instance.GameSetup.IsFriendlyLobbyCreator ) {
						_menuVariables.LeftGlyphContext.HideHomeAndAwayArrows();
						_teams[ 0 ].UniformSelectedIndex = (int)TeamSide.Home;
						_teams[ 1 ].UniformSelectedIndex = (int)TeamSide.Away;

					}else{
						_teams[ 0 ].UniformSelectedIndex = (int)TeamSide.Away;
						_teams[ 1 ].UniformSelectedIndex = (int)TeamSide.Home;
					}

					_menuVariables.RightGlyphContext.HideHomeAndAwayArrows();
					_menuVariables.RightGlyphContext.HideTeamSelectArrows();
					
					_uniformSelectionAllowed = true;
					_canUserSelectRandom = true;

					_isGameOptionsEnabled = ManagerSingleton<GlobalData>.Instance.GameSetup.IsFriendlyLobbyCreator;

					ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectLeftTeam = ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.FavoriteTeam;			
					
					_teamSelectMode = TeamSelectComponent.TeamSelectMode.OnlineFriendly;
					this.MenuVariables.LeftGlyphContext.SetMultiplayerGlyphsActive (GetPlayingUserDevice (PlayingUser.Player1));
					// The status display shows a search for the friend until FriendSyncing stops
					// it.
					_menuVariables.MPStatusDisplay.SearchingFor_FriendlyOpponent();
				    break;
				}
				default:
				{
					// Any other context gets only back and select prompts and no team select mode.
					// Flags set by earlier calls are left as they were.
					newPrompts.Add( new ButtonPrompt( PromptType.eB_Button, UILocalization.kPromptBack ) );
					newPrompts.Add( new ButtonPrompt( PromptType.eA_Button, UILocalization.kPromptSelect ) );
					_teamSelectMode = TeamSelectComponent.TeamSelectMode.None;
					break;
				}
			}
			ManagerSingleton<PromptsManager>.Instance.Set( newPrompts );
		}

		private void UpdateRosterSizeLabel() 
		{
			string rosterLabel = UILocalization.kClassicLabel;
			// Example: RosterSize 25 gives the full label followed by 25. Any other value, such as
			// 20, gives the classic label followed by 20.
			if( ManagerSingleton<GlobalData>.Instance.RosterSize == kDefaultTeamSize ) 
			{
				rosterLabel = UILocalization.kFullLabel;
			}
			MenuVariables.RosterSize.text = string.Format( "{0} {1}", rosterLabel, ManagerSingleton<GlobalData>.Instance.RosterSize );
		}

		private void UpdateInningsLabel() 
		{
			int inningLength = ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings;
			// Franchise and postseason always show kDefaultInningCount. Example for other modes:
			// NbInnings 1 gives "1" with the singular label, and 3 gives "3" with the plural
			// label.
			switch( ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode ) 
			{
				case eGameMode.Franchise:
				case eGameMode.Postseason:
				{
					inningLength = kDefaultInningCount;
					break;
				}
				default:
				{
					inningLength = ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings;	//Default for Exhibition, Friendly, Ranked, etc.
					break;
				}
			}
			string inningsLabel = inningLength == 1 ? UILocalization.kInning : UILocalization.kInnings;
			MenuVariables.GameLength.text = string.Format( "{0} {1}", inningLength, inningsLabel );
		}

		public void UpdateGameSetupLabels()
		{
			// Refreshes both labels after game options change. It then clears _isGameOptionsOpen
			// so back input works again, and re-adds the input listeners.
			UpdateRosterSizeLabel();
			UpdateInningsLabel();
			_isGameOptionsOpen = false;
			ActivateInputs();
		}

		private void SetTeamMenuSideDB( eTeamSelectSide side, List<TeamData> teamDataList, GameObject teamPanel ) 
		{
			PlayingUser playingUser;
			GameFramework.Device playingDevice;

			int sideIndex = (int)side;
			// Left always belongs to Player1 on UnityInputDevice1 and right to Player2 on Ai. This
			// overrides whatever device Setup was given for that player.
			if( side == eTeamSelectSide.Left ) 
			{
				playingUser = PlayingUser.Player1;
				playingDevice = GameFramework.Device.UnityInputDevice1;
			}
			else
			{
				playingUser = PlayingUser.Player2;
				playingDevice = GameFramework.Device.Ai;
			}
			SetPlayingUserDevice( playingUser, playingDevice );

			_teamNavs[ sideIndex ] = new List<List<GameObject>>( );
			_teamInfos[ sideIndex ] = new Dictionary<GameObject, TeamData>( );
			// The scroll list gets one renderer per team, so Renderers[i] pairs with
			// teamDataList[i] in the loop below.
			_scrollLists[ sideIndex ] = new UIScrollList<TeamData>( teamPanel, _menuVariables.TeamSelectionRenderer, teamDataList.Count, kButtonDelta, false );
			_scrollLists[ sideIndex ].SetData( teamDataList );

			// Teams can be chosen only in these modes. In the franchise and postseason display
			// modes the renderers stay unclickable.
			bool isSelectable = _screenState == GameFlowContextMgr.ContextUid.eExhibitionModeContext
									|| _screenState == GameFlowContextMgr.ContextUid.eRankedModeContext 
									|| _screenState == GameFlowContextMgr.ContextUid.eFriendlyModeContext  
									|| _screenState == GameFlowContextMgr.ContextUid.eStandAlonePostSeasonModeContext
									|| _screenState == GameFlowContextMgr.ContextUid.eNewFranchiseContext;

			// Fill Data-based Renderers into a scroll list
			for( int i = 0; i < teamDataList.Count; i++ ) 
			{
				GameObject item = _scrollLists[ sideIndex ].Renderers[ i ].gameObject;
				if( !isSelectable ) 
				{	// If we can't select teams, do not allow Teams to be pressed, nor the side press zone
					item.GetComponent<BoxCollider>().enabled = false;
					_menuVariables.SidePressZones[(int)side].GetComponent<BoxCollider>().enabled = false;
				} 
				else
				{	// Otherwise, make the team renderers clickable and the swipe monitor active,
					// but make the side press zone un-clickable
					item.GetComponent<BoxCollider>().enabled = true;
					_menuVariables.SidePressZones[(int)side].GetComponent<BoxCollider>().enabled = false;
					MenuVariables.SideSwipeMonitors[(int)side].enabled = true;
				}
				TeamSelectRenderer teamRenderer = item.GetComponent<TeamSelectRenderer>( );
				teamRenderer.SetData( teamDataList[ i ] );
				teamRenderer.SetTeamTexture( );
				_teamNavs[ sideIndex ].Add( new List<GameObject>{ item } );
				// Each renderer GameObject becomes a key in _teamInfos. Dictionary.Add throws on a
				// repeated key, so each renderer may appear only once.
				_teamInfos[ sideIndex ].Add( item, teamDataList[ i ] );
			}
			// Set the wrap content size and reposition properly
			MenuVariables.SideScrollViews[(int)side].enabled = true;
			MenuVariables.SideScrollViews[(int)side].gameObject.layer = LayerMask.NameToLayer(_sideLayerData[sideIndex]);
			MenuVariables.SideScrollViews[(int)side].gameObject.GetComponent<UIGrid>().Reposition( );
			MenuVariables.SideScrollViews[(int)side].gameObject.GetComponent<UIWrapContent>().SortBasedOnScrollMovement( );
			// Runs when the view settles on a team. It recolours the panel from that team's
			// colours and stores the centred team in this side's player entry. It then dispatches
			// eItemSelection with that player's data, plays a highlight sound and updates the name
			// labels. Objects without a TeamSelectRenderer are ignored.
			MenuVariables.SideScrollViews[(int)side].gameObject.GetComponent<UICenterOnChild>().onCenter = delegate( GameObject teamCentered )
			{
				TeamSelectRenderer teamRenderer = teamCentered.GetComponent<TeamSelectRenderer>( );
				if( teamRenderer != null )
				{
					_menuVariables.TeamPanelVariables[ side ].BackgroundTexture.color = 
						ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[ (int)teamRenderer.Data.Team ].PrimaryColor;

					List<UITexture> spinningBarTextures = new List<UITexture>(_menuVariables.TeamPanelVariables[ side ].AnimatedVerticalBarContainer.GetComponentsInChildren<UITexture>());

					foreach(UITexture tex in spinningBarTextures)
					{
						tex.color = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[ (int)teamRenderer.Data.Team ].Tint1Color;
					}

					TeamSelectionData data = _teams[(int)playingUser];
					
					Dictionary<GameObject, TeamData> teamInfoSender = _teamInfos[ (int)side ]; 
					_teams[(int)playingUser].TeamData = teamInfoSender[teamCentered];

					// auto select All-Stars
					if(teamInfoSender[teamCentered].IsAllStar)
					{
						// Uniform id 0 maps to the home uniform in GetUnifromDataFromId, and that
						// is the only uniform All-Star teams are given there.
						_teams[(int)playingUser].UniformSelectedIndex = 0;
					}

					Game.EventData.ItemSelectionData selectionData = new Game.EventData.ItemSelectionData( playingDevice, data );
					this.DispatchEvent( UIEventID.eItemSelection, selectionData );					

					UISound.Play( UISound.SoundType.eHighlight, UISound.SoundEvent.eGeneric, true );

					SetFocusedVisuals( side, teamRenderer.Data, teamRenderer.Data.Id );
				}
			};

			// Confirms the uniform centred in this side's picker: its Id becomes the side's
			// selection and the glyph label reads equipped.
			EventDelegate.Add( MenuVariables.SideUniformSelectButtons[ sideIndex ].onClick, () =>
			{
				GameObject currentUniformCentered = MenuVariables.SideUniScrollViews[ sideIndex ].GetComponent<UICenterOnChild>().centeredObject;

				if(side == eTeamSelectSide.Left)
				{
					_teams[ sideIndex ].UniformSelectedIndex = _leftUniformInfos[ currentUniformCentered ].Id;
					MenuVariables.LeftGlyphContext.SetSelectLabel(UILocalization.kEquipped);
				}
				else
				{
					_teams[ sideIndex ].UniformSelectedIndex = _rightUniformInfos[ currentUniformCentered ].Id;
					MenuVariables.RightGlyphContext.SetSelectLabel(UILocalization.kEquipped);
				}
			});
			
			// Disable centering while dragging
			MenuVariables.SideScrollViews[ sideIndex ].onDragStarted = () =>
			{
				MenuVariables.SideScrollViews[ sideIndex ].GetComponent<UICenterOnChild>().enabled = false;
			};
			// Centring resumes only once the scroll view stops moving, so the snap to the nearest
			// team, and its onCenter update, happen after a drag rather than during it.
			MenuVariables.SideScrollViews[ sideIndex ].onStoppedMoving = () =>
			{
				MenuVariables.SideScrollViews[ sideIndex ].GetComponent<UICenterOnChild>().enabled = true;
			};
		}

		public void OnSwipeStarted( UISwipeMonitor mntr, int swipeId, Vector2 swipePos )
		{
			// Monitors are told apart by Unity instance id; a monitor that matches neither side is
			// ignored.
			if( mntr.GetInstanceID() == _menuVariables.SideSwipeMonitors[ (int)eTeamSelectSide.Left ].GetInstanceID() )
			{
				_sideSwipeCache[ (int)eTeamSelectSide.Left ] = swipePos.y;
			}
			else if( mntr.GetInstanceID() == _menuVariables.SideSwipeMonitors[ (int)eTeamSelectSide.Right ].GetInstanceID() )
			{
				_sideSwipeCache[ (int)eTeamSelectSide.Right ] = swipePos.y;
			}
		}
		public void OnSwipeEnded( UISwipeMonitor mntr, int swipeId, Vector2 swipePos )
		{
			if( mntr.GetInstanceID() == _menuVariables.SideSwipeMonitors[ (int)eTeamSelectSide.Left ].GetInstanceID() )
			{
				// Directions are mirrored between the sides. A swipe ending at a larger y calls
				// ScrollDown on the left but ScrollUp on the right. Equal start and end y scroll
				// neither way.
				if( swipePos.y > _sideSwipeCache[ (int)eTeamSelectSide.Left ] )
				{
					_menuVariables.LeftGlyphContext.ScrollDown();
				}
				else if( swipePos.y < _sideSwipeCache[ (int)eTeamSelectSide.Left ] )
				{
					_menuVariables.LeftGlyphContext.ScrollUp();
				}
				_sideSwipeCache[ (int)eTeamSelectSide.Left ] = 0.0f;
			}
			else if( mntr.GetInstanceID() == _menuVariables.SideSwipeMonitors[ (int)eTeamSelectSide.Right ].GetInstanceID() )
			{
				if( swipePos.y > _sideSwipeCache[ (int)eTeamSelectSide.Right ] )
				{
					_menuVariables.RightGlyphContext.ScrollUp();
				}
				else if( swipePos.y < _sideSwipeCache[ (int)eTeamSelectSide.Right ] )
				{
					_menuVariables.RightGlyphContext.ScrollDown();
				}
				_sideSwipeCache[ (int)eTeamSelectSide.Right ] = 0.0f;
			}
		}

		public void EnableUniformSelect( 	bool enabled, 
										TeamData team, 
										eTeamSelectSide side, 
										GameFramework.Device device)
		{
			List<List<GameObject>> _uniformNav;
			int sideIndex = (int)side;
			GameObject uniformSelect;
			TeamSelectGlyphContext glyphContext;

			Dictionary<GameObject, UniformSelectionData> listData;

			PlayingUser thisTeamPlayer;

			// The side decides the nav list, picker object, glyph context, uniform dictionary and
			// player: left is Player1, right is Player2.
			if( side == eTeamSelectSide.Left ) 
			{
				_uniformNav = _leftUniformNav;
				uniformSelect = _menuVariables.LeftUniformSelect;
				glyphContext = _menuVariables.LeftGlyphContext;
				listData = _leftUniformInfos;
				thisTeamPlayer = PlayingUser.Player1;
			}
			else
			{
				_uniformNav = _rightUniformNav;
				uniformSelect = _menuVariables.RightUniformSelect;
				glyphContext = _menuVariables.RightGlyphContext;
				listData = _rightUniformInfos;
				thisTeamPlayer = PlayingUser.Player2;
			}

			List<UniformSelectionData> _uniformData = new List<UniformSelectionData>( );

			if( enabled ) 
			{
				// Opening clears the side's dictionary and disables both press zones, so taps
				// cannot change teams while the picker is up.
				listData.Clear( );
				for( int i = 0; i < (int)eTeamSelectSide.Count; i++ ) 
				{
					((MenuVariables.SidePressZones[i]).GetComponent<BoxCollider>()).enabled = false;
				}
	
				// Populate uniform selection with available uniforms of the current team, starting at the selected one
				int selectedIndex = _teams [ ( int )thisTeamPlayer ].UniformSelectedIndex;

				// The list is rotated to start at the current selection. With 5 uniforms and
				// selected index 2, the ids come out 2, 3, 4, 0, 1. The first child is therefore
				// the equipped uniform, which is why the view centres on child 0 and shows
				// _uniformData[0]. If the index is at or past the length, the first loop adds
				// nothing and the second adds ids 0 up to index - 1. The length comes from the
				// player's stored team, while the ids are built for the team argument.
				for( int i = selectedIndex; i < eUniformExtension.GetLength( _teams [ ( int )thisTeamPlayer ].TeamData.IsAllStar ); i++ )
				{
					_uniformData.Add( GetUnifromDataFromId( i, team.Team ) );
				}
				
				for( int i = 0; i < selectedIndex; i++ ) 
				{
					_uniformData.Add(  GetUnifromDataFromId( i, team.Team ) );
				}

				for( int i = 0; i < _uniformData.Count; i++ ) 
				{
					// One renderer per uniform is created under the scroll view. Each becomes both
					// a nav entry and a dictionary key, so the callbacks can map it back to its
					// data.
					GameObject uniformItem = NGUITools.AddChild( MenuVariables.SideUniScrollViews[sideIndex].gameObject, MenuVariables.UniformSelectionRenderer );
					UniformSelectRenderer renderer = uniformItem.GetComponent<UniformSelectRenderer>( );
					renderer.SetData( _uniformData[i] );
					renderer.SetUniformTexture( _uniformData[i].Uniform );
					_uniformNav.Add( new List<GameObject>{ uniformItem } );
					listData.Add( uniformItem, _uniformData[ i ] );
				}

				GameObject uniformItemChild = MenuVariables.SideUniScrollViews[sideIndex].transform.GetChild(0).gameObject;
				// This is the same dictionary as listData; the centring callback below captures
				// it.
				Dictionary<GameObject, UniformSelectionData> currentUniformInfo = GetUniformInfoFromSide(side);

				MenuVariables.SideUniScrollViews[sideIndex].gameObject.GetComponent<UIGrid>().Reposition( );
				MenuVariables.SideUniScrollViews[sideIndex].gameObject.GetComponent<UIWrapContent>().SortBasedOnScrollMovement( );
				MenuVariables.SideUniScrollViews[sideIndex].gameObject.GetComponent<UICenterOnChild>().onCenter = delegate( GameObject uniformCentered )
				{
					UniformSelectRenderer uniformRenderer = uniformCentered.GetComponent<UniformSelectRenderer>( );
					if( uniformRenderer != null ) 
					{
						SetUniformFocusedVisuals( side, currentUniformInfo[uniformCentered], currentUniformInfo[uniformCentered].Id);

						UISound.Play( UISound.SoundType.eHighlight, UISound.SoundEvent.eGeneric, true );
					} 
				};
				MenuVariables.SideUniScrollViews[sideIndex].GetComponent<UICenterOnChild>().CenterOn( uniformItemChild.transform );
				SetUniformFocusedVisuals(side, _uniformData[0], _uniformData[0].Id);

				MenuVariables.SideUniScrollViews[sideIndex].onDragStarted = () =>
				{
					MenuVariables.SideUniScrollViews[sideIndex].GetComponent<UICenterOnChild>().enabled = false;
				};
				MenuVariables.SideUniScrollViews[sideIndex].onStoppedMoving = () =>
				{
					MenuVariables.SideUniScrollViews[sideIndex].GetComponent<UICenterOnChild>().enabled = true;
				};
				// Scrolling is enabled only when there is more than one uniform to choose from.
				MenuVariables.SideUniScrollViews[sideIndex].enabled = _uniformData.Count > 1;

				uniformSelect.GetComponent<UIPanel>().alpha = 1;
				if(_screenState == GameFlowContextMgr.ContextUid.eStandAlonePostSeasonSelectDisplayContext || _screenState == GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext )
				{	// disable the opponent's uniform scrolling since user CANNOT change the Opponent team or uniform selection
					this.MenuVariables.SideUniScrollViews[1].enabled = false;
				}
			} 
			else if( uniformSelect.activeSelf ) 
			{
				// Closing happens only when the picker object is active. The centred uniform's Id
				// becomes the selection, indexed by side, so closing also confirms the choice.
				GameObject uniformItem = MenuVariables.SideUniScrollViews[sideIndex].GetComponent<UICenterOnChild>().centeredObject;
				_teams[sideIndex].UniformSelectedIndex =  listData[ uniformItem ].Id;

				uniformSelect.GetComponent<UIPanel>().alpha = 0;



				if( _uniformNav != null ) 
				{
					_uniformNav.Clear( );
				}

				foreach( GameObject obj in listData.Keys ) 
				{
					UniformSelectRenderer renderer = obj.GetComponent<UniformSelectRenderer>(); 
					if( renderer != null ) 
					{
						renderer.UnloadUniformTexture( );
					}
				}
				listData.Clear( );

				// Spring motion is stopped, the view is moved back to y 0 and the clip offset is
				// zeroed, so the next opening starts aligned.
				MenuVariables.SideUniScrollViews[sideIndex].DisableSpring();
				MenuVariables.SideUniScrollViews[sideIndex].gameObject.transform.localPosition = new Vector3( 
					MenuVariables.SideUniScrollViews[sideIndex].gameObject.transform.localPosition.x, 
					0.0f, 
					MenuVariables.SideUniScrollViews[sideIndex].gameObject.transform.localPosition.z);
				MenuVariables.SideUniScrollViews[sideIndex].GetComponent<UIPanel>().clipOffset = new Vector2( 0, 0);

				// Object.Destroy takes effect after the current frame's update, so childCount and
				// GetChild(i) stay stable while this loop runs and every child is removed.
				for (int i = 0; i < MenuVariables.SideUniScrollViews[sideIndex].gameObject.transform.childCount; i++)
				{
					MonoBehaviour.Destroy(MenuVariables.SideUniScrollViews[sideIndex].gameObject.transform.GetChild(i).gameObject);
				}

				if( side == eTeamSelectSide.Left ) 
				{
					_isUniformSelectOpenP1 = false;
				}
				else
				{
					_isUniformSelectOpenP2 = false;
				}

				// In exhibition the other side's press zone is re-enabled; the closing side's own
				// zone stays off.
				if( _screenState == GameFlowContextMgr.ContextUid.eExhibitionModeContext )
				{
					(MenuVariables.SidePressZones[(int)eTeamSelectSideExtension.GetOtherSide(side)]).GetComponent<BoxCollider>().enabled = true;
				}
				UISound.Play( UISound.SoundType.eBack, UISound.SoundEvent.eUnready, true );
			}

			// Uniform glyphs show only while opening. In the franchise and postseason display
			// modes they show only for the left side, because the opponent's uniform cannot be
			// changed there.
			bool isLocalSelect = (((_screenState == GameFlowContextMgr.ContextUid.eStandAlonePostSeasonSelectDisplayContext
								|| _screenState == GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext) 
									&& side == eTeamSelectSide.Left) 
								|| (_screenState != GameFlowContextMgr.ContextUid.eStandAlonePostSeasonSelectDisplayContext
								&& _screenState != GameFlowContextMgr.ContextUid.eFranchiseTeamSelectDisplayContext))
								&& enabled;
			
			glyphContext.SetUniformSelectGylphsActive(isLocalSelect);

		}

		private UniformSelectionData GetUnifromDataFromId( int id, eTeam team ) 
		{
			UniformSelectionData data;

			// All-Star Uniform Data
			if( team.IsAllStar() )
			{
				switch( id )
				{
					default: data = new UniformSelectionData( id, ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo( team ).HomeUniform, UILocalization.kHomeUniformLabel ); break;
				}
			}

			// Regular Uniform Data
			else
			{
				// Regular teams: 0 is home, 1 is away, and 2 to 4 are the first three alternates
				// with their own labels. Any other id falls back to home, so an out-of-range index
				// still yields a uniform.
				switch( id ) 
				{
					case 0: data = new UniformSelectionData( id, ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo( team ).HomeUniform, UILocalization.kHomeUniformLabel ); break;
					case 1: data = new UniformSelectionData( id, ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo( team ).AwayUniform, UILocalization.kAwayUniformLabel ); break;
					case 2: data = new UniformSelectionData( id, ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo( team ).AlternateUniforms[ 0 ], UILocalization.kAlternateUniformLabel ); break;
					case 3: data = new UniformSelectionData( id, ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo( team ).AlternateUniforms[ 1 ], UILocalization.kAlternate02UniformLabel ); break;
					case 4: data = new UniformSelectionData( id, ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo( team ).AlternateUniforms[ 2 ], UILocalization.kRetroUniformLabel ); break;
					default: data = new UniformSelectionData( id, ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo( team ).HomeUniform, UILocalization.kHomeUniformLabel ); break;
				}
			}
			
			return data;
		}

		private void InitializePlayers( System.Object obj )
		{
			// In friendly mode this asks the peer to start syncing, and in every mode it marks
			// setup as finished. Ranked reaches this through the InitializeMenuInput barrier;
			// other modes call it directly.
			if( _screenState == GameFlowContextMgr.ContextUid.eFriendlyModeContext )
			{
				ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_ReadyToSync_Remote", RPCMode.Others, new object[]{});
			}
			_setupFinished = true;
		}

		public void SendRosterToOpponent( eTeam localTeam, bool useDH )
		{
			int sideValue;
			// The local side is home when Player1 owns home. That side's roster type decides which
			// version of the team's pitchers is serialised for the peer.
			if( _homeTeam == PlayingUser.Player1 )
			{
				sideValue = (int)TeamSide.Home;
			}
			else
			{
				sideValue = (int)TeamSide.Away;
			}

			TeamSide teamSide = (TeamSide)sideValue;
			eRosterType rosterType = ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType( teamSide );
			RBITeam team = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam( localTeam, rosterType );
			string pitcherList = team.ConvertPitchersToOnlineData();
			ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_UpdateOpponentPitchers", RPCMode.Others, new object[]{(int)localTeam, pitcherList});
		}

		private void OnOnlineRostersSynced( System.Object obj )
		{
			DispatchEvent(UIEventID.eOnlineRostersSynced, this);
		}
		
		public GameFramework.Device GetPlayingUserDevice( PlayingUser playingUser )
		{
			// (int)playingUser indexes _teams directly, so any value that is not a valid index
			// into the two-element array throws IndexOutOfRangeException.
			return _teams[ (int)playingUser ].Device;
		}

		private void SetPlayingUserDevice( PlayingUser playingUser, GameFramework.Device device )
		{
			_teams[ (int)playingUser ].Device = device;
		}

		private PlayingUser GetPlayingUserFromSide( eTeamSelectSide side ) 
		{
			if(side == eTeamSelectSide.Left) 
			{
				return PlayingUser.Player1;
			}
			return PlayingUser.Player2;
		}

		private Dictionary<GameObject, UniformSelectionData> GetUniformInfoFromSide( eTeamSelectSide side ) 
		{
			Dictionary<GameObject, UniformSelectionData> uniformInfo;

			if(side == eTeamSelectSide.Left) 
			{
				uniformInfo = _leftUniformInfos;
			}
			else
			{
				uniformInfo = _rightUniformInfos;
			}

			return uniformInfo;
		}

		private GameObject GetRendererFromTeam( eTeam team, eTeamSelectSide side ) 
		{
			// Linear search that returns the first renderer whose team matches, or null when the
			// team is not in this side's list. foreach over a null dictionary throws, which
			// happens if the side was never enabled.
			Dictionary<GameObject, TeamData> teamInfo = _teamInfos[ (int)side ];
			foreach( KeyValuePair<GameObject, TeamData> keyValue in teamInfo ) 
			{
				if( keyValue.Value.Team == team ) 
				{
					return keyValue.Key;
				}
			}
			return null;
		}

		private GameObject GetUniformRendererFromId( int id, eTeamSelectSide side ) 
		{
			// Same search over the side's uniform dictionary, by uniform id; returns null when no
			// renderer has that id.
			Dictionary<GameObject, UniformSelectionData> uniformInfo = GetUniformInfoFromSide( side );
			foreach( KeyValuePair<GameObject, UniformSelectionData> keyValue in uniformInfo ) 
			{
				if( keyValue.Value.Id == id ) 
				{
					return keyValue.Key;
				}
			}
			return null;
		}
		
		public PlayingUser GetPlayingUserFromDevice( GameFramework.Device device )
		{
			// Returns Invalid when no player owns the device. A match on Player1 while Player1 is
			// ready does not stop the search, so a Player2 on the same device is returned instead.
			// For Ai input, when Player1 is on Ai and ready, the result is Player2 even if Player2
			// uses another device.
			PlayingUser playingUser = PlayingUser.Invalid;
			for( PlayingUser i = PlayingUser.Player1; i <= PlayingUser.Player2; i = (PlayingUser)( (int)i + 1 ) ) 
			{
				GameFramework.Device playingUserDevice = GetPlayingUserDevice( i );
				if( playingUserDevice == device ) 
				{
					playingUser = i;
					if( 	playingUser != PlayingUser.Player1
						|| _playerState[ (int)PlayingUser.Player1 ] != PlayerState.eReady ) 
					{
						break;
					}
				} 
				else if( device == GameFramework.Device.Ai ) 
				{
					if( GetPlayingUserDevice( PlayingUser.Player1 ) == device ) 
					{
						playingUser = i;
						break;
					}
				}
			}
			return playingUser;
		}

		protected void OnUniformLeftScrollListEvent( eScrollListEvents scrollListEvent, UIScrollList<UniformSelectionData> scrollList, GameFramework.Device device, object obj ) 
		{
		}

		protected void OnUniformRightScrollListEvent( eScrollListEvents scrollListEvent, UIScrollList<UniformSelectionData> scrollList, GameFramework.Device device, object obj ) 
		{
		}

		public void FinishProcessingDeviceInput( GameFramework.Device device )
		{
			// Player1 is checked first, so a device shared by both players clears only Player1's
			// flag.
			if( device == GetPlayingUserDevice( PlayingUser.Player1 ) )
			{
				_processingInputP1 = false;
			}
			else if( device == GetPlayingUserDevice( PlayingUser.Player2 ) )
			{
				_processingInputP2 = false;
			}
		}

		private void SetFocusedVisuals( eTeamSelectSide side, TeamData teamData, int index ) 
		{
			if( side == eTeamSelectSide.Left )
			{
				_menuVariables.LeftTeamName.text = teamData.TeamName.ToUpperAndBold();
				_menuVariables.LeftTeamLoc.text = teamData.TeamCity.ToUpperAndBold();
			}
			else
			{
				_menuVariables.RightTeamName.text = teamData.TeamName.ToUpperAndBold();
				_menuVariables.RightTeamLoc.text = teamData.TeamCity.ToUpperAndBold();
			}
		}

		private void SetUniformFocusedVisuals( eTeamSelectSide side, UniformSelectionData uniformData, int index ) {

			TeamSelectGlyphContext context;
			if(side == eTeamSelectSide.Left) 
			{
				context = _menuVariables.LeftGlyphContext;
			}
			else
			{
				context = _menuVariables.RightGlyphContext;
			}

			context.SetUniformLabel(uniformData.Label);
			string labelPrompt = string.Empty;
			// The prompt reads equipped only for the stored selection of the entry that matches
			// the side's index.
			if( index == _teams[ (int)side ].UniformSelectedIndex ) 
			{
				labelPrompt = UILocalization.kEquipped;
			}
			else
			{
				labelPrompt = UILocalization.kPromptSelect;
			}
			context.SetSelectLabel(labelPrompt);
		}
		
		private void InitTeamPanel( eTeamSelectSide side ) 
		{
			if( !isSideEnabled( side ) ) 
			{
				return;
			}
			
			// Centres the side on the team that GameSetup holds for it and applies that team's
			// colours directly, so the panel is coloured without waiting for a centring callback.
			// A team missing from the side's list gives a null renderer here.
			eTeam team = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamSelectTeamFromSide( side );
			GameObject teamItem = GetRendererFromTeam( team, side );

			MenuVariables.SideScrollViews[ (int)side ].GetComponent<UICenterOnChild>().CenterOn( teamItem.transform );
			_menuVariables.TeamPanelVariables[ side ].BackgroundTexture.color = 
				ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[ (int)team ].PrimaryColor;

			List<UITexture> spinningBarTextures = new List<UITexture>(_menuVariables.TeamPanelVariables[ side ].AnimatedVerticalBarContainer.GetComponentsInChildren<UITexture>());
			
			foreach(UITexture tex in spinningBarTextures)
			{
				tex.color = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[ (int)team ].Tint1Color;
			}
		}
		
		private void PlayAnim( TeamSelectionVariables.eAnimationControllers animationController, TeamSelectionVariables.eAnimationList animationType )
		{
			// A missing animator reports the clip as finished at once, so the intro and unfocus
			// handling still run.
			if( _menuVariables.AnimationControllers[ (int)animationController ] != null )
			{
				_menuVariables.AnimationControllers[ (int)animationController ].SetInteger("Transition", (int)animationType);
			}
			else
			{
				OnAnimationFinished( animationType );
			}
		}

		public void PlayIntroAnimations() 
		{
			int numAnimators = _menuVariables.AnimationControllers.Length;
			for( int i = 0; i < numAnimators; i++ ) 
			{
				// Every animator is driven with Transition set to 1, without the null check that
				// PlayAnim makes.
				_menuVariables.AnimationControllers[ i ].SetInteger( "Transition", 1);
			}
		}

		public void PlayOutroAnimations() 
		{
			// Set first so an Unfocus finish that arrives meanwhile does not start the outro
			// again. OnAnimationFinished clears it when the Outro clip ends.
			_isOutroAnimPlaying = true;

			int numAnimators = _menuVariables.AnimationControllers.Length;
			for( int i = 0; i < numAnimators; i++ ) 
			{
				_menuVariables.AnimationControllers[ i ].Play("Outro", 0);
			}
		}

		public IEnumerator PlayLogoLightAnimations() 
		{
			// With one side, the centre light plays for the team centred on side 0. With two, each
			// side's light index equals its side index. The coroutine then waits two seconds, so
			// callers that yield on it resume after the lights.
			if( !isSideEnabled( eTeamSelectSide.Left ) || !isSideEnabled( eTeamSelectSide.Right ) )
			{
				GameObject centeredObj = MenuVariables.SideScrollViews[ 0 ].GetComponent<UICenterOnChild>().centeredObject;
				TeamSelectRenderer teamRenderer = centeredObj.GetComponent<TeamSelectRenderer>( );
				if( teamRenderer != null ) 
				{
					teamRenderer.SetTeamGlowState(true);
				}
				MenuVariables.LogoLightAnimations[(int)eTeamSelectLogoLights.CenterLight].Stop();
				MenuVariables.LogoLightAnimations[(int)eTeamSelectLogoLights.CenterLight].Play();
			}
			else
			{
				for( int i = 0; i < 2; i++ ) 
				{
					GameObject centeredObj = MenuVariables.SideScrollViews[ i ].GetComponent<UICenterOnChild>().centeredObject;
					TeamSelectRenderer teamRenderer = centeredObj.GetComponent<TeamSelectRenderer>( );
					if( teamRenderer != null ) 
					{
						teamRenderer.SetTeamGlowState(true);
					}
					MenuVariables.LogoLightAnimations[i].Stop();
					MenuVariables.LogoLightAnimations[i].Play();
				}
			}
			yield return new WaitForSeconds( 2.0f );
		}

		public void BlockAllInput()
		{
			// Disables all prompts, both press zones and both team scroll views, and removes the
			// toggle and randomize controls from both glyph contexts.
			ManagerSingleton<PromptsManager>.Instance.SetUsableAllPrompts( false );

			for( int i = 0; i < (int)eTeamSelectSide.Count; i++ ) 
			{
				_menuVariables.SidePressZones[(int)i].GetComponent<BoxCollider>().enabled = false;
				_menuVariables.SideScrollViews[(int)i].enabled = false;
			}

			_menuVariables.LeftGlyphContext.DisableSideToggle();
			_menuVariables.LeftGlyphContext.HideRandomizeButton();
			_menuVariables.RightGlyphContext.DisableSideToggle();
			_menuVariables.RightGlyphContext.HideRandomizeButton();
		}
		
		private void OnAnimationFinished( TeamSelectionVariables.eAnimationList clip ) 
		{
			switch( clip ) 
			{
				case TeamSelectionVariables.eAnimationList.Intro:
				{
					// Devices are read before the switch, so InitializePlayers receives the values
					// from before Player2 is reassigned.
					GameFramework.Device p1Device = GetPlayingUserDevice(PlayingUser.Player1);
					GameFramework.Device p2Device = GetPlayingUserDevice(PlayingUser.Player2);
					
					switch( _screenState ) 
					{
						case GameFlowContextMgr.ContextUid.eFriendlyModeContext:
						{
							// Online modes give Player2 the LocalUserCount device. The rest of the
							// view treats that device as the remote opponent: OnGenericInput's
							// left-bumper rule, the hover and select guards, and the incoming
							// handlers.
							SetPlayingUserDevice( PlayingUser.Player2, GameFramework.Device.LocalUserCount );
							InitializePlayers( new object[]{p1Device, p2Device} );
							break;
						}
						
						case GameFlowContextMgr.ContextUid.eRankedModeContext:
						{
							SetPlayingUserDevice( PlayingUser.Player2, GameFramework.Device.LocalUserCount );
							// Ranked waits for the InitializeMenuInput barrier before
							// InitializePlayers runs, so _setupFinished becomes true only after
							// that barrier has passed.
							MultiplayerManager.NewBarrier( MultiplayerManager.BarrierId.InitializeMenuInput, InitializePlayers, new object[]{p1Device, p2Device} );
							break;
						}
						default:
						{
							InitializePlayers( new object[]{ p1Device, GameFramework.Device.Ai } );
							break;
						}
					}

					// OnGenericInput ignores everything until _introAnimFinished is true. In
					// ranked mode the barrier may still be pending at this point.
					DispatchEvent(UIEventID.eScreenEntered, this);
					ActivateInputs();
					_introAnimFinished = true;
					break;
				}
	
				case TeamSelectionVariables.eAnimationList.Outro:
				{
					_outroAnimFinished = true;
					_isOutroAnimPlaying = false;
					break;
				}
	
				case TeamSelectionVariables.eAnimationList.Unfocus:
				{
					// The outro starts from an Unfocus finish only when both players are ready and
					// no outro is already running. _outroAnimFinished is reset so observers wait
					// for the new outro.
					if( _playerState[ (int)PlayingUser.Player1 ] == PlayerState.eReady 
						&& _playerState[ (int)PlayingUser.Player2 ] == PlayerState.eReady 
						&& !_isOutroAnimPlaying ) 
					{
						_outroAnimFinished = false;
						PlayOutroAnimations();
					}
	
					break;
				}
			}
		}
		
		#endregion

		////////////////////////////////////////////////////////////////
		#region Private Functions
		
		private bool isSideEnabled( eTeamSelectSide side ) 
		{
			// A side counts as enabled once SetTeamMenuSideDB has built its team dictionary;
			// ResetSide turns it off again.
			return _teamInfos[ (int)side ] != null;
		}

		#endregion

		////////////////////////////////////////////////////////////////
		#region Networking

		public void AssertOpponentTeamId( int teamId )
		{
			if( UIScreenFactory.TeamSelectionViewInstance.ScreenState == GameFlowContextMgr.ContextUid.eRankedModeContext )
			{
			}
			else if( UIScreenFactory.TeamSelectionViewInstance.ScreenState == GameFlowContextMgr.ContextUid.eFriendlyModeContext )
			{
			}
		}

		public void SetRankedOpponentBarrier(eTeam team, string name, int uniformIndex){
			// Arguments are packed in the order team, name, uniform index, which
			// SetRankedOpponentAfterBarrier relies on when it unpacks them.
			MultiplayerManager.NewBarrier( MultiplayerManager.BarrierId.Setup, SetRankedOpponentAfterBarrier, new object[]{team, name, uniformIndex} );
		}

		public void SetRankedOpponentAfterBarrier( object obj ){
			// Unpacks the barrier payload by position; a payload in another order or with other
			// types throws InvalidCastException.
			this.SetRankedOpponentFound((eTeam)(int)((object[])obj)[0], (string)((object[])obj)[1],(int)((object[])obj)[2]);
		}

		/// <summary>
		/// Shows the opponent's tag and makes the opponent's team the right side's team, centring
		/// and colouring that panel. It then stores the opponent's uniform, syncs input for
		/// PrimaryDevice, and reports Player2's selection with the remote device.
		/// </summary>
		public void SetRankedOpponentFound( eTeam opponentTeam, string name, int uniformIndex){
			this.SetOpponentGamerTag(PlayingUser.Player2,name);

			ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectRightTeam = opponentTeam;
			InitTeamPanel (eTeamSelectSide.Right);
			
			TeamSelectionData data = _teams [ ( int )PlayingUser.Player2 ];
			TeamData teamInfo = data.TeamData;
			data.UniformSelectedIndex = uniformIndex;
			ManagerSingleton<MultiplayerManager>.Instance.SyncControllerInput(PrimaryDevice);
			OnItemSelected (data, GameFramework.Device.LocalUserCount, teamInfo.IsLocked, true);
	}

		public void _SetRankedOpponentTeamSelection( int teamId, string name, int uniformIndex )
		{
			UIScreenFactory.TeamSelectionViewInstance.AssertOpponentTeamId( teamId );

			// The tag is stored in GameSetup and shown at once; the team is applied only after the
			// Setup barrier.
			ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag = name;
			this.MenuVariables.RightGlyphContext.SetMultiplayerGlyphsActive (name);

			SetRankedOpponentBarrier( (eTeam)teamId, name, uniformIndex );
		}

		public void _SetFriendOpponentTeamSelection( int teamId )
		{
			UIScreenFactory.TeamSelectionViewInstance.AssertOpponentTeamId( teamId );
			SetFriendOpponentSelection( (eTeam)teamId, GameFramework.Device.LocalUserCount );
		}

		public void _ReadyToSyncRemote()
		{
			// Outside friendly mode the request is ignored. Otherwise the acknowledgement goes
			// back first, then this side sends its own state.
			if( _screenState == GameFlowContextMgr.ContextUid.eFriendlyModeContext )
			{
				ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_ReadyToSync_Ack", RPCMode.Others, new object[]{});
				FriendSyncing();
			}
		}

		public void _ReadyToSyncAck()
		{
			FriendSyncing();
		}

		public void _SetFriendOpponentInningChange( int inningCount )
		{
			DispatchEvent( UIEventID.eGameLengthUpdated, inningCount );
		}

		public void _SetFriendOpponentTeamSideChange( bool isFriendHome, bool isInitialCall )
		{
			// isFriendHome is the peer's view, so local Player1 must hold the opposite side, and a
			// swap happens only when both claim the same side. Example: the peer is home and local
			// Player1 is also home, so the owners swap and Player1 becomes away.
			if( ( isFriendHome && _homeTeam == PlayingUser.Player1 ) || ( !isFriendHome && _awayTeam == PlayingUser.Player1 ) )
			{
				UISound.Play( UISound.SoundType.eSelect, UISound.SoundEvent.eSwapHome, true );
				Utilities.Swap<PlayingUser>( ref _awayTeam, ref _homeTeam );
				MenuVariables.LeftGlyphContext.ToggleSide( false );
				MenuVariables.RightGlyphContext.ToggleSide( true );
			}


			if( isInitialCall )
			{	
				// On the first sync the local left uniform follows the side: index 1 when the
				// friend is home, 0 when the friend is away.
				int MobileUniformSelectedIndex = (isFriendHome?1:0);
				_teams[ 0 ].UniformSelectedIndex = MobileUniformSelectedIndex;
			}
		}

		public void _SetFriendRosterType( int rosterType )
		{
			DispatchEvent( UIEventID.eSetRosterType, rosterType );
		}

		public void _SetFriendOpponentState( int newPlayerStateId, bool animate )
		{
			// The integer is cast without a range check; states other than eTeamNav and eReady are
			// ignored by SetFriendOpponentState.
			PlayerState newPlayerState = (PlayerState)newPlayerStateId;
			SetFriendOpponentState(PlayingUser.Player2, newPlayerState, GameFramework.Device.LocalUserCount, animate);
		}

		public void _InitFriendOpponentTeamSide( int teamId )
		{
			InitFriendOpponentTeamSide( (eTeam)teamId, GameFramework.Device.LocalUserCount );
		}

		public void _SetFriendOpponentTeamFocus( int teamId )
		{
			SetFriendOpponentFocus( (eTeam)teamId, GameFramework.Device.LocalUserCount );
		}

		public void _SetFriendOpponentUniformSelection( int uniformId )
		{
			// The player is resolved from the remote device, which belongs to Player2 after the
			// intro in online modes.
			PlayingUser teamSelectPlayer = GetPlayingUserFromDevice(GameFramework.Device.LocalUserCount);
			SetFriendOpponentUniformSelection( uniformId, teamSelectPlayer, GameFramework.Device.LocalUserCount );
		}

		public void _DisplayPopupFriendlySessionTerminated( bool terminatedByHost )
		{
			// The popup depends on whether the host closed the session or the guest left. The
			// connection is torn down only if it is still connected.
			PopupTransitionMap.ePopupTransition transition = terminatedByHost ? PopupTransitionMap.ePopupTransition.FriendlySessionClosedByHost : PopupTransitionMap.ePopupTransition.FriendlySessionQuittedByGuest;
			DispatchEvent( UIEventID.eOnlineWarningPopup, transition );
			this.MenuVariables.RightGlyphContext.SetMultiplayerGlyphsInactive();
			if( MultiplayerManager.IsConnected )
			{
				ManagerSingleton<GlobalData>.Instance.DisconnectionStatus = GlobalData.eDisconnectionStatus.RequestedByHost;
				ManagerSingleton<MultiplayerManager>.Instance.StartDestroyConnection(); 
			}
		}

		public void _SetFriendOpponentGamerTag( string name )
		{
			ManagerSingleton<GlobalData>.Instance.GameSetup.OpponentGamerTag = name;
			SetOpponentGamerTag( PlayingUser.Player2, name );
		}

		public void _UpdateFriendlyGameSettings( int rosterSize, int numInnings, bool useMercyRule, bool isDayGame )
		{
			// Applies the creator's settings locally, then refreshes both labels from the new
			// values.
			ManagerSingleton<GlobalData>.Instance.RosterSize = rosterSize;
			ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings = numInnings;
			ManagerSingleton<GlobalData>.Instance.GameSetup.SetMercyRule( useMercyRule );
			ManagerSingleton<GlobalData>.Instance.GameSetup.SetDayTime( isDayGame );

			UpdateRosterSizeLabel();
			UpdateInningsLabel();
		}

		public void _UpdateOpponentPitchers( eTeam team, string pitcherList )
		{
			// Mirror of SendRosterToOpponent: the opponent holds the side that local Player1 does
			// not, so its roster type comes from that side.
			int sideValue;
			if( _homeTeam == PlayingUser.Player1 )
			{
				sideValue = (int)TeamSide.Away;
			}
			else
			{
				sideValue = (int)TeamSide.Home;
			}

			TeamSide teamSide = (TeamSide)sideValue;
			eRosterType rosterType = ManagerSingleton<GlobalData>.Instance.GameSetup.GetRosterType( teamSide );
			RBITeam cyveraTeam = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam( team, rosterType );
			cyveraTeam.UpdatePitchersFromOnlineData( pitcherList );

			// Once the pitchers are applied, the TeamSelectSyncRoster barrier calls
			// OnOnlineRostersSynced, which dispatches eOnlineRostersSynced.
			MultiplayerManager.NewBarrier( MultiplayerManager.BarrierId.TeamSelectSyncRoster, OnOnlineRostersSynced, null );
		}

		public void SetFriendOpponentSelection( eTeam opponentTeam, GameFramework.Device device )
		{
			// Reports Player2's current TeamSelectionData as selected, with the remote device and
			// no lock.
			TeamSelectionData opponentData = _teams[ (int)PlayingUser.Player2 ];
			OnItemSelected( opponentData, GameFramework.Device.LocalUserCount, false, true );
		}

		private void FriendSyncing() {
			// Does nothing while disconnected. Otherwise it stops the search display and marks the
			// players synced so hover and select RPCs can flow. It sends this side's team, name,
			// uniform index and state, and the confirmed team if already ready. Only the lobby
			// creator sends home/away, flagged as the initial call, and the game options, so those
			// settings always come from the creator.
			if( MultiplayerManager.IsConnected )
			{
				this.MenuVariables.MPStatusDisplay.StopSearchingFor_Opponent();
				
				_playersAreSynced = true;
				eTeam localTeam = _teams[ 0 ].TeamData.Team;
				
				ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_InitFriendOpponentTeamSide", RPCMode.Others, new object[]{(int)localTeam});
				
				ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_SetFriendOpponentGamerTag", RPCMode.Others, new object[] { MenuComponent.GetMainUserName() } );

				ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_SetFriendOpponentUniformSelection", RPCMode.Others, 
				                                                      new object[] { _teams[ 0 ].UniformSelectedIndex } );
				
				ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_SetFriendOpponentState", RPCMode.Others, 
				                                                      new object[] { (int)_playerState[0], false } );
				
				
				ManagerSingleton<MultiplayerManager>.Instance.SyncControllerInput(PrimaryDevice);
				
				if(_playerState[0] == PlayerState.eReady){
					ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_SetFriendOpponentTeamSelection", RPCMode.Others, 
					                                                      new object[]{(int)_teams[0].TeamData.Team});
				}
				
				if( ManagerSingleton<GlobalData>.Instance.GameSetup.IsFriendlyLobbyCreator )
				{
					ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_SetFriendOpponentTeamSideChange", RPCMode.Others, 
					    new object[]{_homeTeam == PlayingUser.Player1, true});
					// Initial game options
					ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_UpdateGameOptions", RPCMode.Others, new object[]{ManagerSingleton<GlobalData>.Instance.RosterSize, ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings, ManagerSingleton<GlobalData>.Instance.GameSetup.GetMercyRule(), ManagerSingleton<GlobalData>.Instance.GameSetup.GetDayTime()});
				}
			}
		}

		public void SetFriendOpponentState( PlayingUser playingUser, PlayerState newState, GameFramework.Device device, bool animated ) 
		{
			// Only leaving eReady for eTeamNav, or entering eReady, reaches
			// SetFriendOpponentReady; _playerState is not changed here.
			PlayerState oldState = _playerState[ (int)playingUser ];
			switch( newState )
			{
				case PlayerState.eTeamNav:
				{
					if( oldState == PlayerState.eReady )
					{
						SetFriendOpponentReady( false, playingUser, device, animated );
					}
					break;
				}
				case PlayerState.eReady:
				{
					SetFriendOpponentReady( true, playingUser, device, animated );
					break;
				}
			}
		}

		public void InitFriendOpponentTeamSide( eTeam opponentTeam, GameFramework.Device device )
		{
			// Writes the right side's team into GameSetup and refreshes that panel from it.
			ManagerSingleton<GlobalData>.Instance.GameSetup.TeamSelectRightTeam = opponentTeam;
			InitTeamPanel(eTeamSelectSide.Right);
		}
		
		public void SetFriendOpponentFocus( eTeam opponentTeam, GameFramework.Device device )
		{
			// Focus moves to the opponent's renderer on the right side; a team not in that list
			// gives a null target.
			UIScreenViewMgr.Instance.FocusController.SetFocus( GetRendererFromTeam( opponentTeam, eTeamSelectSide.Right ), device, true );
		}

		public void SetFriendOpponentUniformSelection( int uniformId, PlayingUser playingUser, GameFramework.Device device )
		{
			_teams[ (int)playingUser ].UniformSelectedIndex = uniformId;
		}

		public void SetOpponentGamerTag( PlayingUser playingUser, string name )
		{
			this.MenuVariables.RightGlyphContext.SetMultiplayerGlyphsActive(name);
		}

		private void SetFriendOpponentReady( bool isReady, PlayingUser playingUser, GameFramework.Device device, bool animated ) 
		{
			// Only the unready case has an effect: it dispatches ePlayerUnready with the player.
			if( !isReady ) 
			{
				DispatchEvent( UIEventID.ePlayerUnready, playingUser );
			}
		}

		private void OnTeamHoverInFriendlyMode( PlayingUser playingUser, GameObject source, GameFramework.Device device ) 
		{
			// The remote device is excluded so changes applied from the peer are not echoed back,
			// and nothing is sent before FriendSyncing has run.
			if( MultiplayerManager.IsConnected && device != GameFramework.Device.LocalUserCount && _playersAreSynced )
			{
				ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_SetFriendOpponentTeamFocus", RPCMode.Others, 
				                                                      new object[]{(int)_teams[(int)playingUser].TeamData.Team});
			}
		}

		private void OnTeamSelectInFriendlyMode( PlayingUser playingUser, GameObject source, GameFramework.Device device )
		{
			// Same guard as the hover handler; this one sends the team the local player confirmed.
			if( MultiplayerManager.IsConnected && device != GameFramework.Device.LocalUserCount && _playersAreSynced )
			{
				ManagerSingleton<MultiplayerManager>.Instance.SendRPC("RPC_TeamSelection_SetFriendOpponentTeamSelection", RPCMode.Others, 
				                                                      new object[]{(int)_teams[(int)playingUser].TeamData.Team});
			}
		}
	#endregion
	}
}
