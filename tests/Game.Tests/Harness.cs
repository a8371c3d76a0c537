using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Leaves the process as the test found it.
    /// </summary>
    public abstract class HarnessTest : IDisposable
    {
        public void Dispose()
        {
            Harness.Reset();
        }
    }

    /// <summary>
    /// Builds what the Bootstrap scene holds for the logic tests: GlobalData with its data assets,
    /// the store's item list, the independent menu the session reports to, then the session's
    /// main user as the start screen asks for it (trial mode stays on unless a test buys the full
    /// version itself).
    /// </summary>
    internal static class Harness
    {
        public static string DataDir { get; private set; }

        public static GlobalData Boot(bool buyFullVersion = false, string dataDir = null)
        {
            DataDir = null;
            Reset();
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataDir);

            GlobalData globalData = WithData(new GameObject("GlobalData").AddComponent<GlobalData>());
            WithData(new GameObject("PitchCalculator").AddComponent<PitchCalculator>());
            // The store's item list, as the Bootstrap scene's data asset holds it.
            InAppPurchasesManager store = new GameObject("InAppPurchasesManager").AddComponent<InAppPurchasesManager>();
            store.InAppPurchasesData = ScriptableObject.CreateInstance<InAppPurchasesData>();
            foreach (string id in new[] { "FullVersion", "AlumniDLC" })
            {
                store.InAppPurchasesData.Items.Add(new InAppPurchasesData.ItemData { ItemId = id });
            }
            Assert.True(Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode);
            Engine.RunFrame();
            GameObject menu = new GameObject(Tags.UIIndependantMenu);
            menu.tag = Tags.UIIndependantMenu;
            GameObject view = new GameObject("IndependantMenuView");
            view.transform.parent = menu.transform;
            view.AddComponent<IndependantMenuView>();
            if (buyFullVersion)
            {
                Singleton<GameContentAcessibilityManager>.Instance.ShowContentInStore(GameFramework.Device.UnityInputDevice1, GameFramework.eUnlockableContentType.FullVersion);
                Assert.False(Singleton<GameContentAcessibilityManager>.Instance.IsTrialMode);
            }
            globalData.Session.RetrieveProfiles(GameFramework.Device.UnityInputDevice1);
            RunUntil(() => globalData.Session.IsReady);
            return globalData;
        }

        /// <summary>
        /// Clears the engine, the game's licence and downloaded-roster state and the handlers left on
        /// its static events, which live in process-wide statics, so the next test starts unbought,
        /// with no downloaded roster and heard by no screen of the last test.
        /// </summary>
        public static void Reset()
        {
            Engine.Reset();
            BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
            FieldInfo status = typeof(Core).GetField("_iapStatus", statics);
            status.SetValue(null, Enum.ToObject(status.FieldType, 0));
            typeof(Core).GetField("OnTitleLicenseChanged", statics).SetValue(null, (Action)delegate { });
            typeof(Singleton<GameContentAcessibilityManager>).GetField("_instance", statics).SetValue(null, null);
            // Whether a downloaded roster is on the device: the next boot finds out again.
            RosterUtils.HasDownloadableRoster = false;
            // The teams the last exhibition was played with, which the team selection reopens on.
            TeamSelectionView.BlackboardData = new TeamSelectBlackboardData();
            // Static events that screens and managers leave only as they leave: a test that ends on a
            // screen (team selection, the season hub ...) would leave its handlers to the next. Each
            // keeps its first entry, the empty handler it starts with.
            foreach (Type type in new[] { typeof(MultiplayerManager), typeof(RosterUpdateTask) })
            {
                foreach (EventInfo e in type.GetEvents(statics))
                {
                    FieldInfo field = type.GetField(e.Name, statics);
                    Delegate handlers = (Delegate)field.GetValue(null);
                    field.SetValue(null, handlers == null ? null : handlers.GetInvocationList()[0]);
                }
            }
            if (DataDir != null && Directory.Exists(DataDir))
            {
                Directory.Delete(DataDir, true);
            }
        }

        /// <summary>
        /// Runs frames until the condition holds (at most a few seconds of game time).
        /// </summary>
        public static void RunUntil(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Engine.RunFrame();
            }
            if (!condition())
            {
                throw new TimeoutException("the condition did not come true");
            }
        }

        /// <summary>
        /// Gives the component's unset data assets (and serialized plain classes) their default
        /// instance, as the scene would.
        /// </summary>
        private static T WithData<T>(T component) where T : Component
        {
            foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                if (typeof(ScriptableObject).IsAssignableFrom(field.FieldType) && field.GetValue(component) == null)
                {
                    field.SetValue(component, ScriptableObject.CreateInstance(field.FieldType));
                }
                else if (field.FieldType.IsClass && field.FieldType.IsDefined(typeof(SerializableAttribute), false) && field.FieldType.Namespace == "Game"
                    && field.IsDefined(typeof(SerializeField), false) && field.GetValue(component) == null)
                {
                    // The engine's serializer makes an instance of every serialized plain class.
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            return component;
        }

        /// <summary>
        /// A new franchise as the team select screen and the season hub make it.
        /// </summary>
        public static Franchise NewFranchise(eSeasonType seasonType, eTeam team, int rosterSize = GlobalData.kFullRosterSize)
        {
            GlobalData globalData = ManagerSingleton<GlobalData>.Instance;
            globalData.GameSetup.GameMode = eGameMode.Franchise;
            Franchise franchise = MainUser.GameProgress.Franchise;
            franchise.CurrentSeason.RosterSize = rosterSize;
            franchise.Setup(seasonType, team, MainUser.Options.RosterType, franchise.CurrentSeason.RosterSize);
            franchise.InitStats(globalData.RosterSize);
            franchise.CurrentSeason.SimToFirstUserGame();
            globalData.ShouldCreateSeasonData = false;
            return franchise;
        }

        /// <summary>
        /// Reports a user game as the simulation page of the season hub does, then moves on.
        /// </summary>
        public static void PlayUserGame(Franchise franchise, LWGameScore score)
        {
            franchise.CurrentSeason.ApplyUserGameResult(score, -1, -1, -1);
            franchise.ApplyUserGameResult(score);
            franchise.CurrentSeason.SimToNextGame();
        }

        /// <summary>
        /// A 2-1 score won by the given team's side of the game.
        /// </summary>
        public static LWGameScore WinFor(GameSchedule game, eTeam team)
        {
            return game.GetPlayerSide(team) == TeamSide.Home ? new LWGameScore(2, 1) : new LWGameScore(1, 2);
        }

        public static User MainUser
        {
            get { return ManagerSingleton<GlobalData>.Instance.Session.MainUser; }
        }
    }
}
