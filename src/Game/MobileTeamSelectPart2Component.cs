/*
 * Runs the second step of mobile team selection: it shows the player's team and any opponent with
 * their uniforms, lets the user change the game or season length, and starts the game. InitScreen
 * reads the object[] from Context.UserData. In exhibition mode it takes both teams and sides from
 * the GameSetup that part one filled in; otherwise it takes the team from index 2 and leaves no
 * opponent. The length buttons change an index and redraw through SetGameLength or
 * SetSeasonLength. Continue in exhibition mode writes uniforms, the inning count and the game mode
 * into GameSetup, then moves to in-game setup.
 */
namespace Game {
	using UnityEngine;
	using GFContextLib;
	using GFAsyncLib;
	using GameFramework;

	public class MobileTeamSelectPart2Component : GFContextComponent {
		/// <summary>
		/// Defaults to 9 innings. In exhibition mode SetGameLength overwrites it from
		/// kMobilePossibleInningCount.
		/// </summary>
		protected int _inningCount = 9;
		protected GameFlowContextMgr.ContextUid _prevContext;
		protected const int _minInning = 1;
		protected const int _maxInning = 9;

		/// <summary>
		/// The game-length choices; _mobileGameLenghtPage indexes this array.
		/// </summary>
		protected readonly int[] kMobilePossibleInningCount = {3, 6, 9};
		protected int _mobileGameLenghtPage;

		protected PlayingUser _homeUser;
		protected PlayingUser _awayUser;
		protected eTeam _homeTeam;
		protected eTeam _awayTeam;
		protected eTeam _playerTeam;
		protected eTeam _aiTeam;
		
		/// <summary>
		/// Kept in the range 0 to 2 and cast to eSeasonType when the length is shown.
		/// </summary>
		protected int _seasonLengthIndex;

		public MobileTeamSelectPart2Component()
			: base(new ActionTaskCount(createCount:0, disposeCount:0, enterCount:1, leaveCount:1, runCount:0, renderCount:0),
			       GFContextRunScope.eRunWhenActive) {
		}

		GlobalData GlobalData { get { return ManagerSingleton<GlobalData>.Instance; } }

		protected override GFAsyncTask Enter(uint aActionTask) {
			UIScreenFactory.MobileTeamSelectionPart2ViewInstance.OnUIScreenViewEvent += OnUICallback;

			InitScreen();

			return (AsyncTaskMgr.DoneInstance);
		}

		protected override GFAsyncTask Leave(uint aActionTask) {
			UIScreenFactory.MobileTeamSelectionPart2ViewInstance.OnUIScreenViewEvent -= OnUICallback;

			return (AsyncTaskMgr.DoneInstance);
		}
		
