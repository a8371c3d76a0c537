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
    }
}
