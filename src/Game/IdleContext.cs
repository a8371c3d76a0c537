/*
 * Waits for any key press; during active play phases it ends itself, pauses the simulation and
 * opens the pause menu.
 */
using GFAsyncLib;
using GFContextLib;

namespace Game
{
    public class IdleContext : GFContext
    {
        public IdleContext(GFAsyncTaskMgr aAsyncTaskMgr) : base(aAsyncTaskMgr)
        {
            AddContextComponent( new AnyKey(OnActive));
        }

        void OnActive()
        {
            // In any other game state the key press is ignored.
            if (ManagerSingleton<BallGameModel>.Instance.State == eBallGameState.Play ||
                ManagerSingleton<BallGameModel>.Instance.State == eBallGameState.Outro ||
                ManagerSingleton<BallGameModel>.Instance.State == eBallGameState.Intro ||
                ManagerSingleton<BallGameModel>.Instance.State == eBallGameState.BetweenHalfInning)
            {
                ContextMgr.RequestContextEnd();
                ManagerSingleton<SimulationManager>.Instance.SetPause(true);
                // Requests the pause menu context with argument 0 and no device.
                ContextSystem.GetContextMgr<PauseMenuFlowContextMgr>().RequestContextTransition((uint)PauseMenuFlowContextMgr.ContextUid.ePauseMenuContext, (uint)0, null, true);
            }
        }
    }
}
