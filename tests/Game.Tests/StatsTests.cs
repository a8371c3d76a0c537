/*
 * Checks how player stats build up and how the stats screens format them. One box score is added
 * to a short franchise season twice, which doubles its counting stats. Once SetupPostseason has
 * run, the same box score goes only to the postseason stats. A theory then checks the innings, ERA
 * and WHIP text made from outs, earned runs, hits and walks, including the zero-out cases.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Player stats: a game's box score added into the season, then into the postseason once
    /// the regular season is over, and the figures the stats screens show.
    /// </summary>
    public class StatsTests : HarnessTest
    {
        [Fact]
        public void GameStatsAddUpInTheSeasonThenInThePostseason()
        {
            GlobalData globalData = Harness.Boot();
            globalData.GameSetup.GameMode = eGameMode.Franchise;
            Franchise franchise = Harness.MainUser.GameProgress.Franchise;
            franchise.Setup(eSeasonType.Short, eTeam.Atlanta, eRosterType.Original, GlobalData.kFullRosterSize);
            franchise.InitStats(GlobalData.kFullRosterSize);
            Season season = franchise.CurrentSeason;

            eTeam team = eTeam.Houston;
            TeamPlayerStats game = new TeamPlayerStats();
            // The box score is built from Houston's original roster.
            game.InitLineupStats(team, ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(team, eRosterType.Original)
                .GetRosterData(true, eHandedness.Right, GlobalData.kFullRosterSize), eRosterType.Original, true);
            PlayerStats batter = game.PlayerStatRecords.First(p => p != null);
            batter.AtBats = 4;
            batter.Hits = 2;
            // The stamina value is checked later, to show it is carried over rather than added up.
            batter.SavedStamina = 12f;

            season.UpdateStatsFromGame(team, game);
            // Adding the same game twice doubles AtBats and Hits, but the season's stamina stays
            // 12, not 24.
            season.UpdateStatsFromGame(team, game);
            PlayerStats seasonRecord = season.GetTeamPlayerStatsForTeam(team).GetPlayerStatsRecord(batter.Id);
            Assert.Equal(8, seasonRecord.AtBats);
            Assert.Equal(4, seasonRecord.Hits);
            Assert.Equal(12f, seasonRecord.SavedStamina);
            // 4 hits in 8 at-bats gives .500.
            Assert.Equal(".500", seasonRecord.GetAVGasString());

            int length = eSeasonType.Short.GetLength(false);
            for (eTeam t = eTeam.Arizona; t < eTeam.NormalTeamCount; t++)
            {
                // Every club gets half the games as wins (rounded down) and the rest as losses; a
                // length of 15 gives 7-8, so the regular season counts as played.
                season.GetWinLossRecord(t).Wins = length / 2;
                season.GetWinLossRecord(t).Losses = length - length / 2;
            }
            season.SetupPostseason();
            Assert.True(season.Completed);
            season.UpdateStatsFromGame(team, game);
            // After the postseason is set up, the season record stays at 8 at-bats and the new
            // game counts only in the postseason stats.
            Assert.Equal(8, seasonRecord.AtBats);
            Assert.Equal(4, season.Postseason.GetPlayoffTeamPlayerStatsForTeam(team).GetPlayerStatsRecord(batter.Id).AtBats);
        }

        /// <summary>
        /// With 20 outs, the innings read 6.2 (six full innings and two outs). The ERA is 4 × 9 /
        /// (20 / 3) = 5.40 and the WHIP is (7 + 3) / (20 / 3) = 1.50. With 18 outs, the WHIP is 10
        /// / 6 = 1.67. With no outs, any hit, walk or run gives INF, and all zeros read 0.00.
        /// </summary>
        [Theory]
        [InlineData(20, 4, 7, 3, "6.2", "5.40", "1.50")]
        [InlineData(18, 0, 7, 3, "6.0", "0.00", "1.67")]
        [InlineData(0, 1, 1, 0, "0.0", "INF", "INF")]
        [InlineData(0, 0, 0, 0, "0.0", "0.00", "0.00")]
        public void PitchingFiguresFollowTheOutsRecorded(int outs, int earnedRuns, int hits, int walks, string innings, string era, string whip)
        {
            PlayerStats pitcher = new PlayerStats();
            pitcher.OutsRecorded = outs;
            pitcher.EarnedRuns = earnedRuns;
            pitcher.HitsAgainst = hits;
            pitcher.WalksAgainst = walks;
            Assert.Equal(innings, pitcher.GetInningsPitchedAsString());
            Assert.Equal(era, pitcher.GetERAasString());
            Assert.Equal(whip, pitcher.GetWHIPasString());
        }
    }
}
