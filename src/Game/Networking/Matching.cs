// Stand-in for online matchmaking. Matchmaking needs a server that cannot be had here, so a
// search never finds an opponent: it is not connected and stays idle.
using System;

namespace Game.Networking
{
    /// <summary>
    /// Looks for an opponent within a skill range with the same game and roster versions. No
    /// matchmaking server is reachable here, so nothing is ever found.
    /// </summary>
    public class Matching : IDisposable
    {
        public Matching(uint userIndex, uint minSkillRating, uint maxSkillRating, int gameVersion, int rosterVersion)
        {
            UnityEngine.Debug.Log("Matchmaking unavailable: not connected (no online server)");
        }

        public void End()
        {
        }

        public bool IsIdle()
        {
            return true;
        }

        public void Dispose()
        {
        }
    }
}
