using System;
using GFAsyncLib;
using GFContextLib;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Root of the boot scene. Builds the context system with every context manager of the game,
    /// starts the first screen and runs the system every frame.
    /// </summary>
    public class BootManager : ManagerSingleton<BootManager>
    {
        private GFAsyncTaskMgr _asyncTaskMgr;

        public GFContextSystem GameContextSystem { get; private set; }

        /// <summary>
        /// Raised by ForceContextEnd, for the contexts that must close at once.
        /// </summary>
        public event Action OnForceContextEnd = delegate { };

        public void ForceContextEnd()
        {
            OnForceContextEnd();
        }

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
        }

        protected override void Update()
        {
            if (GameContextSystem == null)
            {
                // The session context manager needs the session GlobalData creates in its Start.
                if (ManagerSingleton<GlobalData>.Instance.Session == null)
                {
                    return;
                }
                Boot();
            }
            GameContextSystem.Update(Time.deltaTime);
        }

        private void Boot()
        {
            _asyncTaskMgr = new GFAsyncTaskMgr();
            GFContextSystem contextSystem = new GFContextSystem(_asyncTaskMgr);

            // Registered from the bottom up: a manager's context loses the focus while a manager
            // registered after it has one. Loading screens stay under the flow they cover, popups
            // over the pause menu, and the system screens over everything.
            contextSystem.RegisterContextMgr(new SessionContextMgr(_asyncTaskMgr, ManagerSingleton<GlobalData>.Instance.Session));
            contextSystem.RegisterContextMgr(new SaveGameContextMgr(_asyncTaskMgr));
            contextSystem.RegisterContextMgr(new IdleContextMgr(_asyncTaskMgr));
            contextSystem.RegisterContextMgr(new LoadingFlowContextMgr(_asyncTaskMgr));
            GameFlowContextMgr gameFlow = new GameFlowContextMgr(_asyncTaskMgr);
            contextSystem.RegisterContextMgr(gameFlow);
            contextSystem.RegisterContextMgr(new PauseMenuFlowContextMgr(_asyncTaskMgr));
            contextSystem.RegisterContextMgr(new PopupFlowContextMgr(_asyncTaskMgr));
            contextSystem.RegisterContextMgr(new UpsellScreenContextMgr(_asyncTaskMgr));
            contextSystem.RegisterContextMgr(new LegalScreenContextMgr(_asyncTaskMgr));
            contextSystem.RegisterContextMgr(new TrcFlowContextMgr(_asyncTaskMgr));
            GameContextSystem = contextSystem;

            // The legal screen leads to the preloaded initial loading, which leads to the start
            // menu.
            gameFlow.PreloadContexts();
            gameFlow.RequestContextTransition((uint)GameFlowContextMgr.ContextUid.eLegalScreenContext);
        }
    }
}
