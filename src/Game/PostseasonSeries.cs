using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// This class contains information about a match-up between two teams during the postseason.
	/// </summary>
	[Serializable]
	public class PostseasonSeries : ISerializable
	{
		#region Constants
		private const string _kLeagueKey = "a";
		private const string _kLevelKey = "b";
		private const string _kIdKey = "c";
		private const string _kSeries1Key = "d";
		private const string _kSeries2Key = "e";
		private const string _kHomeFieldAdvantageTeamKey = "f";
		private const string _kOtherTeamKey = "g";
		private const string _kGamesPlayedKey = "h";
		private const string _kGamesResultsKey = "i";
		private const string _kWinPitcherIdKey = "j";
		private const string _kLosePitcherIdKey = "k";
		private const string _kSavePitcherIdKey = "l";
		#endregion

		#region Private Data Members
		private int _league;
		private int _level;
		private int _id;

		// children
		private PostseasonSeries _childSeries1;
		private PostseasonSeries _childSeries2;

		private int _homeFieldAdvantageTeam;
		private int _otherTeam;

		private int _gamesPlayed;
		private GameResult[] _gameResults;
		
		private List<int> _winPitcherIds;
		private List<int> _losePitcherIds;
		private List<int> _savePitcherIds;

		private readonly int _kMaxPitcherIds = 7;
		#endregion

		#region Construction
		public PostseasonSeries(eLeague league, ePostseasonLevel level, int id)
		{
			League = league;
			Level = level;
			_id = id;

			// All slots are pre-filled so that serialization never writes null entries. Only the
			// first _gamesPlayed entries are meaningful.
			_gameResults = new GameResult[PostseasonLevelExt.MaxLength(level)];
			for (int i = 0; i < _gameResults.Length; i++)
			{
				_gameResults[i] = new GameResult(true);
			}

			_winPitcherIds = new List<int>();
			_losePitcherIds = new List<int>();
			_savePitcherIds = new List<int>();

			// Building the children before Clear lets Clear reset the whole subtree. Each child
			// constructor also builds and clears its own children.
			InitChildSeries();
			Clear();
		}

		public PostseasonSeries(SerializationInfo info, StreamingContext context)
		{
			_league = info.GetInt32(_kLeagueKey);
			_level = info.GetInt32(_kLevelKey);
			_id = info.GetInt32(_kIdKey);
			_childSeries1 = info.GetValue(_kSeries1Key, typeof(PostseasonSeries)) as PostseasonSeries;
			_childSeries2 = info.GetValue(_kSeries2Key, typeof(PostseasonSeries)) as PostseasonSeries;
			_homeFieldAdvantageTeam = info.GetInt32(_kHomeFieldAdvantageTeamKey);
			_otherTeam = info.GetInt32(_kOtherTeamKey);
			_gamesPlayed = info.GetInt32(_kGamesPlayedKey);

			// The array is sized from Level, so Level must be read before this point. Every index
			// up to MaxLength must also have been saved.
			_gameResults = new GameResult[PostseasonLevelExt.MaxLength(Level)];
			for (int i = 0; i < _gameResults.Length; i++)
			{
				_gameResults[i] = (GameResult)info.GetValue(_kGamesResultsKey + i, typeof(GameResult));
			}
			
			// award-winners
			_winPitcherIds = new List<int>();
			_losePitcherIds = new List<int>();
			_savePitcherIds = new List<int>();
			
			// Exactly _kMaxPitcherIds slots are read for each list, and a -1 slot means empty. The
			// saved data must therefore always hold all of those keys, as GetObjectData writes
			// them.
			for (int i = 0; i < _kMaxPitcherIds; i++)
			{
				int winPitcherId = info.GetInt32(_kWinPitcherIdKey + i);
				if (winPitcherId != -1)
				{
					_winPitcherIds.Add(winPitcherId);
				}
				
				int lossPitcherId = info.GetInt32(_kLosePitcherIdKey + i);
				if (lossPitcherId != -1)
				{
					_losePitcherIds.Add(lossPitcherId);
				}
				
				int savePitcherId = info.GetInt32(_kSavePitcherIdKey + i);
				if (savePitcherId != -1)
				{
					_savePitcherIds.Add(savePitcherId);
				}
			}
		}
		#endregion
		
		#region Properties
		/// <summary>
		/// Both teams must be set. A series with only its home-advantage team seeded still counts
		/// as uninitialized.
		/// </summary>
		public bool Initialized { get { return ((HomeFieldAdvantageTeam != eTeam.None) && (OtherTeam != eTeam.None)); } }

		public eLeague League { get { return (eLeague)_league; } private set { _league = (int)value; } }
		public ePostseasonLevel Level { get { return (ePostseasonLevel)_level; } private set { _level = (int)value; } }
		public int Id { get { return _id; } }
		public PostseasonSeries ChildSeries1 { get { return _childSeries1; } }
		public PostseasonSeries ChildSeries2 { get { return _childSeries2; } }
		public eTeam HomeFieldAdvantageTeam { get { return (eTeam)_homeFieldAdvantageTeam; } set { _homeFieldAdvantageTeam = (int)value; } }
		public eTeam OtherTeam { get { return (eTeam)_otherTeam; } set { _otherTeam = (int)value; } }
		public int GamesPlayed { get { return _gamesPlayed; } }
		
		public List<int> WinPitcherIds {get { return _winPitcherIds; } set { _winPitcherIds = value; }}
		public List<int> LossPitcherIds {get { return _losePitcherIds; } set { _losePitcherIds = value; }}
		public List<int> SavePitcherIds {get { return _savePitcherIds; } set { _savePitcherIds = value; }}
		
		public bool IsComplete { get { return (WinningSide != ePostseasonSeriesSide.None); } }
		public eTeam Winner
		{
			get
			{
				if (IsComplete)
					return GetTeam(WinningSide);
				else
					return eTeam.None;
			}
		}

		private ePostseasonSeriesSide WinningSide
		{
			get
			{
				// A side counts as the winner only at exactly WinsNeeded. A series never plays
				// past that, because play stops once IsComplete is true.
				int winsNeeded = PostseasonLevelExt.WinsNeeded(Level);
				if (GetWins(ePostseasonSeriesSide.HomeFieldAdvantageTeam) == winsNeeded)
				{
					return ePostseasonSeriesSide.HomeFieldAdvantageTeam;
				}
				else if (GetWins(ePostseasonSeriesSide.OtherTeam) == winsNeeded)
				{
					return ePostseasonSeriesSide.OtherTeam;
				}

				return ePostseasonSeriesSide.None;
			}
		}
		#endregion

		#region UTILITY - Serializable Functions
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue(_kLeagueKey, _league);
			info.AddValue(_kLevelKey, _level);
			info.AddValue(_kIdKey, _id);
			info.AddValue(_kSeries1Key, _childSeries1);
			info.AddValue(_kSeries2Key, _childSeries2);
			info.AddValue(_kHomeFieldAdvantageTeamKey, _homeFieldAdvantageTeam);
			info.AddValue(_kOtherTeamKey, _otherTeam);
			info.AddValue(_kGamesPlayedKey, _gamesPlayed);
			for (int i = 0; i < _gameResults.Length; i++)
			{
				info.AddValue(_kGamesResultsKey + i, _gameResults[i]);
			}
			
			// Lists are padded with -1 up to _kMaxPitcherIds entries. Ids beyond the seventh are
			// silently not saved, and a real id of -1 could not be stored.
			for (int i = 0; i < _kMaxPitcherIds; i++)
			{
				if(i < _winPitcherIds.Count)
				{
					info.AddValue(_kWinPitcherIdKey + i, _winPitcherIds[i]);
				}
				else
				{
					info.AddValue(_kWinPitcherIdKey + i, -1);
				}
				
				if(i < _losePitcherIds.Count)
				{
					info.AddValue(_kLosePitcherIdKey + i, _losePitcherIds[i]);
				}
				else
				{
					info.AddValue(_kLosePitcherIdKey + i, -1);
				}
				
				if(i < _savePitcherIds.Count)
				{
					info.AddValue(_kSavePitcherIdKey + i, _savePitcherIds[i]);
				}
				else
				{
					info.AddValue(_kSavePitcherIdKey + i, -1);
				}
			}
		}
		#endregion

		#region Functions
		public void Clear()
		{
			_gamesPlayed = 0;
			_winPitcherIds.Clear();
			_losePitcherIds.Clear();
			_savePitcherIds.Clear();
			HomeFieldAdvantageTeam = eTeam.None;
			OtherTeam = eTeam.None;

			if (ChildSeries1 != null)
			{
				ChildSeries1.Clear();
			}
			if (ChildSeries2 != null)
			{
				ChildSeries2.Clear();
			}
		}
		
		/// <summary>
		/// Gets a specific series.
		/// </summary>
		/// <param name="searchedLeague">The league of the series being looked for.</param>
		/// <param name="searchedLevel">The level of the series being looked for.</param>
		/// <param name="searchedId">The Id of the series being looked for.</param>
		/// <returns>The series that matches the given parameters; if no matches were found, returns null</returns>
		public PostseasonSeries GetSeries(eLeague searchedLeague, ePostseasonLevel searchedLevel, int searchedId)
		{
			// Once the searched level is reached, there is no deeper search below it. A league of
			// None lets the search pass through the top series to both leagues.
			if (Level == searchedLevel)
			{
				if ((League == searchedLeague) && (_id == searchedId))
				{
					return this;
				}
				else
				{
					return null;
				}
			}
			else if ((League != eLeague.None) && (League != searchedLeague))
			{
				return null;
			}
			else
			{
				// see if any child series have this series
				PostseasonSeries searchResult = null;
				if (ChildSeries1 != null)
				{
					searchResult = ChildSeries1.GetSeries(searchedLeague, searchedLevel, searchedId);
					if (searchResult != null)
					{
						return searchResult;
					}
				}
				if (ChildSeries2 != null)
				{
					searchResult = ChildSeries2.GetSeries(searchedLeague, searchedLevel, searchedId);
					if (searchResult != null)
					{
						return searchResult;
					}
				}

				// down this path, no matches were found
				return null;
			}
		}

		/// <summary>
		/// Appends matches from the whole subtree to the caller's list, checking parents before
		/// their children. The list is not cleared first.
		/// </summary>
		public void GetAllTeamSeries(eTeam team, List<PostseasonSeries> series)
		{
			// determine if this series has the team
			if ((HomeFieldAdvantageTeam == team) || (OtherTeam == team))
			{
				series.Add(this);
			}

			// check if the child series have this series
			if (ChildSeries1 != null)
			{
				ChildSeries1.GetAllTeamSeries(team, series);
			}
			if (ChildSeries2 != null)
			{
				ChildSeries2.GetAllTeamSeries(team, series);
			}
		}

		/// <summary>
		/// Gets the next series of a given team, or null if none exists.
		/// </summary>
		public PostseasonSeries GetTeamSeries(eTeam team)
		{
			// determine if this series has the team
			if ((HomeFieldAdvantageTeam == team) || (OtherTeam == team))
			{
				return this;
			}
			else
			{
				// check if the child series have this series
				PostseasonSeries searchResult = null;
				if (ChildSeries1 != null)
				{
					searchResult = ChildSeries1.GetTeamSeries(team);
					if (searchResult != null)
					{
						return searchResult;
					}
				}
				if (ChildSeries2 != null)
				{
					searchResult = ChildSeries2.GetTeamSeries(team);
					if (searchResult != null)
					{
						return searchResult;
					}
				}

				// down this path, no matches were found
				return null;
			}
		}
		
		public void ApplyGameResult(GameResult result, int winPitcherId = -1, int losePitcherId = -1, int savePitcherId = -1)
		{
			// add game
			_gameResults[_gamesPlayed] = result;
			_gamesPlayed++;
			
			// record pitcher info
			if(winPitcherId != -1)
			{
				_winPitcherIds.Add(winPitcherId);
			}
			if(losePitcherId != -1)
			{
				_losePitcherIds.Add(losePitcherId);
			}
			if(savePitcherId != -1)
			{
				_savePitcherIds.Add(savePitcherId);
			}
		}

		public void SimulateUpTo(ePostseasonLevel simulationLevel, int simulationGameCount, Postseason postseason)
		{
			// A finished series returns before recursing, so its children are not revisited.
			if (IsComplete)
				return;

			// simulate child series
			if (_childSeries1 != null)
			{
				_childSeries1.SimulateUpTo(simulationLevel, simulationGameCount, postseason);
			}
			if (_childSeries2 != null)
			{
				_childSeries2.SimulateUpTo(simulationLevel, simulationGameCount, postseason);
			}

			// exit simulation at a certain level (if simulating out until the championship series and this is the World Series, stop there)
			if (simulationLevel >= Level)
			{
				// determine the two teams playing in this series, if not initialized
				if (!Initialized)
				{
					// A series that already has its home-advantage team seeded only waits on the
					// winner of _childSeries2. A division series with id 1 has no children, so
					// both of its teams must be set beforehand or this dereferences null.
					if (HomeFieldAdvantageTeam != eTeam.None)
					{
						// the winner of the other series goes here
						OtherTeam = _childSeries2.Winner;
					}
					else
					{
						// this is a division series (or worldseries)
						PostseasonTeamEntry entryA = new PostseasonTeamEntry(postseason, Level, _childSeries1.Winner);
						PostseasonTeamEntry entryB = new PostseasonTeamEntry(postseason, Level, _childSeries2.Winner);
						
						// determine who sits at home
						int compareResult = entryA.CompareTo(entryB);
						// Only exact 1 and -1 are handled. Any other comparison result leaves both
						// teams at None, so Initialized stays false.
						if(compareResult == 1)
						{
							// A was higher
							HomeFieldAdvantageTeam = entryA.Team;
							OtherTeam = entryB.Team;
						}
						else if(compareResult == -1)
						{
							// B was higher
							HomeFieldAdvantageTeam = entryB.Team;
							OtherTeam = entryA.Team;
						}
						else
						{
							// equal result: shouldn't ever get here as OOTP shouldn't generate tied entries
						}
					}
				}

				// simulate up to the championship game
				int games;
				// Rounds below the target level are played out to their maximum length, which
				// always finishes them. The target round itself stops after simulationGameCount
				// games in total, not that many more.
				if (simulationLevel > Level)
				{
					games = PostseasonLevelExt.MaxLength(Level);
				}
				else
				{
					games = simulationGameCount;
				}

				// simulate the series
				while (!IsComplete && _gamesPlayed < games)
				{
					eTeam homeTeam = GetTeam(TeamSide.Home, _gamesPlayed);
					eTeam awayTeam = GetTeam(TeamSide.Away, _gamesPlayed);
					eRosterType type = postseason.RosterType;
					LWGameScore result = ManagerSingleton<GlobalData>.Instance.GameSetup.SimGameEngine.SimulateAiGame(homeTeam, awayTeam, type);

					// add result
					_gameResults[_gamesPlayed] = new GameResult(result.WinningSide == TeamSide.Home);
					_gamesPlayed++;
					
					// check for stamina regen between games 
					if(postseason.RosterSize == 25)
					{
						// one day of rest for the game played now
						int numDays = 1;

						// figure what to do with stamina			
						if(IsComplete)
						{
							// just blanket add the rest of the series
							numDays += PostseasonLevelExt.MaxLength(Level) - _gamesPlayed + 1;
						}
						
						// apply stamina rollover
						StaminaRollover(numDays, postseason);
					}
				}
			}
		}

		/// <summary>
		/// A function for handling stamina rollover between the games (for 25-man rosters).
		/// Since for postseason simulations I treat all the days between game simulations as all in one (for simplicity)
		/// In the case of something like the Championship series that is 7 games long, where DS 1 hasn't been played yet
		/// I need to be ok with the classic "2,2,2" that may now happen with the singular jump.
		/// </summary>
		/// <param name="numDays">Number of days of rest.</param>
		/// <param name="postseason">Postseason.</param>
		public void StaminaRollover(int numDays, Postseason postseason)
		{
			// handle each team, HomeFieldAdvantage and Other, independently
			for (int i = 0; i < 2; i++)
			{
				// get the team
				eTeam team = GetTeam((TeamSide)i, _gamesPlayed - 1);
				
				// get their stats
				TeamPlayerStats teamStats = postseason.GetTeamPlayerStatsForTeam(team);
				
				// get the list of pitchers from those stats
				PlayerStats[] stats = null;
				if(teamStats != null)
				{
					stats = teamStats.PlayerStatRecords;
				}
				
				// sanity check
				if(stats == null)
				{
					continue;
				}
				
				// add stamina back for each player
				//  StaminaRegenPercent: The percent of MAX stamina that is recovered while resting
				//  StaminaRegenMin: The minimum value that is recovered while resting (if below half rested, at least gain this back)
				foreach(PlayerStats entry in stats)
				{
					if((entry != null) && (!GameFramework.Math.FloatExt.AreEqual(entry.SavedStamina, entry.MaxStamina, 0.0001f)))
					{
						float staminaGain = entry.MaxStamina * (ManagerSingleton<PitchCalculator>.Instance.PitchConstants.StaminaRegenPercent / 100.0f);
						if(staminaGain < ManagerSingleton<PitchCalculator>.Instance.PitchConstants.StaminaRegenMin)
						{
							staminaGain = ManagerSingleton<PitchCalculator>.Instance.PitchConstants.StaminaRegenMin;
						}
						staminaGain *= numDays;
						
						// apply gains to this guy
						entry.SavedStamina = Mathf.Min(entry.SavedStamina + staminaGain, entry.MaxStamina);
					}
				}
			}
		}

		public int GetWins(ePostseasonSeriesSide side)
		{
			eTeam team = GetTeam(side);
			return GetWins(team);
		}

		/// <summary>
		/// Get the number of wins a team has in this series.
		/// </summary>
		public int GetWins(eTeam team)
		{
			int wins = 0;
			// Only games that have been played are counted. For an unset side, GetTeam returns
			// None, so this counts games won by a None slot.
			for (int i = 0; i < _gamesPlayed; i++)
			{
				if (GetTeam(GetWinner(i)) == team)
					wins++;
			}
			return wins;
		}

		/// <summary>
		/// Get the winning side of a given game (by index).
		/// </summary>
		public ePostseasonSeriesSide GetWinner(int gameNumber)
		{
			TeamSide winningTeam = _gameResults[gameNumber].WinningSide;
			// Which seeded side was home depends on the level and game index, so a raw home or
			// away result is mapped back to a series side here.
			return PostseasonLevelExt.GetTeamPostseasonSide(Level, winningTeam, gameNumber);
		}

		/// <summary>
		/// Gets the team that is home or away on a given game (by index).
		/// </summary>
		public eTeam GetTeam(TeamSide teamSide, int gameNumber)
		{
			return GetTeam(PostseasonLevelExt.GetTeamPostseasonSide(Level, teamSide, gameNumber));
		}

		public eTeam GetTeam(ePostseasonSeriesSide side)
		{
			if (side == ePostseasonSeriesSide.HomeFieldAdvantageTeam)
			{
				return HomeFieldAdvantageTeam;
			}
			else if (side == ePostseasonSeriesSide.OtherTeam)
			{
				return OtherTeam;
			}
			else
			{
				return eTeam.None;
			}
		}
		#endregion
		
		#region Details laid out in the game (not changed by simulation)
		/// <summary>
		/// The bracket shape is fixed here. Division series 0 is fed by the wild card through
		/// _childSeries2, while division series 1 has no feeder.
		/// </summary>
		private void InitChildSeries()
		{
			switch (Level)
			{
			case ePostseasonLevel.WorldSeries:
				_childSeries1 = new PostseasonSeries(eLeague.American, ePostseasonLevel.ChampionshipSeries, 0);
				_childSeries2 = new PostseasonSeries(eLeague.National, ePostseasonLevel.ChampionshipSeries, 0);
				break;
			case ePostseasonLevel.ChampionshipSeries:
				_childSeries1 = new PostseasonSeries(League,ePostseasonLevel.DivisionSeries, 0);
				_childSeries2 = new PostseasonSeries(League,ePostseasonLevel.DivisionSeries, 1);
				break;
			case ePostseasonLevel.DivisionSeries:
				_childSeries1 = null;
				switch (_id)
				{
				case 0:
					_childSeries2 = new PostseasonSeries(League, ePostseasonLevel.WildCardSeries, 0);
					break;
				case 1:
					_childSeries2 = null;
					break;
				}
				break;
			case ePostseasonLevel.WildCardSeries:
				_childSeries1 = null;
				_childSeries2 = null;
				break;
			}
		}

		#endregion
	}

	public enum ePostseasonSeriesSide
	{
		None = -1,
		HomeFieldAdvantageTeam,
		OtherTeam
	}
}
