/*
 * Describes one scheduled game between two eTeam values, storing its date and time as text and
 * building a DateTime only when CurrentYear is assigned. The constructor stores the strings, and a
 * later CurrentYear assignment joins them with the year and parses them into Date. IsDayGame then
 * reads the parsed hour. The side helpers map between eTeam values and TeamSide for this game.
 */
using UnityEngine;
using System;

namespace Game
{
    [Serializable]
    public class GameSchedule
    {
        private const int _kNightGameHourThreshold = 18;

        /// <summary>
        /// dateString is "M/dd" and timeString "H:mm"; Date is set once CurrentYear is.
        /// </summary>
        public GameSchedule(eTeam homeTeam, eTeam awayTeam, string dateString, string timeString)
        {
            _homeTeam = homeTeam;
            _awayTeam = awayTeam;
            _dateString = dateString;
            _timeString = timeString;
        }

        [SerializeField]
        private eTeam _homeTeam;
        public eTeam HomeTeam
        {
            get
            {
                return _homeTeam;
            }
        }

        [SerializeField]
        private eTeam _awayTeam;

        public eTeam AwayTeam
        {
            get
            {
                return _awayTeam;
            }
        }

        [SerializeField]
        private string _dateString;

        public string DateString
        {
            get
            {
                return _dateString;
            }
            set
            {
                _dateString = value;
            }
        }

        [SerializeField]
        private string _timeString;

        public string TimeString
        {
            get
            {
                return _timeString;
            }
            set
            {
                _timeString = value;
            }
        }

        [SerializeField]
        private int _currentYear;

        public int CurrentYear
        {
            get
            {
                return _currentYear;
            }
            // Setting the year reparses Date from DateString and TimeString, which must already be
            // set and match "M/dd/yyyyH:mm". Year 2024 gives "/2024".
            set
            {
                _currentYear = value;

                string yearString = "/" + _currentYear.ToString("0000");

                // ParseExact throws FormatException when the joined text does not match, so
                // DateString and TimeString must be valid before the year is set. Changing either
                // one afterwards leaves Date unchanged until CurrentYear is set again.
                _date = DateTime.ParseExact(_dateString + yearString + _timeString, "M/dd/yyyyH:mm", null);
            }
        }

        private DateTime _date;

        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
            }
        }

        /// <summary>
        /// Only the home team is checked; the away team plays no part in this test.
        /// </summary>
        public bool IsAllStarGame
        {
            get
            {
                return _homeTeam.IsAllStar();
            }
        }

        public bool IsDayGame
        {
            get
            {
                // Hours 0 to 17 count as day, so a time of "17:59" is a day game and "18:00" is a
                // night game. Before Date is set its hour is 0, which also gives day.
                return Date.Hour < _kNightGameHourThreshold;
            }
        }

        public TeamSide GetPlayerSide(eTeam playerTeam)
        {
            // When home and away are the same team, the home check wins. A team in neither slot
            // gives None.
            if (playerTeam == _homeTeam)
            {
                return TeamSide.Home;
            }
            else if (playerTeam == _awayTeam)
            {
                return TeamSide.Away;
            }
            return TeamSide.None;
        }

        public TeamSide GetOpponentSide(eTeam playerTeam)
        {
            // Anything other than Home, None included, gives Home.
            return GetPlayerSide(playerTeam) == TeamSide.Home ? TeamSide.Away : TeamSide.Home;
        }

        public eTeam GetTeam(TeamSide side)
        {
            switch (side)
            {
                case TeamSide.Home:
                    return _homeTeam;
                case TeamSide.Away:
                    return _awayTeam;
                default:
                    return eTeam.Count;
            }
        }
    }
}
