/*
 * Checks the console achievement tracker that a full-version game builds, against the shipped
 * achievement list and against game events. Boot buys the full version, loads the Bootstrap
 * achievement data and gives the main user fresh progress slots. It then sets up two teams, their
 * lineups and starters, and builds the tracker as the game model's setup would. Tests feed it
 * through lineup stat changes, through Raise (which calls the model's private event fields) or
 * through GameOver (which calls its private game-over handler). They read progress from the main
 * user's slot array and awards from the captured error stream. Boot must run before Raise,
 * GameOver and Progress, which read the singletons it fills.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using GameFramework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Achievements: the shipped list read by the trackers a full-version game builds, and the
    /// game events that earn (or do not earn) its achievements.
    /// </summary>
    public class AchievementTests : HarnessTest, IDisposable
    {
        // Positions in the shipped list (Resources/Achievement/Achievements.xml).
        const int RunProducer = 0;
        /// <summary>
        /// Each constant is both an index into the main user's progress array (through Progress)
        /// and the number that Awarded looks for in the log, so these values must follow the order
        /// of the shipped XML list.
        /// </summary>
        const int RunMachine = 1;
        const int GoingDeep = 2;
        const int SideRetired = 5;
        const int BasesCleared = 6;
        const int BaseThief = 7;
        const int FirstWin = 8;
        const int ToughLoss = 9;
        const int PlayBall = 10;
        const int CompleteGame = 11;
        const int MercyRule = 12;
        const int OldSchool = 13;
        const int FullSquad = 14;
        const int BraggingRights = 15;
        const int BeatTheMachine = 16;
        const int Champions = 20;
        const int RoadTrip = 22;
        const int CleanSweep = 23;

        /// <summary>
        /// Boot routes Console.Error here after the harness boot, so Awarded sees only messages
        /// written from that point on, but it sees all of them for the rest of the test.
        /// </summary>
        readonly StringWriter _log = new StringWriter();
        /// <summary>
        /// The writer in place when the test object is built, kept so that Dispose can restore it
        /// after Boot has redirected the stream.
        /// </summary>
        readonly TextWriter _error = Console.Error;

        GlobalData _globalData;
        ConsoleAchievementTracker _tracker;

        /// <summary>
        /// Because the class lists IDisposable again, the interface maps to this method and not to
        /// HarnessTest.Dispose. The tracker is disposed and Console.Error restored before
        /// base.Dispose resets the engine and singletons.
        /// </summary>
        public new void Dispose()
        {
            if (_tracker != null)
            {
                _tracker.Dispose();
            }
            Console.SetError(_error);
            base.Dispose();
        }

        [Fact]
        public void TheShippedListCoversEveryAchievementTypeAndSizesTheUsersProgress()
        {
            Boot(eGameMode.Exhibition, againstAi: true);
            // Deserializes the same text asset that the Achievement manager holds, so the counts
            // compared below are those of the list the game ships.
            AchievementData.SerializedAchievements list = (AchievementData.SerializedAchievements)new XmlSerializer(typeof(AchievementData.SerializedAchievements))
                .Deserialize(new StringReader(ManagerSingleton<Achievement>.Instance.AchievementFile.text));
            Assert.Equal(list._achievements.Count, _globalData.AchievementsNumber);
            // The slot array has this length only because Boot gives the user a new
            // ConsoleAchievement after the scene data set the count.
            Assert.Equal(_globalData.AchievementsNumber, Harness.MainUser.GameProgress.ConsoleAchievement.Achievements.Length);
            // Each value of the type enum must appear at least once in the list, otherwise
            // Assert.Contains fails for that value.
            foreach (AchievementData.AchievementType type in Enum.GetValues(typeof(AchievementData.AchievementType)))
            {
                Assert.Contains(list._achievements, a => a.Type == type);
            }
            Assert.All(list._achievements.Where(a => a.Type == AchievementData.AchievementType.PlayAGame), a => Assert.NotNull(a.GameCondition));
        }

        [Fact]
        public void StealingThreeBasesInAGameEarnsBaseThief()
        {
            Boot(eGameMode.Exhibition, againstAi: true);
            // Top of the inning: the away side, the main user's, bats.
            LineupCard lineup = _globalData.GameSetup.GetLineupCard(TeamSide.Away);
            // The same runner gets three steals of one each; the award must come with the third
            // steal and not before.
            LineupCard.BatterEntry runner = lineup.GetCurrentBatterEntry(0);
            lineup.IncreaseBattingStat(runner, BattingResults.CumulativeStats.StolenBase, 1);
            lineup.IncreaseBattingStat(runner, BattingResults.CumulativeStats.StolenBase, 1);
            Assert.Equal(2, Progress(BaseThief));
            Assert.False(Awarded(BaseThief));

            lineup.IncreaseBattingStat(runner, BattingResults.CumulativeStats.StolenBase, 1);
            Assert.Equal(3, Progress(BaseThief));
            Assert.True(Awarded(BaseThief));
        }

        [Fact]
        public void StealsOfTheOpponentOrOfAnEarlierGameDoNotCount()
        {
            Boot(eGameMode.Exhibition, againstAi: true);
            LineupCard away = _globalData.GameSetup.GetLineupCard(TeamSide.Away);
            away.IncreaseBattingStat(away.GetCurrentBatterEntry(0), BattingResults.CumulativeStats.StolenBase, 2);
            // The opponent's lineup: the tracker listens to the main user's only.
            LineupCard home = _globalData.GameSetup.GetLineupCard(TeamSide.Home);
            home.IncreaseBattingStat(home.GetCurrentBatterEntry(0), BattingResults.CumulativeStats.StolenBase, 1);
            Assert.Equal(1, Progress(BaseThief));
            // The game ends: a game-long count starts again.
            Raise("OnOutroStarted");
            // Raising the outro ends the game, and the game-long steal count is back to zero with
            // no award given.
            Assert.Equal(0, Progress(BaseThief));
            Assert.False(Awarded(BaseThief));
        }

        [Fact]
        public void RunsBattedInAddUpAndOneBattersSeasonTotalIsChecked()
        {
            Boot(eGameMode.Franchise, againstAi: true);
            LineupCard lineup = _globalData.GameSetup.GetLineupCard(TeamSide.Away);
            // The ten runs are spread over the lineup by i % 9, so batter 0 gets two (i = 0 and i
            // = 9) and the other eight get one each. The total of ten earns RunProducer, while no
            // single batter comes near the season mark RunMachine checks.
            for (int i = 0; i < 10; i++)
            {
                lineup.IncreaseBattingStat(lineup.GetCurrentBatterEntry(i % 9), BattingResults.CumulativeStats.RunBattedIn, 1);
            }
            Assert.True(Awarded(RunProducer));
            // No batter is near a hundred this season.
            Assert.Equal(0, Progress(RunMachine));
            Assert.False(Awarded(RunMachine));
        }

        [Theory]
        [InlineData(3u, true)]
        [InlineData(2u, false)]
        public void AGrandSlamNeedsThreeRunnersOn(uint runnersOnBase, bool grandSlam)
        {
            Boot(eGameMode.Exhibition, againstAi: true);
            // Passes the event type, a null second argument and the count of runners on base. A
            // home run earns GoingDeep whatever the count, and BasesCleared only with three
            // runners on.
            Raise("OnOffenseEvent", eOffenseEvent.HomeRun, null, runnersOnBase);
            Assert.True(Awarded(GoingDeep));
            Assert.Equal(grandSlam, Awarded(BasesCleared));
        }

        [Fact]
        public void EachGameMarksItsStadiumOnce()
        {
            Boot(eGameMode.Exhibition, againstAi: true);
            GameOver(TeamSide.Home, BallGameModel.eGameOverType.NormalEnding);
            GameOver(TeamSide.Away, BallGameModel.eGameOverType.NormalEnding);
            // Both games are at Atlanta's stadium, so only one bit is set. For example, a Stadium
            // value of 4 gives a progress of 16 after the first game, and the second game leaves
            // it at 16.
            int stadium = (int)ManagerSingleton<SimulationDataManager>.Instance.GetMLBTeamInfo(eTeam.Atlanta).Stadium;
            Assert.Equal(1 << stadium, Progress(RoadTrip));
            Assert.False(Awarded(RoadTrip));
        }

        [Theory]
        [InlineData(3, true)]
        [InlineData(2, false)]
        public void StrikingOutTheSideTakesThreeStrikeoutsInOneHalfInning(int strikeOuts, bool earned)
        {
            // The main user pitches: at home, in the top of the inning.
            Boot(eGameMode.Exhibition, againstAi: true, userSide: TeamSide.Home);
            Runner batter = new GameObject("Batter").AddComponent<Runner>();
            // Sets the runner's side by reflection so that the outs belong to the away batter, who
            // faces the main user pitching at home.
            typeof(Player).GetProperty("TeamSide").SetValue(batter, TeamSide.Away);
            // These two strikeouts come before the half-inning change, so they must not count.
            // With the theory's 2, only two strikeouts fall in the new half inning and the award
            // is withheld.
            for (int i = 0; i < 2; i++)
            {
                Raise("OnOut", batter, eOutType.StrikeOut, i + 1);
            }
            // A new half inning: the count starts again.
            Raise("OnHalfInningChanged");
            for (int i = 0; i < strikeOuts; i++)
            {
                Raise("OnOut", batter, eOutType.StrikeOut, i + 1);
            }
            Assert.Equal(earned, Awarded(SideRetired));
        }

        [Theory]
        [InlineData(FirstWin, true, true)]
        [InlineData(FirstWin, false, false)]
        [InlineData(ToughLoss, true, false)]
        [InlineData(ToughLoss, false, true)]
        [InlineData(PlayBall, true, true)]
        [InlineData(PlayBall, false, true)]
        public void MustWinDecidesWhichResultEarnsAGameAchievement(int achievement, bool userWins, bool earned)
        {
            Boot(eGameMode.Exhibition, againstAi: true, userSide: TeamSide.Home);
            // The user plays at home, so userWins picks Home as the winner. FirstWin needs a win,
            // ToughLoss a loss, and PlayBall either result, and the progress slot is 1 exactly
            // when earned.
            GameOver(userWins ? TeamSide.Home : TeamSide.Away, BallGameModel.eGameOverType.NormalEnding);
            Assert.Equal(earned, Awarded(achievement));
            Assert.Equal(earned ? 1 : 0, Progress(achievement));
        }

        [Theory]
        [InlineData(CompleteGame, 9, 1, BallGameModel.eGameOverType.NormalEnding, true)]
        [InlineData(CompleteGame, 9, 2, BallGameModel.eGameOverType.NormalEnding, false)]
        [InlineData(CompleteGame, 3, 1, BallGameModel.eGameOverType.NormalEnding, false)]
        [InlineData(CompleteGame, 9, 1, BallGameModel.eGameOverType.MercyEnding, false)]
        [InlineData(MercyRule, 9, 1, BallGameModel.eGameOverType.MercyEnding, true)]
        [InlineData(MercyRule, 9, 1, BallGameModel.eGameOverType.NormalEnding, false)]
        public void ACompleteOrMercyWinNeedsItsEnding(int achievement, int innings, int pitchersUsed, BallGameModel.eGameOverType ending, bool earned)
        {
            Boot(eGameMode.Exhibition, againstAi: true, userSide: TeamSide.Home);
            // Innings are set before the game ends, so the theory's 3 makes the game too short for
            // CompleteGame even with one pitcher and a normal ending.
            _globalData.GameSetup.NbInnings = innings;
            LineupCard lineup = _globalData.GameSetup.GetLineupCard(TeamSide.Home);
            // Each pass brings in AllPitchers[i] starting from index 1, so pitchersUsed 2 means
            // one reliever after the starter from Boot, which rules out CompleteGame.
            for (int i = 1; i < pitchersUsed; i++)
            {
                // A reliever comes in.
                lineup.ReplacePitcher(lineup.AllPitchers[i], eTeam.Atlanta);
            }
            GameOver(TeamSide.Home, ending);
            Assert.Equal(earned, Awarded(achievement));
        }

        [Theory]
        [InlineData(GlobalData.kClassicRosterSize, OldSchool, true)]
        [InlineData(GlobalData.kClassicRosterSize, FullSquad, false)]
        [InlineData(GlobalData.kFullRosterSize, OldSchool, false)]
        [InlineData(GlobalData.kFullRosterSize, FullSquad, true)]
        public void RosterSizeMustMatchTheGamesRosters(int rosterSize, int achievement, bool earned)
        {
            Boot(eGameMode.Exhibition, againstAi: true, rosterSize: rosterSize);
            GameOver(TeamSide.Home, BallGameModel.eGameOverType.NormalEnding);
            Assert.Equal(earned, Awarded(achievement));
        }

        [Theory]
        [InlineData(true, BeatTheMachine, true)]
        [InlineData(true, BraggingRights, false)]
        [InlineData(false, BeatTheMachine, false)]
        [InlineData(false, BraggingRights, true)]
        public void SecondPlayerMustBeTheOpponentTheAchievementNames(bool againstAi, int achievement, bool earned)
        {
            // Against the AI the second player is the AI user; otherwise it is the main user
            // again, and the achievement for the other kind of opponent must not be awarded.
            Boot(eGameMode.Exhibition, againstAi, userSide: TeamSide.Home);
            // Beat the Machine needs five wins.
            for (int game = 0; game < 5; game++)
            {
                GameOver(TeamSide.Home, BallGameModel.eGameOverType.NormalEnding);
            }
            Assert.Equal(earned, Awarded(achievement));
        }

        [Theory]
        [InlineData(eGameMode.Exhibition)]
        [InlineData(eGameMode.Franchise)]
        public void TheOutroOfAGameBeforeAnyPostseasonAwardsNoChampionship(eGameMode mode)
        {
            Boot(mode, againstAi: true);
            Raise("OnOutroStarted");
            Assert.False(Awarded(Champions));
            Assert.False(Awarded(CleanSweep));
        }

        [Fact]
        public void TheTrialBuildsNoTrackers()
        {
            // The harness boot without a purchase leaves trial mode on, so BuildTracker gives
            // null.
            Harness.Boot();
            Assert.True(Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode);
            Assert.Null(BuildTracker());
        }

        /// <summary>
        /// A full-version user (bought by this test) about to play: the Bootstrap scene's
        /// achievement data, an exhibition of two teams, the game model and its trackers.
        /// </summary>
        void Boot(eGameMode mode, bool againstAi, TeamSide userSide = TeamSide.Away, int rosterSize = GlobalData.kFullRosterSize)
        {
            // Boots with the purchase made, which resets the engine, singletons and data directory
            // first.
            _globalData = Harness.Boot(buyFullVersion: true);
            Console.SetError(_log);
            AchievementScenes.Bootstrap();
            // The harness's session made its users before the scene data gave the number of
            // achievements: the main user's progress gets its slots as a later session would.
            typeof(Game.SaveGame.GameProgress).GetField("_consoleAchievement", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(Harness.MainUser.GameProgress, new ConsoleAchievement());

            GameSetup setup = _globalData.GameSetup;
            if (mode == eGameMode.Franchise)
            {
                // The franchise team is the one Boot gives the user's side below: Atlanta at home,
                // Arizona away.
                Harness.NewFranchise(eSeasonType.Short, userSide == TeamSide.Home ? eTeam.Atlanta : eTeam.Arizona);
            }
            setup.GameMode = mode;
            _globalData.RosterSize = rosterSize;
            User main = Harness.MainUser;
            // A friend at the same machine plays on the session's one local profile, the main user's.
            User opponent = againstAi ? _globalData.Session.FindUser(Device.Ai) : main;
            setup.SetUser(userSide, PlayingUser.Player1, main);
            setup.SetUser(userSide == TeamSide.Home ? TeamSide.Away : TeamSide.Home, PlayingUser.Player2, opponent);
            foreach (TeamSide side in new[] { TeamSide.Home, TeamSide.Away })
            {
                eTeam team = side == TeamSide.Home ? eTeam.Atlanta : eTeam.Arizona;
                setup.SetTeam(side, team, eRosterType.Original, true, false);
                RBITeam.RosterData roster = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(team, eRosterType.Original)
                    .GetRosterData(true, eHandedness.Right, rosterSize);
                if (side == TeamSide.Home)
                {
                    setup.HomeTeamRosterData = roster;
                }
                else
                {
                    setup.AwayTeamRosterData = roster;
                }
            }
            // Lineups are built only after both sides have their team and roster data.
            setup.InitLineup();
            // The starters take the mound.
            foreach (TeamSide side in new[] { TeamSide.Home, TeamSide.Away })
            {
                LineupCard lineup = setup.GetLineupCard(side);
                // Each side's first pitcher starts, which the pitcher-count theory relies on when
                // it replaces from index 1 onward.
                lineup.ReplacePitcher(lineup.AllPitchers[0], setup.GetTeam(side));
            }
            // The tracker is built last, once the game setup is complete.
            _tracker = BuildTracker();
            Assert.NotNull(_tracker);
        }

        /// <summary>As BallGameModel.Setup does: trackers for a full version outside the demo.</summary>
        static ConsoleAchievementTracker BuildTracker()
        {
            Assert.NotNull(ManagerSingleton<BallGameModel>.Instance);
            // The same condition the game model's setup uses: no tracker in trial mode or in a
            // demo game.
            if (!Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode && ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Demo)
            {
                return new ConsoleAchievementTracker();
            }
            return null;
        }

        /// <summary>The game's end as every peer hears it: its ending, then the game over message.</summary>
        static void GameOver(TeamSide winner, BallGameModel.eGameOverType ending)
        {
            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
            // The ending is set before the game-over handler runs, so that handling sees this
            // ending type.
            model.GameOverType = ending;
            // The winner side and the no-forfeit value are passed as ints, in the order the
            // private handler takes them.
            typeof(BallGameModel).GetMethod("DoOnGameOver", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(model, new object[] { (int)winner, (int)BallGameModel.eForfeitType.NotForfeit });
        }

        /// <summary>Raises one of the game model's events, as the model does during a game.</summary>
        static void Raise(string modelEvent, params object[] args)
        {
            // Reads the model's private delegate field named after the event. If no handler is
            // attached, the field is null and the DynamicInvoke call throws a
            // NullReferenceException.
            Delegate handlers = (Delegate)typeof(BallGameModel).GetField(modelEvent, BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(ManagerSingleton<BallGameModel>.Instance);
            // The arguments must match the delegate's parameters in number, order and type, or
            // DynamicInvoke throws.
            handlers.DynamicInvoke(args);
        }

        static int Progress(int achievement)
        {
            // The raw slot value: a count for most achievements, and a bit mask of stadiums for
            // RoadTrip.
            return Harness.MainUser.GameProgress.ConsoleAchievement.Achievements[achievement];
        }

        /// <summary>Achievement.StartAwardAchievement was reached for it.</summary>
        bool Awarded(int achievement)
        {
            // The space after the number keeps "Achievement 1 reached" from matching the message
            // for achievement 10.
            return _log.ToString().Contains("Achievement " + achievement + " reached");
        }
    }
}
