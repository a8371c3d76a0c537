using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The in-game pause menu as the start runs it: an exhibition from the menus, Start pauses it, and
    /// each item does its job.
    /// </summary>
    public class PauseTests : HarnessTest
    {
        /// <summary>Presses in the game, each followed by a second of play (the screens' animations take half).</summary>
        static void Press(params string[] buttons)
        {
            foreach (string button in buttons)
            {
                Program.Press(button);
                Engine.RunFrames(30);
            }
        }

        /// <summary>From the top menu into an exhibition (or the game the start gives), then Start (the pause button of the game's mapping).</summary>
        static BallGameModel PauseAGame(Func<BallGameModel> start = null)
        {
            BallGameModel model = (start ?? InGameTests.StartExhibition)();
            // Between pitches, when a substitution may be made: the menu then offers every item.
            Harness.RunUntil(() => model.IsValidSubstitutionTiming);
            Press("Start");
            Assert.Equal("eInGameContext + ePauseMenuContext", Program.CurrentContexts());
            Assert.True(ManagerSingleton<SimulationManager>.Instance.IsPaused);
            return model;
        }

        [Fact]
        public void ResumeGoesBackToTheGame()
        {
            PauseAGame();
            Press("Select");
            Assert.Equal("eInGameContext", Program.CurrentContexts());
            Assert.False(ManagerSingleton<SimulationManager>.Instance.IsPaused);
        }

        [Fact]
        public void AnOptionChangedFromPauseIsAppliedToTheGame()
        {
            PauseAGame();
            Press("Down", "Down", "Select");
            Assert.Equal("eInGameContext + ePauseMenuContext + ePauseOptionsPopupContext", Program.CurrentContexts());
            // Fielding control, control scheme, the controls button, fly ball indicator, difficulty.
            Press("Down", "Down", "Down", "Down", "Right");
            Assert.Contains("Hard", Program.Labels());
            // Closing the popup saves the options and sets the game's difficulty.
            Press("Back");
            Harness.RunUntil(() => Program.CurrentContexts() == "eInGameContext + ePauseMenuContext");
            Assert.Equal((int)eAiDifficulty.Hard, ManagerSingleton<BallGameModel>.Instance.DifficultyContext.Difficulty);
        }

        [Fact]
        public void APinchHitterComesUpToBat()
        {
            BallGameModel model = PauseAGame();
            PlayerData batter = model.CurrentBatter.GamePlayerData.PlayerData;
            Press("Down", "Select");
            Assert.Equal("eInGameContext + eBatterSelectContext", Program.CurrentContexts());
            // The first player of the bench list: tap him, then the selection button.
            string name = Program.Labels()[Program.Labels().IndexOf("Batter Substitution") + 1];
            Assert.Null(Program.Tap(name));
            Assert.Null(Program.Tap("SelectionButton"));
            Engine.RunFrames(60);
            Assert.Equal("eInGameContext + ePauseMenuContext", Program.CurrentContexts());
            PlayerData pinchHitter = model.CurrentBatter.GamePlayerData.PlayerData;
            Assert.NotEqual(batter.Id, pinchHitter.Id);
            Assert.EndsWith(pinchHitter.LastName, name, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void QuitLeavesTheGameForTheMenus()
        {
            PauseAGame();
            Press("Down", "Down", "Down", "Down", "Select");
            Assert.Contains("Quit the game? Progress in this game will be lost.", Program.Labels());
            // The popup focuses No; Yes quits.
            Press("Left", "Select");
            Harness.RunUntil(() => Program.CurrentContexts() == "eExhibitionModeContext");
            Assert.Equal("MainMenu_RBI15", Application.loadedLevelName);
        }

        [Fact]
        public void QuitFromASeasonGameGoesBackToTheSeasonsTeams()
        {
            // From the hub: Play Game, Next on the teams, the pitcher; then Quit Game, Yes.
            PauseAGame(() => { SeasonScreensTests.ContinueSeasonToHub(); return InGameTests.EnterGame("Select", "RightBumper", "Select"); });
            Press("Down", "Down", "Down", "Down", "Select", "Left", "Select");
            Harness.RunUntil(() => Program.CurrentContexts() == "eFranchiseTeamSelectDisplayContext");
        }
    }
}
