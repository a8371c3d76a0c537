/*
 * Keeps the state of a multi-season franchise: the user's team, the franchise win, loss and game
 * totals, the current Season, the active roster, and a per-team history holding one archived
 * TeamPlayerStats for each finished season. Setup clears everything and starts the first season.
 * SeasonRollover archives every team's stats and replaces the season with a new one built from the
 * old one's settings. ApplyUserGameResult updates the totals after each user game. GetObjectData
 * writes all of this under short string keys, and the serialization constructor reads the same
 * keys back, with the history flattened into keys made from a prefix, a team index and a season
 * index.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using Game.SaveGame;

namespace Game
{
	[Serializable]
	public class Franchise : AutosaveGameType
	{
		/// <summary>
		/// The serialization constructor must read exactly the keys GetObjectData writes, so
		/// renaming one makes GetInt32 or GetValue throw when older saves are loaded.
		/// </summary>
		private const string _kCurrentSeasonTypeKey = "a";
		private const string _kUserTeamTypeKey = "b";
		private const string _kGamesPlayedTypeKey = "c";
		private const string _kSeasonsPlayedTypeKey = "d";
		private const string _kFranchiseWinsTypeKey = "e";
		private const string _kFranchiseLossesTypeKey = "f";
		private const string _kRosterKey = "g";
		private const string _kMercyTypeKey = "n";
		/// <summary>
		/// The prefix is joined with the team index and the season index, so team 1, season 3 gives
		/// "o13".
		/// </summary>
		private const string _kYearlyPlayerStats = "o";

        /// <summary>
        /// A season's year is kCurrentYear + _seasonsPlayed - 1, so _seasonsPlayed 1 gives 2015 and
        /// 3 gives 2017; GetYearlyTeamPlayerStatsForTeam subtracts this value to get a history
        /// index.
        /// </summary>
        public static readonly int kCurrentYear = 2015;

		public override string AutosaveFileName
		{
			get { return "franchise"; }
		}

		public override Session.SaveSlot AutosaveSaveSlot
		{
			get { return Session.SaveSlot.Franchise; }
		}

		public override eGameMode GameMode
		{
			get { return eGameMode.Franchise; }
		}

		/// <summary>
		/// Stored as an int and saved with AddValue/GetInt32; UserTeam casts to and from eTeam.
		/// </summary>
		private int _userTeam = 0;
		public eTeam UserTeam
		{
			get { return (eTeam)_userTeam; }
			private set { _userTeam = (int)value; }
		}

		private bool _isMercy = false;
		public bool IsMercy
		{
			get { return _isMercy; }
			set { _isMercy = value; }
		}

		// Serialize the yearly player stats of every team for stat calculations.
		private List<TeamPlayerStats>[] _yearlyTeamPlayerStats;

		// Serialize current season
		private Season _currentSeason = null;
		public Season CurrentSeason
		{
			get { return _currentSeason; }
			set { _currentSeason = value; }
		}

		private int _seasonsPlayed = 0;
		public int SeasonsPlayed
		{
			get { return _seasonsPlayed; }
			set { _seasonsPlayed = value; }
		}

		private int _gamesWon = 0;
		public int GamesWon
		{
			get { return _gamesWon; }
			set { _gamesWon = value; }
		}

		private int _gamesLost = 0;
		public int GamesLost
		{
			get { return _gamesLost; }
			set { _gamesLost = value; }
		}

		private int _gamesPlayed = 0;
		public int GamesPlayed
		{
			get { return _gamesPlayed; }
			set { _gamesPlayed = value; }
		}

		public bool Initialized
		{
			get { return CurrentSeason.Initialized; }
		}

		public bool EntireSeasonComplete
		{
			get { return CurrentSeason.EntireSeasonComplete; }
		}

        public RBIRoster ActiveRoster = null;

        /// <summary>
        /// The 30-slot history array is allocated before Clear because Clear fills every slot with
        /// a new list and would fail on a null array.
        /// </summary>
        public Franchise() : base()
        {
			_yearlyTeamPlayerStats = new List<TeamPlayerStats>[ 30 ];

            ActiveRoster = null;
        
			Clear();
        }

        public Franchise(SerializationInfo info, StreamingContext context) : base(info, context)
        {
			_currentSeason = info.GetValue(_kCurrentSeasonTypeKey, typeof(Season)) as Season;
			_userTeam = info.GetInt32(_kUserTeamTypeKey);
			_seasonsPlayed = info.GetInt32(_kSeasonsPlayedTypeKey);
			_gamesPlayed = info.GetInt32(_kGamesPlayedTypeKey);
			_gamesWon = info.GetInt32(_kFranchiseWinsTypeKey);
			_gamesLost = info.GetInt32(_kFranchiseLossesTypeKey);
			_isMercy = info.GetBoolean(_kMercyTypeKey);

            ActiveRoster = info.GetValue(_kRosterKey, typeof(RBIRoster)) as RBIRoster;

			// Initial number of teams
			int teamCount = 30;

			_yearlyTeamPlayerStats = new List<TeamPlayerStats>[teamCount];

			for (int teamArrIndex = 0; teamArrIndex < teamCount; teamArrIndex++)
			{   
				_yearlyTeamPlayerStats[teamArrIndex] = new List<TeamPlayerStats>();

				// Each team has _seasonsPlayed - 1 archived entries, because the first season adds
				// none and each rollover adds one; with _seasonsPlayed 3 it reads indices 0 and 1,
				// and with 0 (saved after Clear but before Setup) the bound is -1 and nothing is
				// read.
				for (int yearsPlayedIndex = 0; yearsPlayedIndex < (_seasonsPlayed - 1); yearsPlayedIndex++)
				{
					// Add the key for the index 
					// Ex: o13
					string yearlyPlayerStatsKey = string.Format("{0}{1}{2}", _kYearlyPlayerStats, teamArrIndex, yearsPlayedIndex);
					_yearlyTeamPlayerStats[teamArrIndex].Add((TeamPlayerStats)info.GetValue(yearlyPlayerStatsKey, typeof(TeamPlayerStats)));
				}
			}
        }

        /// <summary>
        /// Clear replaces _currentSeason with a fresh Season, and _seasonsPlayed is set to 1 before
        /// Setup so that the first season's year works out to kCurrentYear.
        /// </summary>
        public void Setup(eSeasonType seasonType, eTeam team, eRosterType rosterType, int rosterSize)
        {
            Clear();

            ManagerSingleton<GlobalData>.Instance.ShouldCreateSeasonData = true;

            // Start in 2015
            _seasonsPlayed = 1;

            // 2015 Season
            _currentSeason.Setup(seasonType, team, rosterType, rosterSize, kCurrentYear + _seasonsPlayed - 1);

            UserTeam = team;
        }

		public void InitStats(int rosterSize)
		{
            _currentSeason.InitStats();
        }

        public void SeasonRollover()
        {
			// The old season is kept until its stats are archived and its settings are copied into
			// the new season.
			Season oldSeason = _currentSeason;

			// Handle stat rollover
			int teams = 30;
			// Go through each team and move the entire stat rater over to the franchise list
			for(int i = 0; i < teams; i++)
			{
				// Team indices 0 to 29 are cast straight to eTeam, and index i of the history
				// array belongs to that team.
				var stat = oldSeason.GetTeamPlayerStatsForTeam((eTeam)i);
				_yearlyTeamPlayerStats[i].Add(stat);
			}

			// Start a new season
			_seasonsPlayed += 1;

            _currentSeason = new Season();

            _currentSeason.Setup(oldSeason.SeasonType, oldSeason.CurrentUserTeam, oldSeason.RosterType, oldSeason.RosterSize, kCurrentYear + _seasonsPlayed - 1);

            _currentSeason.InitStats();
        }

		public TeamPlayerStats GetYearlyTeamPlayerStatsForTeam(eTeam team, int year)
		{
			// Year 2015 maps to index 0, the season archived at the first rollover. Any year that
			// is not yet archived returns null, including the current, unfinished one; with
			// _seasonsPlayed 3, only 2015 and 2016 are found.
			int index = year - kCurrentYear;

			if (index >=0 && index < _yearlyTeamPlayerStats[(int)team].Count)
			{
				return _yearlyTeamPlayerStats[(int)team][index];
			}

			return null;
		}

        public override void Clear()
		{
			UserTeam = eTeam.None;
            _currentSeason = new Season();
			_gamesPlayed = 0;
			_gamesLost = 0;
			_gamesWon = 0;
			_seasonsPlayed = 0;
			// Clear leaves IsMercy true, while a freshly declared field starts false.
			_isMercy = true;

			// Set number of teams
			int teamCount = 30;

			for(int i = 0; i < teamCount; i++)
			{
				_yearlyTeamPlayerStats[i] = new List<TeamPlayerStats>();
			}
        }

        public void ApplyUserGameResult(LWGameScore lwGameScore)
        {
            // The postseason branch runs only once the regular season is complete and a postseason
            // game has started. The winning side is mapped through the series level using
            // GamesPlayed - 1, so the series count must already include the game being applied.
            if (CurrentSeason.Completed && CurrentSeason.Postseason.GameHasStarted)
            {
                var series = CurrentSeason.Postseason.GetUserSeries();
                var winningSeriesSide = series.Level.GetTeamPostseasonSide(lwGameScore.WinningSide, series.GamesPlayed - 1);
                
                if (series.GetTeam(winningSeriesSide) == UserTeam)
                {
                    _gamesWon += 1;
                }
                else
                {
                    _gamesLost += 1;
                }
            }
            else
            {
                var userSchedule = CurrentSeason.UserSchedule;
                // CurrentSeason.GamesPlayed - 1 selects the scheduled game just finished, so the
                // season must already count it; at 0 the index is -1. Any winner other than
                // UserTeam counts as a loss in both branches.
                var gameSchedule = userSchedule[CurrentSeason.GamesPlayed - 1];
                if (gameSchedule.GetTeam(lwGameScore.WinningSide) == UserTeam)
                {
                    _gamesWon += 1;
                }
                else
                {
                    _gamesLost += 1;
                }
            }
			
			// The game total increases once per call, whichever branch ran.
			_gamesPlayed += 1;
        }


        override public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
			info.AddValue(_kCurrentSeasonTypeKey, _currentSeason, typeof(Season));
			info.AddValue(_kUserTeamTypeKey, _userTeam);
			info.AddValue(_kSeasonsPlayedTypeKey, _seasonsPlayed);
			info.AddValue(_kGamesPlayedTypeKey, _gamesPlayed);
			info.AddValue(_kFranchiseWinsTypeKey, _gamesWon);
			info.AddValue(_kFranchiseLossesTypeKey, _gamesLost);
			info.AddValue(_kMercyTypeKey, _isMercy);

            info.AddValue(_kRosterKey, ActiveRoster, typeof(RBIRoster));

			// Initial number of teams
			int teamCount = 30;

			for(int teamArrIndex = 0; teamArrIndex < teamCount; teamArrIndex++)
			{
				// Every archived entry is written, but loading reads only _seasonsPlayed - 1 per
				// team, so the two agree only while each list holds that many.
				for (int yearsPlayedIndex = 0; yearsPlayedIndex < _yearlyTeamPlayerStats[teamArrIndex].Count; yearsPlayedIndex++)
				{
					// Add the key for the index 
					// Ex: o13
					string yearlyPlayerStatsKey = string.Format("{0}{1}{2}", _kYearlyPlayerStats, teamArrIndex, yearsPlayedIndex);
					info.AddValue(yearlyPlayerStatsKey, _yearlyTeamPlayerStats[teamArrIndex][yearsPlayedIndex], typeof(TeamPlayerStats));
				}
			}
        }

        public void LoadSavedRoster(bool createNew = false)
        {
            // A new roster is built from the current team list when none was saved or createNew is
            // set. Otherwise the user's roster-type option is overwritten with the season's, and
            // the saved team list is pushed into the simulation manager.
            if (ActiveRoster == null || createNew)
            {
                ActiveRoster = ManagerSingleton<SimulationDataManager>.Instance.CreateRosterFromCurrentTeamList(
                    ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode.ToString(), 
                    ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType
                );
            }
            else
            {
                ManagerSingleton<GlobalData>.Instance.Session.MainUser.Options.RosterType = CurrentSeason.RosterType;
                ManagerSingleton<SimulationDataManager>.Instance.SetRBITeamList(ActiveRoster.TeamList, CurrentSeason.RosterType);
            }
        }

        public override void PrepareGame(bool continueGame)
        {
            // Setup the game
            GameSetup gameSetup = ManagerSingleton<GlobalData>.Instance.GameSetup;

			// The roster is loaded before the game is set up, so the simulation manager already
			// holds the franchise's team list.
			LoadSavedRoster();

			var season = ManagerSingleton<GlobalData>.Instance.Session.MainUser.GameProgress.ActiveSeason;
			
			// The teams come from the main user's ActiveSeason rather than _currentSeason, and the
			// third argument is true when the user's team is at home.
			gameSetup.PrepareGame(season.HomeTeam, season.AwayTeam, season.CurrentUserTeam == season.HomeTeam, 9, continueGame);
        }
	}
}
