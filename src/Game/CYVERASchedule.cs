using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Builds the league schedule of a season: every club plays the season length of its season
    /// type against the clubs of its own league, home and away in equal numbers, at most once a
    /// day. A season of odd length (the half season) cannot be played inside a league of 15 clubs,
    /// so there every club also meets one club of the other league on opening day. The All-Star
    /// game falls in a three-day break at mid-season. Schedules are kept per season type and
    /// rebuilt when the year changes, because game times follow the weekday.
    /// </summary>
    public class CYVERASchedule
    {
        private const int _kOpeningMonth = 4;
        private const int _kOpeningDay = 1;
        private const string _kDayGameTime = "13:05";
        private const string _kNightGameTime = "19:05";
        private const string _kAllStarGameTime = "20:00";

        private int _currentYear = Franchise.kCurrentYear;
        private Dictionary<eSeasonType, List<GameSchedule>> _leagueSchedules = new Dictionary<eSeasonType, List<GameSchedule>>();
        private Dictionary<eSeasonType, GameSchedule> _allStarGames = new Dictionary<eSeasonType, GameSchedule>();

        /// <summary>
        /// The season year that dates are given in.
        /// </summary>
        public int CurrentYear
        {
            get { return _currentYear; }
            set
            {
                if (_currentYear != value)
                {
                    _currentYear = value;
                    _leagueSchedules.Clear();
                    _allStarGames.Clear();
                }
            }
        }

        /// <summary>
        /// Every game of the season but the All-Star game, in date order.
        /// </summary>
        public List<GameSchedule> GetLeagueSchedule(eSeasonType seasonType)
        {
            List<GameSchedule> schedule;
            if (!_leagueSchedules.TryGetValue(seasonType, out schedule))
            {
                schedule = Build(seasonType);
            }
            return schedule;
        }

        /// <summary>
        /// One club's games in date order, as new entries, with the All-Star game when asked.
        /// </summary>
        public List<GameSchedule> GenerateGameSchedule(eTeam team, eSeasonType seasonType, bool includeAllStarGame)
        {
            List<GameSchedule> result = new List<GameSchedule>();
            foreach (GameSchedule game in GetLeagueSchedule(seasonType))
            {
                if (game.HomeTeam == team || game.AwayTeam == team)
                {
                    result.Add(Copy(game));
                }
            }

            if (includeAllStarGame)
            {
                GameSchedule allStar = Copy(_allStarGames[seasonType]);
                int index = result.FindIndex(g => g.Date > allStar.Date);
                result.Insert(index < 0 ? result.Count : index, allStar);
            }

            return result;
        }

        private GameSchedule Copy(GameSchedule game)
        {
            GameSchedule copy = new GameSchedule(game.HomeTeam, game.AwayTeam, game.DateString, game.TimeString);
            copy.CurrentYear = _currentYear;
            return copy;
        }

        private List<GameSchedule> Build(eSeasonType seasonType)
        {
            int length = seasonType.GetLength(false);
            bool interleagueDay = length % 2 == 1;

            List<eTeam> american = eLeague.American.GetLeagueTeams();
            List<eTeam> national = eLeague.National.GetLeagueTeams();

            List<List<KeyValuePair<eTeam, eTeam>>> americanDays = ScheduleDays(LeagueGames(american, interleagueDay ? length - 1 : length), american);
            List<List<KeyValuePair<eTeam, eTeam>>> nationalDays = ScheduleDays(LeagueGames(national, interleagueDay ? length - 1 : length), national);

            List<List<KeyValuePair<eTeam, eTeam>>> days = new List<List<KeyValuePair<eTeam, eTeam>>>();
            if (interleagueDay)
            {
                List<KeyValuePair<eTeam, eTeam>> opening = new List<KeyValuePair<eTeam, eTeam>>();
                for (int i = 0; i < american.Count && i < national.Count; ++i)
                {
                    opening.Add(i % 2 == 0 ? new KeyValuePair<eTeam, eTeam>(american[i], national[i]) : new KeyValuePair<eTeam, eTeam>(national[i], american[i]));
                }
                days.Add(opening);
            }
            for (int i = 0; i < Math.Max(americanDays.Count, nationalDays.Count); ++i)
            {
                List<KeyValuePair<eTeam, eTeam>> day = new List<KeyValuePair<eTeam, eTeam>>();
                if (i < americanDays.Count)
                {
                    day.AddRange(americanDays[i]);
                }
                if (i < nationalDays.Count)
                {
                    day.AddRange(nationalDays[i]);
                }
                days.Add(day);
            }

            // Three days off at mid-season; the All-Star game is played on the middle one.
            int breakDay = days.Count / 2;
            DateTime opener = new DateTime(_currentYear, _kOpeningMonth, _kOpeningDay);
            List<GameSchedule> schedule = new List<GameSchedule>();
            for (int i = 0; i < days.Count; ++i)
            {
                DateTime date = opener.AddDays(i < breakDay ? i : i + 3);
                string time = (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday) ? _kDayGameTime : _kNightGameTime;
                foreach (KeyValuePair<eTeam, eTeam> game in days[i])
                {
                    schedule.Add(NewGame(game.Key, game.Value, date, time));
                }
            }

            eTeam allStarHome = _currentYear % 2 == 0 ? eTeam.AL_AllStar : eTeam.NL_AllStar;
            eTeam allStarAway = allStarHome == eTeam.AL_AllStar ? eTeam.NL_AllStar : eTeam.AL_AllStar;
            _allStarGames[seasonType] = NewGame(allStarHome, allStarAway, opener.AddDays(breakDay + 1), _kAllStarGameTime);
            _leagueSchedules[seasonType] = schedule;
            return schedule;
        }

        private GameSchedule NewGame(eTeam home, eTeam away, DateTime date, string time)
        {
            GameSchedule game = new GameSchedule(home, away, date.Month + "/" + date.Day.ToString("00"), time);
            game.CurrentYear = _currentYear;
            return game;
        }

        /// <summary>
        /// The games (home, away) that give each club of an odd-sized league gamesPerTeam games,
        /// half of them at home: whole round robins, each club hosting the next half of the league
        /// around the circle (sides swapped every other round robin), then the nearest neighbours
        /// around the circle for what is left. gamesPerTeam must be even.
        /// </summary>
        private static List<KeyValuePair<eTeam, eTeam>> LeagueGames(List<eTeam> teams, int gamesPerTeam)
        {
            int count = teams.Count;
            int roundRobins = gamesPerTeam / (count - 1);
            int remainder = gamesPerTeam - roundRobins * (count - 1);

            List<KeyValuePair<eTeam, eTeam>> games = new List<KeyValuePair<eTeam, eTeam>>();
            for (int round = 0; round < roundRobins; ++round)
            {
                AddCircleGames(games, teams, count / 2, round % 2 == 0);
            }
            AddCircleGames(games, teams, remainder / 2, roundRobins % 2 == 0);
            return games;
        }

        private static void AddCircleGames(List<KeyValuePair<eTeam, eTeam>> games, List<eTeam> teams, int maxOffset, bool firstHosts)
        {
            for (int offset = 1; offset <= maxOffset; ++offset)
            {
                for (int i = 0; i < teams.Count; ++i)
                {
                    eTeam first = teams[i];
                    eTeam second = teams[(i + offset) % teams.Count];
                    games.Add(firstHosts ? new KeyValuePair<eTeam, eTeam>(first, second) : new KeyValuePair<eTeam, eTeam>(second, first));
                }
            }
        }

        /// <summary>
        /// Spreads games over days, no club twice a day: each day the clubs with the most games
        /// left pick first, each against the free opponent that has the most games left.
        /// </summary>
        private static List<List<KeyValuePair<eTeam, eTeam>>> ScheduleDays(List<KeyValuePair<eTeam, eTeam>> games, List<eTeam> teams)
        {
            List<KeyValuePair<eTeam, eTeam>> remaining = new List<KeyValuePair<eTeam, eTeam>>(games);
            Dictionary<eTeam, int> left = new Dictionary<eTeam, int>();
            foreach (eTeam team in teams)
            {
                left[team] = 0;
            }
            foreach (KeyValuePair<eTeam, eTeam> game in remaining)
            {
                left[game.Key]++;
                left[game.Value]++;
            }

            List<List<KeyValuePair<eTeam, eTeam>>> days = new List<List<KeyValuePair<eTeam, eTeam>>>();
            while (remaining.Count > 0)
            {
                HashSet<eTeam> playing = new HashSet<eTeam>();
                List<KeyValuePair<eTeam, eTeam>> today = new List<KeyValuePair<eTeam, eTeam>>();
                List<eTeam> order = new List<eTeam>(teams);
                order.Sort((a, b) => left[b].CompareTo(left[a]));

                foreach (eTeam team in order)
                {
                    if (playing.Contains(team) || left[team] == 0)
                    {
                        continue;
                    }

                    int best = -1;
                    eTeam bestOpponent = eTeam.None;
                    for (int i = 0; i < remaining.Count; ++i)
                    {
                        KeyValuePair<eTeam, eTeam> game = remaining[i];
                        if (game.Key != team && game.Value != team)
                        {
                            continue;
                        }
                        eTeam opponent = game.Key == team ? game.Value : game.Key;
                        if (playing.Contains(opponent))
                        {
                            continue;
                        }
                        if (best < 0 || left[opponent] > left[bestOpponent])
                        {
                            best = i;
                            bestOpponent = opponent;
                        }
                    }

                    if (best >= 0)
                    {
                        today.Add(remaining[best]);
                        remaining.RemoveAt(best);
                        playing.Add(team);
                        playing.Add(bestOpponent);
                        left[team]--;
                        left[bestOpponent]--;
                    }
                }

                days.Add(today);
            }
            return days;
        }
    }
}
