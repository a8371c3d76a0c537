using System;
using GameFramework;

namespace Game.Leaderboard
{
    /// <summary>
    /// A request to the platform's leaderboard service. No leaderboard service is available here,
    /// so every request fails on its first run with ErrorCode kServiceUnavailable and returns no
    /// data.
    /// </summary>
    public abstract class LeaderboardServiceTask : Task, IDisposable
    {
        /// <summary>
        /// The error reported when no leaderboard service can be reached.
        /// </summary>
        public const uint kServiceUnavailable = 0x80070005;

        private Status _status = Status.None;

        /// <summary>
        /// None until the task has run, then Failed.
        /// </summary>
        public Status Status
        {
            get { return _status; }
        }

        public uint ErrorCode { get; private set; }

        protected override Status DoExecute(float deltaTime)
        {
            ErrorCode = kServiceUnavailable;
            _status = Status.Failed;
            return _status;
        }

        public void Dispose()
        {
        }
    }
}