		void OnUICallback(UIEventID eventId, object obj) {
			switch (eventId) {
				case UIEventID.eGameLengthIncreased:
				{
					if (_prevContext == GameFlowContextMgr.ContextUid.eExhibitionModeContext)
					{				
						// Game length wraps around: Increase on page 2 (9 innings) goes to page 0
						// (3 innings).
						_mobileGameLenghtPage++;

						if (_mobileGameLenghtPage == kMobilePossibleInningCount.Length) {
							_mobileGameLenghtPage = 0;
						}

						SetGameLength();
					}
					else
					{
						// Season length clamps instead of wrapping: Increase at index 2 gives 3,
						// which is set back to 2, and the same length is shown again.
						_seasonLengthIndex++;
						if (_seasonLengthIndex == 3)
						{
							_seasonLengthIndex--;
						}
						SetSeasonLength();
					}
					break;
				}
				case UIEventID.eGameLengthDecreased: {
					if (_prevContext == GameFlowContextMgr.ContextUid.eExhibitionModeContext)
					{
						_mobileGameLenghtPage--;

						// Decrease on page 0 wraps to the last page, so 3 innings becomes 9.
						if (_mobileGameLenghtPage == -1) {
							_mobileGameLenghtPage = kMobilePossibleInningCount.Length - 1;
						}

						SetGameLength();
					}
					else
					{
						_seasonLengthIndex--;
						// Decrease at index 0 gives -1, which is raised back to 0.
						if (_seasonLengthIndex == -1)
						{
							_seasonLengthIndex++;
						}
						SetSeasonLength();
					}
					break;
				}
				case UIEventID.eNavBack: {
					ContextMgr.RequestContextBackTransition(0,
						0,
						((UIScreenView)obj).PrimaryDevice);
					break;
				}
				case UIEventID.eNavContinue:
					{
						GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;
						int newInningCount = 9;
						// Continue acts only in exhibition mode. In any other context the event
						// falls through with no change and no transition.
						switch (_prevContext)
						{
							case GameFlowContextMgr.ContextUid.eExhibitionModeContext:
							{
								newInningCount = _inningCount;
								
								// select uniforms before starting the game
								for (TeamSide side = TeamSide.Home; side < TeamSide.Count; ++side)
								{
									// An AI side takes its uniform from _aiTeam's menu data at
									// position (int)side. A human side takes the uniform currently
									// selected in the view.
									if (gameSetup.GetUser(side).Device == Device.Ai)
									{
										gameSetup.SetUniform(side, eTeamExtension.GetUniformMenuData(_aiTeam, UIScreenFactory.MobileTeamSelectionPart2ViewInstance.MenuVariables.UniformsBank)[(int)side].Uniform);
										}
									else
									{
										gameSetup.SetUniform(side, UIScreenFactory.MobileTeamSelectionPart2ViewInstance.GetSelectedUniform().Uniform);
									}
								}
								gameSetup.NbInnings = newInningCount;

								gameSetup.GameMode = eGameMode.Exhibition;
								
								UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eStartGame, true);
								// This context's UserData is passed on unchanged to in-game setup.
								ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eInGameSetupContext, 0, Context.UserData, true);
							}
								break;
						}
					}
					break;
			}
		}

		void InitScreen() {
			// UserData must be an object[]. Index 1 holds the previous context, and outside
			// exhibition mode index 2 holds the team as an int.
			object[] args = (object[])Context.UserData;
			_prevContext = (GameFlowContextMgr.ContextUid)((uint)args[1]);
			if (_prevContext == GameFlowContextMgr.ContextUid.eExhibitionModeContext)
			{
				_homeTeam = GlobalData.GameSetup.GetTeam(TeamSide.Home);
				_awayTeam = GlobalData.GameSetup.GetTeam(TeamSide.Away);
				// The human is always Player1 and the AI Player2, whichever side each is on. For
				// example, with the AI at home, _homeUser is Player2 and _awayUser is Player1.
				_homeUser = (GlobalData.GameSetup.GetUser(TeamSide.Home).Device == Device.Ai) ? PlayingUser.Player2 : PlayingUser.Player1;
				_awayUser = (GlobalData.GameSetup.GetUser(TeamSide.Away).Device == Device.Ai) ? PlayingUser.Player2 : PlayingUser.Player1;

				// Both choices depend on whether the home side is AI: if home is human, the
				// player's team is the home team and the AI's team is the away team.
				_playerTeam = GlobalData.GameSetup.GetUser(TeamSide.Home).Device == Device.Ai ? _awayTeam : _homeTeam;
				_aiTeam = GlobalData.GameSetup.GetUser(TeamSide.Home).Device == Device.Ai ? _homeTeam : _awayTeam;
			}
			else
			{
				_homeTeam = (eTeam)((int)args[2]);
				// Outside exhibition mode there is no opponent. Setting _aiTeam to None makes
				// aiTeamData null below.
				_awayTeam = eTeam.None;
				_homeUser = PlayingUser.Player1;
				_awayUser = PlayingUser.Player2;
				_playerTeam = _homeTeam;
				_aiTeam = _awayTeam;
			}
			TeamData playerTeamData = new TeamData(0, 
				_playerTeam,
				ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(_playerTeam),
				UIConfig.TeamLogoPrefixPath + ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(_playerTeam).Abbreviation + UIConfig.TeamSmallLogoSuffixPath,
				eTeamExtension.GetUniformMenuData(_playerTeam, UIScreenFactory.MobileTeamSelectionPart2ViewInstance.MenuVariables.UniformsBank),
				false);

			TeamData aiTeamData = _aiTeam == eTeam.None ? null : new TeamData(0, 
				_aiTeam,
				ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(_aiTeam),
				UIConfig.TeamLogoPrefixPath + ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(_aiTeam).Abbreviation + UIConfig.TeamSmallLogoSuffixPath,
				eTeamExtension.GetUniformMenuData(_aiTeam, UIScreenFactory.MobileTeamSelectionPart2ViewInstance.MenuVariables.UniformsBank),
				false);

			// The last argument tells the view which side the human is on.
			UIScreenFactory.MobileTeamSelectionPart2ViewInstance.Setup(UILocalization.kTeamSelection, _prevContext, playerTeamData, GetPlayerName(Device.UnityInputDevice1, PlayingUser.Player1), aiTeamData, GetPlayerName(Device.Ai, PlayingUser.Player2), _homeUser == PlayingUser.Player1 ? TeamSide.Home : TeamSide.Away);

			if (_prevContext == GameFlowContextMgr.ContextUid.eExhibitionModeContext)
			{
				// Exhibition mode starts on the last page, which is 9 innings.
				_mobileGameLenghtPage = kMobilePossibleInningCount.Length - 1;
				SetGameLength();
			}
			else if (_prevContext == GameFlowContextMgr.ContextUid.eSeasonModeContext)
			{
				// Season mode starts at index 0. Any other context sets neither length.
				_seasonLengthIndex = 0;
				SetSeasonLength();
			}

			SetTeamSide(_homeUser, TeamSide.Home);
			SetTeamSide(_awayUser, TeamSide.Away);
		}
			
		string GetPlayerName(Device device, PlayingUser playingUser) {
			// Only the device decides the label: AI shows the CPU name and any other device shows
			// P1.
			return device == Device.Ai ? UILocalization.kCPUName : UILocalization.kP1;
		}

		void SetTeamSide(PlayingUser playingUser, TeamSide side) {
			UIScreenFactory.MobileTeamSelectionPart2ViewInstance.SetTeamSide(playingUser, side);
		}

		void SetGameLength() {
			_inningCount = kMobilePossibleInningCount[_mobileGameLenghtPage];
			UIScreenFactory.MobileTeamSelectionPart2ViewInstance.SetGameLength(_inningCount, _mobileGameLenghtPage);
		}

		void SetSeasonLength() {
			UIScreenFactory.MobileTeamSelectionPart2ViewInstance.SetSeasonLength(SeasonTypeExt.GetLength((eSeasonType)_seasonLengthIndex, false), _seasonLengthIndex);
		}

	}
}
