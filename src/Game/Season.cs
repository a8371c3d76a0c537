/*
 * Keeps the state of one regular season: each team's win-loss record, recent-results bitmask,
 * streak and player stats, the user's own game scores, the all-star winner and a Postseason
 * object. The constructor allocates the per-team arrays for 30 teams and calls Clear, which leaves
 * the season uninitialized until Setup picks a team. Play moves forward by SimToFirstUserGame,
 * then alternating ApplyUserGameResult and SimToNextGame; the latter sims AI games day by day
 * through SimulateUpTo and restores pitcher stamina between days. Once Completed is true, results,
 * stats and simming go to Postseason instead of the regular-season arrays. GetObjectData and the
 * serialization constructor store every field under matching short keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Implements ISerializable, so the formatter calls GetObjectData to save and the
    /// (SerializationInfo, StreamingContext) constructor to load. Per-team and per-game entries
    /// append the index to a one-letter key, e.g. team 3's record is stored under "f3".
    /// </summary>
    [Serializable]
    public class Season : ISerializable, ISeason
    {
        /// <summary>
        /// These keys must match between GetObjectData and the serialization constructor; renaming
        /// one makes GetInt32 or GetValue throw a SerializationException when existing save data is
        /// loaded.
        /// </summary>
        private const string _kSeasonTypeKey = "a";
        private const string _kUserTeamKey = "b";
        private const string _kPostseasonKey = "d";
        private const string _kGamesScoresKey = "e";
        private const string _kTeamsWinLossRecordsKey = "f";
        private const string _kTeamsLastGamesResultsKey = "g";
        private const string _kTeamsCurrentStreaksKey = "h";
        private const string _kAllStarGameWinnerKey = "i";
        private const string _kSeasonAchievementStatsKey = "j";
        private const string _kRosterTypeKey = "k";
        private const string _kGameStartedKey = "l";
        private const string _kPlayerStatsKey = "m";
        private const string _kRosterSize = "n";
        private const string _kNextGameTimeOfDayKey = "o";
        private const string _kCurrentYear = "p";

        /// <summary>
        /// Per-team arrays are indexed by (int)eTeam, so team values used with this class must fall
        /// in 0..29.
        /// </summary>
        private const int _kTeamCount = 30;

        /// <summary>
        /// Upper bound on how many bits of _teamsLastGamesResults GetLastGamesResults turns into
        /// booleans.
        /// </summary>
        public const int kLastGamesResultsLength = 10;
        /// <summary>
        /// GetPostseasonParameters fills two wild-card slots per league from indices 0 and 1 of the
        /// sorted wild-card list.
        /// </summary>
        public const int kWildCardPerLeague = 2;

        /// <summary>
        /// Cached result of UserSchedule. It is not serialized and is reset to null by Setup and
        /// Clear, so it is rebuilt on first access for the current team, season type and year.
        /// </summary>
        private List<GameSchedule> _userSchedule;

        private int _seasonType;
        private int _userTeam;
        /// <summary>
        /// Overwritten by Setup and by the serialization constructor.
        /// </summary>
        private int _currentYear = Franchise.kCurrentYear;
        private Postseason _postseason;
        private LWGameScore[] _gameScores;
        private WinLossRecord[] _teamsWinLossRecords;
        private TeamPlayerStats[] _teamPlayerStats;
        private AchievementStats _achievementStats;
        /// <summary>
        /// Per-team bitmask of recent results: bit 0 is the most recent game and a set bit is a
        /// win. Each game shifts the mask left, so older results move to higher bits and results
        /// past bit 31 fall off.
        /// </summary>
        private int[] _teamsLastGamesResults;
        /// <summary>
        /// Length of the current run of wins or losses. Whether the run is wins or losses is not
        /// stored here; bit 0 of _teamsLastGamesResults gives the direction.
        /// </summary>
        private int[] _teamsCurrentStreaks;
        private int _rosterType;
        /// <summary>
        /// Holds an eLeague; None means the all-star game has not been played. Any other value adds
        /// one to GamesPlayed.
        /// </summary>
        private int _allStarGameWinner;
        /// <summary>
        /// Setup and SimToNextGame reset this to None, which makes IsDayGame use the schedule's own
        /// flag. Day or Night is an explicit override set through IsDayGame.
        /// </summary>
        private int _nextGameTimeOfDay = (int)eDayOrNight.Night;

        public int CurrentYear
        {
            get
            {
                return _currentYear;
            }
            set
            {
                _currentYear = value;
            }
        }


        /// <summary>
        /// A value of 25 turns on daily stamina recovery in SimulateUpTo. The size is also passed
        /// to roster lookups in InitStats and to Postseason.Setup.
        /// </summary>
        public int RosterSize { get; set; }


        /// <summary>
        /// Arrays and the Postseason must exist before Clear runs, because Clear writes into every
        /// per-team slot and calls _postseason.Clear. _gameScores uses the full season length with
        /// the true flag, which is the same length SimToNextGame compares against GamesPlayed.
        /// </summary>
        public Season()
        {
            _gameScores = new LWGameScore[SeasonTypeExt.GetLength(eSeasonType.Full, true)];
            for (int i = 0; i < _gameScores.Length; i++)
            {
                _gameScores[i] = new LWGameScore(0, 0);
            }
            _teamsWinLossRecords = new WinLossRecord[_kTeamCount];
            _teamPlayerStats = new TeamPlayerStats[_kTeamCount];
            _teamsLastGamesResults = new int[_kTeamCount];
            _teamsCurrentStreaks = new int[_kTeamCount];
            _postseason = new Postseason(eSeasonKind.RegularPostSeason);
            _achievementStats = new AchievementStats();
            RosterSize = 25;
            Clear();
        }

        /// <summary>
        /// Rebuilds the arrays at the same sizes as the default constructor and reads back every
        /// key written by GetObjectData. Clear is not called and _userSchedule stays null, so the
        /// user schedule is regenerated on first use.
        /// </summary>
        public Season(SerializationInfo info, StreamingContext context)
        {
            _seasonType = info.GetInt32(_kSeasonTypeKey);
            _userTeam = info.GetInt32(_kUserTeamKey);
            _rosterType = info.GetInt32(_kRosterTypeKey);
            RosterSize = info.GetInt32(_kRosterSize);

            _gameScores = new LWGameScore[SeasonTypeExt.GetLength(eSeasonType.Full, true)];
            for (int i = 0; i < _gameScores.Length; i++)
            {
                _gameScores[i] = (LWGameScore)info.GetValue(_kGamesScoresKey + i, typeof(LWGameScore));
            }
            

            _teamsWinLossRecords = new WinLossRecord[_kTeamCount];
            _teamPlayerStats = new TeamPlayerStats[_kTeamCount];
            _teamsLastGamesResults = new int[_kTeamCount];
            _teamsCurrentStreaks = new int[_kTeamCount];
			
            for (int i = 0; i < _kTeamCount; i++)
            {
                _teamsWinLossRecords[i] = (WinLossRecord)info.GetValue(_kTeamsWinLossRecordsKey + i, typeof(WinLossRecord));
                _teamPlayerStats[i] = (TeamPlayerStats)info.GetValue(_kPlayerStatsKey + i, typeof(TeamPlayerStats));
                _teamsLastGamesResults[i] = info.GetInt32(_kTeamsLastGamesResultsKey + i);
                _teamsCurrentStreaks[i] = info.GetInt32(_kTeamsCurrentStreaksKey + i);
            }
            _allStarGameWinner = info.GetInt32(_kAllStarGameWinnerKey);

            // The as cast gives null instead of throwing if the stored value is not a Postseason.
            _postseason = info.GetValue(_kPostseasonKey, typeof(Postseason)) as Postseason;
            _achievementStats = (AchievementStats)info.GetValue(_kSeasonAchievementStatsKey, typeof(AchievementStats));
            _nextGameTimeOfDay = info.GetInt32(_kNextGameTimeOfDayKey);

            _currentYear = info.GetInt32(_kCurrentYear);
        }

        /// <summary>
        /// Clear sets _userTeam to -1, so the season counts as initialized only after Setup has
        /// assigned a team.
        /// </summary>
        public bool Initialized
        {
            get
            {
                bool result = _userTeam != -1;
                return result;
            }
        }

        /// <summary>
        /// True only when the season is initialized and each of the 30 teams has exactly the
        /// regular-season game count. The loop stops at the first team that falls short, so a
        /// single team one game behind makes this false.
        /// </summary>
        public bool AllGamesPlayed
        {
            get
            {
                bool result = false;

                if (Initialized)
                {
                    int gameCount = SeasonTypeExt.GetLength(SeasonType, false);

                    for (int i = 0; i < _teamsWinLossRecords.Length; i++)
                    {
                        result = _teamsWinLossRecords[i].GamesPlayed == gameCount;

                        if (!result)
                        {
                            break;
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Once this is true, ApplyUserGameResult, SimToNextGame and UpdateStatsFromGame send their
        /// work to Postseason instead of the regular-season records.
        /// </summary>
        public bool Completed
        {
            get
            {
                bool result = AllGamesPlayed && _postseason.Initialized;

                return result;
            }
        }

        public bool EntireSeasonComplete
        {
            get
            {
                bool complete = Completed && this.Postseason.EntireSeasonComplete;
                return complete;
            }
        }

        /// <summary>
        /// The user's regular-season games plus one once the all-star game has a winner. This count
        /// is also the index of the next entry in UserSchedule. For example, 80 games plus the
        /// all-star game gives 81, so NextGame is UserSchedule[81].
        /// </summary>
        public int GamesPlayed
        {
            get
            {
                int result = GetGamesPlayed((eTeam)_userTeam) + (AllStarGameWinner == eLeague.None ? 0 : 1);
                return result;
            }
        }

        public List<GameSchedule> UserSchedule
        {
            get
            {
                if (_userSchedule == null)
                {
                    // The shared schedule generator takes its year from this property, so it is
                    // set before generating to date games in this season's year.
                    ManagerSingleton<SimulationDataManager>.Instance.CYVERASchedule.CurrentYear = CurrentYear;
                
                    
                    _userSchedule = ManagerSingleton<SimulationDataManager>.Instance.CYVERASchedule.GenerateGameSchedule((eTeam)_userTeam, SeasonType, true);
                }

                return _userSchedule;
            }
        }

        public eSeasonType SeasonType
        {
            get
            {
                return (eSeasonType)_seasonType;
            }
        }

        /// <summary>
        /// During the all-star game the user plays as the all-star team that CorrespondingAllStar
        /// returns for the chosen team. At all other times this is the chosen team.
        /// </summary>
        public eTeam CurrentUserTeam
        {
            get
            {
                return NextGame != null && NextGame.IsAllStarGame ? ((eTeam)_userTeam).CorrespondingAllStar() : (eTeam)_userTeam;
            }
        }

        public eTeam ChosenUserTeam
        {
            get
            {
                return (eTeam)_userTeam;
            }
        }

        /// <summary>
        /// Null once every scheduled user game has been played. HomeTeam, AwayTeam,
        /// NextIsAllStarGame and TimeOfNextGame read NextGame directly, so they require a game to
        /// remain.
        /// </summary>
        public GameSchedule NextGame
        {
            get
            {
                GameSchedule result = GamesPlayed < UserSchedule.Count ? UserSchedule[GamesPlayed] : null;

                return result;
            }
        }

        /// <summary>
        /// Null before the first game. SimToNextGame and GetGamePrefixString(false) read
        /// LastGame.Date, so they require at least one played game.
        /// </summary>
        public GameSchedule LastGame
        {
            get
            {
                return GamesPlayed > 0 ? UserSchedule[GamesPlayed - 1] : null;
            }
        }

        public Postseason Postseason
        {
            get
            {
                return _postseason;
            }
        }

        public AchievementStats AchievementStats
        {
            get
            {
                return _achievementStats;
            }
        }

        public eRosterType RosterType
        {
            get
            {
                return (eRosterType)_rosterType;
            }
            private set
            {
                _rosterType = (int)value;
            }
        }

        public bool NextIsAllStarGame
        {
            get
            {
                return NextGame.IsAllStarGame;
            }
        }

        public eLeague AllStarGameWinner
        {
            get
            {
                return (eLeague)_allStarGameWinner;
            }
            private set
            {
                _allStarGameWinner = (int)value;
            }
        }

        /// <summary>
        /// Compares against CurrentUserTeam rather than the chosen team, so in the all-star game
        /// the opponent is the other all-star side.
        /// </summary>
        public eTeam CompTeam
        {
            get
            {
                return CurrentUserTeam == HomeTeam ? AwayTeam : HomeTeam;
            }
        }

        public eTeam HomeTeam
        {
            get
            {
                return NextGame.HomeTeam;
            }
        }

        public eTeam AwayTeam
        {
            get
            {
                return NextGame.AwayTeam;
            }
        }

        public bool IsDayGame 
        {
            get
            {
                // This parses as (Initialized && override == None) ? schedule flag : override ==
                // Day. An initialized season with no override uses NextGame.IsDayGame. Otherwise
                // the result is true only for an explicit Day override, so an uninitialized season
                // with None gives false.
                return Initialized && NextGameTimeOfDay == eDayOrNight.None ? NextGame.IsDayGame : NextGameTimeOfDay == eDayOrNight.Day;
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
        
        private eDayOrNight NextGameTimeOfDay 
        { 
            get
            {
                return (eDayOrNight)_nextGameTimeOfDay;
            }
            set
            {
                _nextGameTimeOfDay = (int)value;
            }
        }

        private DateTime TimeOfNextGame
        {
            get
            {
                return NextGame.Date;
            }
        }

        /// <summary>
        /// Always RegularSeason for this object; the Postseason it owns is built with
        /// eSeasonKind.RegularPostSeason.
        /// </summary>
        public eSeasonKind SeasonKind
        {
            get
            {
                return eSeasonKind.RegularSeason;
            }
        }

        /// <summary>
        /// Builds the localized month-and-day text, an English ordinal suffix and ", yyyy" from the
        /// next or last game's date. For day 22 the text reads as the month string formatted with
        /// 22, then "nd", then the year.
        /// </summary>
        public string GetGamePrefixString(bool nextGame)
        {
            // With nextGame false this needs LastGame, so at least one game must have been played.
            DateTime date = nextGame ? TimeOfNextGame : LastGame.Date;
            StringBuilder sb = new StringBuilder();
            sb.Append(GetMonthDayString(date));
            sb.Append(GetSuffixForDate(date));
            sb.Append(date.ToString(", yyyy"));

            return sb.ToString();
        }

        /// <summary>
        /// Each month constant is used as a composite format string with the day number as argument
        /// {0}, so the localized text decides where the day appears.
        /// </summary>
        private string GetMonthDayString(DateTime date)
        {
            string month;
            switch (date.Month)
            {
                case 1:
                    month = UILocalization.kCalendarMonthJanuary;
                    break;
                case 2:
                    month = UILocalization.kCalendarMonthFebruary;
                    break;
                case 3:
                    month = UILocalization.kCalendarMonthMarch;
                    break;
                case 4:
                    month = UILocalization.kCalendarMonthApril;
                    break;
                case 5:
                    month = UILocalization.kCalendarMonthMay;
                    break;
                case 6:
                    month = UILocalization.kCalendarMonthJune;
                    break;
                case 7:
                    month = UILocalization.kCalendarMonthJuly;
                    break;
                case 8:
                    month = UILocalization.kCalendarMonthAugust;
                    break;
                case 9:
                    month = UILocalization.kCalendarMonthSeptember;
                    break;
                case 10:
                    month = UILocalization.kCalendarMonthOctober;
                    break;
                case 11:
                    month = UILocalization.kCalendarMonthNovember;
                    break;
                case 12:
                    month = UILocalization.kCalendarMonthDecember;
                    break;
                default:
                    month = String.Empty;
                    break;
            }

            string result = String.Format(month, date.Day);
            return result;
        }

        /// <summary>
        /// Days 11, 12 and 13 reach the default branch and get "th", as do all days not listed. For
        /// example, 21 gives "st" and 12 gives "th".
        /// </summary>
        string GetSuffixForDate(DateTime date)
        {
            switch (date.Day)
            {
                case 1:
                case 21:
                case 31:
                    return "st";
                case 2:
                case 22:
                    return "nd";
                case 3:
                case 23:
                    return "rd";
                default:
                    return "th";
            }
        }

        public string NextGameSuffixString
        {
            get
            {
                // The leading spaces are part of the output. "h:mm tt" is 12-hour time with the
                // AM/PM designator of the current culture.
                return TimeOfNextGame.ToString("    h:mm tt");
            }
        }

        /// <summary>
        /// Per-team values go under the key letter plus team index, and scores go under "e" plus
        /// game index. SerializationInfo matches by key, so the write order here does not need to
        /// mirror the read order.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(_kSeasonTypeKey, _seasonType);
            info.AddValue(_kUserTeamKey, _userTeam);
            info.AddValue(_kPostseasonKey, (Postseason)_postseason, typeof(Postseason));

            for (int i = 0; i < _gameScores.Length; i++)
            {
                info.AddValue(_kGamesScoresKey + i, _gameScores[i], typeof(LWGameScore));
            }

            for (int i = 0; i < _kTeamCount; i++)
            {
                info.AddValue(_kTeamsWinLossRecordsKey + i, (WinLossRecord)_teamsWinLossRecords[i], typeof(WinLossRecord));
                info.AddValue(_kPlayerStatsKey + i, _teamPlayerStats[i] as TeamPlayerStats, typeof(TeamPlayerStats));
                info.AddValue(_kTeamsLastGamesResultsKey + i, _teamsLastGamesResults[i]);
                info.AddValue(_kTeamsCurrentStreaksKey + i, _teamsCurrentStreaks[i]);
            }

            info.AddValue(_kAllStarGameWinnerKey, _allStarGameWinner);
            info.AddValue(_kSeasonAchievementStatsKey, _achievementStats, typeof(AchievementStats));

            info.AddValue(_kRosterTypeKey, _rosterType);

            info.AddValue(_kRosterSize, RosterSize);

            info.AddValue(_kNextGameTimeOfDayKey, _nextGameTimeOfDay);

            info.AddValue(_kCurrentYear, _currentYear);
        }

        /// <summary>
        /// Clear runs first so records, stats, achievement stats and the postseason start empty
        /// before the new team and season type are stored. Player stats are left as fresh empty
        /// objects; InitStats fills them from roster data.
        /// </summary>
        public void Setup(eSeasonType seasonType, eTeam team, eRosterType rosterType, int rosterSize, int year)
        {
            Clear();

            _seasonType = (int)seasonType;
            _userTeam = (int)team;
            _userSchedule = null;

            RosterType = rosterType;
            RosterSize = rosterSize;

            // None lets the first game's day or night come from the schedule.
            NextGameTimeOfDay = eDayOrNight.None;

            _currentYear = year;
        }

        /// <summary>
        /// Leaves _seasonType, roster type, RosterSize, year, _gameScores and the day/night
        /// override unchanged. It marks the season uninitialized by setting the user team to -1.
        /// </summary>
        public void Clear()
        {
            _userTeam = -1;
            _userSchedule = null;
            AllStarGameWinner = eLeague.None;

            for (int i = 0; i < _kTeamCount; i++)
            {
                _teamsWinLossRecords[i] = new WinLossRecord();

                _teamsLastGamesResults[i] = 0;
                _teamsCurrentStreaks[i] = 0;

                _teamPlayerStats[i] = new TeamPlayerStats();
            }
            _achievementStats = new AchievementStats();
            _postseason.Clear();
        }

        /// <summary>
        /// Walks eTeam values upward from Arizona while the int value stays below 30. Each team's
        /// lineup stats are seeded from roster data fetched for the current RosterType and
        /// RosterSize.
        /// </summary>
        public void InitStats()
        {
            for (eTeam team = eTeam.Arizona; (int)team < _kTeamCount; ++team)
            {
                RBITeam rbiTeam = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(team, RosterType);
                RBITeam.RosterData rosterData = rbiTeam.GetRosterData(true, eHandedness.Right, RosterSize);
                _teamPlayerStats[(int)team].InitLineupStats(team, rosterData, RosterType, true);               
            }
        }

        /// <summary>
        /// gameNumber is the index the score was stored under, which is the value of GamesPlayed
        /// when ApplyUserGameResult ran. Indices outside the array throw IndexOutOfRangeException.
        /// </summary>
        public LWGameScore GetGameScore(int gameNumber)
        {
            LWGameScore result = _gameScores[gameNumber];

            return result;
        }

        public int GetGamesPlayed(eTeam team)
        {
            int result = GetWinLossRecord(team).GamesPlayed;

            return result;
        }

        public WinLossRecord GetWinLossRecord(eTeam team)
        {
            WinLossRecord winLossRecord = _teamsWinLossRecords[(int)team];

            return winLossRecord;
        }

        /// <summary>
        /// Element i is bit i of the mask, so element 0 is the most recent game. The length is
        /// capped by games played. For example, mask 0b101 after three games gives [true, false,
        /// true]: the latest game a win, the one before a loss.
        /// </summary>
        public bool[] GetLastGamesResults(eTeam team)
        {
            int gamesResults = _teamsLastGamesResults[(int)team];

            bool[] result = new bool[Mathf.Min(kLastGamesResultsLength, GetGamesPlayed(team))];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (gamesResults & (1 << i)) != 0;
            }

            return result;
        }

        public int GetCurrentStreakLength(eTeam team)
        {
            int result = _teamsCurrentStreaks[(int)team];

            return result;
        }

        /// <summary>
        /// Once Completed is true, the game's stats go into the postseason copy for the team and
        /// the regular-season totals stop changing.
        /// </summary>
        public void UpdateStatsFromGame(eTeam team, TeamPlayerStats gameStats)
        {
            if (Completed)
            {
                this.Postseason.GetPlayoffTeamPlayerStatsForTeam(team).UpdatePlayerStats(gameStats, false);
            }
            else
            {
                _teamPlayerStats[(int)team].UpdatePlayerStats(gameStats, false);
            }
        }

        public TeamPlayerStats GetTeamPlayerStatsForTeam(eTeam team)
        {
            TeamPlayerStats result = _teamPlayerStats[(int)team];

            return result;
        }

        /// <summary>
        /// Rankings come from the current win-loss records, so this should run after the
        /// regular-season results are in. The user team and all-star winner are passed along with
        /// each slot's team and win percentage.
        /// </summary>
        public void SetupPostseason()
        {
            eTeam[,] postseasonSlotWinners;
            float[,] teamsWinPercentages;

            GetPostseasonParameters(out postseasonSlotWinners, out teamsWinPercentages);

            this.Postseason.Setup((eTeam)_userTeam, AllStarGameWinner, postseasonSlotWinners, teamsWinPercentages, RosterSize, RosterType);
        }

        /// <summary>
        /// Does nothing once any user game is played. Start day 0 means every league game from the
        /// start of the schedule through the first user game's day is simulated, apart from user
        /// games.
        /// </summary>
        public void SimToFirstUserGame()
        {
            if (GamesPlayed == 0)
            {
                GameSchedule firstGame = UserSchedule[0];
                int endDay = firstGame.Date.DayOfYear;

                SimulateUpTo(0, endDay);
            }
        }

        /// <summary>
        /// The pitcher ids are passed on only in the postseason branch. During the regular season
        /// the score is stored at index GamesPlayed before anything changes, and NextGame is read
        /// while it still refers to the game just played.
        /// </summary>
        public void ApplyUserGameResult(LWGameScore score, int winPitcherId = -1, int losePitcherId = -1, int savePitcherId = -1)
        {
            if (Completed)
            {
                this.Postseason.ApplyUserGameResult(new GameResult(score.WinningSide == TeamSide.Home), winPitcherId, losePitcherId, savePitcherId);
            }
            else
            {
                _gameScores[GamesPlayed] = score;

                if (!NextGame.IsAllStarGame)
                {
                    UpdateSeasonRecord(NextGame, score);
                }
                else
                {
                    // The winner's league comes from the all-star team on the winning side.
                    // Setting it adds one to GamesPlayed, which moves NextGame to the following
                    // game.
                    AllStarGameWinner = NextGame.GetTeam(score.WinningSide).GetLeague();
                }

            }
        }

        public void SimToNextGame()
        {
            if (Completed)
            {
                this.Postseason.SimToNextGame();
            }
            else
            {
                // Simming starts the day after the user's last game, so the user's own game day is
                // not replayed.
                int startDay = LastGame.Date.DayOfYear + 1;
                // When GamesPlayed reaches the full length the user has no games left, and
                // int.MaxValue sims the rest of the league schedule. Otherwise, with the last game
                // on day 100 and the next on day 103, AI games dated 101 through 103 are
                // simulated.
                int endDay = GamesPlayed == SeasonTypeExt.GetLength(SeasonType, true) ? int.MaxValue : NextGame.Date.DayOfYear;

                SimulateUpTo(startDay, endDay);
            }

            // Clears any day/night override so the next game falls back to its scheduled time.
            NextGameTimeOfDay = eDayOrNight.None;
        }

        /// <summary>
        /// Walks the league schedule in list order and stops at the first game after endDay, so the
        /// list must be in ascending date order. Stamina recovers once per new day, scaled by the
        /// days since the previous recovery, and each non-user game is simulated and recorded.
        /// </summary>
        private void SimulateUpTo(int startDay, int endDay)
        {
            List<GameSchedule> leagueSchedule = ManagerSingleton<SimulationDataManager>.Instance.CYVERASchedule.GetLeagueSchedule(SeasonType);

            // With lastDay set one before startDay, games on startDay count as one elapsed day.
            // For startDay 101, games on day 102 would count as two days. For startDay 0, lastDay
            // is -1, so a first game on day 91 multiplies recovery by 92 and any player below max
            // is filled to max.
            int lastDay = (startDay - 1);

            foreach (GameSchedule schedule in leagueSchedule)
            {

                int currentDay = (schedule.Date.DayOfYear);
    
                // Sim all games from startDay up to and including endDay.
                if (currentDay >= startDay)
                {
                    if (currentDay <= endDay)
                    {
                        // Stamina recovery
                        if (RosterSize == 25)
                        {
                            // Only the first game of each new day triggers recovery; later games
                            // on the same day find currentDay equal to lastDay.
                            if ((currentDay != lastDay))
                            {
                                // A day has passed
                                for (int t = 0; t < _kTeamCount; t++)
                                {
                                    TeamPlayerStats teamPlayerStats = GetTeamPlayerStatsForTeam((eTeam)t);
                                    PlayerStats[] playerStats = (teamPlayerStats != null) ? teamPlayerStats.PlayerStatRecords : null;

                                    if (playerStats != null)
                                    {
                                        foreach (PlayerStats stat in playerStats)
                                        {
                                            // Players already at max stamina, within 0.0001, are
                                            // skipped.
                                            if (stat != null && !GameFramework.Math.FloatExt.AreEqual(stat.SavedStamina, stat.MaxStamina, 0.0001f))
                                            {
                                                // Recovery per day is MaxStamina times the regen
                                                // percent, raised to at least StaminaRegenMin, times
                                                // the elapsed days, and capped at MaxStamina. With
                                                // max 100, 20 percent and minimum 5, that is 20 per
                                                // day; after two days a player at 70 reaches
                                                // min(110, 100) = 100.
                                                float swell = stat.MaxStamina * (ManagerSingleton<PitchCalculator>.Instance.PitchConstants.StaminaRegenPercent / 100f);

                                                if (swell < ManagerSingleton<PitchCalculator>.Instance.PitchConstants.StaminaRegenMin)
                                                {
                                                    swell = ManagerSingleton<PitchCalculator>.Instance.PitchConstants.StaminaRegenMin;
                                                }

                                                swell *= (currentDay - lastDay);

                                                stat.SavedStamina = Mathf.Min(stat.SavedStamina + swell, stat.MaxStamina);
                                            }
                                        }
                                    }
                                }

                                lastDay = currentDay;
                            }
                        }


                        // User games are played, not simulated.
                        if (!IsUserGame(schedule))
                        {
                            // Only the winning side of the simulated score is kept; it becomes a
                            // GameResult flagged by whether the home team won.
                            LWGameScore gameScore = ManagerSingleton<GlobalData>.Instance.GameSetup.SimGameEngine.SimulateAiGame(schedule.HomeTeam, schedule.AwayTeam, RosterType);

                            UpdateSeasonRecord(schedule, new GameResult(gameScore.WinningSide == TeamSide.Home));
                        }

                    }
                    else //Break out of the loop, since we are done sim every day up to endDay.
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Any all-star game counts as a user game, so SimulateUpTo never simulates all-star games.
        /// The user's result arrives through ApplyUserGameResult instead.
        /// </summary>
        private bool IsUserGame(GameSchedule game)
        {
            bool result = game.IsAllStarGame || (int)game.HomeTeam == _userTeam || (int)game.AwayTeam == _userTeam;
            return result;
        }

        /// <summary>
        /// Both teams come from the schedule entry by winning side and its opposite. Each team gets
        /// its record and its streak history updated.
        /// </summary>
        private void UpdateSeasonRecord(GameSchedule game, IGameResult gameResult)
        {
            eTeam winners = game.GetTeam(gameResult.WinningSide);
            eTeam losers = game.GetTeam(gameResult.WinningSide.OtherSide());

            UpdateTeamWinLossRecord(winners, true, gameResult.WinningSide);
            UpdateTeamWinLossRecord(losers, false, gameResult.WinningSide.OtherSide());

            UpdateTeamLastGameResults(winners, true);
            UpdateTeamLastGameResults(losers, false);
        }

        /// <summary>
        /// GetWinLossRecord returns the stored record object, so these increments change the
        /// season's record in place. Home wins and home losses are counted only when the team was
        /// the home side.
        /// </summary>
        private void UpdateTeamWinLossRecord(eTeam team, bool won, TeamSide teamSide)
        {
            WinLossRecord winLossRecord = GetWinLossRecord(team);
            if (won)
            {
                winLossRecord.Wins += 1;
                if (teamSide == TeamSide.Home)
                {
                    winLossRecord.HomeWins += 1;
                }
            }
            else
            {
                winLossRecord.Losses += 1;
                if (teamSide == TeamSide.Home)
                {
                    winLossRecord.HomeLosses += 1;
                }
            }
        }

        /// <summary>
        /// The previous game is bit 0 of the stored mask. A change of result restarts the streak at
        /// 1; a repeat adds 1. Before any game the mask is 0, and either result gives a streak of
        /// 1. For example, mask 0b10 followed by a win sets the streak to 1 and the mask to 0b101.
        /// </summary>
        private void UpdateTeamLastGameResults(eTeam team, bool currentGameResult)
        {
            int gameResults = _teamsLastGamesResults[(int)team];
            bool lastGameResult = (gameResults & 1) != 0;

            if (lastGameResult != currentGameResult)
            {
                _teamsCurrentStreaks[(int)team] = 1;
            }
            else
            {
                _teamsCurrentStreaks[(int)team] += 1;
            }

            gameResults <<= 1;
            if (currentGameResult)
            {
                gameResults |= 1;
            }

            _teamsLastGamesResults[(int)team] = gameResults;
        }

        /// <summary>
        /// Output arrays are indexed [league, slot]. Each division leader fills the slot that
        /// GetPostseasonSlot returns for its division, and the top two non-leaders fill WildCard1
        /// and WildCard2.
        /// </summary>
        private void GetPostseasonParameters(out eTeam[,] postseasonSlotWinners, out float[,] teamsWinPercentages)
        {
            postseasonSlotWinners = new eTeam[(int)eLeague.Count, (int)ePostseasonSlot.Count];
            teamsWinPercentages = new float[(int)eLeague.Count, (int)ePostseasonSlot.Count];

            for (eLeague i = eLeague.American; i < eLeague.Count; i++)
            {
                List<List<KeyValuePair<eTeam, WinLossRecord>>> sortedDivisions;
                List<KeyValuePair<eTeam, WinLossRecord>> sortedWildCardTeams;

                GetLeagueRankings(i, out sortedDivisions, out sortedWildCardTeams);

                for (eDivision j = eDivision.East; j < eDivision.NormalDivisionCount; j++)
                {
                    ePostseasonSlot slot = j.GetPostseasonSlot();
                    postseasonSlotWinners[(int)i, (int)slot] = sortedDivisions[(int)j][0].Key;
                    teamsWinPercentages[(int)i, (int)slot] = sortedDivisions[(int)j][0].Value.WinPercentage;
                }

                postseasonSlotWinners[(int)i, (int)ePostseasonSlot.WildCard1] = sortedWildCardTeams[0].Key;
                teamsWinPercentages[(int)i, (int)ePostseasonSlot.WildCard1] = sortedWildCardTeams[0].Value.WinPercentage;

                postseasonSlotWinners[(int)i, (int)ePostseasonSlot.WildCard2] = sortedWildCardTeams[1].Key;
                teamsWinPercentages[(int)i, (int)ePostseasonSlot.WildCard2] = sortedWildCardTeams[1].Value.WinPercentage;
            }
        }

        /// <summary>
        /// Returns one standings list per division. Wild-card pool index 1 is the last team
        /// currently holding a wild card and index 2 is the first team out; both serve as
        /// references for games behind and clinching, so the league needs at least three
        /// non-leaders.
        /// </summary>
        public List<List<StandingsEntry>> GenerateStandings(eLeague league)
        {
            List<List<KeyValuePair<eTeam, WinLossRecord>>> sortedDivisions;
            List<KeyValuePair<eTeam, WinLossRecord>> sortedWildCardTeams;

            GetLeagueRankings(league, out sortedDivisions, out sortedWildCardTeams);

            WinLossRecord worstWildCardLeaderRecord = sortedWildCardTeams[1].Value;
            WinLossRecord wildCardRunnerUpRecord = sortedWildCardTeams[2].Value;

            List<List<StandingsEntry>> result = new List<List<StandingsEntry>>();
            for (eDivision i = eDivision.East; i < eDivision.NormalDivisionCount; i++)
            {
                result.Add(GenerateDivisionStandings(sortedDivisions[(int)i], worstWildCardLeaderRecord, wildCardRunnerUpRecord));
            }

            return result;
        }

        /// <summary>
        /// Each division is sorted best first. Its leader is excluded from the wild-card pool by
        /// GetRange(1, Count - 1). The pool is then sorted with the same comparer, which passes the
        /// user's team to WinLossRecord.Compare and negates the result so the best record comes
        /// first.
        /// </summary>
        private void GetLeagueRankings(eLeague league, out List<List<KeyValuePair<eTeam, WinLossRecord>>> sortedDivisions, out List<KeyValuePair<eTeam, WinLossRecord>> sortedWildCardTeams)
        {
            sortedWildCardTeams = new List<KeyValuePair<eTeam, WinLossRecord>>();
            sortedDivisions = new List<List<KeyValuePair<eTeam, WinLossRecord>>>();

            for (eDivision i = eDivision.East; i < eDivision.NormalDivisionCount; i++)
            {
                List<KeyValuePair<eTeam, WinLossRecord>> sortedDivision = GetSortedDivision(league, i);
                sortedDivisions.Add(sortedDivision);
                sortedWildCardTeams.AddRange(sortedDivision.GetRange(1, sortedDivision.Count - 1));
            }

            sortedWildCardTeams.Sort((firstPair, secondPair) =>
            {
                return -WinLossRecord.Compare(firstPair, secondPair, (eTeam)_userTeam);
            });
        }

        /// <summary>
        /// Games behind are measured against the division leader and against the last wild-card
        /// holder. A team is out of the division race when its elimination number against the
        /// leader is at most zero. It is out of the wild-card race when it is not ahead of the last
        /// wild-card holder and its elimination number against that holder is at most zero.
        /// </summary>
        private List<StandingsEntry> GenerateDivisionStandings(List<KeyValuePair<eTeam, WinLossRecord>> divisionRecords, WinLossRecord worstWildCardLeaderRecord, WinLossRecord wildCardRunnerUpRecord)
        {
            int totalGames = SeasonTypeExt.GetLength(SeasonType, false);

            List<StandingsEntry> result = new List<StandingsEntry>();

            WinLossRecord divisionLeaderRecord = divisionRecords[0].Value;
            WinLossRecord divisionRunnerUpRecord = divisionRecords[1].Value;

            // An elimination number of zero or less between the leader and the runner-up means the
            // leader has clinched the division.
            bool divisionEliminated = WinLossRecord.GetEliminationNumber(divisionLeaderRecord, divisionRunnerUpRecord, totalGames) <= 0;

            foreach (KeyValuePair<eTeam, WinLossRecord> teamRecordPair in divisionRecords)
            {
                eTeam team = teamRecordPair.Key;
                WinLossRecord record = teamRecordPair.Value;

                float gamesBehindDivision = WinLossRecord.GetGamesBehind(divisionLeaderRecord, record);
                float gamesBehindWildCard = WinLossRecord.GetGamesBehind(worstWildCardLeaderRecord, record);

                bool divisionEliminationNumber = WinLossRecord.GetEliminationNumber(divisionLeaderRecord, record, totalGames) <= 0;
                // A team counts as having clinched a wild card when it is ahead of the first team
                // out and that team's elimination number against it is at most zero.
                bool wildCardEliminationNumber = record.CompareTo(worstWildCardLeaderRecord) <= 0 && !(WinLossRecord.GetEliminationNumber(worstWildCardLeaderRecord, record, totalGames) > 0);

                // ReferenceEquals matches only the leader's own record object, so a team tied with
                // the leader does not receive the division clinch.
                bool clinchedDivision = (ReferenceEquals(record, divisionLeaderRecord) && divisionEliminated);
                bool clinchedWildCard = record.CompareTo(wildCardRunnerUpRecord) > 0 && !(WinLossRecord.GetEliminationNumber(record, wildCardRunnerUpRecord, totalGames) > 0);

                eClinchingStatus clinchingStatus;
                // Statuses are checked in order of precedence: division, then wild card with the
                // division still possible, then wild card only, then eliminated from both races,
                // then none.
                if (clinchedDivision)
                {
                    clinchingStatus = eClinchingStatus.Division;
                }
                else if (clinchedWildCard && !divisionEliminationNumber)
                {
                    clinchingStatus = eClinchingStatus.DivisionOrWildCard;
                }
                else if (clinchedWildCard)
                {
                    clinchingStatus = eClinchingStatus.WildCard;
                }
                else if (divisionEliminationNumber && wildCardEliminationNumber)
                {
                    clinchingStatus = eClinchingStatus.Eliminated;
                }
                else
                {
                    clinchingStatus = eClinchingStatus.None;
                }

                StandingsEntry newEntry = new StandingsEntry(team, record, gamesBehindDivision,
                    gamesBehindWildCard, GetLastGamesResults(team), GetCurrentStreakLength(team), clinchingStatus);
                result.Add(newEntry);
            }

            return result;
        }

        /// <summary>
        /// Pairs each team from league.GetDivisionTeams with its stored record and sorts them best
        /// first using the same comparer as the wild-card pool.
        /// </summary>
        private List<KeyValuePair<eTeam, WinLossRecord>> GetSortedDivision(eLeague league, eDivision division)
        {
            List<eTeam> teams = league.GetDivisionTeams(division);

            List<KeyValuePair<eTeam, WinLossRecord>> sortDivision = new List<KeyValuePair<eTeam, WinLossRecord>>();
            foreach (eTeam team in teams)
            {
                sortDivision.Add(new KeyValuePair<eTeam, WinLossRecord>(team, GetWinLossRecord(team)));
            }

            sortDivision.Sort((firstPair, secondPair) =>
            {
                return -WinLossRecord.Compare(firstPair, secondPair, (eTeam)_userTeam);
            });

            return sortDivision;
        }
    }
}
