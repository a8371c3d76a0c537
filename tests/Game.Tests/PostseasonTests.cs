/*
 * Runs the standalone postseason through its public methods after booting the harness. The bracket
 * test sets up a wild card user team and reports every user game as won, or every one as lost,
 * calling for a simulation of the other series after each report. It then checks every series of
 * the finished bracket: wins, games played, leagues, the ten teams and the division series
 * seeding. Two smaller tests check the roster size kept for playoff stats and which side hosts
 * each game of each series format.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The standalone postseason: the bracket set up as the mode menu does, the user's games
    /// reported as the season hub's simulation page does, the other series simulated.
    /// </summary>
    public class PostseasonTests : HarnessTest
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void BracketPlaysOutToAChampion(bool userWinsEveryGame)
        {
            GlobalData globalData = Harness.Boot();
            globalData.GameSetup.GameMode = eGameMode.Postseason;
            Postseason postseason = Harness.MainUser.GameProgress.StandalonePostseason;
            eTeam user = eTeam.Detroit;
            postseason.Setup(user, GlobalData.kFullRosterSize, eRosterType.Original);
            postseason.GameHasStarted = true;
            Assert.True(postseason.IsWildCardTeam(user));
            Assert.Equal(ePostseasonLevel.WildCardSeries, postseason.GetUserSeries().Level);

            int userGames = 0;
            // Each pass reports one user game, so the loop ends only once the user's results and
            // the simulated series have finished every series.
            while (!postseason.EntireSeasonComplete)
            {
                PostseasonSeries series = postseason.GetUserSeries();
                // The side the user is on is looked up from the games already played, so it
                // follows the host schedule of the series format.
                bool userHome = series.GetTeam(TeamSide.Home, series.GamesPlayed) == user;
                // The flag is userHome when the user wins every game and its negation when he
                // loses every one, so the same outcome gives a different flag at home and away.
                postseason.ApplyUserGameResult(new GameResult(userHome == userWinsEveryGame));
                // The user's result comes first, so the simulation moves the other series on only
                // after his game is counted.
                postseason.SimToNextGame();
                userGames++;
            }

            PostseasonSeries worldSeries = postseason.GetSeries(eLeague.None, ePostseasonLevel.WorldSeries, 0);
            Assert.Equal(userWinsEveryGame, worldSeries.Winner == user);
            // A clean sweep plays 1 wild card game, 3 division games, 4 championship games and 4
            // World Series games, 12 in all; losing every game ends after the single wild card
            // game.
            Assert.Equal(userWinsEveryGame ? 1 + 3 + 4 + 4 : 1, userGames);
            Assert.Equal(userWinsEveryGame, !postseason.IsUserEliminated);

            var teams = new HashSet<eTeam>();
            foreach (PostseasonSeries series in AllSeries(postseason))
            {
                int needed = series.Level.WinsNeeded();
                Assert.True(series.IsComplete, series.Level + " " + series.League);
                Assert.Equal(needed, series.GetWins(series.Winner));
                eTeam loser = series.Winner == series.HomeFieldAdvantageTeam ? series.OtherTeam : series.HomeFieldAdvantageTeam;
                Assert.InRange(series.GetWins(loser), 0, needed - 1);
                // A series won 3–1 has 4 games: the wins needed plus the loser's wins.
                Assert.Equal(series.GamesPlayed, needed + series.GetWins(loser));
                if (series.Level != ePostseasonLevel.WorldSeries)
                {
                    Assert.Equal(series.League, series.Winner.GetLeague());
                    Assert.Equal(series.League, loser.GetLeague());
                }
                teams.Add(series.HomeFieldAdvantageTeam);
                teams.Add(series.OtherTeam);
            }
            // Each league has a wild card series, whose winner meets a division winner, and a
            // second division series with two more teams: 2 + 1 + 2 = 5 teams, 10 for both
            // leagues.
            Assert.Equal(10, teams.Count);
            Assert.Equal(teams, new HashSet<eTeam>(postseason.GetPlayoffTeams()));

            // The best division winner waits for the wild card winner; the other two meet.
            foreach (eLeague league in new[] { eLeague.American, eLeague.National })
            {
                PostseasonSeries first = postseason.GetSeries(league, ePostseasonLevel.DivisionSeries, 0);
                PostseasonSeries second = postseason.GetSeries(league, ePostseasonLevel.DivisionSeries, 1);
                Assert.Equal(postseason.GetSeries(league, ePostseasonLevel.WildCardSeries, 0).Winner, first.OtherTeam);
                // The division series seeding is read from regular season win percentages, highest
                // first.
                Assert.True(postseason.GetWinPercentage(first.HomeFieldAdvantageTeam) >= postseason.GetWinPercentage(second.HomeFieldAdvantageTeam));
                Assert.True(postseason.GetWinPercentage(second.HomeFieldAdvantageTeam) >= postseason.GetWinPercentage(second.OtherTeam));
            }
        }

        [Fact]
        public void AClassicRosterPostseasonKeepsPlayoffStatsForItsSixteenMen()
        {
            Harness.Boot();
            Postseason postseason = Harness.MainUser.GameProgress.StandalonePostseason;
            postseason.Setup(eTeam.Detroit, GlobalData.kClassicRosterSize, eRosterType.Original);

            Assert.Equal(GlobalData.kClassicRosterSize, postseason.GetPlayoffTeamPlayerStatsForTeam(eTeam.Detroit).RosterSize);
        }

        [Theory]
        [InlineData(ePostseasonLevel.WildCardSeries, new[] { true })]
        [InlineData(ePostseasonLevel.DivisionSeries, new[] { true, true, false, false, true })]
        [InlineData(ePostseasonLevel.WorldSeries, new[] { true, true, false, false, false, true, true })]
        public void TheHigherSeedHostsByTheSeriesFormat(ePostseasonLevel level, bool[] higherSeedHosts)
        {
            // There is one entry per game of the longest series: 1, 5 or 7.
            Assert.Equal(higherSeedHosts.Length, level.MaxLength());
            for (int game = 0; game < higherSeedHosts.Length; game++)
            {
                ePostseasonSeriesSide host = higherSeedHosts[game] ? ePostseasonSeriesSide.HomeFieldAdvantageTeam : ePostseasonSeriesSide.OtherTeam;
                Assert.Equal(host, level.GetTeamPostseasonSide(TeamSide.Home, game));
                Assert.NotEqual(host, level.GetTeamPostseasonSide(TeamSide.Away, game));
                Assert.Equal(TeamSide.Home, level.GetTeamSide(host, game));
            }
        }

        /// <summary>
        /// These are the nine series of a full bracket, with the World Series first and then each
        /// league from the championship series down.
        /// </summary>
        private static IEnumerable<PostseasonSeries> AllSeries(Postseason postseason)
        {
            yield return postseason.GetSeries(eLeague.None, ePostseasonLevel.WorldSeries, 0);
            foreach (eLeague league in new[] { eLeague.American, eLeague.National })
            {
                yield return postseason.GetSeries(league, ePostseasonLevel.ChampionshipSeries, 0);
                yield return postseason.GetSeries(league, ePostseasonLevel.DivisionSeries, 0);
                yield return postseason.GetSeries(league, ePostseasonLevel.DivisionSeries, 1);
                yield return postseason.GetSeries(league, ePostseasonLevel.WildCardSeries, 0);
            }
        }
    }
}
