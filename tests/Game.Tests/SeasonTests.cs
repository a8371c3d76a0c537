/*
 * Drives a franchise season end to end and checks its bookkeeping. One run starts at boot, builds
 * the season through the menu with button presses, wins every user game and the postseason, and
 * checks the records, streaks, standings and bracket. Other tests set up a season directly and
 * write win-loss records by hand through SetRecord, then check tie-breaks, wild cards and
 * clinching marks. They also check the simulated bracket when the user misses the playoffs, and
 * the hub's opening standings as read from the screen's labels. Each test changes records before
 * calling GenerateStandings or SetupPostseason, because those calls read the records already
 * stored.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The franchise season: set up through the menus from the program's start, played through
    /// its user games, the other games simulated, then the standings and the postseason.
    /// </summary>
    public class SeasonTests : HarnessTest
    {
        /// <summary>
        /// Only the short season runs with the classic roster size; that choice also adds one extra
        /// Down to the menu path built below.
        /// </summary>
        [Theory]
        [InlineData(eSeasonType.Short, GlobalData.kClassicRosterSize)]
        [InlineData(eSeasonType.Half, GlobalData.kFullRosterSize)]
        [InlineData(eSeasonType.Full, GlobalData.kFullRosterSize)]
        public void SeasonPlaysToTheEndAndTheUnbeatenUserLeadsTheStandings(eSeasonType seasonType, int rosterSize)
        {
            // A new season from the mode menu (open in the full version): the roster size, the
            // roster, the team shown first (the favourite team's) and the season's length.
            BootTests.BootToTopMenu();
            Singleton<GameContentAcessibilityManager>.Instance.ShowContentInStore(GameFramework.Device.UnityInputDevice1, GameFramework.eUnlockableContentType.FullVersion);
            Program.Settle();
            // The press list is built in order: Select, Down, Select; one Down only for the
            // classic roster size; Select, Select, RightBumper; then as many Downs as the season
            // type's enum value (a value of 2 gives two); then a final Select to confirm.
            foreach (string button in new[] { "Select", "Down", "Select" }
                .Concat(Enumerable.Repeat("Down", rosterSize == GlobalData.kClassicRosterSize ? 1 : 0)).Concat(new[] { "Select", "Select", "RightBumper" })
                .Concat(Enumerable.Repeat("Down", (int)seasonType)).Concat(new[] { "Select" }))
            {
                Program.Press(button);
                // Each press is settled before the next, so every menu reacts to one press at a
                // time.
                Program.Settle();
            }
            Assert.Equal("eSeasonHubContext", Program.CurrentContexts());
            eTeam user = eTeam.Seattle;
            Franchise franchise = Harness.MainUser.GameProgress.Franchise;
            Season season = franchise.CurrentSeason;
            Assert.Equal(user, season.CurrentUserTeam);
            Assert.Equal(rosterSize, season.RosterSize);
            // The record length uses GetLength(false), while the user's schedule is checked
            // against GetLength(true); the two values are asserted separately and need not match.
            int length = seasonType.GetLength(false);
            Assert.Equal(seasonType.GetLength(true), season.UserSchedule.Count);

            // NextGame turns null once the user has no regular-season games left; every user game
            // is handed a win from WinFor, and the other games are simulated along the way.
            while (season.NextGame != null)
            {
                Harness.PlayUserGame(franchise, Harness.WinFor(season.NextGame, season.CurrentUserTeam));
            }

            Assert.True(season.AllGamesPlayed);
            // A user who won every game has as many wins as the season has games.
            Assert.Equal(length, season.GetWinLossRecord(user).Wins);
            Assert.Equal(user.GetLeague(), season.AllStarGameWinner);
            Assert.Equal(season.GamesPlayed, franchise.GamesPlayed);
            int wins = 0, losses = 0;
            // The 30 clubs run from Arizona through the next 29 enum values, and every one must
            // have played the full length.
            for (eTeam team = eTeam.Arizona; (int)team < 30; team++)
            {
                WinLossRecord record = season.GetWinLossRecord(team);
                Assert.Equal(length, record.GamesPlayed);
                wins += record.Wins;
                losses += record.Losses;
            }
            // Each game adds one win and one loss, so the totals over all 30 clubs must match.
            Assert.Equal(wins, losses);
            // The last-games list holds 10 results here, and every one of them is a win.
            Assert.Equal(10, season.GetLastGamesResults(user).Count(won => won));
            Assert.Equal(length, season.GetCurrentStreakLength(user));

            // Of the league's division tables, Single picks the only one that contains the user.
            List<StandingsEntry> division = season.GenerateStandings(user.GetLeague())
                .Single(d => d.Any(entry => entry.Team == user));
            Assert.Equal(user, division[0].Team);
            Assert.Equal(eClinchingStatus.Division, division[0].ClingchingStatus);
            for (int i = 1; i < division.Count; i++)
            {
                // Each row's record must compare at least equal to the row below it, and its games
                // behind must match the helper's figure measured from the leader.
                Assert.True(division[i - 1].Record.CompareTo(division[i].Record) >= 0);
                Assert.Equal(WinLossRecord.GetGamesBehind(division[0].Record, division[i].Record), division[i].GamesBehindDivision);
            }

            season.SetupPostseason();
            Assert.True(season.Completed);
            Assert.True(season.Postseason.IsUserQualified);
            // The bracket is expected to hold exactly 10 clubs.
            Assert.Equal(10, season.Postseason.GetPlayoffTeams().Count);

            // The season's postseason: the user's results go to the bracket from now on.
            while (!season.EntireSeasonComplete)
            {
                PostseasonSeries series = season.Postseason.GetUserSeries();
                bool userHome = series.GetTeam(TeamSide.Home, series.GamesPlayed) == user;
                // The score is 2-1 or 1-2 depending on whether the user is the series' home team
                // in the next game, so the user always scores the 2.
                season.ApplyUserGameResult(userHome ? new LWGameScore(2, 1) : new LWGameScore(1, 2));
                season.SimToNextGame();
            }
            // Postseason wins go to the bracket, so the regular-season record still shows the full
            // length.
            Assert.Equal(length, season.GetWinLossRecord(user).Wins);
            Assert.Equal(user, season.Postseason.GetSeries(eLeague.None, ePostseasonLevel.WorldSeries, 0).Winner);
        }
    

        [Fact]
        public void ANewSeasonsFirstHubShowsItsOpeningDayStandings()
        {
            // A new short season from the mode menu, in the full version.
            BootTests.BootBoughtToTopMenu();
            // The same menu path as the theory above, for the short season with no extra Down.
            MenuTests.Go("Select", "Down", "Select", "Select", "Select", "RightBumper", "Select");
            Assert.Equal("eSeasonHubContext", Program.CurrentContexts());
            Season season = Harness.MainUser.GameProgress.Franchise.CurrentSeason;
            MLBTeamInfo info = ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(season.ChosenUserTeam);
            // The league's standings are indexed by the division enum, so the cast picks the
            // user's division.
            List<StandingsEntry> division = season.GenerateStandings(info.League)[(int)info.Division];
            List<string> labels = Program.Labels();
            // For each club in standings order, the test finds the last label equal to its
            // upper-cased name; the next two labels are taken as its wins and losses.
            List<string> shown = division.Select(entry => labels.LastIndexOf(ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(entry.Team).Name.ToUpper()))
                .Select(row => labels[row + 1] + " " + labels[row + 2]).ToList();
            Assert.Equal(division.Select(entry => entry.Record.Wins + " " + entry.Record.Losses), shown);
            // At least one club must show a record other than 0-0, so the table carries results
            // and is not a blank template.
            Assert.Contains(shown, record => record != "0 0");
        }

        [Fact]
        public void TiesGoToTheUserThenTheLowerClubAndTheBestRunnersUpTakeTheWildCards()
        {
            Harness.Boot();
            eTeam user = eTeam.Toronto;
            Season season = new Season();
            // The season is built directly, with no menus and no franchise.
            season.Setup(eSeasonType.Full, user, eRosterType.Original, GlobalData.kFullRosterSize, Franchise.kCurrentYear);
            foreach (eTeam team in eLeague.American.GetLeagueTeams())
            {
                // With every American League club at 80-80, the order of each division comes from
                // its tie rule alone.
                SetRecord(season, team, 80, 80);
            }
            List<eTeam> runnersUp = new List<eTeam>();
            foreach (eDivision division in new[] { eDivision.East, eDivision.Central, eDivision.West })
            {
                // Clubs are sorted by enum value; the leader is the user if the user is in this
                // division, otherwise the lowest-valued club.
                List<eTeam> teams = eLeague.American.GetDivisionTeams(division).OrderBy(t => t).ToList();
                eTeam leader = teams.Contains(user) ? user : teams[0];
                List<StandingsEntry> standings = season.GenerateStandings(eLeague.American)[(int)division];
                Assert.Equal(leader, standings[0].Team);
                // The rest of the division follows in ascending enum order.
                Assert.Equal(teams.Where(t => t != leader), standings.Skip(1).Select(e => e.Team));
                runnersUp.AddRange(teams.Where(t => t != leader));
            }

            // The leaders pull away and two clubs out of first place get ahead of the rest: they take
            // the wild cards, the better one hosting.
            foreach (eDivision division in new[] { eDivision.East, eDivision.Central, eDivision.West })
            {
                // Whoever leads each division goes to 90-70, which keeps the three leaders out of
                // the wild-card race.
                SetRecord(season, season.GenerateStandings(eLeague.American)[(int)division][0].Team, 90, 70);
            }
            // The two highest-valued runners-up would come last under the tie rule, so only their
            // better records can lift them into the wild cards.
            eTeam best = runnersUp.Max(), second = runnersUp.Where(t => t != best).Max();
            SetRecord(season, best, 82, 78);
            SetRecord(season, second, 81, 79);
            season.SetupPostseason();
            PostseasonSeries wildCard = season.Postseason.GetSeries(eLeague.American, ePostseasonLevel.WildCardSeries, 0);
            // The 82-78 club gets home field over the 81-79 club.
            Assert.Equal(best, wildCard.HomeFieldAdvantageTeam);
            Assert.Equal(second, wildCard.OtherTeam);
            // Toronto qualifies as its division's leader, which it won on the tie.
            Assert.True(season.Postseason.IsUserQualified);
        }

        /// <summary>
        /// Worked case: 120-20 against 20-120 is 100 games ahead, so the leader has clinched the
        /// division and the second club is eliminated. At 120-20 against 110-30, both are only
        /// marked DivisionOrWildCard.
        /// </summary>
        [Theory]
        [InlineData(100, 40, 60, 80, eClinchingStatus.Division, eClinchingStatus.None)]
        [InlineData(80, 60, 79, 61, eClinchingStatus.None, eClinchingStatus.None)]
        [InlineData(120, 20, 20, 120, eClinchingStatus.Division, eClinchingStatus.Eliminated)]
        [InlineData(120, 20, 110, 30, eClinchingStatus.DivisionOrWildCard, eClinchingStatus.DivisionOrWildCard)]
        public void ClinchingFollowsTheEliminationNumbers(int leaderWins, int leaderLosses, int secondWins, int secondLosses, eClinchingStatus leaderStatus, eClinchingStatus secondStatus)
        {
            Harness.Boot();
            Season season = new Season();
            season.Setup(eSeasonType.Full, eTeam.SanDiego, eRosterType.Original, GlobalData.kFullRosterSize, Franchise.kCurrentYear);
            foreach (eTeam team in eLeague.American.GetLeagueTeams())
            {
                // Every other club sits at 70-70, which sets the wild-card field that the
                // clinching marks are measured against.
                SetRecord(season, team, 70, 70);
            }
            List<eTeam> east = eLeague.American.GetDivisionTeams(eDivision.East);
            SetRecord(season, east[0], leaderWins, leaderLosses);
            SetRecord(season, east[1], secondWins, secondLosses);

            List<StandingsEntry> standings = season.GenerateStandings(eLeague.American)[(int)eDivision.East];
            Assert.Equal(east[0], standings[0].Team);
            Assert.Equal(leaderStatus, standings[0].ClingchingStatus);
            StandingsEntry second = standings.Single(entry => entry.Team == east[1]);
            Assert.Equal(secondStatus, second.ClingchingStatus);
            // Games behind is half the difference of the two win-minus-loss margins; for 100-40
            // against 60-80 that is (60 - (-20)) / 2 = 40.
            Assert.Equal((leaderWins - leaderLosses - secondWins + secondLosses) / 2f, second.GamesBehindDivision);
        }

        [Fact]
        public void AUserOutOfThePlayoffsSeesTheWholeBracketSimulated()
        {
            GlobalData globalData = Harness.Boot();
            // Franchise mode is set before the franchise is set up, so that its stats are kept.
            globalData.GameSetup.GameMode = eGameMode.Franchise;
            eTeam user = eTeam.Colorado;
            Franchise franchise = Harness.MainUser.GameProgress.Franchise;
            franchise.Setup(eSeasonType.Full, user, eRosterType.Original, GlobalData.kFullRosterSize);
            franchise.InitStats(GlobalData.kFullRosterSize);
            Season season = franchise.CurrentSeason;
            for (eTeam team = eTeam.Arizona; team < eTeam.NormalTeamCount; team++)
            {
                // The user goes 0-162 and every other club 81-81, so the user can't qualify.
                SetRecord(season, team, team == user ? 0 : 81, team == user ? 162 : 81);
            }

            season.SetupPostseason();
            Assert.True(season.Completed);
            Assert.False(season.Postseason.IsUserQualified);
            // With the user out, setting up the postseason also finishes it: the World Series is
            // already decided.
            Assert.True(season.EntireSeasonComplete);
            Assert.DoesNotContain(user, season.Postseason.GetPlayoffTeams());
            PostseasonSeries worldSeries = season.Postseason.GetSeries(eLeague.None, ePostseasonLevel.WorldSeries, 0);
            Assert.True(worldSeries.IsComplete);
            // Adds up the pitcher Wins recorded in the champion's postseason stats, skipping empty
            // slots.
            int champion = season.Postseason.GetPlayoffTeamPlayerStatsForTeam(worldSeries.Winner).PlayerStatRecords.Where(p => p != null).Sum(p => p.Wins);
            // The bound works out to 11 wins.
            Assert.True(champion >= 1 + 3 + 4 + 4 - 1, "the champion's pitchers won its postseason games");
        }

        /// <summary>
        /// The tests rely on GetWinLossRecord returning the record the season keeps, so the values
        /// written here show up in later standings and in the bracket.
        /// </summary>
        private static void SetRecord(Season season, eTeam team, int wins, int losses)
        {
            WinLossRecord record = season.GetWinLossRecord(team);
            record.Wins = wins;
            record.Losses = losses;
        }
    }
}
