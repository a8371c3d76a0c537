/*
 * Orders postseason teams for seeding, and List.Sort places the strongest last, where Setup reads
 * it. At World Series level, a team from the All-Star winner's league ranks higher. Otherwise a
 * division winner ranks above a wild card, then the higher win percentage wins, then the user's
 * team, then the higher eTeam value.
 */
using System;

using UnityEngine;

namespace Game
{
	public class PostseasonTeamEntry : IComparable<PostseasonTeamEntry>
	{
		private Postseason _postseason;
		private ePostseasonLevel _level;
		private eTeam _team;

		public PostseasonTeamEntry(Postseason postseason, ePostseasonLevel level, eTeam team)
		{
			_postseason = postseason;
			_level = level;
			_team = team;
		}

		public eTeam Team { get { return _team; } }

		/// <summary>
		/// Only an entry with the same team compares as 0; every other pair gets a strict order, so
		/// seeding stays fixed even when percentages tie.
		/// </summary>
		public int CompareTo(PostseasonTeamEntry otherEntry)
		{
			if (_team == otherEntry._team)
			{
				return 0;
			}
			if (_level == ePostseasonLevel.WorldSeries)
			{
				return ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(_team).League == _postseason.AllStarGameWinner ? 1 : -1; // AS Game winner gets home field
			}
			bool thisIsWildCard = _postseason.IsWildCardTeam(_team);
			bool otherIsWildCard = _postseason.IsWildCardTeam(otherEntry._team);
			float thisWinPercentage = _postseason.GetWinPercentage(_team);
			float otherWinPercentage = _postseason.GetWinPercentage(otherEntry._team);

			if (!thisIsWildCard && otherIsWildCard)
			{
				return 1;
			}
			if (thisIsWildCard && !otherIsWildCard)
			{
				return -1;
			}
			if (thisWinPercentage > otherWinPercentage)
			{
				return 1;
			}
			if (thisWinPercentage < otherWinPercentage)
			{
				return -1;
			}
			if (_team == _postseason.CurrentUserTeam)
			{ // User gets priority
				return 1;
			}
			else if (otherEntry._team == _postseason.CurrentUserTeam)
			{
				return -1;
			}
			else 
			{
				return (_team > otherEntry._team) ? 1 : -1;
			}
		}
	}
}
