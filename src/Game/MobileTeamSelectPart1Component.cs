/*
 * Runs the first step of mobile team selection, where each player picks a team and home and away
 * sides are assigned. Enter subscribes to the view's events and, in season mode only, to the
 * season-length popup, then InitScreen builds the team list and restores earlier picks. Each pick
 * is stored in PlayersDataReady by PlayingUser. In exhibition mode, once both slots are filled,
 * the picks are ordered home then away, written into the shared GameSetup, and the flow moves to
 * part two. In standalone postseason mode, a single pick resets the postseason and opens the
 * brackets. Leave undoes the subscriptions made in Enter.
 */
namespace Game
{
	
	using System.Collections.Generic;

	using GFContextLib;
	using GFAsyncLib;
	using GameFramework;
	using EventData;
	using Game;

	public class MobileTeamSelectPart1Component : GFContextComponent
	{
		public MobileTeamSelectPart1Component() : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered) { }

		protected const int _minInning = 1;
		protected const int _maxInning = 9;
		protected const int kInningCountOnTrialGame = 3;
		
		protected GameFlowContextMgr.ContextUid _prevContext;
		protected List<eTeam> teams;
		protected PlayingUser _homeTeam;
		protected PlayingUser _awayTeam;

		/// <summary>
		/// Indexed by (int)PlayingUser, with one slot per player. A slot stays null until that
		/// player picks a team.
		/// </summary>
		protected TeamSelectionData[] PlayersDataReady;
		protected int _inningCount;

		/// <summary>
		/// Both properties look up the singleton on every access, so no reference is cached in this
		/// component.
		/// </summary>
		GlobalData GlobalData { get { return ManagerSingleton<GlobalData>.Instance; } }
		GameSetup _gameSetup { get { return ManagerSingleton<GlobalData>.Instance.GameSetup; } }
		
		protected readonly int[] kMobilePossibleInningCount;
		protected int _mobileGameLenghtPage;
		protected int _seasonLengthIndex;

		protected override GFAsyncTask Enter(uint aActionTask)
		{
			UIScreenFactory.MobileTeamSelectionPart1ViewInstance.OnUIScreenViewEvent += OnUICallback;

			// Leave unsubscribes under the same condition, so _prevContext must not change between
			// Enter and Leave or the handler stays attached.
			if (_prevContext == GameFlowContextMgr.ContextUid.eSeasonModeContext)
			{
				((MobileTeamSelectPart1Context)Context).PopupUserFeedbackComponent.onTransitionCompleted += OnPopupFeedback;
			}

			InitScreen();
			
			return (AsyncTaskMgr.DoneInstance);
		}

		protected override GFAsyncTask Leave(uint aActionTask)
		{
			UIScreenFactory.MobileTeamSelectionPart1ViewInstance.OnUIScreenViewEvent -= OnUICallback;

			if (_prevContext == GameFlowContextMgr.ContextUid.eSeasonModeContext)
			{
				((MobileTeamSelectPart1Context)Context).PopupUserFeedbackComponent.onTransitionCompleted -= OnPopupFeedback;
			}
			
			return (AsyncTaskMgr.DoneInstance);
		}

