/*
 * Drives the boot loading context through three enter steps: persistent, bootstrap and language
 * loading, then the main menu level, then a request for the start menu context. Each loading step
 * wraps a task sequence in an async adapter that Run advances every frame while it is still ready.
 * Alongside this, a finder looks for a downloaded roster archive. When one exists, Run steps a
 * roster bundle load and refreshes the simulation's downloaded rosters on each status change.
 */
using System;
using GameFramework;
using static GameFramework.GlobalStorage;
using GFAsyncLib;
using GFContextLib;
using UnityEngine;

namespace Game
{
    public class InitialLoadingComponent : GFContextComponent
    {
        public static SystemLanguage[] SupportedLanguages = new SystemLanguage[]
        {
            SystemLanguage.English,
            SystemLanguage.French,
            SystemLanguage.Spanish
        };

        public static SystemLanguage DefaultLanguage = SystemLanguage.English;

        public InitialLoadingComponent()
            : base(new ActionTaskCount(0, 0, 3, 1, 0, 0), GFContextRunScope.eRunWhenEntering)
        {
            GenerateBuiltInPrimitives();
            // The enter tasks are linked pairwise, persistent load with main-menu load and
            // main-menu load with the transition, so the three steps form a chain.
            AddTaskDependency(GFContextAction.eEnter, (uint)EnterTasks.eLoadPersistent,
                (uint)EnterTasks.eLoadMainMenu);
            AddTaskDependency(GFContextAction.eEnter, (uint)EnterTasks.eLoadMainMenu, (uint)EnterTasks.eTransition);

            __language = new Language(SupportedLanguages, DefaultLanguage);
        }

        private SystemLanguage CurrentLanguage
        {
            get
            {
                // Read on every access, so the bundle path and LanguageLoadingTask below each get
                // whatever the helper returns at that moment.
                SystemLanguage language = __language.Get();
                return language;
            }
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            // Starts as the failed task, so an unknown task id returns failure after the log in
            // the default case.
            GFAsyncTask outTask = AsyncTaskMgr.FailedInstance;
            _runnableTask = null;
            switch ((EnterTasks)aActionTask)
            {
                case EnterTasks.eLoadPersistent:
                    // The five steps run in order; the language bundle path is built from the enum
                    // name, for example English gives Language/English.unity3d.
                    _runnableTask =
                        new TaskToAsyncTaskAdapter(AsyncTaskMgr,
                            new TaskSequence(
                                new LoadLevelTask("PersistentAssets", BundleUtils.GetPersistentAssetsBundles(), false),
                                new BootstrapInitializationTask(),
                                new BundleLoadingTask("Language/" + CurrentLanguage + ".unity3d"),
                                new BundleLoadingTask("TeamAssets/OriginalTeams/OriginalTeamInfo.unity3d"),
                                new LanguageLoadingTask(CurrentLanguage)
                            )
                        );
                    outTask = _runnableTask;
                    // The roster lookup starts alongside the persistent load; its callback sets
                    // HasDownloadableRoster and, only when the archive exists, creates the roster
                    // load task that Run then steps.
                    finder = new Finder();
                    finder.Find("UpdatedRoster.archive", result =>
                    {
                        RosterUtils.HasDownloadableRoster = result.FileExists;
                        finder.Dispose();

                        if (RosterUtils.HasDownloadableRoster)
                        {
                            rosterBundleLoadingTask = new RosterBundleLoadTask(BundleUtils.GetUpdatedRosterTeamInfo());
                            // Seeding the tracked status with Running means the first different
                            // status the task reports, such as Succeeded, triggers one roster
                            // refresh in Run.
                            trackedBundleLoadStatus = Task.Status.Running;
                        }
                    });
                    break;
                case EnterTasks.eLoadMainMenu:
                    _runnableTask = new TaskToAsyncTaskAdapter(AsyncTaskMgr,
                        new LoadLevelTask("MainMenu_RBI15", BundleUtils.GetMainMenuBundles(), false));
                    outTask = _runnableTask;
                    break;
                case EnterTasks.eTransition:
                    ContextMgr.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eStartMenuContext);
                    outTask = AsyncTaskMgr.DoneInstance;
                    break;
                default:
                    Debug.Log("unhandled taks");
                    break;
            }
            return outTask;
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            // Both references are cleared so a later entry starts without a stale adapter or
            // roster task.
            _runnableTask = null;
            rosterBundleLoadingTask = null;
            return base.Leave(aActionTask);
        }

        protected override void Run(float deltaTime)
        {
            base.Run(deltaTime);

            if (finder != null)
                finder.Execute(deltaTime);

            if (rosterBundleLoadingTask != null)
            {
                Task.Status currentStatus = rosterBundleLoadingTask.Execute(deltaTime);
                // Compares against the last seen status, so rosters refresh once per change rather
                // than every frame; Running, Running, Succeeded refreshes once.
                if (currentStatus != trackedBundleLoadStatus)
                {
                    ManagerSingleton<SimulationDataManager>.Instance.UpdateDownloadedRosters();
                    trackedBundleLoadStatus = currentStatus;
                }
            }

            // The adapter is stepped only while still ready (unfinished), so a finished step is not executed again.
            if (_runnableTask != null && _runnableTask.TaskStatus == GFAsyncTask.Status.eReady)
            {
                _runnableTask.Execute(deltaTime);
            }
        }

        private void GenerateBuiltInPrimitives()
        {
            // Each built-in primitive is created and then handed to Destroy, so none of them
            // remains in the scene.
            UnityEngine.Object.Destroy(GameObject.CreatePrimitive(PrimitiveType.Sphere));
            UnityEngine.Object.Destroy(GameObject.CreatePrimitive(PrimitiveType.Plane));
            UnityEngine.Object.Destroy(GameObject.CreatePrimitive(PrimitiveType.Cube));
            UnityEngine.Object.Destroy(GameObject.CreatePrimitive(PrimitiveType.Quad));
        }

        /// <summary>
        /// Enter casts its task id to this enum, so eLoadPersistent, eLoadMainMenu and eTransition
        /// correspond to ids 0, 1 and 2.
        /// </summary>
        private enum EnterTasks
        {
            eLoadPersistent,
            eLoadMainMenu,
            eTransition
        }

        //Authoring
        private TaskToAsyncTaskAdapter _runnableTask;

        //Object Data
        Language __language;

        //Local Data
        private Finder finder;

        //Loading Trackers
        private RosterBundleLoadTask rosterBundleLoadingTask;
        /// <summary>
        /// The last roster load status Run has seen; it is set to Running when the roster task is
        /// created.
        /// </summary>
        private Task.Status trackedBundleLoadStatus;
    }
}
