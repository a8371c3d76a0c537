using Game;

/// <summary>
/// Answers whether the game is paused or loading, for the objects that stop meanwhile.
/// </summary>
public static class GameFlowManager
{
    /// <summary>
    /// True while the simulation is paused.
    /// </summary>
    public static bool IsPaused()
    {
        return ManagerSingleton<SimulationManager>.IsValid() && ManagerSingleton<SimulationManager>.Instance.IsPaused;
    }

    /// <summary>
    /// True while a loading screen context is up.
    /// </summary>
    public static bool IsLoading()
    {
        return ManagerSingleton<BootManager>.IsValid() && ManagerSingleton<BootManager>.Instance.GameContextSystem != null &&
               ManagerSingleton<BootManager>.Instance.GameContextSystem.GetContextMgr<LoadingFlowContextMgr>().CurrentContextUid != 0;
    }
}
