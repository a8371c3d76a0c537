using System;
using System.IO;
using System.Reflection;
using Game;
using GameFramework;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    /// <summary>
    /// An exhibition game, AI against AI, run in the engine stand-in from the in-game setup
    /// context to the first pitch.
    /// </summary>
    public class InGameTests
    {
        /// <summary>The frames the first pitch may take (30 a second).</summary>
        const int MaxFrames = 600;

        readonly ITestOutputHelper _output;

        public InGameTests(ITestOutputHelper output)
        {
            _output = output;
        }

        [Fact]
        public void InGameExhibitionAiAgainstAiStartsPitching()
        {
            StringWriter log = new StringWriter();
            TextWriter error = Console.Error;
            Console.SetError(log);
            try
            {
                Play();
            }
            catch (Exception e)
            {
                log.WriteLine("[Test] " + e);
                throw;
            }
            finally
            {
                Console.SetError(error);
                File.WriteAllText(Path.Combine(Path.GetTempPath(), "ingame-test.log"), log.ToString());
            }
        }

        void Play()
        {
            GlobalData globalData = Harness.Boot();
            // The start's scenes: the boot scenes and the in-game scenes.
            Program.RegisterScenes();
            InGameScenes.Register();

            Run(new TaskSequence(new System.Collections.Generic.List<GameFramework.Task>
            {
                new LoadLevelTask("PersistentAssets", BundleUtils.GetPersistentAssetsBundles(), true),
                new BootstrapInitializationTask(),
                new BundleLoadingTask("Language/English.unity3d"),
                new BundleLoadingTask("TeamAssets/OriginalTeams/OriginalTeamInfo.unity3d"),
            }, true));
            // What the boot scene and the menus would have done before the pitcher choice: the UI
            // prefabs, the flow, the UI layers.
            typeof(InGameScenes).Assembly.GetType("Scene").GetMethod("Prefabs", BindingFlags.Static | BindingFlags.Public).Invoke(null, null);
            InGameScenes.BootstrapNetworkObjects();
            new GameObject("BootManager").AddComponent<BootManager>();
            foreach (string layer in new[] { "UIBackgroundLayer", "UIMenuLayer0", "UIMenuLayer1", "UIPopupLayer", "UIPauseMenuLayer", "UITRCLayer", "UIIndependantMenuLayer" })
            {
                GameObject layerObject = new GameObject(layer);
                layerObject.tag = layer;
                UnityEngine.Object.DontDestroyOnLoad(layerObject);
            }
            RunUntil(() => ManagerSingleton<BootManager>.Instance.GameContextSystem != null, 100);
            Assert.True(globalData.Session.IsReady);
            ManagerSingleton<SimulationDataManager>.Instance.InitRosters();

            GameSetup setup = globalData.GameSetup;
            setup.GameMode = eGameMode.Exhibition;
            setup.NbInnings = 3;
            User ai = globalData.Session.FindUser(Device.Ai);
            setup.SetUser(TeamSide.Home, PlayingUser.Player1, ai);
            setup.SetUser(TeamSide.Away, PlayingUser.Player2, ai);
            // The pitchers chosen: each side's first, right-handed.
            setup.HomeTeamPitcherIndex = 0;
            setup.AwayTeamPitcherIndex = 0;
            setup.HomeTeamPitcherHandedness = eHandedness.Right;
            setup.AwayTeamPitcherHandedness = eHandedness.Right;
            foreach (TeamSide side in new[] { TeamSide.Home, TeamSide.Away })
            {
                eTeam team = side == TeamSide.Home ? eTeam.Atlanta : eTeam.Arizona;
                CYVERATeamInfo info = ManagerSingleton<SimulationDataManager>.Instance.GetCYVERATeamInfo(team);
                setup.SetTeam(side, team, eRosterType.Original, true, false);
                setup.SetUniform(side, side == TeamSide.Home ? info.HomeUniform : info.AwayUniform);
                RBITeam.RosterData roster = ManagerSingleton<SimulationDataManager>.Instance.GetRBITeam(team, eRosterType.Original)
                    .GetRosterData(true, eHandedness.Right, globalData.RosterSize);
                if (side == TeamSide.Home)
                {
                    setup.HomeTeamRosterData = roster;
                }
                else
                {
                    setup.AwayTeamRosterData = roster;
                }
            }
            setup.InitLineup();

            // As ChoosePitcherComponent does on continue.
            GameFlowContextMgr gameFlow = ManagerSingleton<BootManager>.Instance.GameContextSystem.GetContextMgr<GameFlowContextMgr>();
            gameFlow.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eInGameSetupContext, 0, Device.UnityInputDevice1);

            RunUntil(() => gameFlow.CurrentContextUid == (uint)GameFlowContextMgr.ContextUid.eInGameContext, 3000);
            _output.WriteLine("in game at frame " + Time.frameCount);

            // The play as far as it goes: the computer batter comes up with his controller, the
            // computer pitcher reaches his ready-to-pitch pose and starts a pitch. (The fielder's
            // state machine does not yet enter its pitch state, so the ball is not released:
            // outs, innings and the game over are not reached.)
            BallGameModel model = ManagerSingleton<BallGameModel>.Instance;
            int pitches = 0;
            model.OnPitch += data => pitches++;
            for (int i = 0; i < MaxFrames && pitches == 0; i++)
            {
                Engine.RunFrame();
            }
            Fielder pitcher = model.GetFielder(eDefensePosition.ke_Pitcher);
            string status = "after " + Time.frameCount + " frames: state " + model.State + ", pitches " + pitches
                + ", pitcher has ball " + pitcher.HasBall + "; " + Describe();
            Console.Error.WriteLine("[Test] " + status);
            Assert.Equal(eBallGameState.Play, model.State);
            Assert.NotNull(model.CurrentBatter);
            Assert.IsType<AiBatterController>(model.CurrentBatter.BatterController);
            Assert.True(pitches > 0, "no pitch started " + status);
            Assert.Equal(Animator.StringToHash("ReadyToPitch"), pitcher.Mecanim.GetCurrentAnimatorStateInfo(0).tagHash);
        }

        void Run(GameFramework.Task task)
        {
            for (int i = 0; i < 600; i++)
            {
                GameFramework.Task.Status status = task.Execute(Time.deltaTime);
                if (status == GameFramework.Task.Status.Succeeded)
                {
                    return;
                }
                Assert.NotEqual(GameFramework.Task.Status.Failed, status);
                Engine.RunFrame();
            }
            Assert.Fail("task did not end: " + task);
        }

        /// <summary>The flow's contexts and, for the one under way, each component's task states.</summary>
        static string Describe()
        {
            var system = ManagerSingleton<BootManager>.Instance.GameContextSystem;
            var text = new System.Text.StringBuilder("level " + Application.loadedLevelName + "; ");
            if (system == null)
            {
                return text.ToString();
            }
            foreach (GFContextLib.GFContextMgr mgr in new GFContextLib.GFContextMgr[] { system.GetContextMgr<GameFlowContextMgr>(), system.GetContextMgr<LoadingFlowContextMgr>(), system.GetContextMgr<PopupFlowContextMgr>() })
            {
                text.Append(mgr.GetType().Name + " current " + mgr.CurrentContextUid + " next " + mgr.NextContextUid + "; ");
                foreach (uint uid in new[] { mgr.CurrentContextUid, mgr.NextContextUid })
                {
                    GFContextLib.GFContext context = uid == 0 ? null : mgr.Get(uid);
                    if (context == null) continue;
                    text.Append(context.GetType().Name + " " + context.EnterStatus + "/" + context.FocusStatus + " [");
                    object run = typeof(GFContextLib.GFContext).GetField("_actionRun", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(context);
                    if (run != null)
                    {
                        var tasks = (System.Collections.IDictionary)run.GetType().GetField("_tasks", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(run);
                        foreach (System.Collections.DictionaryEntry entry in tasks)
                        {
                            text.Append(entry.Key.GetType().Name + ":");
                            foreach (GFAsyncLib.GFAsyncTask task in (GFAsyncLib.GFAsyncTask[])entry.Value)
                            {
                                text.Append(task == null ? "-" : task.TaskStatus.ToString()).Append(',');
                            }
                            text.Append(' ');
                        }
                    }
                    text.Append("] ");
                }
            }
            return text.ToString();
        }

        void RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                {
                    return;
                }
                Engine.RunFrame();
            }
            Assert.True(condition(), "not reached after " + maxFrames + " frames: " + Describe());
        }
    }
}
