/*
 * Holds one postseason run for the user: a bracket of PostseasonSeries rooted at the World Series,
 * per-team win percentages and playoff stats, the wild-card list and the saved roster. Setup seeds
 * the bracket, from random or given parameters, and then simulates the other series up to the
 * user's point. During play, ApplyUserGameResult records each user game, and SimToNextGame
 * advances the rest of the bracket and rerolls day or night. All state round-trips through
 * GetObjectData and the serialization constructor, which share the one-letter keys below.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using UnityEngine;

namespace Game
{
	[Serializable()]
	public class Postseason : AutosaveGameType, ISeason
	{
		/// <summary>
		/// SerializationInfo keys that GetObjectData and the serialization constructor must both
		/// use; per-index entries append the index, so the win percentages go under "c0" through
		/// "c29".
		/// </summary>
		private const string _kUserTeamKey = "a";
		private const string _kWorldSeriesKey = "b";
		private const string _kTeamsWinPercentagesKey = "c";
		private const string _kWildCardTeamsKey = "d";
		private const string _kAllStarGameWinnerKey = "e";
		private const string _kRosterTypeKey = "f";
		private const string _kGameHasStartedKey = "h";
		private const string _kPlayoffPlayerStatsKey = "i";
		private const string _kSeasonKindKey = "j";
		private const string _kNextGameTimeOfDayKey = "l";
		private const string _kRosterSize = "m";
		private const string _kRosterKey = "n";
		private const string _kMercyTypeKey = "o";

		/// <summary>
		/// Arrays indexed by eTeam are sized three times this, 30 slots, so any club's enum value
		/// can be used as an index directly.
		/// </summary>
		private const int _kPostseasonTeamCount = 10;
		public const int kWildCardPerLeague = 2;
		public const int kWildCardTeamCount = kWildCardPerLeague * 2;

		/// <summary>
		/// Percent chance, checked against a roll of 1 to 100 in ReRollIsDayGame, that the next
		/// game in that round is a day game.
		/// </summary>
		private const int _kChanceOfDayRainoutInDivisionSeries = 35;
		private const int _kChanceOfDayRainoutInChampionshipSeries = 20;

		public bool GameHasStarted = false;
		private int _userTeam;
		private int _rosterType;
		private bool _isMercy;
		private int _nextGameTimeOfDay = 2;

		public SaveGame.RBIRoster ActiveRoster = null;
		private TeamPlayerStats[] _playoffTeamPlayerStats;
		private PostseasonSeries _worldSeries;
		private float[] _teamsWinPercentages;
		private List<eTeam> _wildCardTeams;
		private int _allStarGameWinner;
		
		private int _seasonKind;
		
		/// <summary>
		/// Starts with an empty bracket and four placeholder wild cards, the first four eTeam
		/// values, because GetObjectData indexes four entries even before Setup replaces them.
		/// </summary>
		public Postseason(eSeasonKind seasonKind)
		{
			_seasonKind = (int)seasonKind;
			_worldSeries = new PostseasonSeries(eLeague.None, ePostseasonLevel.WorldSeries, 0);
			_teamsWinPercentages = new float[_kPostseasonTeamCount * 3];
			_wildCardTeams = new List<eTeam>();
			// Clear writes into _worldSeries and into this array, so both must be created before
			// Clear runs.
			_playoffTeamPlayerStats = new TeamPlayerStats[_kPostseasonTeamCount * 3];
			ActiveRoster = null;

			for (int i = 0; i < kWildCardTeamCount; ++i)
			{
				_wildCardTeams.Add((eTeam)i);
			}

			Clear();

			RosterSize = 25;
		}

		/// <summary>
		/// Restores every field that GetObjectData writes; lookups are by key, so the read order
		/// need not match the write order, but a save missing any key fails to load.
		/// </summary>
		public Postseason(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			_userTeam = info.GetInt32(_kUserTeamKey);
			_worldSeries = (PostseasonSeries)info.GetValue(_kWorldSeriesKey, typeof(PostseasonSeries));
			_teamsWinPercentages = new float[_kPostseasonTeamCount * 3];
			_playoffTeamPlayerStats = new TeamPlayerStats[_kPostseasonTeamCount * 3];
			for (int i = 0; i < _kPostseasonTeamCount * 3; ++i)
			{
				_teamsWinPercentages[i] = (float)info.GetValue(_kTeamsWinPercentagesKey + i, typeof(float));
				_playoffTeamPlayerStats[i] = (TeamPlayerStats)info.GetValue(_kPlayoffPlayerStatsKey + i, typeof(TeamPlayerStats));
			}
			_seasonKind = info.GetInt32(_kSeasonKindKey);
			_nextGameTimeOfDay = info.GetInt32(_kNextGameTimeOfDayKey);
			_wildCardTeams = new List<eTeam>();
			for (int i = 0; i < kWildCardTeamCount; ++i)
			{
				_wildCardTeams.Add((eTeam)info.GetInt32(_kWildCardTeamsKey + i));
			}
			_isMercy = info.GetBoolean(_kMercyTypeKey);
			_allStarGameWinner = info.GetInt32(_kAllStarGameWinnerKey);
			_rosterType = info.GetInt32(_kRosterTypeKey);
			GameHasStarted = info.GetBoolean(_kGameHasStartedKey);
			ActiveRoster = (SaveGame.RBIRoster)info.GetValue(_kRosterKey, typeof(SaveGame.RBIRoster));
			RosterSize = info.GetInt32(_kRosterSize);
			
		}

		public override string AutosaveFileName { get { return "postseason"; } }
		public override Session.SaveSlot AutosaveSaveSlot { get { return Session.SaveSlot.Postseason; } }
		public override eGameMode GameMode { get { return eGameMode.Postseason; } }
		public int RosterSize { get; set; }

		public bool Initialized { get { return CurrentUserTeam != eTeam.None; } }

		public eTeam CurrentUserTeam { get { return (eTeam)_userTeam; } }

		public eTeam ChosenUserTeam { get { return CurrentUserTeam; } }

		public eRosterType RosterType
		{
			get { return (eRosterType)_rosterType; }
			private set { _rosterType = (int)value; }
		}

		public bool IsMercy
		{
			get { return _isMercy; }
			set { _isMercy = value; }
		}

		public bool IsUserQualified { get { return GetUserSeries() != null; } }
		/// <summary>
		/// A user with no series in the bracket counts as eliminated; otherwise only a finished
		/// series that someone else won eliminates them.
		/// </summary>
		public bool IsUserEliminated
		{
			get
			{
				PostseasonSeries series = GetUserSeries();
				if (!IsUserQualified)
				{
					return true;
				}
				return series.IsComplete && series.Winner != CurrentUserTeam;
			}
		}
		/// <summary>
		/// A finished World Series ends the run even when the user won it, while a won series in an
		/// earlier round does not.
		/// </summary>
		public bool EntireSeasonComplete
		{
			get
			{
				if (IsUserEliminated)
				{
					return true;
				}
				PostseasonSeries series = GetUserSeries();
				if (series.IsComplete && series.Level == ePostseasonLevel.WorldSeries)
				{
					return true;
				}
				return false;
			}
		}

		public eLeague AllStarGameWinner { get { return (eLeague)_allStarGameWinner; } }
		public int GamesPlayed { get { return GetTotalGamesPlayed(CurrentUserTeam); } }

		public eTeam CompTeam { get { return CurrentUserTeam == HomeTeam ? AwayTeam : HomeTeam; } }
		/// <summary>
		/// The series' games played selects the side assignment for that game, so home and away can
		/// change from game to game; CompTeam is whichever of the two is not the user.
		/// </summary>
		public eTeam HomeTeam { get { return GetUserSeries().GetTeam(TeamSide.Home, GetUserSeries().GamesPlayed); } }
		public eTeam AwayTeam { get { return GetUserSeries().GetTeam(TeamSide.Away, GetUserSeries().GamesPlayed); } }

		private eDayOrNight NextGameTimeOfDay
		{
			get { return (eDayOrNight)_nextGameTimeOfDay; }
			set { _nextGameTimeOfDay = (int)value; }
		}
		/// <summary>
		/// Any stored value other than Night reads as a day game.
		/// </summary>
		public bool IsDayGame
		{
			get
			{
				switch (NextGameTimeOfDay)
				{
				default:
				case eDayOrNight.Day:
					return true;
				case eDayOrNight.Night:
					return false;
				}
			}
			set
			{
				if (value)
				{
					NextGameTimeOfDay = eDayOrNight.Day;
				}
				else
				{
					NextGameTimeOfDay = eDayOrNight.Night;
				}
			}
		}

		/// <summary>
		/// Returns true for a day game. From the game numbered WinsNeeded onward it always returns
		/// night: with WinsNeeded 3 and 2 games played, the next game is game 3, and 2 + 1 &gt;= 3
		/// returns false.
		/// </summary>
		private bool ReRollIsDayGame()
		{
			PostseasonSeries postseasonSeries = GetUserSeries();
			if (postseasonSeries.GamesPlayed + 1 >= PostseasonLevelExt.WinsNeeded(postseasonSeries.Level))
			{
				return false;
			}
			// The integer overload of Range excludes its upper bound, so the roll runs from 1 to
			// 100; in the division series, rolls of 35 or less (35 of the 100 values) give a day
			// game.
			int changesOfRainoutPercentage = UnityEngine.Random.Range(1, 101);
			switch (postseasonSeries.Level)
			{
			case ePostseasonLevel.WildCardSeries:
				return false;
			case ePostseasonLevel.DivisionSeries:
				return changesOfRainoutPercentage <= _kChanceOfDayRainoutInDivisionSeries;
			case ePostseasonLevel.ChampionshipSeries:
				return changesOfRainoutPercentage <= _kChanceOfDayRainoutInChampionshipSeries;
			case ePostseasonLevel.WorldSeries:
				return false;
			}
			// Any level not listed above defaults to a day game.
			return true;
		}
		
		private void RecalculateTimeOfNextGame()
		{
			if (ReRollIsDayGame())
			{
				NextGameTimeOfDay = eDayOrNight.Day;
			}
			else
			{
				NextGameTimeOfDay = eDayOrNight.Night;
			}
		}

		public eSeasonKind SeasonKind { get { return (eSeasonKind)_seasonKind; } }



		/// <summary>
		/// Builds the round label, a space and then the game number through
		/// kPostSeasonGameNumberFormat. A round that needs only one win gets an empty number. With
		/// 2 games played, nextGame true gives 3 and false gives 2.
		/// </summary>
		public string GetGamePrefixString(bool nextGame)
		{
			StringBuilder sb = new StringBuilder();
			PostseasonSeries postseasonSeries = GetUserSeries();
			bool isAmerican = postseasonSeries.League == eLeague.American;
			switch (postseasonSeries.Level)
			{
			case ePostseasonLevel.DivisionSeries:
				if (isAmerican)
				{
					sb.Append(UILocalization.kNewsPaperALDS);
				}
				else
				{
					sb.Append(UILocalization.kNewsPaperNLDS);
				}
				break;
			case ePostseasonLevel.ChampionshipSeries:
				if (isAmerican)
				{
					sb.Append(UILocalization.kNewsPaperALCS);
				}
				else
				{
					sb.Append(UILocalization.kNewsPaperNLCS);
				}
				break;
			case ePostseasonLevel.WorldSeries:
				sb.Append(UILocalization.kNewsPaperWorldSeries);
				break;
			case ePostseasonLevel.WildCardSeries:
				if (isAmerican)
				{
					sb.Append(UILocalization.kALWildCard);
				}
				else
				{
					sb.Append(UILocalization.kNLWildCard);
				}
				break;
			}
			
			sb.Append(" ");
			
			string gameNumberString = string.Empty;
			if (postseasonSeries.Level.WinsNeeded() > 1)
			{
				int gameNumber = nextGame ? (postseasonSeries.GamesPlayed + 1) : postseasonSeries.GamesPlayed;
				gameNumberString = gameNumber.ToString();
			}
			sb.Append(string.Format(UILocalization.kPostSeasonGameNumberFormat, gameNumberString));
			
			return sb.ToString();
		}

		public string NextGameSuffixString { get { return string.Empty; } }
		

		public TeamPlayerStats GetTeamPlayerStatsForTeam(eTeam team)
		{
			return GetPlayoffTeamPlayerStatsForTeam(team);
		}

		/// <summary>
		/// Asks the bracket for every series this team appears in and sums their games played, so
		/// the total covers all rounds.
		/// </summary>
		public int GetTotalGamesPlayed(eTeam team)
		{
			int gamesPlayed = 0;
			List<PostseasonSeries> teamCupSeries = new List<PostseasonSeries>();
			_worldSeries.GetAllTeamSeries(team, teamCupSeries);
			foreach (PostseasonSeries s in teamCupSeries)
			{
				gamesPlayed += s.GamesPlayed;
			}
			return gamesPlayed;
		}

		/// <summary>
		/// Must write every key that the serialization constructor reads; the wild-card loop
		/// expects _wildCardTeams to hold at least kWildCardTeamCount entries.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(_kUserTeamKey, _userTeam);
			info.AddValue(_kWorldSeriesKey, _worldSeries, typeof(PostseasonSeries));
			for (int i = 0; i < _kPostseasonTeamCount * 3; ++i)
			{
				info.AddValue(_kTeamsWinPercentagesKey + i, _teamsWinPercentages[i]);
				info.AddValue(_kPlayoffPlayerStatsKey + i, _playoffTeamPlayerStats[i], typeof(TeamPlayerStats));
			}
			info.AddValue(_kSeasonKindKey, _seasonKind);
			info.AddValue(_kNextGameTimeOfDayKey, _nextGameTimeOfDay);
		
			for (int i = 0; i < kWildCardTeamCount; ++i)
			{
				info.AddValue(_kWildCardTeamsKey + i, (int)_wildCardTeams[i]);
			}
			info.AddValue(_kAllStarGameWinnerKey, _allStarGameWinner);
			info.AddValue(_kRosterTypeKey, _rosterType);
			info.AddValue(_kGameHasStartedKey, GameHasStarted);
			info.AddValue(_kRosterKey, ActiveRoster, typeof(SaveGame.RBIRoster));
			info.AddValue(_kRosterSize, RosterSize);
			info.AddValue(_kMercyTypeKey, _isMercy);
		}

		/// <summary>
		/// With no saved roster, or when createNew is set, builds one from the current team list
		/// under the user's roster-type option. Otherwise it copies the saved roster type back into
		/// the user's options and gives the saved team list to the simulation data.
		/// </summary>
		public void LoadSavedRoster(bool createNew = false)
		{
			if (ActiveRoster == null || createNew)
			{
				ActiveRoster = ManagerSingleton<SimulationDataManager>.Instance.CreateRosterFromCurrentTeamList(ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode.ToString(), ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType);
			}
			else
			{
				ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType = RosterType;
				ManagerSingleton<SimulationDataManager>.Instance.SetRBITeamList(ActiveRoster.TeamList, RosterType);
			}
		}


		/// <summary>
		/// Takes the teams from the session's active season, not from this instance; the third
		/// argument tells whether the user is the home team.
		/// </summary>
		public override void PrepareGame(bool continueGame)
		{
			GameSetup setup = ManagerSingleton<GlobalData>.Instance.GameSetup;
			LoadSavedRoster();

			ISeason seasonData = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
			setup.PrepareGame(seasonData.HomeTeam, seasonData.AwayTeam, seasonData.CurrentUserTeam == seasonData.HomeTeam, 9, continueGame);
		}

		/// <summary>
		/// Unlike the other overload, this one also raises the global ShouldCreatePostSeasonData
		/// flag and rerolls day or night at the end, which needs the user's series that Setup has
		/// just placed.
		/// </summary>
		public void Setup(eTeam userTeam, int rosterSize, eRosterType rosterType)
		{
			eLeague allStarGameWinner;
			eTeam[,] postseasonSlotWinners;
			float[,] teamsWinPercentages;
			GenerateRandomPostseasonParameters(userTeam, out allStarGameWinner, out postseasonSlotWinners, out teamsWinPercentages, new System.Random());
			ManagerSingleton<GlobalData>.Instance.ShouldCreatePostSeasonData = true;
			Setup(userTeam, allStarGameWinner, postseasonSlotWinners, teamsWinPercentages, rosterSize, rosterType);
			RecalculateTimeOfNextGame();
		}

		/// <summary>
		/// Order matters here. Clear sets the user team back to -1, RosterSize must be set before
		/// InitStats reads it, and _userTeam must be assigned before IsUserEliminated and
		/// IsUserQualified are checked at the end.
		/// </summary>
		public void Setup(eTeam userTeam, eLeague allStarGameWinner, eTeam[,] postseasonSlotWinners, float[,] teamsWinPercentages, int rosterSize, eRosterType rosterType)
		{
			Clear();
			RosterSize = rosterSize;
			InitStats(rosterType);

			_userTeam = (int)userTeam;
			_allStarGameWinner = (int)allStarGameWinner;
			_wildCardTeams.Clear();
			for (eLeague i = eLeague.American; i < eLeague.Count; ++i)
			{
				for (ePostseasonSlot j = ePostseasonSlot.EastDivision; j < ePostseasonSlot.Count; ++j)
				{
					// Win percentages are stored by club, so each slot's value lands at that
					// team's index. Wild-card slots also fill _wildCardTeams, which the seeding
					// comparison below reads.
					eTeam slotWinner = postseasonSlotWinners[(int)i, (int)j];
					float teamWinPercentage = teamsWinPercentages[(int)i, (int)j];
					_teamsWinPercentages[(int)slotWinner] = teamWinPercentage;
					if (j.IsWildCardSlot())
					{
						_wildCardTeams.Add(slotWinner);
					}
				}
			}

			for (eLeague i = eLeague.American; i < eLeague.Count; ++i)
			{
				// The team in the WildCard1 slot gets home field in the wild-card series.
				PostseasonSeries wildCardSeries = GetSeries(i, ePostseasonLevel.WildCardSeries, 0);
				wildCardSeries.HomeFieldAdvantageTeam = postseasonSlotWinners[(int)i, (int)ePostseasonSlot.WildCard1];
				wildCardSeries.OtherTeam = postseasonSlotWinners[(int)i, (int)ePostseasonSlot.WildCard2];

				List<PostseasonTeamEntry> teamWinPercentages = new List<PostseasonTeamEntry>();
				teamWinPercentages.Add(new PostseasonTeamEntry(this, ePostseasonLevel.DivisionSeries, postseasonSlotWinners[(int)i, (int)ePostseasonSlot.EastDivision]));
				teamWinPercentages.Add(new PostseasonTeamEntry(this, ePostseasonLevel.DivisionSeries, postseasonSlotWinners[(int)i, (int)ePostseasonSlot.WestDivision]));
				teamWinPercentages.Add(new PostseasonTeamEntry(this, ePostseasonLevel.DivisionSeries, postseasonSlotWinners[(int)i, (int)ePostseasonSlot.CentralDivision]));
				// CompareTo sorts ascending, so index 2 is the best division winner and hosts the
				// first division series, and index 1 hosts index 0 in the second. The first
				// series' opponent is not set here.
				teamWinPercentages.Sort();

				PostseasonSeries divisionSeries1 = GetSeries(i, ePostseasonLevel.DivisionSeries, 0);
				PostseasonSeries divisionSeries2 = GetSeries(i, ePostseasonLevel.DivisionSeries, 1);
				divisionSeries1.HomeFieldAdvantageTeam = teamWinPercentages[2].Team;
				divisionSeries2.HomeFieldAdvantageTeam = teamWinPercentages[1].Team;
				divisionSeries2.OtherTeam = teamWinPercentages[0].Team;
			}

			// A user missing from the bracket sees every series played out; otherwise the bracket
			// is simulated only as far as the user's series and its games played.
			if (IsUserEliminated)
			{
				// Just sim the whole thing for the user.
				SimulateUpTo(ePostseasonLevel.WorldSeries, ePostseasonLevel.WorldSeries.MaxLength());
			}
			else if (IsUserQualified)
			{
				PostseasonSeries userSeries = GetUserSeries();
				SimulateUpTo(userSeries.Level, userSeries.GamesPlayed);
			}
		}

		/// <summary>
		/// Resets the user team to -1, gives every team fresh playoff stats, empties the bracket
		/// and turns mercy back on. The win percentages, wild-card list and roster stay as they are
		/// until Setup overwrites them.
		/// </summary>
		public override void Clear()
		{
			GameHasStarted = false;
			_userTeam = -1;
			_worldSeries.Clear();
			for (int i = 0; i < _kPostseasonTeamCount * 3; ++i)
			{
				_playoffTeamPlayerStats[i] = new TeamPlayerStats();
			}
			_isMercy = true;
		}

		private void InitStats(eRosterType rosterType)
		{
			RosterType = rosterType;
			// Stats are set up for every club (not the All-Star teams, which have no slot), not just
			// the ones that qualified. RosterSize must already be set, which the second Setup does
			// just before this call.
			for (eTeam i = eTeam.Arizona; i < eTeam.NormalTeamCount; ++i)
			{
				RBITeam team = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(i, RosterType);
				RBITeam.RosterData rosterData = team.GetRosterData(true, eHandedness.Right, RosterSize);
				// Stats are stored at the club's eTeam value, the same index that
				// GetPlayoffTeamPlayerStatsForTeam reads.
				_playoffTeamPlayerStats[(int)i].InitLineupStats(i, rosterData, RosterType, true);
			}
		}

		public TeamPlayerStats GetPlayoffTeamPlayerStatsForTeam(eTeam team)
		{
			return _playoffTeamPlayerStats[(int)team];
		}

		public void ApplyUserGameResult(GameResult result, int winPitcherId = -1, int losePitcherId = -1, int savePitcherId = -1)
		{
			PostseasonSeries series = GetUserSeries();
			series.ApplyGameResult(result, winPitcherId, losePitcherId, savePitcherId);
		}
		/// <summary>
		/// There are three cases. If the user is eliminated, the whole bracket is simulated with no
		/// stamina rollover. If the user's series is done below the World Series, the bracket moves
		/// to the start of the next round, with a stamina count of MaxLength minus games played
		/// plus two (a MaxLength of 5 with 3 played gives 4). Otherwise the count is 1 and the
		/// other series catch up to the user's games played.
		/// </summary>
		public void SimToNextGame()
		{
			int simulationStaminaCount = 0;
			PostseasonSeries userSeries = GetUserSeries();
			ePostseasonLevel endLevel;
			int endGames;
			if (IsUserEliminated)
			{
				endLevel = ePostseasonLevel.WorldSeries;
				endGames = endLevel.MaxLength();
			}
			else if (userSeries.IsComplete && userSeries.Level < ePostseasonLevel.WorldSeries)
			{
				simulationStaminaCount = userSeries.Level.MaxLength() - userSeries.GamesPlayed + 2;
				endLevel = userSeries.Level + 1;
				endGames = 0;
			}
			else
			{
				simulationStaminaCount = 1;
				endLevel = userSeries.Level;
				endGames = userSeries.GamesPlayed;
			}
			// Stamina carries over only with 25-man rosters, and never in the eliminated case,
			// where the count stays 0.
			if (simulationStaminaCount > 0 && RosterSize == 25)
			{
				userSeries.StaminaRollover(simulationStaminaCount, this);
			}

			SimulateUpTo(endLevel, endGames);
			// The reroll runs after simulation, so it sees the user's series as it now stands.
			RecalculateTimeOfNextGame();
		}

		/// <summary>
		/// The winning side is mapped to a series side using games played, because sides change
		/// from game to game. The result is true when that side is not the user and already has one
		/// win fewer than WinsNeeded: with WinsNeeded 4, an opponent on 3 wins who wins this game
		/// eliminates the user.
		/// </summary>
		public bool GameResultWillEliminateUser(IGameResult gameResult)
		{
			PostseasonSeries series = GetUserSeries();
			ePostseasonSeriesSide side = series.Level.GetTeamPostseasonSide(gameResult.WinningSide, series.GamesPlayed);
			bool userIsOpponent = series.GetTeam(side) != CurrentUserTeam;
			bool seriesBringToWin = series.GetWins(side) == series.Level.WinsNeeded() - 1;
			return userIsOpponent && seriesBringToWin;
		}

		public void SimulateUpTo(ePostseasonLevel level, int simulationGameCount)
		{
			_worldSeries.SimulateUpTo(level, simulationGameCount, this);
		}

		public PostseasonSeries GetSeries(eLeague league, ePostseasonLevel level, int number)
		{
			return _worldSeries.GetSeries(league, level, number);
		}

		public PostseasonSeries GetUserSeries()
		{
			return _worldSeries.GetTeamSeries(CurrentUserTeam);
		}

		public float GetWinPercentage(eTeam team)
		{
			return _teamsWinPercentages[(int)team];
		}

		public bool IsWildCardTeam(eTeam team)
		{
			return _wildCardTeams.Contains(team);
		}

		/// <summary>
		/// Lists the wild cards first, then each division-series team that is neither None nor
		/// already listed, so a wild card that has advanced is not added twice.
		/// </summary>
		public List<eTeam> GetPlayoffTeams()
		{
			List<eTeam> playoffTeams = new List<eTeam>();
			playoffTeams.AddRange(_wildCardTeams);
			for (eLeague league = eLeague.American; league < eLeague.Count; ++league)
			{
				for (int divisionSeriesIndex = 0; divisionSeriesIndex < 2; ++divisionSeriesIndex)
				{
					PostseasonSeries series = GetSeries(league, ePostseasonLevel.DivisionSeries, divisionSeriesIndex);
					if (series.HomeFieldAdvantageTeam != eTeam.None && !playoffTeams.Contains(series.HomeFieldAdvantageTeam))
					{
						playoffTeams.Add(series.HomeFieldAdvantageTeam);
					}
					if (series.OtherTeam != eTeam.None && !playoffTeams.Contains(series.OtherTeam))
					{
						playoffTeams.Add(series.OtherTeam);
					}
				}
			}
			return playoffTeams;
		}
		/// <summary>
		/// The user's team is removed from its division before the draw, so it never wins a
		/// division and always takes WildCard1 in its own league. In the other league, WildCard1 is
		/// drawn from the non-winners. WildCard2 is drawn from whoever remains, so no team fills
		/// two slots. Every percentage is uniform in [0, 1).
		/// </summary>
		private static void GenerateRandomPostseasonParameters(eTeam userTeam, out eLeague allStarGameWinner, out eTeam[,] postseasonSlotWinners, out float[,] teamsWinPercentages, System.Random randomGenerator)
		{
			// A fair coin flip decides which league won the All-Star game.
			allStarGameWinner = (eLeague)(randomGenerator.NextDouble() < 0.5 ? eLeague.American : eLeague.National);
			postseasonSlotWinners = new eTeam[(int)eLeague.Count, (int)ePostseasonSlot.Count];
			teamsWinPercentages = new float[(int)eLeague.Count, (int)ePostseasonSlot.Count];

			for (eLeague league = eLeague.American; league < eLeague.Count; ++league)
			{
				List<eTeam> nonWinningTeams = new List<eTeam>();
				for (eDivision division = eDivision.East; division < eDivision.NormalDivisionCount; ++division)
				{
					List<eTeam> divisionTeams = league.GetDivisionTeams(division);
					if (userTeam.GetDivision() == division && userTeam.GetLeague() == league)
					{
						divisionTeams.Remove(userTeam);
					}
					eTeam divisionalWinner = divisionTeams[randomGenerator.Next(divisionTeams.Count)];
					float divisionalWinnerWinningPercentageNoUserTeam = (float)randomGenerator.NextDouble();
					ePostseasonSlot slot = division.GetPostseasonSlot();
					postseasonSlotWinners[(int)league, (int)slot] = divisionalWinner;
					teamsWinPercentages[(int)league, (int)slot] = divisionalWinnerWinningPercentageNoUserTeam;
					divisionTeams.Remove(divisionalWinner);
					nonWinningTeams.AddRange(divisionTeams);
				}
				if (userTeam.GetLeague() == league)
				{
					postseasonSlotWinners[(int)league, (int)ePostseasonSlot.WildCard1] = userTeam;
				}
				else
				{
					eTeam wildCardTeam = nonWinningTeams[randomGenerator.Next(nonWinningTeams.Count)];
					postseasonSlotWinners[(int)league, (int)ePostseasonSlot.WildCard1] = wildCardTeam;
					nonWinningTeams.Remove(wildCardTeam);
				}
				teamsWinPercentages[(int)league, (int)ePostseasonSlot.WildCard1] = (float)randomGenerator.NextDouble();

				eTeam wildCard2Team = nonWinningTeams[randomGenerator.Next(nonWinningTeams.Count)];
				postseasonSlotWinners[(int)league, (int)ePostseasonSlot.WildCard2] = wildCard2Team;
				teamsWinPercentages[(int)league, (int)ePostseasonSlot.WildCard2] = (float)randomGenerator.NextDouble();
			}
		}
	}
}
