using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game on the field, from the start: an exhibition entered as the README's example does.
    /// </summary>
    public class InGameTests : HarnessTest
    {
        /// <summary>Starts an exhibition from the start screen and runs until the game plays.</summary>
        internal static BallGameModel StartExhibition()
        {
            BootTests.BootToTopMenu();
            foreach (string button in new[] { "Select", "Select", "RightBumper", "Select" })
            {
                Program.Press(button);
                Program.Settle();
            }
            // Start Game; the game is looked at from its first frame on.
            Program.Press("Select");
            for (int i = 0; i < 3000 && Program.CurrentContexts() != "eInGameContext"; i++)
            {
                Engine.RunFrame();
            }
            Assert.Equal("eInGameContext", Program.CurrentContexts());
            return ManagerSingleton<BallGameModel>.Instance;
        }

        [Fact]
        public void TheComputerPitchesOutABatterWhoNeverSwings()
        {
            BallGameModel model = StartExhibition();
            var counts = new List<string>();
            for (int i = 0; i < 6000 && model.InningSide == InningSide.Top; i++)
            {
                Engine.RunFrame();
                string count = model.CurrentAtBat == null ? "" : model.CurrentAtBat.Balls + "-" + model.CurrentAtBat.Strikes;
                if (counts.Count == 0 || counts[counts.Count - 1] != count)
                {
                    counts.Add(count);
                }
            }
            // Three batters struck out looking (the user bats first and presses nothing), then the
            // scoreboard goes and the home side bats.
            Assert.Equal(InningSide.Bottom, model.InningSide);
            Assert.Equal(0u, model.Inning);
            Assert.Contains("0-1", counts);
            Assert.Contains("0-2", counts);
        }

        [Fact]
        public void AnExhibitionPlaysToItsGameOverAndBackToTheMenus()
        {
            BallGameModel model = StartExhibition();
            // The user pitches in turn and swings at each pitch as it nears the plate.
            var sidesThatHit = new HashSet<InningSide>();
            bool swung = false;
            for (int frame = 0; frame < 40000 && !model.IsGameOver; frame++)
            {
                if (frame % 40 == 0)
                {
                    Program.Press("Pitching_Pitch");
                }
                else if (!swung && model.Baseball != null && model.Baseball.CurrentState == Baseball.BallState.Pitched && model.Baseball.GetPosition().magnitude < 12f)
                {
                    Program.Press("Batting_Swing");
                    swung = true;
                }
                else
                {
                    Engine.RunFrame();
                }
                swung &= model.WasBallPitched;
                if (model.WasBallHit)
                {
                    sidesThatHit.Add(model.InningSide);
                }
            }
            Assert.True(model.IsGameOver);
            Assert.NotEmpty(sidesThatHit);
            // The trial game lasts 3 innings (a tie ends it too).
            Assert.Equal(2u, model.Inning);

            // The final score waits for Select; then the post-game stats, and the trial's upsell screen.
            Harness.RunUntil(() => model.State == eBallGameState.Outro);
            for (int i = 0; i < 300; i++)
            {
                Engine.RunFrame();
            }
            Program.Press("Select");
            Harness.RunUntil(() => Program.CurrentContexts() == "ePostGameStatsContext");
            Program.Settle();
            Program.Press("Select");
            Harness.RunUntil(() => Program.CurrentContexts() == "eUpsellScreenInGameContext");
            Program.Settle();
            Program.Press("Back");
            Program.Settle();
            Assert.Equal("eXblaMainMenuContext", Program.CurrentContexts());
            Assert.Equal("MainMenu_RBI15", Application.loadedLevelName);
        }
    }
}
