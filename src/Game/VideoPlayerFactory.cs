using System;
using GameFramework.VideoPlayer;

namespace Game
{
    /// <summary>
    /// Makes the video player of the platform the game runs on.
    /// </summary>
    public static class VideoPlayerFactory
    {
        public static IVideoPlayer CreateVideoPlayer()
        {
            return new StoppableVideoPlayer();
        }

        /// <summary>
        /// The player of a platform without full-screen video: nothing plays, and a stop is
        /// reported as the end of the video on the next update.
        /// </summary>
        private class StoppableVideoPlayer : IVideoPlayer
        {
            public event Action OnPlayCompleted = delegate { };

            private bool _stopRequested;

            public void Execute(float deltaTime)
            {
                if (_stopRequested)
                {
                    _stopRequested = false;
                    OnPlayCompleted();
                }
            }

            public void Stop()
            {
                _stopRequested = true;
            }
        }
    }
}
