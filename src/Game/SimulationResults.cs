using System;

namespace Game
{
    /// <summary>
    /// Base of the per-game result counters (batting, pitching, fielding). T is the concrete
    /// result type, so game statistics can pick a result list by type.
    /// </summary>
    [Serializable]
    public abstract class SimulationResults<T> where T : SimulationResults<T>
    {
    }
}
