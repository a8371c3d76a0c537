/*
 * Stores the run totals of both teams, saved under the keys "a" and "b", and answers IGameResult
 * by comparing them. GetTeamRuns picks one total by side.
 */
using System;
using System.Runtime.Serialization;

namespace Game
{
    [Serializable]
    public class LWGameScore : ISerializable, IGameResult
    {
        private const string _kHomeTeamRunsKey = "a";
        private const string _kAwayTeamRunsKey = "b";

        private int _homeTeamRuns;
        private int _awayTeamRuns;

        public LWGameScore (int homeTeamRuns, int awayTeamRuns)
        {
            _homeTeamRuns = homeTeamRuns;
            _awayTeamRuns = awayTeamRuns;
        }

        /// <summary>
        /// Both keys must be present; GetInt32 throws if either one is missing.
        /// </summary>
        public LWGameScore (SerializationInfo info, StreamingContext context)
        {
            _homeTeamRuns = info.GetInt32(_kHomeTeamRunsKey);
            _awayTeamRuns = info.GetInt32(_kAwayTeamRunsKey);
        }

        public TeamSide WinningSide
        {
            get
            {
                // Home wins only with strictly more runs, so a tie such as 3 to 3 reports Away.
                return _homeTeamRuns > _awayTeamRuns ? TeamSide.Home : TeamSide.Away;
            }
        }

        public void GetObjectData (SerializationInfo info, StreamingContext context)
        {
            info.AddValue(_kHomeTeamRunsKey, _homeTeamRuns);
            info.AddValue(_kAwayTeamRunsKey, _awayTeamRuns);
        }

        public int GetTeamRuns(TeamSide side)
        {
            // Any side other than Home or Away, such as None, reads as 0 runs.
            switch (side)
            {
                case TeamSide.Home:
                    return _homeTeamRuns;
                case TeamSide.Away:
                    return _awayTeamRuns;
                default:
                    return 0;
            }
        }
    }
}
