using System.Collections.Generic;
using System.Linq;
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
            return EnterGame("Select", "Select", "RightBumper", "Select");
        }

        /// <summary>
        /// As StartExhibition, in the full version, which the test buys (BootTests.BootBoughtToTopMenu).
        /// The buttons given are pressed on team selection.
        /// </summary>
        static BallGameModel StartBoughtExhibition(params string[] onTeamSelection)
        {
            BootTests.BootBoughtToTopMenu();
            return EnterGame(new[] { "Select", "Select" }.Concat(onTeamSelection).Concat(new[] { "RightBumper", "Select" }).ToArray());
        }

        /// <summary>Presses the buttons up to the game's start, then Start Game, and runs until the game plays.</summary>
        internal static BallGameModel EnterGame(params string[] buttons)
        {
            foreach (string button in buttons)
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

        /// <summary>
        /// The user pitches in turn and swings at each pitch as it nears the plate until the game is
        /// over (or the condition holds), his fielders fielding automatically (as Options allow: an
        /// assisted fielder holds the ball until the user throws). Returns the sides that put a ball
        /// in play.
        /// </summary>
        static HashSet<InningSide> PlayToGameOver(BallGameModel model, System.Func<bool> until = null)
        {
            until = until ?? (() => model.IsGameOver);
            Harness.MainUser.Options.FieldingControlType = eFielderControlType.Automatic;
            var sidesThatHit = new HashSet<InningSide>();
            bool swung = false;
            for (int frame = 0; frame < 40000 && !until(); frame++)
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
            Assert.True(until());
            return sidesThatHit;
        }

        /// <summary>
        /// From a season hub: Play Game, Next on the teams, the pitcher, Start Game on the popup; the
        /// game, shortened to one inning (the game's length is the game setup's), to its post-game stats.
        /// </summary>
        static void PlayAOneInningGameFromTheHub()
        {
            BallGameModel model = EnterGame("Select", "RightBumper", "Select");
            ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings = 1;
            PlayToGameOver(model);
            LeaveTheGameOver(model);
        }

        /// <summary>The outro, the final score (left with Select) and the post-game stats, left with Select.</summary>
        static void LeaveTheGameOver(BallGameModel model)
        {
            ToThePostGameStats(model);
            Program.Press("Select");
        }

        /// <summary>The outro, then the final score, left with Select for the post-game stats.</summary>
        static void ToThePostGameStats(BallGameModel model)
        {
            Harness.RunUntil(() => model.State == eBallGameState.Outro);
            for (int i = 0; i < 300; i++)
            {
                Engine.RunFrame();
            }
            Program.Press("Select");
            Harness.RunUntil(() => Program.CurrentContexts() == "ePostGameStatsContext");
            Program.Settle();
        }

        /// <summary>The at-bats of a team's players in their statistics (a game's, a season's).</summary>
        static int AtBats(TeamPlayerStats stats)
        {
            return stats.PlayerStatRecords.Where(p => p != null).Sum(p => p.AtBats);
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
        public void TheUsersBatterCanSwingAtTheGamesFirstPitch()
        {
            BootTests.BootToTopMenu();
            foreach (string button in new[] { "Select", "Select", "RightBumper", "Select", "Select" })
            {
                Program.Press(button);
                Program.Settle();
            }
            // Start Game, as the start runs it, settles only until the game is on the field: the
            // user's team bats first, and its batter swings at the game's first pitch.
            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
            Harness.RunUntil(() => model.Baseball != null && model.Baseball.CurrentState == Baseball.BallState.Pitched && model.Baseball.GetPosition().magnitude < 12f);
            Assert.Equal(InningSide.Top, model.InningSide);
            Assert.Equal(0, model.Outs);
            Program.Press("Batting_Swing");
            Assert.True(model.CurrentBatter.Swung);
        }

        [Fact]
        public void TheHudIsBackAfterAHomeRun()
        {
            BallGameModel model = StartExhibition();
            // Innings enough that the first home run comes before the last half inning, where it would end the game.
            ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings = 9;
            bool homeRun = false;
            PlayToGameOver(model, () =>
            {
                if (model.Baseball != null)
                {
                    // The game's own debug switch, on each half inning's new ball: every ball met leaves the park.
                    model.Baseball.AlwaysHitHomeRun = true;
                }
                homeRun |= model.IsHomeRunSequencePlaying;
                return homeRun && !model.IsHomeRunSequencePlaying;
            });
            Assert.Equal("eInGameContext", Program.CurrentContexts());
            Assert.True(UIScreenFactory.HUDMenuViewInstance.uiObject.activeInHierarchy);
        }

        [Fact]
        public void AnExhibitionPlaysToItsGameOverAndBackToTheMenus()
        {
            BallGameModel model = StartExhibition();
            Assert.NotEmpty(PlayToGameOver(model));
            // The trial game lasts 3 innings (a tie ends it too).
            Assert.Equal(2u, model.Inning);
            GameScore score = model.Score;
            LeaveTheGameOver(model);

            // After the post-game stats, the trial's upsell screen.
            Harness.RunUntil(() => Program.CurrentContexts() == "eUpsellScreenInGameContext");
            Program.Settle();
            Program.Press("Back");
            Program.Settle();
            // Back goes on to the newspaper, over the menus' scene: the headline and the box score of the game.
            Assert.Equal("eNewsPaperContext", Program.CurrentContexts());
            Assert.Equal("MainMenu_RBI15", Application.loadedLevelName);
            int homeRuns = score.GetTotalTeamRuns(TeamSide.Home), awayRuns = score.GetTotalTeamRuns(TeamSide.Away);
            Assert.Contains(Program.Labels(), label => label.EndsWith(System.Math.Max(homeRuns, awayRuns) + "-" + System.Math.Min(homeRuns, awayRuns)));
            Program.Press("Select");
            Program.Settle();
            Assert.Equal("eMainMenuContext", Program.CurrentContexts());
        }

        [Fact]
        public void BallsInPlayAreThrownToFieldersOnTheBagsForOuts()
        {
            BallGameModel model = StartExhibition();
            // Innings enough that the batters put a ball in play; the first one ends in an out on a base.
            ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings = 9;
            bool outOnABase = false, hit = false;
            model.OnOut += (runner, type, count) => outOnABase |= type == eOutType.ForceOut || type == eOutType.TagOut;
            PlayToGameOver(model, () =>
            {
                if (model.Baseball != null)
                {
                    // The ball's debug bat velocity, which the inspector sets, on each half inning's new ball:
                    // every ball met is a grounder toward the shortstop.
                    typeof(Baseball).GetField("_batVelocityCheat", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .SetValue(model.Baseball, new Vector3(12.5f, -3f, 21.6f));
                }
                hit |= model.WasBallHit;
                return outOnABase || (hit && !model.WasBallHit) || model.IsGameOver;
            });
            Assert.True(outOnABase);
        }

        [Fact]
        public void ASeasonGamesResultGoesToTheSeasonShownInTheHub()
        {
            SeasonScreensTests.ContinueSeasonToHub();
            Franchise franchise = Harness.MainUser.GameProgress.Franchise;
            int gamesPlayed = franchise.CurrentSeason.GamesPlayed;
            PlayAOneInningGameFromTheHub();

            // Leaving the post-game stats simulates up to the next game, saves and shows the hub.
            Harness.RunUntil(() => Program.CurrentContexts() == "eSeasonHubContext");
            Assert.Equal(gamesPlayed + 1, franchise.CurrentSeason.GamesPlayed);
            Assert.Equal(1, franchise.GamesWon + franchise.GamesLost);
            // The hub's division table: Boston's wins and losses.
            List<string> labels = Program.Labels();
            int boston = labels.LastIndexOf("BEACONS");
            Assert.Equal(franchise.GamesWon + " " + franchise.GamesLost, labels[boston + 1] + " " + labels[boston + 2]);
        }

        [Fact]
        public void AGamePlayedToItsEndCreditsEachPlayersAtBats()
        {
            BallGameModel model = StartExhibition();
            ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings = 1;
            PlayToGameOver(model);
            // Each team's at-bats (its lineup card's, the newspaper's) are its players' in the game's statistics.
            foreach (TeamSide side in new[] { TeamSide.Away, TeamSide.Home })
            {
                int atBats = ManagerSingleton<GlobalData>.Instance.LastGameStatistics.GetBattingResult(side).AtBats;
                Assert.NotEqual(0, atBats);
                Assert.Equal(atBats, AtBats(ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeamPlayerStats(side)));
            }
        }

        [Fact]
        public void ThePostGameStatsShowEachBattersLine()
        {
            BallGameModel model = StartExhibition();
            ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings = 1;
            PlayToGameOver(model);
            ToThePostGameStats(model);
            GameStatistic game = ManagerSingleton<GlobalData>.Instance.LastGameStatistics;
            foreach (TeamSide side in new[] { TeamSide.Away, TeamSide.Home })
            {
                // The side's batters in batting order, with their at-bats.
                PostGameBattingStatsRow[] rows = UIScreenFactory.PostGameStatsViewInstance.uiObject.transform.Find(side + "Batting").GetComponentsInChildren<PostGameBattingStatsRow>();
                System.Func<PostGameBattingStatsRow, string, string> label = (row, name) => row.transform.Find(name).GetComponent<UILabel>().text;
                Assert.Equal(game.LineupCards[(int)side].UsedBatters.SelectMany(slot => slot).Select(batter => batter.PlayerData.FirstName[0] + ". " + batter.PlayerData.LastName),
                    rows.Select(row => label(row, "_playerInfoLabel")));
                Assert.Equal(game.GetBattingResult(side).AtBats, rows.Sum(row => int.Parse(label(row, "_atBatsLabel"))));
            }
        }

        [Fact]
        public void ASeasonGamesAtBatsReachTheSeasonsPlayerStatistics()
        {
            SeasonScreensTests.ContinueSeasonToHub();
            TeamPlayerStats season = Harness.MainUser.GameProgress.Franchise.CurrentSeason.GetTeamPlayerStatsForTeam(eTeam.Boston);
            int atBats = AtBats(season);
            PlayAOneInningGameFromTheHub();

            Harness.RunUntil(() => Program.CurrentContexts() == "eSeasonHubContext");
            GameStatistic game = ManagerSingleton<GlobalData>.Instance.LastGameStatistics;
            atBats += game.GetBattingResult(game.HomeTeam == eTeam.Boston ? TeamSide.Home : TeamSide.Away).AtBats;
            Assert.Equal(atBats, AtBats(season));
        }

        [Fact]
        public void APostseasonGamesResultGoesToTheUsersSeriesShownInTheBracket()
        {
            PostseasonSeries series = SeasonScreensTests.ContinuePostseasonToHub().GetUserSeries();
            PlayAOneInningGameFromTheHub();

            Harness.RunUntil(() => Program.CurrentContexts() == "eStandAlonePostSeasonBracketsContext");
            Assert.Equal(1, series.GamesPlayed);
        }

        [Fact]
        public void APostseasonGameLostEndsCleanlyAndEliminatesTheUserInTheBracket()
        {
            Postseason postseason = SeasonScreensTests.ContinuePostseasonToHub();
            BallGameModel model = EnterGame("Select", "RightBumper", "Select");
            ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings = 1;
            // The one-game wild card: Detroit's opponent starts ten runs up.
            model.Score.AddRunsToInning(10, 0, ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Home) == eTeam.Detroit ? TeamSide.Away : TeamSide.Home);
            PlayToGameOver(model);
            LeaveTheGameOver(model);

            Harness.RunUntil(() => Program.CurrentContexts() == "eStandAlonePostSeasonBracketsContext");
            Assert.True(ManagerSingleton<GlobalData>.Instance.LastGameStatistics.UserEliminatedFromPostseason);
            Assert.True(postseason.IsUserEliminated);
        }

        [Fact]
        public void AGameSavedAndQuitInProgressIsOfferedAndRestoredByTheStartScreen()
        {
            BallGameModel model = StartBoughtExhibition();
            for (int i = 0; i < 6000 && model.InningSide == InningSide.Top; i++)
            {
                Engine.RunFrame();
            }
            Harness.RunUntil(() => model.State == eBallGameState.Play && model.IsPauseButtonPressAllowed);
            // Pause, Save & Quit, Yes: the start screen offers the game saved as the bottom half began.
            foreach (string button in new[] { "Start", "Down", "Down", "Select", "Left", "Select" })
            {
                Program.Press(button);
                Engine.RunFrames(30);
            }
            Program.Settle();
            Assert.Equal("eStartMenuContext + eGenericPopupContext", Program.CurrentContexts());
            Assert.Contains("Game in Progress", Program.Labels());
            Assert.Contains(Program.Labels(), label => label.EndsWith("Bottom 1st"));
            // The start button stays hidden under the popup.
            Assert.False((bool)typeof(StartMenuView).GetField("_isStartButtonActive", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(UIScreenFactory.StartMenuViewInstance));

            // Continue Game, then OK to play ball: the game goes on from there.
            BallGameModel restored = EnterGame("Select");
            Harness.RunUntil(() => restored.State == eBallGameState.Play);
            Assert.Equal(0u, restored.Inning);
            Assert.Equal(InningSide.Bottom, restored.InningSide);
        }

        [Fact]
        public void AGameFinishedIsNotOfferedAtTheNextStart()
        {
            BallGameModel model = StartBoughtExhibition();
            ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings = 1;
            PlayToGameOver(model);
            LeaveTheGameOver(model);
            Harness.RunUntil(() => Program.CurrentContexts() == "eMainMenuContext");
            // The next start goes to the top menu as after a first start.
            BootTests.RestartToTopMenu();
        }

        [Fact]
        public void TheHalfInningThatEndsTheGameHasItsEntryInTheLineScore()
        {
            BallGameModel model = StartExhibition();
            ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings = 1;
            // The home team leads; the user bats first and never swings.
            model.Score.AddRunsToInning(1, 0, TeamSide.Home);
            for (int i = 0; i < 6000 && !model.IsGameOver; i++)
            {
                Engine.RunFrame();
            }
            Assert.True(model.IsGameOver);
            Assert.Equal(new[] { 0 }, model.Score.GetDetailedTeamRuns(TeamSide.Away));
        }

        [Fact]
        public void AFullVersionExhibitionLastsTheNineInningsShown()
        {
            StartBoughtExhibition();
            Assert.Equal(9, ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings);
        }

        [Fact]
        public void GameOptionsSteppedFromThePadAreTheGames()
        {
            // Game Options on team selection, a row at a time: Classic 16, 9 innings down to 6,
            // mercy rule off, night, the modern control scheme; Back applies them.
            StartBoughtExhibition("Action1", "Right", "Down", "Left", "Left", "Left", "Down", "Right", "Down", "Right", "Down", "Right", "Back");
            GameSetup setup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            Assert.Equal(GlobalData.kClassicRosterSize, ManagerSingleton<GlobalData>.Instance.RosterSize);
            Assert.Equal(6, setup.NbInnings);
            Assert.False(setup.GetMercyRule());
            Assert.False(setup.GetDayTime());
            Assert.Equal(eFielderControlScheme.Modern, Harness.MainUser.Options.FieldingControlScheme);
        }

        [Fact]
        public void ThePitcherTheDownButtonReachesAfterThePlayerCardStartsTheGame()
        {
            BootTests.BootToTopMenu();
            // The focused pitcher's card (Action2), closed with Back, then two rows down.
            EnterGame("Select", "Select", "RightBumper", "Action2", "Back", "Down", "Down", "Select");
            GameSetup setup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            Assert.Equal(2, setup.GetTeamSide(PlayingUser.Player1) == TeamSide.Away ? setup.AwayTeamPitcherIndex : setup.HomeTeamPitcherIndex);
        }

        [Fact]
        public void ModifyLineupSwapsTheBattersAndPositionsTheGamePlays()
        {
            BootTests.BootToTopMenu();
            // Modify Lineup, on the popup of the pitcher chosen.
            foreach (string button in new[] { "Select", "Select", "RightBumper", "Select", "Down", "Select" })
            {
                Program.Press(button);
                Program.Settle();
            }
            Assert.Equal("eExhibitionModifyLineupContext", Program.CurrentContexts());
            GameSetup setup = ManagerSingleton<GlobalData>.Instance.GameSetup;
            TeamSide side = setup.GetTeamSide(PlayingUser.Player1);
            List<RBITeam.LineupEntry> lineup = setup.GetTeamRosterData(side).Fielders;
            int first = lineup[0].PlayerId, second = lineup[1].PlayerId;
            eRBITeamPosition firstPosition = lineup[0].RbiPosition, secondPosition = lineup[1].RbiPosition;
            // The first two batters swap positions (Action1), then places in the order (Select; as
            // a swap opens, the focus moves on to the next row); Start plays.
            foreach (string button in new[] { "Action1", "Action1", "Select", "Up", "Select", "Start" })
            {
                Program.Press(button);
                Program.Settle();
            }
            Assert.Equal("eInGameContext", Program.CurrentContexts());
            LineupCard card = setup.GetLineupCard(side);
            Assert.Equal(new[] { second, first }, card.GetCurrentBattersInBattingOrder().Take(2).Select(player => player.Id));
            // Each took the other's position, so the slots keep theirs.
            Assert.Equal(new[] { firstPosition, secondPosition }, card.FieldPositions.Take(2));
        }

        [Fact]
        public void ModifyLineupIsNotLeftOnTheGamesScreen()
        {
            BootTests.BootToTopMenu();
            // Modify Lineup, on the popup of the pitcher chosen, then Start Game.
            MenuTests.Go("Select", "Select", "RightBumper", "Select", "Down", "Select", "Start");
            Assert.Equal("eInGameContext", Program.CurrentContexts());
            Assert.DoesNotContain("Swap Player", Program.Labels());
        }

        [Fact]
        public void AGamePlayedToItsEndEarnsItsAchievements()
        {
            BallGameModel model = StartBoughtExhibition();
            ManagerSingleton<GlobalData>.Instance.GameSetup.NbInnings = 1;
            PlayToGameOver(model);
            // Play Ball (a game played to its end), and the home team's stadium for Road Trip.
            int[] achievements = Harness.MainUser.GameProgress.ConsoleAchievement.Achievements;
            Assert.Equal(1, achievements[10]);
            eTeam home = ManagerSingleton<GlobalData>.Instance.GameSetup.GetTeam(TeamSide.Home);
            Assert.Equal(1 << (int)ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(home).Stadium, achievements[22]);
        }
    }
}
