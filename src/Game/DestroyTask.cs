using GFAsyncLib;

namespace Game
{
    /// <summary>
    /// Tears the game on the field down as the in-game context is left: once every peer has
    /// reached its barrier, the model unsets itself; the task is done when that has completed.
    /// </summary>
    public class DestroyTask : GFAsyncTask
    {
        public DestroyTask(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr, Status.eActive)
        {
            ManagerSingleton<BallGameModel>.Instance.OnUnsetupCompleted += OnUnsetupCompleted;
            MultiplayerManager.NewBarrier(MultiplayerManager.BarrierId.DestroyTask, o => ManagerSingleton<BallGameModel>.Instance.Unsetup());
        }

        private void OnUnsetupCompleted()
        {
            ManagerSingleton<BallGameModel>.Instance.OnUnsetupCompleted -= OnUnsetupCompleted;
            SetDone();
        }
    }
}
