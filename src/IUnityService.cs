/// <summary>
/// Service contract that follows Unity-style lifecycle calls: start, update, pause, unpause and
/// quit, plus a paused flag.
/// </summary>
public interface IUnityService
{
    bool IsPaused { get; }

    void Start();
    void Update();
    void OnApplicationPauseOrQuit();
    void OnApplicationPause();
    void OnApplicationUnpause();
    void OnApplicationQuit();
}