		protected void OnPopupFeedback(PopupTransitionMap.ePopupTransition transitionId, PopupButtonData popupData, Device device)
		{
			// Only the season-length popup is handled here, and every other transition is ignored.
			if (transitionId == PopupTransitionMap.ePopupTransition.SeasonLength)
			{
				switch (popupData.Type)
				{
					// Choice1 to Choice3 map to season-length indices 0 to 2. A button type not
					// listed here leaves the index unchanged and still continues to the save and
					// transition below.
					case PopupButtonData.eButtonType.Choice1:
					{
						_seasonLengthIndex = 0;
						break;
					}
					case PopupButtonData.eButtonType.Choice2:
					{
						_seasonLengthIndex = 1;
						break;
					}
					case PopupButtonData.eButtonType.Choice3:
					{
						_seasonLengthIndex = 2;
						break;
					}

					case PopupButtonData.eButtonType.Cancel:
					{
						// Cancel re-enables the screen's colliders and returns before anything is
						// saved or any transition starts.
						UIScreenFactory.MobileTeamSelectionPart1ViewInstance.EnableColliders(true);
						return;
					}
				}

				UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eStartGame, true);
				GlobalData.Session.MainUser.SaveGameProgressData();
				// The season hub transition uses the device from Player1's recorded pick.
				ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eSeasonHubContext, 0, PlayersDataReady[0].Device, true);
			}
		}
		
		void OnUICallback(UIEventID eventId, object obj)
		{
			switch(eventId)
			{
				case UIEventID.eTeamSideSwapped:
				{
					// Swaps which player is home and which is away, then sends both sides to the
					// view so the screen shows the new assignment.
					Utilities.Swap(ref _awayTeam, ref _homeTeam);

					SetTeamSide(_homeTeam, TeamSide.Home);
					SetTeamSide(_awayTeam, TeamSide.Away);
					break;
				}
				case UIEventID.eNavBack:
				{
					ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eMainMenuContext, 0, ((UIScreenView)obj).PrimaryDevice, true);
					break;
				}
				case UIEventID.eItemSelection:
				{
					ItemSelectionData data = (ItemSelectionData)obj;
				
					TeamSelectionData teamData = data.Object as TeamSelectionData;
					// A second pick by the same player overwrites that player's slot rather than
					// adding a new entry.
					PlayersDataReady[(int)teamData.PlayingUser] = teamData;
					
					switch (_prevContext)
					{
						case GameFlowContextMgr.ContextUid.eExhibitionModeContext:
						{
							// The first pick is only recorded. Game setup runs once both Player1
							// and Player2 have a pick.
							if (PlayersDataReady[(int)(PlayingUser.Player1)] != null && PlayersDataReady[(int)(PlayingUser.Player2)] != null)
							{
								// The array is built in home-then-away order so the loop below can
								// index it by (int)side. For example, if _homeTeam is Player2,
								// Player1's entry does not match, so index 0 takes Player2's pick.
								TeamSelectionData[] teamsData = new[] {
									PlayersDataReady[(int)(PlayingUser.Player1)].PlayingUser == _homeTeam ? PlayersDataReady[(int)(PlayingUser.Player1)] : PlayersDataReady[(int)(PlayingUser.Player2)],
									PlayersDataReady[(int)(PlayingUser.Player1)].PlayingUser == _awayTeam ? PlayersDataReady[(int)(PlayingUser.Player1)] : PlayersDataReady[(int)(PlayingUser.Player2)]
								};

								// Setup game!
								eRosterType rosterType = GlobalData.Session.MainUser.Options.RosterType;
								// The DH rule comes from the home team's info only and is passed
								// to both sides.
								bool teamUsesDH = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(teamsData[0].TeamData.Team).UsesDH;
								
								bool isAlumniUnlocked = Singleton<GameContentAcessibilityManager>.Instance.IsContentUnlocked(eUnlockableContentType.AlumniDLC);

								// Initialize game setup to exhibition
								for (TeamSide side = TeamSide.Home; side < TeamSide.Count; ++side)
								{
									TeamSelectionData tsData = teamsData[(int)side];

									User user = GlobalData.Session.FindUser(tsData.Device);
									_gameSetup.SetUser(side, tsData.PlayingUser, user);									
									// Alumni content is enabled only for a human side, and only
									// when the Alumni DLC is unlocked.
									_gameSetup.SetTeam(side, tsData.TeamData.Team, rosterType, teamUsesDH, tsData.Device != Device.Ai && isAlumniUnlocked);
								}

								_gameSetup.GameMode = eGameMode.Exhibition;

								UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eStartGame, true);
								// Part two receives an object[] holding Player1's device and
								// _prevContext. Its InitScreen reads the context back from index
								// 1.
								ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eMobileTeamSelectionPart2, 0, new object[] { PlayersDataReady[0].Device, _prevContext }, true);
							}
							break;
						}
						case GameFlowContextMgr.ContextUid.eStandAlonePostSeasonModeContext:
						{
							UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eStartGame, true);
							GlobalData.Session.MainUser.GameProgress.StandalonePostseason.Clear();
							// Earlier postseason progress is cleared first, then the postseason is
							// rebuilt around Player1's team, the global roster size and the user's
							// roster type.
							GlobalData.Session.MainUser.GameProgress.StandalonePostseason.Setup(PlayersDataReady[0].TeamData.Team, ManagerSingleton<GlobalData>.Instance.RosterSize, ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType);
				
							UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eStartGame, true);
                            ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eStandAlonePostSeasonBracketsContext, 0, UIScreenFactory.MobileTeamSelectionPart1ViewInstance.PrimaryDevice, true);
							break;
						}
					}
					
					break;
				}
			}
		}

		void InitScreen()
		{
			// A fresh two-slot array on each entry means picks from an earlier visit never count
			// toward the check that both players have picked.
			PlayersDataReady = new TeamSelectionData[2];
			

			// The first device comes from Context.UserData, converted through int, and the second
			// player is set up as the AI.
			UIScreenFactory.MobileTeamSelectionPart1ViewInstance.Setup(UILocalization.kTeamSelection, _prevContext, CreateTeamDB(), (Device)((int)Context.UserData), string.Empty, Device.Ai, string.Empty);
			UIScreenFactory.MobileTeamSelectionPart1ViewInstance.SetAllStarTeamsEnable(_prevContext == GameFlowContextMgr.ContextUid.eExhibitionModeContext);
		
			// Coming back from part two, both players' teams are restored from GameSetup. The
			// controlled user is switched before each SetTeamSelection and ends on Player1.
			if (ContextMgr.PreviousContextUid == (uint)GameFlowContextMgr.ContextUid.eMobileTeamSelectionPart2)
			{
				UIScreenFactory.MobileTeamSelectionPart1ViewInstance.SetControlledUser(PlayingUser.Player1);
				UIScreenFactory.MobileTeamSelectionPart1ViewInstance.SetTeamSelection(PlayingUser.Player1, _gameSetup.GetTeamFromPlayingUser(PlayingUser.Player1));
			
				UIScreenFactory.MobileTeamSelectionPart1ViewInstance.SetControlledUser(PlayingUser.Player2);
				UIScreenFactory.MobileTeamSelectionPart1ViewInstance.SetTeamSelection(PlayingUser.Player2, _gameSetup.GetTeamFromPlayingUser(PlayingUser.Player2));

				// In this branch and the brackets branch, _homeTeam and _awayTeam are not
				// reassigned, so whatever they already hold is sent to the view below.
				UIScreenFactory.MobileTeamSelectionPart1ViewInstance.SetControlledUser(PlayingUser.Player1);
			}
			else if (ContextMgr.PreviousContextUid == (uint)GameFlowContextMgr.ContextUid.eStandAlonePostSeasonBracketsContext)
			{
				UIScreenFactory.MobileTeamSelectionPart1ViewInstance.SetControlledUser(PlayingUser.Player1);
				UIScreenFactory.MobileTeamSelectionPart1ViewInstance.SetTeamSelection(PlayingUser.Player1, GlobalData.Session.MainUser.GameProgress.StandalonePostseason.CurrentUserTeam);
			}
			else
			{
				// On a fresh entry, Player1 starts as the away team and Player2 as the home team.
				_awayTeam = PlayingUser.Player1;
				_homeTeam = PlayingUser.Player2;
			}
			
			SetTeamSide(_homeTeam, TeamSide.Home);
			SetTeamSide(_awayTeam, TeamSide.Away);
		}

		void SetTeamSide(PlayingUser playingUser, TeamSide side)
		{
			UIScreenFactory.MobileTeamSelectionPart1ViewInstance.SetTeamSide(playingUser, side);
		}

		List<TeamData> CreateTeamDB()
		{
			List<TeamData> list = new List<TeamData>();

			bool locked = false;
			
			for (int i = 0; i < teams.Count; ++i)
			{
				// Index 31 takes its lock state from the national all-star flag and index 30 from
				// the American all-star flag. In trial mode every other team is locked except
				// StLouis and Boston. Outside trial mode, `locked` keeps the value from the
				// previous iteration, starting at false.
				if (i == 31)
				{
					locked = GlobalData.AllStarNationalTeamLocked;
				}
				else if(i == 30)
				{
					locked = GlobalData.AllStarAmericanTeamLocked;
				}
				else if(Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode) // Check if the game is on trial mode
				{
					// Check to see wich team is playable
					locked = !((teams[i] == eTeam.StLouis) || (teams[i] == eTeam.Boston));
				}

				// Each entry's index equals its position in the list.
				TeamData data = new TeamData(i,
				                             teams[i],
				                             ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(teams[i]),
				                             UIConfig.TeamLogoPrefixPath + ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(teams[i]).Abbreviation + UIConfig.TeamSmallLogoSuffixPath,
				                             null,
				                             locked);

				list.Add(data);
			}

			// A Random entry is added last with index teams.Count, so the view gets teams.Count +
			// 1 entries. For example, 32 teams puts Random at index 32. The entry has no team
			// info, uses the RANDOM logo and is never locked.
			TeamData randomData = new TeamData(teams.Count,
			                                   eTeam.Arizona,
			                                   null,
			                                   UIConfig.TeamLogoPrefixPath + "RANDOM" + UIConfig.TeamSmallLogoSuffixPath,
			                                   null,
			                                   false);
			list.Add(randomData);

			return list;
		}
	}
}
