// Stand-in for the online guest connection. Online play needs a server that cannot be had here,
// so a guest never gets connected and the connection stays idle.
using System;

namespace Game.Networking
{
    /// <summary>
    /// Joins an online game. No server is reachable here, so it is never connected and always
    /// idle.
    /// </summary>
    public class Client : IDisposable
    {
        public bool Ranked { get; private set; }

        public void Start()
        {
        }

        public void Update()
        {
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
