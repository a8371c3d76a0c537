/*
 * Checks the league schedule from CYVERASchedule for each season length: dates in order, no club
 * twice on one day, each club's game count and home/away balance, and the user's own schedule with
 * its single all-star game.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The league schedule the season is played from (SimulationDataManager.CYVERASchedule).
    /// </summary>
    public class ScheduleTests : HarnessTest
    {
        [Theory]
        [InlineData(eSeasonType.Short)]
        [InlineData(eSeasonType.Half)]
        [InlineData(eSeasonType.Full)]
        public void EveryClubPlaysTheSeasonLengthHomeAndAwayInBalanceOncePerDay(eSeasonType seasonType)
        {
            Harness.Boot();
            CYVERASchedule schedule = ManagerSingleton<SimulationDataManager>.Instance.CYVERASchedule;
            // The year is set before generating, so the dates come from kCurrentYear.
            schedule.CurrentYear = Franchise.kCurrentYear;
            List<GameSchedule> games = schedule.GetLeagueSchedule(seasonType);
            int length = seasonType.GetLength(false);

            for (int i = 1; i < games.Count; i++)
            {
                Assert.True(games[i - 1].Date <= games[i].Date);
            }
            // Games are grouped by calendar day; each club may appear at most once in a day's
            // list.
            foreach (var day in games.GroupBy(g => g.Date.Date))
            {
                List<eTeam> playing = day.SelectMany(g => new[] { g.HomeTeam, g.AwayTeam }).ToList();
                Assert.Equal(playing.Count, playing.Distinct().Count());
            }
            // Clubs from Arizona up to, but not including, NormalTeamCount; each must play exactly
            // the season length, with home and away games differing by at most one.
            for (eTeam team = eTeam.Arizona; team < eTeam.NormalTeamCount; team++)
            {
                int home = games.Count(g => g.HomeTeam == team);
                int away = games.Count(g => g.AwayTeam == team);
                Assert.Equal(length, home + away);
                Assert.InRange(home - away, -1, 1);
                Assert.DoesNotContain(games, g => g.HomeTeam == team && g.AwayTeam == team);
            }

            List<GameSchedule> user = schedule.GenerateGameSchedule(eTeam.Seattle, seasonType, true);
            // The user's schedule length comes from GetLength(true) and includes the all-star
            // game.
            Assert.Equal(seasonType.GetLength(true), user.Count);
            GameSchedule allStar = Assert.Single(user, g => g.IsAllStarGame);
            int index = user.IndexOf(allStar);
            // The all-star game is neither first nor last, and it falls strictly between the dates
            // of the games around it.
            Assert.InRange(index, 1, user.Count - 2);
            Assert.True(user[index - 1].Date < allStar.Date && allStar.Date < user[index + 1].Date);
            // Every other game in the user's schedule has Seattle on one side.
            Assert.All(user.Where(g => !g.IsAllStarGame), g => Assert.NotEqual(TeamSide.None, g.GetPlayerSide(eTeam.Seattle)));
        }
    }
}
