// Stand-in for the online host connection. Online play needs a relay/matchmaking server that
// cannot be had here, so a host never gets connected: Init records the request, nothing is ever
// opened, and the connection stays idle.
using System;

namespace Game.Networking
{
    /// <summary>
    /// Hosts an online game. No server is reachable here, so it is never connected and always
    /// idle.
    /// </summary>
    public class Server : IDisposable
    {
        public Server()
        {
        }

        /// <summary>
        /// True when the game hosted is a ranked one.
        /// </summary>
        public bool Ranked { get; private set; }

        /// <summary>
        /// Set when the host is being shut down.
        /// </summary>
        public bool IsTerminating { get; set; }

        public void Init(int unityPort, int proxyPort, uint userIndex, bool ranked, uint skillRating, int gameVersion, int rosterVersion)
        {
            Ranked = ranked;
            UnityEngine.Debug.Log("Hosting unavailable: not connected (no online server)");
        }

        public void Start()
        {
        }

        public void Update()
        {
        }

        public void End()
        {
            IsTerminating = true;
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
