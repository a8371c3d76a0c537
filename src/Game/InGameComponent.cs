/*
 * Manages the in-game context. Entry hooks the boot manager's force-end event and the multiplayer
 * disconnect event, and outside demo mode it sends the player to the start menu if the session is
 * not ready. A disconnect pauses the simulation unless the connection is being cancelled. Leaving
 * unhooks both events and returns a destroy task.
 */
using GFAsyncLib;
using GFContextLib;
using UnityEngine;

namespace Game
{
    public class InGameComponent : GFContextComponent
    {
        private bool _forceContextEnd;

        public InGameComponent()
            : base(new ActionTaskCount(0, 0, 1, 1, 0, 0), GFContextRunScope.eRunWhenEntered)
        {
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            // Cleared on each entry so a force-end from an earlier visit does not carry over.
            _forceContextEnd = false;
            ManagerSingleton<BootManager>.Instance.OnForceContextEnd += OnForceContextEnd;
            if (ManagerSingleton<GlobalData>.Instance.GameSetup.GameMode != eGameMode.Demo &&
                !ManagerSingleton<GlobalData>.Instance.Session.IsReady)
            {
                // After the start menu is requested, the force-end flag is set directly so this
                // visit is already treated as ending.
                Utils.GoToStartMenu(ContextSystem);
                OnForceContextEnd();
            }
            ManagerSingleton<MultiplayerManager>.Instance.onDisconnected += OnDisconnected;
            return base.Enter(aActionTask);
        }

        protected override GFAsyncTask Leave(uint aActionTask)
        {
            base.Leave(aActionTask);
          ManagerSingleton<MultiplayerManager>.Instance.onDisconnected -= OnDisconnected;
            ManagerSingleton<BootManager>.Instance.OnForceContextEnd -= OnForceContextEnd;
            return new DestroyTask(AsyncTaskMgr);
        }

        private void OnResourceAvailabilityChanged(bool amConstrained)
        {
            // Pauses only when resources are constrained, the context is not being force-ended and
            // the pause menu manager has no current context (uid 0); every other case unpauses the
            // simulation and refocuses any open pause menu.
            if (amConstrained && !_forceContextEnd &&
                ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().CurrentContextUid == 0)
            {
                PauseComponent.OnConstrainedPause();
            }
            else
            {
                ManagerSingleton<SimulationManager>.Instance.SetPause(false);
                if (UIScreenFactory.PauseMenuViewInstance != null)
                {
                    UIScreenFactory.PauseMenuViewInstance.Focus();
                }
            }
        }

        private void OnDisconnected()
        {
            // Only pause if not cancelling connection.
            if (ManagerSingleton<GlobalData>.Instance.DisconnectionStatus !=
                GlobalData.eDisconnectionStatus.CancelConnection)
            {
                ManagerSingleton<SimulationManager>.Instance.SetPause(true);
            }
        }

        private void OnForceContextEnd()
        {
            _forceContextEnd = true;
        }
    }
}
