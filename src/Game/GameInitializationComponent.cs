using GFAsyncLib;
using GFContextLib;

namespace Game
{
    /// <summary>
    /// Sets the game up (players, lineups, network ids) and plays the intro wipe; entering is done
    /// when the wipe has opened on the field.
    /// </summary>
    public class GameInitializationComponent : GFContextComponent
    {
        public GameInitializationComponent()
            : base(new ActionTaskCount(0, 0, 1, 0, 0, 0), (GFContextRunScope)0)
        {
        }

        protected override GFAsyncTask Enter(uint aActionTask)
        {
            base.Enter(aActionTask);

            GFMasterAsyncTask initializationTask = new GFMasterAsyncTask(AsyncTaskMgr);
            ManagerSingleton<BallGameModel>.Instance.PlayIntroAnim(() => initializationTask.TerminateTask(true));
            return initializationTask;
        }
    }
}
