/*
 * Ties a Session object to the lifetime of a game-flow context. Enter subscribes to the session's
 * end event and retrieves profiles for the device passed as the context's user data, and a session
 * end sends the game to the start menu. Leave returns a master async task that stays open; Run
 * polls each frame and, once the game-flow manager's current context uid is 3, unsubscribes,
 * resets the session and terminates that task. A debug page for this object is registered at
 * construction.
 */
using GameFramework.debug;
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class SessionComponent : GFContextComponent
    {
        // ───────────────────────────────────────────────────────────────────────────────
        #region Construct
        // ───────────────────────────────────────────────────────────────────────────────

        Session _session;
        /// <summary>
        /// Created on each Leave and terminated by Run; until then the leave is still pending.
        /// </summary>
        GFAsyncLib.GFMasterAsyncTask mLeaveTask;
        /// <summary>
        /// Set by Leave, cleared by Enter and by Run once the wait ends; Run does nothing extra
        /// while it is false.
        /// </summary>
        bool _leaving;

        public SessionComponent(Session session) : base(new GFContextComponent.ActionTaskCount(0, 0, 1, 1, 0, 0),
                                                        GFContextRunScope.eRunWhenLeaving)
        {
            _session = session;
            // Adds a debug page on every construction of this component.
            CreateDebugMenu();
        }

        #endregion Construct


        // ───────────────────────────────────────────────────────────────────────────────
        #region Game Loop
        // ───────────────────────────────────────────────────────────────────────────────

        protected override GFAsyncTask Enter(uint actionTask)
        {
            GFAsyncTask task = base.Enter(actionTask);

            _session.OnSessionEnded += OnSessionEnded;

            // UserData is unboxed to int and then cast to Device, so a null UserData throws here.
            GameFramework.Device device = (GameFramework.Device)(int)Context.UserData;
            _session.RetrieveProfiles(device);

            _leaving = false;
            return task;
        }

        protected override GFAsyncTask Leave(uint actionTask)
        {
            base.Leave(actionTask);

            _leaving = true;

            // Not finished when returned; whatever waits on this leave keeps waiting until Run
            // terminates it.
            mLeaveTask = new GFMasterAsyncTask(AsyncTaskMgr);
            return mLeaveTask;
        }

        protected override void Run(float aDeltaTime)
        {
            base.Run(aDeltaTime);

            if (_leaving)
            {
                GameFlowContextMgr mgr = ContextSystem.GetContextMgr<GameFlowContextMgr>();
                uint nextContext = mgr.CurrentContextUid;
                // Until the current uid equals 3, the session stays subscribed and is not reset,
                // and the leave task stays open.
                if (nextContext == 3)
                {
                    _leaving = false;
                    _session.OnSessionEnded -= OnSessionEnded;
                    _session.Reset();

                    // Terminating the task is what lets the pending leave complete, after the
                    // handler is removed and the session reset.
                    mLeaveTask.TerminateTask(true);
                }
            }
        }

        #endregion Game Loop


        // ───────────────────────────────────────────────────────────────────────────────
        #region SessionManagerCallback
        // ───────────────────────────────────────────────────────────────────────────────

        // We're going to the start menu
        private void OnSessionEnded()
        {
            GoToStartMenu();
        }

        #endregion SessionManager


        // ───────────────────────────────────────────────────────────────────────────────
        #region Internal
        // ───────────────────────────────────────────────────────────────────────────────

        private void GoToStartMenu()
        {
            Utils.GoToStartMenu(ContextSystem);
        }

        #endregion Internal


        // ───────────────────────────────────────────────────────────────────────────────
        #region DebugMenu
        // ───────────────────────────────────────────────────────────────────────────────

        [DebugMenuInvoke("No name")]
        void Debug_LogOut()
        {
            // Same path as a session ending: the start menu is reached through Utils.
            GoToStartMenu();
        }

        void CreateDebugMenu()
        {
            // add the debug menu
            ManagerSingleton<DebugMenu>.Instance.Add(new GameFramework.debug.control.ObjectPage("Session", this));
        }

        #endregion DebugMenu
    }
}
