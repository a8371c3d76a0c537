/*
 * Shows a sortable, scrollable table of one team's batting or pitching stats for a chosen season,
 * with panels describing the highlighted player. Team and year are picked by swiping or with the
 * navigation methods, and either choice rebuilds the table through FillScrollList. FillScrollList
 * reads the current mode, team index, year and sort column, then rebuilds the rows and highlights
 * the first one. Hide only starts the outro animation; the screen is actually hidden and left when
 * that animation reports it has finished. The player info overlay locks generic input until a back
 * input closes it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Game
{
	public class PlayerStatsView : UIScreenView
	{
		public enum eSortingStat
		{
			PlayerPos,
			PlayerName,
			Stat1,
			Stat2,
			Stat3,
			Stat4,
			Stat5,
			Stat6,
			Stat7,
			Stat8,
			Stat9,
			Stat10,
			Stat11,
			Stat12,
			Stat13,
			Stat14,
			Stat15,
			Count

		}
		/// <summary>
		/// Count stands for "no sort column chosen", and SetColumnFocus highlights no column for
		/// it.
		/// </summary>
		private eSortingStat _currSortStat = eSortingStat.Count;
		/// <summary>
		/// True keeps each column's natural direction in PlayerStatsSortComparison; false
		/// multiplies every comparison result by -1.
		/// </summary>
		private bool _useDefaultSortOrder = true;


		protected PlayerStatsVariables _statVariables;
		protected PlayerInfoPanelSidePanelVariables _playerInfoVariables;
		protected PlayerInfoPanelColoredLayerVariables _playerInfoColorVariables;

		/// <summary>
		/// Rows for the current table, in sorted order; a row's index equals its RankNumber and its
		/// child index in the grid.
		/// </summary>
		private List<PlayerStatData> _statData;
		private bool _isPlayoffs;
		private eTeam _currTeam;
		private int _currYear;
		private eRosterType _rosterType;

		private List<MLBTeamInfo> _teamInfos;
		private bool _showPitchingStats = false;
		private int _scrollCount;
		
		private float _teamSwipeCache = 0f;
		private float _yearSwipeCache = 0f;

		private List<List<GameObject>> _nav;

		/// <summary>
		/// Set while the player info overlay is open; generic input is ignored and the next back
		/// input closes the overlay.
		/// </summary>
		private bool _inputLocked;

		private static readonly Vector3	kStatButtonDelta = new Vector3(0.0f, -38.0f, 0.0f);
		private static readonly int		kNumberOfVisibleItems = 10;
		private static readonly int		kScrollbarMinStep = 1;

		private static readonly float	kBumperPressScale	=	0.8f;
		private static readonly float	kBumperReleaseScale	=	1.0f;

		public PlayerStatsView(UIScreenID uiScreenId, UnityEngine.Object prefab, GameObject destObj)
			: base(uiScreenId, prefab, destObj)
		{
		}

		#region Properties
		public List<MLBTeamInfo>	TeamInfoList	{ get { return _teamInfos; } }
		public bool 				ShowPitchingStats { get { return _showPitchingStats; } }

		public int			ScrollCount
		{
			get	{	return _scrollCount;	}
			set	{	_scrollCount = value;	}
		}
		#endregion	


		#region Screen Overloads 

		protected override void Init()
		{
			base.Init();
			_showPitchingStats = false;
			_statData = new List<PlayerStatData>();

			// The team list must exist before SetDefaultTeam or FillScrollList index into it.
			SortTeams();
		}

		public void SortTeams()
		{
			_teamInfos = new List<MLBTeamInfo>();

			ISeason season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
			List<eTeam> teamList;

			// During the postseason only playoff teams can be picked; otherwise every team except
			// the all-star teams.
			if (season.SeasonKind.IsEitherPostSeason())
			{
				Postseason postseason = (Postseason)ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActivePostseason;
				teamList = postseason.GetPlayoffTeams();
			}
			else
			{
				teamList = eTeamExtension.GetAllTeamsExceptAllStars();
			}

			for(int i = 0; i < teamList.Count; i++)
			{
				_teamInfos.Add(ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(teamList[i]) );
			}

			// Teams are ordered alphabetically by name, so _statVariables.CurrentTeam is an index
			// into this sorted order, not a team id.
			_teamInfos = (_teamInfos.OrderBy(team => team.Name).ToList());
		}

		public void SetDefaultTeam()
		{
			ISeason season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;

			eTeam teamId = season.ChosenUserTeam;
			// If the user's team missed the playoffs, the first team alphabetically among the
			// playoff teams is used instead.
			if (season.SeasonKind.IsEitherPostSeason())
			{
				Postseason postseason = (Postseason)ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActivePostseason;
				List<eTeam> teamList = postseason.GetPlayoffTeams();
				if (teamList.Contains(teamId) == false)
				{
					teamId = _teamInfos[0].Id;
				}
			}
			_currTeam = teamId;

			// Stays -1 if the team is not found in _teamInfos; the lines below use i as an index.
			int i = -1;
			for (int j = 0; j < _teamInfos.Count; j++)
			{
				if (_teamInfos[j].Id == teamId)
				{
					i = j;
					break;
				}
			}

			// Stat4 is the default sort column each time the team or year changes; its header
			// reads hits for batting and losses for pitching.
			_currSortStat = eSortingStat.Stat4;
			_useDefaultSortOrder = true;
			_statVariables.CurrentTeam = i;
			_statVariables.CurrentTeamTitle.text = _teamInfos[i].Name;

			Color teamColor = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)_teamInfos[i].Id].Tint3Color;
			_playerInfoColorVariables.ColorSquare.color = teamColor;

			//set focus back to the default
			SetColumnFocus(_currSortStat);
		}

		public override void Show()
		{
			base.Show();

			SetCommonBackgroundVisibility( true );
			this.OnEntered();

			UIScreenViewMgr.Instance.FocusController.Activate();

			// The animation handler is unsubscribed only when the outro finishes, so each Show is
			// expected to be paired with a Hide.
			_statVariables.OnAnimationFinished += OnAnimationFinished;
			_statVariables.TeamSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
			_statVariables.TeamSwipeMonitor.OnSwipeEnded += OnSwipeEnded;
			_statVariables.YearSwipeMonitor.OnSwipeStarted += OnSwipeStarted;
			_statVariables.YearSwipeMonitor.OnSwipeEnded += OnSwipeEnded;

			AddInputBackListener(OnBackInput);
			AddInputGenericListener(OnGenericInput);
		}

		public override void Hide()
		{
			RemoveInputBackListener();
			RemoveInputSelectListener();
			RemoveInputGenericListener();

			_statVariables.TeamSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
			_statVariables.TeamSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;
			_statVariables.YearSwipeMonitor.OnSwipeStarted -= OnSwipeStarted;
			_statVariables.YearSwipeMonitor.OnSwipeEnded -= OnSwipeEnded;

			UIScreenViewMgr.Instance.FocusController.Deactivate();
			// The screen stays visible until OnAnimationFinished receives the outro clip and calls
			// base.Hide.
			PlayAnimation(_statVariables.AnimationController, (int)PlayerStatsVariables.eAnimationList.Outro );
			ManagerSingleton<PromptsManager>.Instance.Clear();
		}
		
		/// <summary>
		/// Only the start x position is kept, per monitor, so the direction can be decided when the
		/// swipe ends.
		/// </summary>
		public void OnSwipeStarted(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
		{
			if(mntr.GetInstanceID() == _statVariables.TeamSwipeMonitor.GetInstanceID())
			{
				//cache initial position
				_teamSwipeCache = swipePos.x;
			}
			else if(mntr.GetInstanceID() == _statVariables.YearSwipeMonitor.GetInstanceID())
			{
				//cache initial position
				_yearSwipeCache = swipePos.x;
			}
		}

		public void OnSwipeEnded(UISwipeMonitor mntr, int swipeId, Vector2 swipePos)
		{
			if(mntr.GetInstanceID() == _statVariables.TeamSwipeMonitor.GetInstanceID())
			{
				// A swipe ending at the same x as it started changes nothing; e.g. start 100, end
				// 160 goes to the next team.
				if(swipePos.x > _teamSwipeCache)
				{
					//swipe right
					GoToNextTeam();
				}
				else if(swipePos.x < _teamSwipeCache)
				{
					//swipe left
					GoToPreviousTeam();
				}
				// The cache is reset so the next swipe starts from a fresh position.
				_teamSwipeCache = 0f;
			}
			else if(mntr.GetInstanceID() == _statVariables.YearSwipeMonitor.GetInstanceID())
			{
				if(swipePos.x > _yearSwipeCache)
				{
					//swipe right
					GetNextYear();
				}
				else if(swipePos.x < _yearSwipeCache)
				{
					//swipe left
					GetPreviousYear();
				}
				
				_yearSwipeCache = 0f;
			}
		}

		/// <summary>
		/// Fetches the view components from the screen object and sets the title, current year and
		/// year toggle before the first table fill.
		/// </summary>
		protected override void ResolveAssets( ) 
		{
			_statVariables = uiObject.GetComponent<PlayerStatsVariables >();

			_statVariables.ScreenTitle.text = UILocalization.kPlayerStatsTitle;

			//get current year and isPlayoffs
			_currYear = (Franchise.kCurrentYear + ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.SeasonsPlayed - 1);
			_statVariables.CurrentYearTitle.text = _currYear.ToString();

			_playerInfoVariables = uiObject.GetComponent<PlayerInfoPanelSidePanelVariables>();
			_playerInfoColorVariables = uiObject.GetComponent<PlayerInfoPanelColoredLayerVariables>();

			ISeason season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
			// The year toggle is hidden in the postseason, where only the active season's stats
			// are shown.
			_isPlayoffs = season.SeasonKind.IsEitherPostSeason();
			_statVariables.YearToggleGroup.SetActive(!_isPlayoffs);

			Transform panel = uiObject.transform.FindChild("PlayerStatsFrontPanel");

			UpdatePromptBar();
		}

		/// <summary>
		/// Rebuilds the prompt bar from scratch; the X prompt names the mode the player would
		/// switch to, not the current one.
		/// </summary>
		private void UpdatePromptBar()
		{
			ManagerSingleton<PromptsManager>.Instance.Clear();

			//initialize prompt bar - first half is the same for both cases
			List<ButtonPrompt> newList = new List<ButtonPrompt>
												{
													new ButtonPrompt(PromptType.eB_Button, UILocalization.kPromptBack),
												};

			List<ButtonPrompt> prompts;

			prompts = newList;

			if (_showPitchingStats)
			{
				// In pitching mode the X label offers a return to the full player list.
				prompts.Add(new ButtonPrompt(PromptType.eX_Button, UILocalization.kPlayerStatsAllPlayers));
			}
			else
			{
				prompts.Add(new ButtonPrompt(PromptType.eX_Button, UILocalization.kPlayerStatsPitching));
			}

			prompts.Add(new ButtonPrompt(PromptType.eY_Button, UILocalization.kPlayerCard));
			ManagerSingleton<PromptsManager>.Instance.Set(prompts, true);
		}

		void OnBackInput(bool isDown, GameFramework.Device device)
		{
			// Any back input, pressed or released and from any device, closes the overlay first
			// and re-enables the X and Y prompts.
			if (_inputLocked)
			{
				_inputLocked = false;
				_statVariables.InfoCardsOverlay.SetActive(false);
				ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, true);
				ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, true);
			}
			else if (isDown && device == PrimaryDevice)
			{
				// Back navigation only fires on press from the primary device.
				OnBackSelected(null, true);
			}
		}

		void OnGenericInput(UIFocusController.GenericInputs input, bool isDown, GameFramework.Device device)
		{
			if (_inputLocked)
			{
				return;
			}

			if (device == PrimaryDevice)
			{
                if (isDown)
                {
                    switch (input)
                    {
                        // Presses only shrink the trigger and bumper prompt icons, to
                        // kBumperPressScale.
                        case UIFocusController.GenericInputs.RightTrigger:
                            _statVariables.RtPrompt.transform.localScale = new Vector3(kBumperPressScale, kBumperPressScale, kBumperPressScale);
                            break;
                        case UIFocusController.GenericInputs.LeftTrigger:
                            _statVariables.LtPrompt.transform.localScale = new Vector3(kBumperPressScale, kBumperPressScale, kBumperPressScale);
                            break;
                        case UIFocusController.GenericInputs.RightBumper:	// hide for playoffs
                            // Bumpers control the year, so their prompts are not animated in the
                            // postseason, when the year toggle is hidden.
                            if (!_isPlayoffs)
                                _statVariables.RbPrompt.transform.localScale = new Vector3(kBumperPressScale, kBumperPressScale, kBumperPressScale);
                            break;
                        case UIFocusController.GenericInputs.LeftBumper:	// hide for playoffs
                            if (!_isPlayoffs)
                                _statVariables.LbPrompt.transform.localScale = new Vector3(kBumperPressScale, kBumperPressScale, kBumperPressScale);
                            break;
                        case UIFocusController.GenericInputs.Action2:	// player preview
                            UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eOpen);
                            // Locking input here makes OnGenericInput ignore everything until
                            // OnBackInput clears the lock.
                            _inputLocked = true;
                            _statVariables.InfoCardsOverlay.SetActive(true);
                            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eX_Button, false);
                            ManagerSingleton<PromptsManager>.Instance.SetPromptUsable(PromptType.eY_Button, false);
                            break;
                        default:
                            break;
                    }
                }
                else	//up
                {
                    bool fillList = false;
                    switch (input)
                    {
                        // The mode toggle acts on release, refreshing the prompt bar before the
                        // table is rebuilt with the new columns.
                        case UIFocusController.GenericInputs.Action1:
                            _showPitchingStats = !_showPitchingStats;
                            UISound.Play(UISound.SoundType.eSelect, UISound.SoundEvent.eSwapHome);
                            UpdatePromptBar();
                            fillList = true;
                            break;
                        default:
                            break;
                    }

                    if (fillList)
                        FillScrollList();
                }
			}
		}

		public override void Destroy()
		{
			// Resets the base screen before clearing the cached component references and
			// destroying it.
			base.Reset();
			
			_statVariables = null;
			_playerInfoVariables = null;
			
			base.Destroy();
		}

		#endregion

		#region New Players Stat Functions 

		/// <summary>
		/// Sets the fifteen column headers for the current mode, then empties and rebuilds the grid
		/// from the selected team's stats for _currYear, sorts it, and highlights the first row.
		/// </summary>
		public void FillScrollList()
		{
			//set labels
			if (_showPitchingStats)
			{
				_statVariables.Stat1Title.text = UILocalization.kPlayerStatsGamesPlayed;
				_statVariables.Stat2Title.text = UILocalization.kPlayerStatsGamesStart;
				_statVariables.Stat3Title.text = UILocalization.kPlayerStatsWins;
				_statVariables.Stat4Title.text = UILocalization.kPlayerStatsLosses;
				_statVariables.Stat5Title.text = UILocalization.kPlayerStatsSaves;
				_statVariables.Stat6Title.text = UILocalization.kPlayerStatsInningPitched;
				_statVariables.Stat7Title.text = UILocalization.kPlayerStatsStrikeOut;
				_statVariables.Stat8Title.text = UILocalization.kPlayerStatsBaseOnBalls;
				_statVariables.Stat9Title.text = UILocalization.kPlayerStatsEarnedRunAvg;
				_statVariables.Stat10Title.text = UILocalization.kPlayerStatsWalkHitIP;
				_statVariables.Stat11Title.text = UILocalization.kPlayerStatsHits;
				_statVariables.Stat12Title.text = UILocalization.kPlayerStatsHomeRuns;
				_statVariables.Stat13Title.text = UILocalization.kPlayerStatsRuns;
				_statVariables.Stat14Title.text = UILocalization.kPlayerStatsEarnedRuns;
				_statVariables.Stat15Title.text = UILocalization.kPlayerStatsBattingAvg;
			}
			else
			{
				_statVariables.Stat1Title.text = UILocalization.kPlayerStatsGamesPlayed;
				_statVariables.Stat2Title.text = UILocalization.kPlayerStatsAtBats;
				_statVariables.Stat3Title.text = UILocalization.kPlayerStatsRuns;
				_statVariables.Stat4Title.text = UILocalization.kPlayerStatsHits;
				_statVariables.Stat5Title.text = UILocalization.kPlayerStatsDoubles;
				_statVariables.Stat6Title.text = UILocalization.kPlayerStatsTriples;
				_statVariables.Stat7Title.text = UILocalization.kPlayerStatsHomeRuns;
				_statVariables.Stat8Title.text = UILocalization.kPlayerStatsRunsBattedIn;
				_statVariables.Stat9Title.text = UILocalization.kPlayerStatsBaseOnBalls;
				_statVariables.Stat10Title.text = UILocalization.kPlayerStatsStrikeOut;
				_statVariables.Stat11Title.text = UILocalization.kPlayerStatsStolenBases;
				_statVariables.Stat12Title.text = UILocalization.kPlayerStatsCaughtStealing;
				_statVariables.Stat13Title.text = UILocalization.kPlayerStatsBattingAvg;
				_statVariables.Stat14Title.text = UILocalization.kPlayerStatsOnBasePercent;
				_statVariables.Stat15Title.text = UILocalization.kPlayerStatsOnBaseSlug;
			}

			UIGrid grid = _statVariables.ScrollView.GetComponent<UIGrid>();
			// Empties the grid by destroying its first child until none remain.
			while (grid.transform.childCount > 0)
			{
				NGUITools.Destroy(grid.transform.GetChild(0).gameObject);
			}
			_statVariables.ScrollView.GetComponent<UIScrollView>().ResetPosition();

			//populate _statData
			_statData.Clear();

			TeamPlayerStats playerStats;

			// The team comes from the sorted team list at the index stored on the view variables.
			eTeam team = _teamInfos[_statVariables.CurrentTeam].Id;

			// first year check
			if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode == eGameMode.Postseason || 
			    _currYear == (Franchise.kCurrentYear + ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.SeasonsPlayed - 1) )
			{
                playerStats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason.GetTeamPlayerStatsForTeam(team);
			}
			else
			{
                playerStats = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.GetYearlyTeamPlayerStatsForTeam(team, _currYear);
			}

			// The roster type is kept so later player lookups, including those for the side
			// panels, use the same player list.
			_rosterType = playerStats.RosterType;

			foreach (PlayerStats player in playerStats.PlayerStatRecords)
			{
				if (player != null)
				{
					PlayerStatData data = new PlayerStatData();

					//default them to the player data
					PlayerData playerData = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(_rosterType).GetPlayer(player.Id);
					data.Position = playerData.NaturalPosition;
					data.PlayerFirstName = playerData.FirstName;
					data.PlayerLastName = playerData.LastName;
					data.StatsObj = player;

					if (_showPitchingStats)
					{
						// Pitching mode keeps only starting and relief pitchers, based on natural
						// position.
						if (playerData.NaturalPosition == eRBITeamPosition.ReliefPitcher || playerData.NaturalPosition == eRBITeamPosition.StartingPitcher)
						{
							_statData.Add(data);
						}
					}
					else
					{
						_statData.Add(data);
					}
				}
			}

			// Sorting happens before ranks are set, so RankNumber follows the current sort column
			// and direction.
			_statData.Sort( PlayerStatsSortComparison );

			for (int i = 0; i < _statData.Count; i++)
			{
				// Ranks are zero-based, matching both the list index and the grid child index used
				// by SetPlayerStatsFocus.
				_statData[i].RankNumber = i;
				GameObject tempObject = NGUITools.AddChild(grid.gameObject, _statVariables.RendererPrefab);
				PlayerStatRenderer playerStatrenderer = tempObject.GetComponent<PlayerStatRenderer>();
				playerStatrenderer.SetData(_statData[i]);
			}

			grid.Reposition();
			_statVariables.ScrollView.GetComponent<UIScrollView>().ResetPosition();

			// The previous selection is reset to 0 because the old rows were destroyed;
			// SetPlayerStatsFocus then clears and re-highlights row 0.
			_statVariables.SelectedPlayerRank = 0;
			SetPlayerStatsFocus(0);
		}
        
		/// <summary>
		/// Compares two rows for the current sort column; text columns sort ascending, with empty
		/// positions or null last names first, and numeric columns sort by the parsed display
		/// strings.
		/// </summary>
		int	PlayerStatsSortComparison( PlayerStatData x, PlayerStatData y )
		{
			int sortResult = 0;
			switch(_currSortStat)
			{
				case eSortingStat.PlayerPos:
				string xPos = RBITeamPositionExt.GetPositionShortName(x.Position);
				string yPos = RBITeamPositionExt.GetPositionShortName(y.Position);
					// An empty short position name sorts before any non-empty one.
					if(xPos == string.Empty && yPos == string.Empty)
					{
						sortResult = 0;
					}
					else if(xPos == string.Empty)
					{
						sortResult = -1;
					}
					else if(yPos == string.Empty)
					{
						sortResult = 1;
					}
					else
					{
						sortResult = xPos.CompareTo(yPos);
					}
					break;
				case eSortingStat.PlayerName:
					if(x.PlayerLastName == null && y.PlayerLastName == null)
					{
						sortResult = 0;
					}
					else if(x.PlayerLastName == null)
					{
						sortResult = -1;
					}
					else if(y.PlayerLastName == null)
					{
						sortResult = 1;
					}
					else
					{
						sortResult = (x.PlayerLastName).CompareTo(y.PlayerLastName);
					}
							
					break;
				default:
					// Maps the column to a zero-based stat index: Stat1 gives 0, and Stat4 gives 4
					// - 2 = 2 + 1 = 3.
					int currStatOffset = ((int)_currSortStat) - ((int)eSortingStat.PlayerName + 1);
					if(_showPitchingStats)
					{
						PlayerStatData.PitchingScreenStats currStat = (PlayerStatData.PitchingScreenStats) currStatOffset;
						//need to handle cases of zero or non-stats - push to bottom no matter what
                        //ERA and WHIP and BAA zero or non-stats [sorting]
						if(currStat == PlayerStatData.PitchingScreenStats.EarnedRunAverage||
						   currStat == PlayerStatData.PitchingScreenStats.WHIP||
						   currStat == PlayerStatData.PitchingScreenStats.BattingAverageAgainst)
						{
							// Games played decides whether a pitcher's rate stat and innings are
							// read at all; with zero games the pitcher counts as having no
							// innings.
							int xGames = int.Parse(x.GetPitchingStats(PlayerStatData.PitchingScreenStats.GamesPlayed));
							int yGames = int.Parse(y.GetPitchingStats(PlayerStatData.PitchingScreenStats.GamesPlayed));
							
							bool xIsInf = false;
							bool yIsInf = false;
							
							int xInningsPitchedTenths = 0;
							if(xGames > 0)
							{
								xIsInf = (x.GetPitchingStats(currStat) == "INF");

								// Expects innings text with a dot; the whole innings are counted
								// as three each plus the digit after the dot, so "6.2" gives 6*3+2
								// = 20.
								string[] xInningsPitchedSplit = x.GetPitchingStats(PlayerStatData.PitchingScreenStats.InningsPitched).Split(new char[]{'.'});
								xInningsPitchedTenths = (int.Parse(xInningsPitchedSplit[0])*3) + int.Parse(xInningsPitchedSplit[1]);
							}							
							int yInningsPitchedTenths = 0;
							if(yGames > 0)
							{
								yIsInf = (y.GetPitchingStats(currStat) == "INF");

								string[] yInningsPitchedSplit = y.GetPitchingStats(PlayerStatData.PitchingScreenStats.InningsPitched).Split(new char[]{'.'});
								yInningsPitchedTenths = (int.Parse(yInningsPitchedSplit[0])*3) + int.Parse(yInningsPitchedSplit[1]);
							}

							// Rate stats shown as "INF" and pitchers with no innings are ordered
							// by the rules below, before any number is parsed.
							if(xIsInf == true && yIsInf == true)
							{
								sortResult = 0;
							}
							else if (xIsInf == true && yInningsPitchedTenths < 1)
							{
								sortResult = -1;
							}
							else if (yIsInf == true && xInningsPitchedTenths < 1)
							{
								sortResult = 1;
							}
							else if (xIsInf == true)
							{
								sortResult = 1;
							}
							else if (yIsInf == true)
							{
								sortResult = -1;
							}
							else if (xInningsPitchedTenths < 1 && yInningsPitchedTenths < 1)
							{
								sortResult = 0;
							}
							else if (xInningsPitchedTenths < 1)
							{
								sortResult = 1;
							}
							else if (yInningsPitchedTenths < 1)
							{
								sortResult = -1;
							}
							else
							{
								// ERA, WHIP and batting average against sort ascending, so lower
								// values come first.
								sortResult = (float.Parse(x.GetPitchingStats(currStat))).CompareTo(float.Parse(y.GetPitchingStats(currStat)));
							}
						}
						else
						{
							// Every other pitching stat sorts descending, so higher values come
							// first.
							sortResult = (float.Parse(y.GetPitchingStats(currStat)).CompareTo(float.Parse(x.GetPitchingStats(currStat))));
						}
					}
					else
					{
						PlayerStatData.BattingScreenStats currStat = (PlayerStatData.BattingScreenStats) currStatOffset;
						// Batting stats all sort descending, with higher values first.
						sortResult = (float.Parse(y.GetBattingStats(currStat)).CompareTo(float.Parse(x.GetBattingStats(currStat))));
					}
					break;
			}

			if(_useDefaultSortOrder == false)
			{
				// Reversing the sort flips every result, including the "INF" and no-innings
				// ordering above.
				sortResult *= -1;
			}
			return sortResult;
		}

		/// <summary>
		/// Moves the row highlight to btnId and refreshes the side panels for that row; nothing
		/// changes while the info overlay is active.
		/// </summary>
		public void SetPlayerStatsFocus(int btnId)
		{
			if(_statVariables.InfoCardsOverlay.gameObject.active)
			{
				return;
			}
			UIGrid grid = _statVariables.ScrollView.GetComponent<UIGrid>();
			
			// The previously selected row is un-highlighted first, so only one row is highlighted
			// at a time.
			PlayerStatRenderer tempRenderer = grid.GetChild(_statVariables.SelectedPlayerRank).GetComponent<PlayerStatRenderer>();
			tempRenderer.SetHighlighted(false);
			
			tempRenderer = grid.GetChild(btnId).GetComponent<PlayerStatRenderer>();
			tempRenderer.SetHighlighted(true);
			
			_statVariables.SelectedPlayerRank = btnId;
			
			DisplayPlayerDataInLeftPanel(btnId);
			
			UISound.Play(UISound.SoundType.eHighlight);
		}

		/// <summary>
		/// Clears every column background, then highlights the one at index with 0.4 alpha; the
		/// enum value is used directly as the array index, so PlayerPos is 0.
		/// </summary>
		private void SetColumnFocus(int index)
		{
			UISound.Play(UISound.SoundType.eHighlight);

			for(int i = 0; i < _statVariables.ColumnBackgrounds.Length;++i)
			{
				_statVariables.ColumnBackgrounds[i].alpha = 0f;
			}
			
			// Count leaves every column without highlight
			if(index < (int)eSortingStat.Count)
				_statVariables.ColumnBackgrounds[index].alpha = .4f;
		}

		/// <summary>
		/// Applies the team at the current index to the title, _currTeam and the team color, then
		/// rebuilds the table.
		/// </summary>
		public void SetStatsFilterType()
		{
			_statVariables.CurrentTeamTitle.text = _teamInfos[_statVariables.CurrentTeam].Name;
			_currTeam = _teamInfos[_statVariables.CurrentTeam].Id;
			UpdateTeamInPanel();
		}

		public void SetColumnFocus(eSortingStat statColumn)
		{
			SetColumnFocus((int)statColumn);
		}

		/// <summary>
		/// Choosing the current column again flips its direction; a new column starts in its
		/// default direction.
		/// </summary>
		public void UpdateSortColumn(eSortingStat stat)
		{
			if(_currSortStat == stat)
			{
				//we clicked on the same column, so flip it
				_useDefaultSortOrder = !_useDefaultSortOrder;
			}
			else
			{
				_currSortStat = stat;
				_useDefaultSortOrder = true;
			}

			FillScrollList();
		}

		/// <summary>
		/// Moves forward one year and wraps from the latest season to Franchise.kCurrentYear; with
		/// three seasons played, the latest is kCurrentYear + 2.
		/// </summary>
		public void GetNextYear()
		{
			if (_currYear < Franchise.kCurrentYear + ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.SeasonsPlayed - 1)
			{
				_currYear++;
			}
			else
			{
				// Wrapping past the latest season goes back to the first franchise year.
				_currYear = Franchise.kCurrentYear;
			}

			_statVariables.CurrentYearTitle.text = _currYear.ToString();

			// A year change resets sorting to the default Stat4 column and direction before
			// refilling.
			_currSortStat = eSortingStat.Stat4;
			_useDefaultSortOrder = true;
			FillScrollList();
		}
		
		/// <summary>
		/// Moves back one year, wrapping from Franchise.kCurrentYear to the latest season played.
		/// </summary>
		public void GetPreviousYear()
		{
			if (_currYear > Franchise.kCurrentYear)
			{
				_currYear--;
			}
			else
			{
				_currYear = Franchise.kCurrentYear + ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.Franchise.SeasonsPlayed - 1;
			}

			_statVariables.CurrentYearTitle.text = _currYear.ToString();
			_currSortStat = eSortingStat.Stat4;
			_useDefaultSortOrder = true;
			FillScrollList();
		}

		/// <summary>
		/// Advances the team index in sorted order, wrapping from the last team to the first.
		/// </summary>
		public void GoToNextTeam()
		{
			_statVariables.CurrentTeam++;
			if (_statVariables.CurrentTeam >= _teamInfos.Count)
			{
				_statVariables.CurrentTeam = 0;
			}
			
			// A team change resets sorting to the default before SetStatsFilterType refills the
			// table.
			_currSortStat = eSortingStat.Stat4;
			_useDefaultSortOrder = true;
			SetStatsFilterType();
		}

		/// <summary>
		/// Steps the team index back, wrapping from the first team to the last.
		/// </summary>
		public void GoToPreviousTeam()
		{
            _statVariables.CurrentTeam--;
			if (_statVariables.CurrentTeam < 0)
			{
				_statVariables.CurrentTeam = _teamInfos.Count - 1;
			}
			
			_currSortStat = eSortingStat.Stat4;
			_useDefaultSortOrder = true;
			SetStatsFilterType();
		}
		#endregion

		#region Utility Functions

		void UpdateTeamInPanel()
		{
			// Team colors are indexed by the team id's integer value, not by the sorted list
			// position.
			Color teamColor = ManagerSingleton<SimulationDataManager>.Instance.TeamColors.TeamColors[(int)_teamInfos[_statVariables.CurrentTeam].Id].Tint3Color;
			_playerInfoColorVariables.ColorSquare.color = teamColor;

			FillScrollList();
		}


		/// <summary>
		/// The index is a row rank in _statData; the player is looked up again by id in the roster
		/// list saved during FillScrollList.
		/// </summary>
		private void DisplayPlayerDataInLeftPanel(int index)
		{
			PlayerStatData playerStatData = _statData[index];
			PlayerData player = ManagerSingleton<SimulationDataManager>.Instance.GetPlayerList(_rosterType).GetPlayer(playerStatData.StatsObj.Id);
			// The info cards are filled for the highlighted player ahead of time, so Action2 only
			// needs to show the overlay.
			_statVariables.InfoCardsOverlay.ShowInfoCards((int)PrimaryDevice, player, eStatType.Batting, _currTeam, null, eTeam.None);
			
			DisplayPlayerDataInRightPanel(playerStatData, player);
			//update top-left card
			_playerInfoVariables.UpdateAndRedraw( player, _rosterType, eListSide.Left, eStatType.Natural, _currTeam );
		}

		/// <summary>
		/// Runs the deferred part of Hide: when the outro finishes, the handler is removed and the
		/// screen is hidden and left.
		/// </summary>
		void OnAnimationFinished(PlayerStatsVariables.eAnimationList clip)
		{
			switch (clip)
			{
				case PlayerStatsVariables.eAnimationList.Outro:
					_statVariables.OnAnimationFinished -= OnAnimationFinished;
					//!! SCREEN OUT OF FOCUS: delay back
					base.Hide();
					OnLeft();
					
					break;
			}
		}
        
		/// <summary>
		/// Fills the five attribute bars, dividing 0–100 ratings by 100 for the progress bar range;
		/// in pitching mode every listed player is a pitcher, so the pitching branch is used.
		/// </summary>
		void DisplayPlayerDataInRightPanel(PlayerStatData playerStatData, PlayerData playerData)
		{
			if (_showPitchingStats)
			{
				if (playerStatData.Position == eRBITeamPosition.StartingPitcher || playerStatData.Position == eRBITeamPosition.ReliefPitcher)
				{
                    _statVariables.BarStatLabel1.text = UILocalization.kAttributeMaxStamina;
					_statVariables.BarStat1.StatProgressBar.value = playerData.PitchingStats.Stamina / 100f;

                    _statVariables.BarStatLabel2.text = UILocalization.kAttributeVelocity;
					_statVariables.BarStat2.StatProgressBar.value = playerData.PitchingStats.GetPitchAverageSpeed(PitchSpeedType.Fast) / 100f;

					_statVariables.BarStatLabel3.text = UILocalization.kAttributeCurve;
					_statVariables.BarStat3.StatProgressBar.value = playerData.PitchingStats.Curve / 100f;

					_statVariables.BarStatLabel4.text = UILocalization.kAttributeDrop;
					_statVariables.BarStat4.StatProgressBar.value = playerData.PitchingStats.Sink / 100f;

					_statVariables.BarStatLabel5.text = UILocalization.kAttributeSpeedDiff;
					_statVariables.BarStat5.StatProgressBar.value = playerData.PitchingStats.SpeedDiff / 100f;
					// Returning here skips the batting and fielding bars that otherwise overwrite
					// the same five slots.
					return;
				}
			}
			
			{
                _statVariables.BarStatLabel1.text = UILocalization.kAttributePower;
				_statVariables.BarStat1.StatProgressBar.value = playerData.BattingStats.GetStat(eStats.Pwr_Center,true) / 100f;

				_statVariables.BarStatLabel2.text = UILocalization.kAttributeContact;
				_statVariables.BarStat2.StatProgressBar.value = playerData.BattingStats.GetStat(eStats.Contact,true) / 100f;

				_statVariables.BarStatLabel3.text = UILocalization.kAttributeSpeed;
				_statVariables.BarStat3.StatProgressBar.value = playerData.BattingStats.GetStat(eStats.Speed,true) / 100f;

				_statVariables.BarStatLabel4.text = UILocalization.kAttributeFielding;
				_statVariables.BarStat4.StatProgressBar.value = playerData.FieldingStats.FieldingAbility / 100f;

				_statVariables.BarStatLabel5.text = UILocalization.kAttributeArm;
				_statVariables.BarStat5.StatProgressBar.value = playerData.FieldingStats.FieldingThrowPower / 100f;
				
			}
		}

		/// <summary>
		/// Finds a team by id with a linear search over _teamInfos, returning null when that team
		/// is not in the list.
		/// </summary>
		private MLBTeamInfo GetTeamInfo (eTeam teamId)
		{
			for(int i = 0; i < _teamInfos.Count;++i)
			{
				if(_teamInfos[i].Id == teamId)
					return _teamInfos[i];
			}

			return null;
		}
		#endregion

	}
}
