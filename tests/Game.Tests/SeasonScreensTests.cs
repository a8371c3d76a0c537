/*
 * Walks the season and postseason screens with pad presses from the booted top menu, checking the
 * active context names and the labels on screen after each step. BootToModeMenu gets to the mode
 * menu, optionally buying the full version first. ContinueSeasonToHub and ContinuePostseasonToHub
 * then create the saved state through Harness or the Postseason object and continue it from that
 * menu. Press settles the program after every button, so each assertion sees the screen the press
 * led to.
 */
using System.Collections.Generic;
using System.Reflection;
using GameFramework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The season and postseason screens as the player reaches them from the program's start.
    /// </summary>
    public class SeasonScreensTests : HarnessTest
    {
        /// <summary>
        /// Each press is followed by Settle, so a series of presses never runs ahead of the screen
        /// changes.
        /// </summary>
        private static void Press(string button, int times = 1)
        {
            for (int i = 0; i < times; i++)
            {
                Program.Press(button);
                Program.Settle();
            }
        }

        /// <summary>
        /// Boots to the mode menu; Season is locked in trial, so a test may buy the full version itself.
        /// The buttons given are pressed on the top menu.
        /// </summary>
        private static void BootToModeMenu(bool buyFullVersion, params string[] onTopMenu)
        {
            BootTests.BootToTopMenu();
            if (buyFullVersion)
            {
                // The full version is bought through the store flow on the first Unity input
                // device, then the assertion confirms that trial mode is off.
                Singleton<GameContentAcessibilityManager>.Instance.ShowContentInStore(Device.UnityInputDevice1, eUnlockableContentType.FullVersion);
                Program.Settle();
                Assert.False(Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode);
            }
            foreach (string button in onTopMenu)
            {
                Press(button);
            }
            // Select on the top menu opens the mode menu, shown as eMainMenuContext.
            Press("Select");
            Assert.Equal("eMainMenuContext", Program.CurrentContexts());
        }

        /// <summary>A saved season (games simulated up to the user's first), continued from the mode menu.</summary>
        internal static void ContinueSeasonToHub()
        {
            BootToModeMenu(true);
            // The franchise is created after reaching the mode menu, and the next Select on Season
            // finds it saved and offers to continue.
            Harness.NewFranchise(eSeasonType.Short, eTeam.Boston);
            Press("Down");
            Press("Select");
            Assert.Contains("Continue Season", Program.Labels());
            Press("Select");
            Assert.Equal("eSeasonHubContext", Program.CurrentContexts());
        }

        [Fact]
        public void ASavedSeasonReachesTheHubWhoseStandingsShowTheSimulatedGames()
        {
            ContinueSeasonToHub();
            Assert.Contains("PLAY GAME", Program.Labels());
            Assert.Contains("STANDINGS", Program.Labels());
            // The hub's division table: the user's division, Boston's.
            Assert.Contains("BEACONS", Program.Labels());

            // Five Downs from the hub's first item reach the standings entry.
            Press("Down", 5);
            Press("Select");
            Assert.Equal("eFranchiseSeasonStandingContext", Program.CurrentContexts());
            Assert.Contains("AL EAST", Program.Labels());
            Assert.Contains("SERAPHS", Program.Labels());
            // The AI games simulated before the user's first game are in the table.
            Assert.Contains("1.000", Program.Labels());
            Press("Back");
            Assert.Equal("eSeasonHubContext", Program.CurrentContexts());
        }

        [Fact]
        public void TheCalendarTeamStatsAndLeagueLeadersListTheSeason()
        {
            ContinueSeasonToHub();
            Press("Down");
            Press("Select");
            Assert.Equal("eFranchiseCalendarContext", Program.CurrentContexts());
            Assert.Contains("April 2015", Program.Labels());
            // Each game day shows its opponent's logo.
            CalendarView calendar = UIScreenFactory.CalendarViewInstance;
            // The calendar's two private maps are read through reflection: one from a day cell to
            // its game, one from a day cell to its display variables.
            var days = (Dictionary<GameObject, GameSchedule>)typeof(CalendarView).GetField("_gameObjectToGameScheduleMapping", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(calendar);
            var cells = (Dictionary<GameObject, CalendarDayVariable>)typeof(CalendarView).GetField("_gameObjectToVariableMapping", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(calendar);
            Assert.NotEmpty(days);
            foreach (KeyValuePair<GameObject, GameSchedule> day in days)
            {
                // The opponent is whichever side is not Boston.
                eTeam opponent = day.Value.HomeTeam == eTeam.Boston ? day.Value.AwayTeam : day.Value.HomeTeam;
                // The logo index is the team info's Id, which indexes TeamLogoTextures.
                int logo = (int)ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(opponent).Id;
                // Same checks the exact texture instance the cell shows, not only one that looks
                // equal.
                Assert.Same(ManagerSingleton<UITextureManager>.Instance.TeamLogoTextures[logo], cells[day.Key].TeamIcon.mainTexture);
            }
            Press("Back");
            Assert.Equal("eSeasonHubContext", Program.CurrentContexts());

            // The cursor is back on the hub's first item after returning, so three Downs reach
            // player stats and four reach league leaders.
            Press("Down", 3);
            Press("Select");
            Assert.Equal("eFranchisePlayerStatsContext", Program.CurrentContexts());
            Assert.Contains("Beacons", Program.Labels());
            Assert.Contains("AVG", Program.Labels());
            Press("Back");
            Assert.Equal("eSeasonHubContext", Program.CurrentContexts());

            Press("Down", 4);
            Press("Select");
            Assert.Equal("eFranchiseLeagueLeadersContext", Program.CurrentContexts());
            Assert.Contains("League Leaders", Program.Labels());
            Assert.Contains("AVG", Program.Labels());
            Press("Back");
            Assert.Equal("eSeasonHubContext", Program.CurrentContexts());
        }

        /// <summary>A started postseason (Detroit's), continued from the mode menu to its hub.</summary>
        internal static Postseason ContinuePostseasonToHub(params string[] onTopMenu)
        {
            // The postseason is open in trial mode.
            BootToModeMenu(false, onTopMenu);
            Postseason postseason = Harness.MainUser.GameProgress.StandalonePostseason;
            // The postseason is set up for Detroit and marked as started before the menu is used,
            // so the mode menu offers to continue it.
            postseason.Setup(eTeam.Detroit, GlobalData.kFullRosterSize, eRosterType.Original);
            postseason.GameHasStarted = true;
            Press("Down");
            Press("Select");
            Press("Select");
            Assert.Equal("eSeasonHubContext", Program.CurrentContexts());
            return postseason;
        }

        [Fact]
        public void ThePostseasonBracketShowsTheSeededTeams()
        {
            Postseason postseason = ContinuePostseasonToHub();
            Assert.Contains("POSTSEASON BRACKET", Program.Labels());

            Press("Down");
            Press("Select");
            Assert.Equal("eStandAlonePostSeasonBracketsContext", Program.CurrentContexts());
            // The user's wild-card series: both teams of its first game.
            PostseasonSeries series = postseason.GetUserSeries();
            foreach (TeamSide side in new[] { TeamSide.Home, TeamSide.Away })
            {
                eTeam team = series.GetTeam(side, 0);
                // The abbreviations of both teams in game 0 of the user's series must appear, as
                // well as Detroit's.
                Assert.Contains(ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(team).Abbreviation, Program.Labels());
            }
            Assert.Contains("DET", Program.Labels());
            Press("Back");
            Assert.Equal("eSeasonHubContext", Program.CurrentContexts());
        }

        [Fact]
        public void ASelectOnTheBracketIsNotHeardByTheOptionsClosedBefore()
        {
            // Options opened and closed on the top menu; its Yes button was never shown.
            ContinuePostseasonToHub("Action1", "Back");
            Press("Down");
            Press("Select");
            Assert.Equal("eStandAlonePostSeasonBracketsContext", Program.CurrentContexts());
            // The pad's focus is still on the hub's item that was pressed, destroyed with the hub.
            System.IO.StringWriter log = new System.IO.StringWriter();
            System.IO.TextWriter error = System.Console.Error;
            // Console.Error is redirected only around the press, and is restored in finally, so
            // any exception the program logs there is captured in the log.
            System.Console.SetError(log);
            try
            {
                Press("Select");
            }
            finally
            {
                System.Console.SetError(error);
            }
            // The Select on the bracket screen must not make the closed options screen throw.
            Assert.DoesNotContain("[Exception]", log.ToString());
        }

        [Fact]
        public void ANewSeasonAsksTheRosterSizeAndRosterThenOpensTheFranchiseTeamSelect()
        {
            BootToModeMenu(true);
            Press("Down");
            Press("Select");
            // Choosing a new season first shows a roster-size popup over the mode menu.
            Assert.Equal("eMainMenuContext + eGenericPopupContext", Program.CurrentContexts());
            Assert.Contains("Choose the roster size", Program.Labels());
            Press("Select");
            Assert.Equal("eManageRosterlistNewFranchiseModeContext", Program.CurrentContexts());
            // The roster list marks the active roster; Select takes it and opens the team
            // selection.
            Assert.Contains("Original Rosters  (Active)", Program.Labels());
            Press("Select");
            Assert.Equal("eNewFranchiseContext", Program.CurrentContexts());
            Assert.Contains("Select Team", Program.Labels());
        }

        [Fact]
        public void AFinishedSeasonAdvancesThroughTheStandingsToItsPostseasonBracket()
        {
            BootToModeMenu(true);
            Franchise franchise = Harness.NewFranchise(eSeasonType.Short, eTeam.Boston);
            // Every game is played before the menus are used, so the hub opens on a finished
            // season.
            while (!franchise.CurrentSeason.AllGamesPlayed)
            {
                Harness.PlayUserGame(franchise, Harness.WinFor(franchise.CurrentSeason.NextGame, eTeam.Boston));
            }
            Press("Down");
            Press("Select");
            Press("Select");
            Assert.Equal("eSeasonHubContext", Program.CurrentContexts());
            Assert.Contains("Season Over", Program.Labels());
            Assert.Contains("ADVANCE TO POSTSEASON", Program.Labels());

            // Select on "ADVANCE TO POSTSEASON" first shows the final standings.
            Press("Select");
            Assert.Equal("eFranchiseSeasonStandingContext", Program.CurrentContexts());
            Assert.Contains("W52", Program.Labels());
            Press("Back");
            Assert.Equal("eSeasonHubContext", Program.CurrentContexts());
            Assert.Contains("PLAY GAME", Program.Labels());
            // Back from the standings returns to a hub that now offers the first division series
            // game at Boston's home park.
            Assert.Contains("AL DIVISION SERIES GAME 1    BACK BAY GROUNDS, BOSTON", Program.Labels());

            Press("Down");
            Press("Select");
            // In this flow the bracket is ePostSeasonBracketsContext, not the standalone bracket
            // context used by the postseason tests above.
            Assert.Equal("ePostSeasonBracketsContext", Program.CurrentContexts());
            Assert.Contains("BOS", Program.Labels());
            Press("Back");
            Assert.Equal("eSeasonHubContext", Program.CurrentContexts());
        }
    }
}
