/*
 * Holds one team's entry for the selection list; the constructor sets every value and the setters
 * are private, so an entry changes only by being rebuilt.
 */
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One entry of the team selection list.
    /// </summary>
    public class TeamData
    {
        public int Id { get; private set; }
        public eTeam Team { get; private set; }
        public MLBTeamInfo TeamInfo { get; private set; }
        public string LogoPath { get; private set; }
        public List<UniformSelectionData> UniformsData { get; private set; }
        public bool IsLocked { get; private set; }

        /// <summary>
        /// The uniform list is stored by reference, so later changes to the caller's list show
        /// here.
        /// </summary>
        public TeamData(int id, eTeam team, MLBTeamInfo teamInfo, string logoPath, List<UniformSelectionData> uniformsData, bool isLocked)
        {
            Id = id;
            Team = team;
            TeamInfo = teamInfo;
            LogoPath = logoPath;
            UniformsData = uniformsData;
            IsLocked = isLocked;
        }

        /// <summary>
        /// Empty text rather than null when no team info was given, so labels can take it as is.
        /// </summary>
        public string TeamName
        {
            get { return TeamInfo != null ? TeamInfo.Name : string.Empty; }
        }

        public string TeamCity
        {
            get { return TeamInfo != null ? TeamInfo.City : string.Empty; }
        }

        public bool IsAllStar
        {
            get { return Team.IsAllStar(); }
        }
    }
}
