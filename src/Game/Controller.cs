using System;

namespace Game
{
    /// <summary>
    /// Base of the controllers that decide what a ball, pitcher, batter, fielder or runner does
    /// (user input, AI or network).
    /// </summary>
    public abstract class Controller : IDisposable
    {
        /// <summary>
        /// Releases what the controller subscribed to.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Gets the controller ready for a new play.
        /// </summary>
        public virtual void Reset()
        {
        }
    }
}
