/*
 * Checks that what the session's User object saves survives a fresh Harness.Boot on the same data
 * folder: options, franchise progress, saved rosters, a rolled-over franchise's yearly stats and a
 * standalone postseason. Each test boots once to get a data folder, changes state through the game
 * objects and calls the matching save. It waits with Harness.RunUntil until IsSavingUserData
 * clears or a save callback has run, then boots again with that dataDir and compares. Players and
 * Describe turn a roster and a postseason bracket into strings, so each before-and-after
 * comparison is one equality check.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.SaveGame;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The save files (options, progress, rosters) written and read through the session's save
    /// objects, as the game does at start-up and on its save requests.
    /// </summary>
    public class SaveGameTests : HarnessTest
    {
        [Fact]
        public void ProgressOptionsAndRostersSurviveARestart()
        {
            Harness.Boot(buyFullVersion: true);
            string dataDir = Harness.DataDir;
            // Save files live in a subfolder named by kGameIdentifier inside the data folder.
            string saveDir = Path.Combine(dataDir, GameIdentifier.kGameIdentifier);
            Assert.True(File.Exists(Path.Combine(saveDir, Filenames.GetFilename<Options>())), "first start writes the options");
            Assert.True(File.Exists(Path.Combine(saveDir, Filenames.GetFilename<GameProgress>())), "first start writes the progress");

            User user = Harness.MainUser;
            Franchise franchise = Harness.NewFranchise(eSeasonType.Short, eTeam.Seattle);
            for (int i = 0; i < 3; i++)
            {
                // Three user games, each with the result WinFor gives for Seattle, so GamesWon
                // must come back as 3.
                Harness.PlayUserGame(franchise, Harness.WinFor(franchise.CurrentSeason.NextGame, eTeam.Seattle));
            }
            // Wins of the 30 clubs with indices 0 to 29, taken after the AI games simulated
            // between user games, so the restart must restore every club's record, not only the
            // user's.
            int[] wins = Enumerable.Range(0, 30).Select(t => franchise.CurrentSeason.GetWinLossRecord((eTeam)t).Wins).ToArray();
            System.DateTime nextGame = franchise.CurrentSeason.NextGame.Date;
            user.Options.FavoriteTeam = eTeam.Seattle;
            bool rostersSaved = false;
            user.SaveOptionsData();
            user.SaveGameProgressData();
            // Roster saving is asynchronous and reports through its callback; options and progress
            // saves are only finished once IsSavingUserData is false.
            user.SaveCurrentTeamListAsRoster("My roster", eRosterType.Original, () => rostersSaved = true);
            // Both conditions are needed: the roster callback may run while another save is still
            // in progress.
            Harness.RunUntil(() => rostersSaved && !user.IsSavingUserData);

            // Booting with the same dataDir loads what the first boot saved instead of starting
            // new.
            Harness.Boot(buyFullVersion: true, dataDir: dataDir);
            user = Harness.MainUser;
            franchise = user.GameProgress.Franchise;
            Assert.Equal(eTeam.Seattle, franchise.UserTeam);
            Assert.Equal(3, franchise.GamesWon);
            Assert.Equal(3, franchise.CurrentSeason.GamesPlayed);
            Assert.Equal(wins, Enumerable.Range(0, 30).Select(t => franchise.CurrentSeason.GetWinLossRecord((eTeam)t).Wins));
            Assert.Equal(nextGame, franchise.CurrentSeason.NextGame.Date);
            Assert.Equal(eTeam.Seattle, user.Options.FavoriteTeam);
            bool rostersLoaded = false;
            // Saved rosters are read again only through ReloadRosters, which also finishes through
            // a callback.
            user.ReloadRosters(() => rostersLoaded = true);
            Harness.RunUntil(() => rostersLoaded);
            RBIRoster roster = Assert.Single(user.Rosters.UserRosters);
            Assert.Equal("My roster", roster.Name);
            List<RBITeam> shipped = ManagerSingleton<SimulationDataManager>.Instance.RBITeamList.RBITeams;
            Assert.Equal(shipped.Count, roster.TeamList.Count);
            for (int i = 0; i < shipped.Count; i++)
            {
                // Each team's roster is compared at both the classic and the full roster size,
                // because GetRosterData builds a different roster for each size.
                foreach (int size in new[] { GlobalData.kClassicRosterSize, GlobalData.kFullRosterSize })
                {
                    Assert.Equal(Players(shipped[i].GetRosterData(false, eHandedness.Right, size)), Players(roster.TeamList[i].GetRosterData(false, eHandedness.Right, size)));
                }
            }
        }

        [Fact]
        public void SavedRostersAreNamedUniquelyReplacedByNameAndDeleted()
        {
            Harness.Boot(buyFullVersion: true);
            User user = Harness.MainUser;
            int saves = 0;
            // GetUniqueRosterName gives a name no saved roster has yet; saving under the first
            // name before asking again makes the second one differ.
            string first = user.GetUniqueRosterName();
            user.SaveCurrentTeamListAsRoster(first, eRosterType.Original, () => saves++);
            string second = user.GetUniqueRosterName();
            Assert.NotEqual(first, second);
            user.SaveCurrentTeamListAsRoster(second, eRosterType.Original, () => saves++);
            // Saving under an existing name replaces that roster, so three saves leave two names.
            user.SaveCurrentTeamListAsRoster(first, eRosterType.Original, () => saves++);
            Harness.RunUntil(() => saves == 3);
            // RosterNames is compared in sorted order.
            Assert.Equal(new[] { first, second }.OrderBy(n => n), user.Rosters.RosterNames);
            Assert.True(user.CanCreateNewRoster);

            user.DeleteRoster(first, () => saves++);
            Harness.RunUntil(() => saves == 4);
            bool loaded = false;
            user.ReloadRosters(() => loaded = true);
            Harness.RunUntil(() => loaded);
            Assert.Equal(new[] { second }, user.Rosters.RosterNames);
            // Once the first roster is deleted and the rosters are reloaded, its name is free and
            // is offered again.
            Assert.Equal(first, user.GetUniqueRosterName());
        }

        [Theory]
        [InlineData(new byte[] { 1, 2 })]
        [InlineData(new byte[] { 7, 0, 0, 0, 42, 42, 42, 42, 42 })]
        public void ACorruptProgressFileLoadsAsANewGameAndIsWrittenAgain(byte[] content)
        {
            Harness.Boot(buyFullVersion: true);
            string dataDir = Harness.DataDir;
            string progressFile = Path.Combine(dataDir, GameIdentifier.kGameIdentifier, Filenames.GetFilename<GameProgress>());
            // A franchise is created first so a real progress file exists before it is overwritten
            // with the corrupt bytes.
            Harness.NewFranchise(eSeasonType.Short, eTeam.Seattle);
            File.WriteAllBytes(progressFile, content);

            Harness.Boot(buyFullVersion: true, dataDir: dataDir);
            // The corrupt file loads as an uninitialized franchise rather than failing the boot.
            Assert.False(Harness.MainUser.GameProgress.Franchise.Initialized);
            Assert.True(Harness.MainUser.SaveFileGameProgress.HasFile);
            // The boot rewrote the progress file with a full new game, which is longer than either
            // corrupt input.
            Assert.True(new FileInfo(progressFile).Length > content.Length);
        }

        [Fact]
        public void ARolledOverFranchiseKeepsEachYearsStatsAcrossASave()
        {
            Harness.Boot(buyFullVersion: true);
            string dataDir = Harness.DataDir;
            Franchise franchise = Harness.NewFranchise(eSeasonType.Short, eTeam.Miami);
            Harness.PlayUserGame(franchise, Harness.WinFor(franchise.CurrentSeason.NextGame, eTeam.Miami));
            // A club whose games were simulated has stats for the year.
            eTeam club = Enumerable.Range(0, 30).Select(t => (eTeam)t).First(t => t != eTeam.Miami && franchise.CurrentSeason.GetGamesPlayed(t) > 0);
            TeamPlayerStats firstYear = franchise.CurrentSeason.GetTeamPlayerStatsForTeam(club);
            // Stat records may be null, and those slots are skipped in the sum.
            int firstYearAtBats = firstYear.PlayerStatRecords.Where(p => p != null).Sum(p => p.AtBats);
            Assert.True(firstYearAtBats > 0);

            franchise.SeasonRollover();
            Assert.Equal(Franchise.kCurrentYear + 1, franchise.CurrentSeason.CurrentYear);
            Assert.Equal(eTeam.Miami, franchise.CurrentSeason.ChosenUserTeam);
            Assert.Equal(0, franchise.CurrentSeason.GamesPlayed);
            // After the rollover, the first year's stats object is kept by identity under
            // kCurrentYear, and the new year has none yet.
            Assert.Same(firstYear, franchise.GetYearlyTeamPlayerStatsForTeam(club, Franchise.kCurrentYear));
            Assert.Null(franchise.GetYearlyTeamPlayerStatsForTeam(club, Franchise.kCurrentYear + 1));
            Harness.MainUser.SaveGameProgressData();
            Harness.RunUntil(() => !Harness.MainUser.IsSavingUserData);

            Harness.Boot(buyFullVersion: true, dataDir: dataDir);
            franchise = Harness.MainUser.GameProgress.Franchise;
            // The year just finished and the new one count as two seasons.
            Assert.Equal(2, franchise.SeasonsPlayed);
            TeamPlayerStats loaded = franchise.GetYearlyTeamPlayerStatsForTeam(club, Franchise.kCurrentYear);
            Assert.Equal(firstYearAtBats, loaded.PlayerStatRecords.Where(p => p != null).Sum(p => p.AtBats));

            // The new year's season is scheduled in its own year and plays through.
            ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode = eGameMode.Franchise;
            Season season = franchise.CurrentSeason;
            season.SimToFirstUserGame();
            // Every user game of the rolled-over season falls in kCurrentYear + 1.
            Assert.All(season.UserSchedule, game => Assert.Equal(Franchise.kCurrentYear + 1, game.Date.Year));
            // Plays user games until NextGame is null, each one a win for the current user team.
            while (season.NextGame != null)
            {
                Harness.PlayUserGame(franchise, Harness.WinFor(season.NextGame, season.CurrentUserTeam));
            }
            Assert.True(season.AllGamesPlayed);
        }
        [Fact]
        public void AStandalonePostseasonResumesFromItsSaveAndPlaysOn()
        {
            GlobalData globalData = Harness.Boot(buyFullVersion: true);
            string dataDir = Harness.DataDir;
            globalData.GameSetup.GameMode = eGameMode.Postseason;
            Postseason postseason = Harness.MainUser.GameProgress.StandalonePostseason;
            // A standalone postseason for Cincinnati with the full roster size and the original
            // rosters.
            postseason.Setup(eTeam.Cincinnati, GlobalData.kFullRosterSize, eRosterType.Original);
            postseason.GameHasStarted = true;
            for (int i = 0; i < 3; i++)
            {
                PostseasonSeries series = postseason.GetUserSeries();
                // The user game counts as a win when Cincinnati is the home team of the series'
                // next game and as a loss otherwise.
                postseason.ApplyUserGameResult(new GameResult(series.GetTeam(TeamSide.Home, series.GamesPlayed) == eTeam.Cincinnati));
                // SimToNextGame plays the AI games up to the user's next game, so the bracket
                // holds AI results too.
                postseason.SimToNextGame();
            }
            string bracket = Describe(postseason);
            Harness.MainUser.SaveGameProgressData();
            Harness.RunUntil(() => !Harness.MainUser.IsSavingUserData);

            globalData = Harness.Boot(buyFullVersion: true, dataDir: dataDir);
            globalData.GameSetup.GameMode = eGameMode.Postseason;
            postseason = Harness.MainUser.GameProgress.StandalonePostseason;
            // The reloaded bracket must match the saved one series for series and winner for
            // winner.
            Assert.Equal(bracket, Describe(postseason));
            // After the three games above, Cincinnati has moved on from the wild-card series to a
            // division series.
            Assert.Equal(ePostseasonLevel.DivisionSeries, postseason.GetUserSeries().Level);
            while (!postseason.EntireSeasonComplete)
            {
                // The user loses every remaining game, which still lets the other series, and then
                // the postseason, play out to the end.
                postseason.ApplyUserGameResult(new GameResult(false));
                postseason.SimToNextGame();
            }
            Assert.True(postseason.GetSeries(eLeague.None, ePostseasonLevel.WorldSeries, 0).IsComplete);
        }

        /// <summary>
        /// Turns a RosterData into a string: fielders as id@ lineup position and position, then
        /// pitchers as id@ rotation position, then the reserves. Null reserves count as an empty
        /// list, so two rosters compare equal only with the same players in the same slots.
        /// </summary>
        private static string Players(RBITeam.RosterData roster)
        {
            return string.Join(",", roster.Fielders.Select(f => f.PlayerId + "@" + f.LineupPosition + f.RbiPosition))
                + "|" + string.Join(",", roster.Pitchers.Select(p => p.PlayerId + "@" + p.RotationPosition))
                + "|" + string.Join(",", roster.Reserves ?? new List<int>());
        }

        /// <summary>
        /// Lists, for both leagues, the wild-card series, both division series and the championship
        /// series: level, home-field team, other team and the winner of each game played so far.
        /// The user's team and roster type come last. The World Series is not included.
        /// </summary>
        private static string Describe(Postseason postseason)
        {
            var text = new System.Text.StringBuilder();
            foreach (eLeague league in new[] { eLeague.American, eLeague.National })
            {
                foreach (var (level, number) in new[] { (ePostseasonLevel.WildCardSeries, 0), (ePostseasonLevel.DivisionSeries, 0), (ePostseasonLevel.DivisionSeries, 1), (ePostseasonLevel.ChampionshipSeries, 0) })
                {
                    PostseasonSeries series = postseason.GetSeries(league, level, number);
                    text.Append(level).Append(' ').Append(series.HomeFieldAdvantageTeam).Append(' ').Append(series.OtherTeam).Append(' ');
                    for (int game = 0; game < series.GamesPlayed; game++)
                    {
                        text.Append(series.GetWinner(game)).Append(',');
                    }
                    text.Append('\n');
                }
            }
            return text.Append(postseason.CurrentUserTeam).Append(postseason.RosterType).ToString();
        }
    }
}
