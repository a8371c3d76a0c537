namespace GameFramework.VideoPlayer
{
    /// <summary>
    /// A full-screen video: Execute advances it each frame, OnPlayCompleted is raised when it ends.
    /// </summary>
    public interface IVideoPlayer
    {
        event System.Action OnPlayCompleted;

        void Execute(float deltaTime);

        void Stop();
    }
}
