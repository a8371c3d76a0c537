/*
 * Simulates 30 AI-against-AI games inside a franchise season and checks each final score against
 * the season stats the game adds. Before each game the test totals both clubs' player stats, and
 * after it subtracts to get that game's box score. Each side's runs must match the score and the
 * other side's runs allowed. Hits, home runs, outs, wins, losses and starts must also line up, and
 * the averages across all games must fall in a plausible range.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// AI-against-AI games through the game's SimEngine with the shipped rosters, in a franchise
    /// season: the final score, and the box score the season's stats receive from it.
    /// </summary>
    public class SimEngineTests : HarnessTest
    {
        [Fact]
        public void SimulatedGamesEndWithAWinnerAndTheirBoxScoreAddsUpToTheScore()
        {
            GlobalData globalData = Harness.Boot();
            // Franchise mode and InitStats come first, so the simulated games have season stats to
            // write into.
            globalData.GameSetup.GameMode = eGameMode.Franchise;
            Franchise franchise = Harness.MainUser.GameProgress.Franchise;
            franchise.Setup(eSeasonType.Full, eTeam.Oakland, eRosterType.Original, GlobalData.kFullRosterSize);
            franchise.InitStats(GlobalData.kFullRosterSize);
            Season season = franchise.CurrentSeason;

            int runs = 0, hits = 0;
            for (int i = 0; i < 30; i++)
            {
                // Club i hosts club (i + 7) mod 30; for i = 25 the visitor is 2. Every club hosts
                // once and visits once, and never plays itself.
                eTeam home = (eTeam)i, away = (eTeam)((i + 7) % 30);
                PlayerStats homeBefore = Totals(season, home), awayBefore = Totals(season, away);

                LWGameScore score = globalData.GameSetup.SimGameEngine.SimulateAiGame(home, away, eRosterType.Original);

                // The game's own line is the after-total minus the before-total, since the season
                // keeps only running sums.
                PlayerStats homeGame = Difference(Totals(season, home), homeBefore);
                PlayerStats awayGame = Difference(Totals(season, away), awayBefore);
                // A simulated game can't end tied.
                Assert.NotEqual(score.GetTeamRuns(TeamSide.Home), score.GetTeamRuns(TeamSide.Away));
                Assert.Equal(score.GetTeamRuns(TeamSide.Home), homeGame.Runs);
                Assert.Equal(score.GetTeamRuns(TeamSide.Away), awayGame.Runs);
                Assert.Equal(score.GetTeamRuns(TeamSide.Away), homeGame.RunsAgainst);
                Assert.Equal(score.GetTeamRuns(TeamSide.Home), awayGame.RunsAgainst);
                Assert.Equal(homeGame.Hits, awayGame.HitsAgainst);
                Assert.Equal(awayGame.Hits, homeGame.HitsAgainst);
                Assert.Equal(homeGame.HomeRuns, awayGame.HomeRunsAgainst);
                Assert.InRange(homeGame.RunsBattedIn, 0, homeGame.Runs);
                Assert.True(homeGame.OutsRecorded >= 27, "the home side pitches every top half");
                Assert.True(awayGame.OutsRecorded >= 24, "the away side pitches at least eight bottom halves");
                bool homeWon = score.WinningSide == TeamSide.Home;
                // Exactly one pitcher on the winning side gets the win, and one on the losing side
                // gets the loss.
                Assert.Equal(homeWon ? 1 : 0, homeGame.Wins);
                Assert.Equal(homeWon ? 0 : 1, awayGame.Wins);
                Assert.Equal(homeWon ? 0 : 1, homeGame.Losses);
                Assert.Equal(homeWon ? 1 : 0, awayGame.Losses);
                // Each side has exactly one starter.
                Assert.Equal(1, homeGame.GamesStarted);
                Assert.Equal(1, awayGame.GamesStarted);
                runs += homeGame.Runs + awayGame.Runs;
                hits += homeGame.Hits + awayGame.Hits;
            }
            // Baseball-like totals: a few runs and some hits a game, not shutouts or landslides.
            Assert.InRange(runs / 30f, 2f, 25f);
            Assert.InRange(hits / 30f, 6f, 40f);
        }

        private static PlayerStats Totals(Season season, eTeam team)
        {
            PlayerStats total = new PlayerStats();
            // Empty roster slots are null and are skipped.
            foreach (PlayerStats player in season.GetTeamPlayerStatsForTeam(team).PlayerStatRecords)
            {
                if (player != null)
                {
                    // The second argument is passed as true for every record; the sum builds up in
                    // a fresh PlayerStats.
                    total.UpdatePlayerStats(player, true);
                }
            }
            return total;
        }

        private static PlayerStats Difference(PlayerStats after, PlayerStats before)
        {
            PlayerStats result = new PlayerStats();
            // Reflection subtracts every writable int property except Id, so a new counting stat
            // is covered without changes here; non-int values such as floats stay at their
            // defaults.
            foreach (System.Reflection.PropertyInfo property in typeof(PlayerStats).GetProperties())
            {
                if (property.PropertyType == typeof(int) && property.CanWrite && property.Name != "Id")
                {
                    property.SetValue(result, (int)property.GetValue(after) - (int)property.GetValue(before));
                }
            }
            return result;
        }
    }
}
