using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game as the start runs it: the scenes it registers, the boot chain and typed controller input.
    /// </summary>
    public class BootTests : HarnessTest
    {
        internal static void BootToTopMenu()
        {
            Harness.Reset();
            string dataDir = Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataDir);
            typeof(Harness).GetProperty("DataDir").SetValue(null, dataDir);
            Program.Boot();
            Assert.Equal("eStartMenuContext", Program.CurrentContexts());
            Program.Press("Start");
            Program.Settle();
            // No roster server listens here: the game says so and goes on with the shipped rosters.
            Assert.Equal("eXblaMainMenuContext + eGenericPopupContext", Program.CurrentContexts());
            Assert.Contains("Roster Update Failed", Program.Labels());
            Program.Press("Select");
            Program.Settle();
            Assert.Equal("eXblaMainMenuContext", Program.CurrentContexts());
        }

        /// <summary>
        /// As BootToTopMenu, in the full version: the test buys it, then the program starts again
        /// (the purchase holds; the session loads with saving on).
        /// </summary>
        internal static void BootBoughtToTopMenu()
        {
            BootToTopMenu();
            Singleton<GameContentAcessibilityManager>.Instance.ShowContentInStore(GameFramework.Device.UnityInputDevice1, GameFramework.eUnlockableContentType.FullVersion);
            Program.Settle();
            RestartToTopMenu();
        }

        /// <summary>
        /// The program starts again on the same data, to the top menu (in the full version the start
        /// screen explains the save icon once).
        /// </summary>
        internal static void RestartToTopMenu()
        {
            Engine.Reset();
            Program.Boot();
            foreach (string button in new[] { "Select", "Start", "Select" })
            {
                Program.Press(button);
                Program.Settle();
            }
            Assert.Equal("eXblaMainMenuContext", Program.CurrentContexts());
        }

        [Fact]
        public void BootsThroughTheMenusToTeamSelection()
        {
            BootToTopMenu();
            Assert.Contains("Manage Rosters", Program.Labels());
            Program.Press("Select");
            Program.Settle();
            Assert.Equal("eMainMenuContext", Program.CurrentContexts());
            Assert.Contains("Exhibition", Program.Labels());
            Program.Press("Select");
            Program.Settle();
            Assert.Equal("eExhibitionModeContext", Program.CurrentContexts());
            Assert.Contains("Select Team", Program.Labels());
        }

        [Fact]
        public void AnExhibitionGoesFromTeamSelectionIntoTheGame()
        {
            BootToTopMenu();
            Program.Press("Select");
            Program.Settle();
            Program.Press("Select");
            Program.Settle();
            // Both teams picked by taps on their sides' arrows, as on a touch screen.
            Assert.Contains("[b]SEATTLE[/b]", Program.Labels());
            Assert.Contains("[b]KANSAS CITY[/b]", Program.Labels());
            Assert.StartsWith("several 'Random Team': ", Program.Tap("Random Team"));
            Assert.Null(Program.Tap("LeftTeam/DownArrow"));
            Assert.Null(Program.Tap("RightTeam/UpArrow"));
            Program.Settle();
            Assert.Contains("[b]ST. LOUIS[/b]", Program.Labels());
            Assert.Contains("[b]HOUSTON[/b]", Program.Labels());
            Program.Press("RightBumper");
            Program.Settle();
            Assert.Equal("eExhibitionChoosePitcherContext", Program.CurrentContexts());
            Program.Press("Select");
            Program.Settle();
            Assert.Contains("Start Game", Program.Labels());
            Program.Press("Select");
            Program.Settle();
            Assert.Equal("eInGameContext", Program.CurrentContexts());
            GameSetup setup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            Assert.Equal(eTeam.StLouis, setup.GetTeam(TeamSide.Away));
            Assert.Equal(eTeam.Houston, setup.GetTeam(TeamSide.Home));
        }
    }
}
