using System.Collections.Generic;

namespace Game
{
    public static class LeagueExt
    {
        /// <summary>
        /// Returns a list of teams for a given league and division
        /// </summary>
        public static List<eTeam> GetDivisionTeams(this eLeague league, eDivision division)
        {
            List<eTeam> teams = new List<eTeam>();

            for (eTeam team = eTeam.Arizona; team < eTeam.NormalTeamCount; ++team)
            {
                if (team.GetLeague() == league && team.GetDivision() == division)
                {
                    teams.Add(team);
                }
            }

            return teams;
        }

        /// <summary>
        /// Returns a list of teams for a given league
        /// </summary>
        public static List<eTeam> GetLeagueTeams(this eLeague league)
        {
            List<eTeam> teams = new List<eTeam>();

            for (eTeam team = eTeam.Arizona; team < eTeam.NormalTeamCount; ++team)
            {
                if (team.GetLeague() == league)
                {
                    teams.Add(team);
                }
            }

            return teams;
        }

    }
}
