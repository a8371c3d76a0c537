/// <summary>
/// A service driven by Unity lifecycle calls: start, per-frame update, and pause or quit.
/// </summary>
public interface IUnityService
{
    bool IsPaused { get; }
    void Start();
    void Update();
    void OnApplicationPauseOrQuit(bool pause);
}
