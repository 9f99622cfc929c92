using UnityEngine;

/// <summary>
/// Base of the game's persistent services: one instance per type, held by its own GameObject that
/// survives scene loads. The engine calls Start, Update and the application messages on it like
/// on any MonoBehaviour.
/// </summary>
public abstract class UnityService<T> : MonoBehaviour, IUnityService where T : UnityService<T>
{
    private static T _instance;

    private bool _isPaused;

    /// <summary>
    /// The service; it is created on the first read when Instantiate was not called before.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                Instantiate();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    /// <summary>
    /// Creates the service now, on a GameObject named after its type, unless it already exists.
    /// </summary>
    public static void Instantiate()
    {
        if (_instance == null)
        {
            GameObject serviceObject = new GameObject(typeof(T).Name);
            DontDestroyOnLoad(serviceObject);
            _instance = serviceObject.AddComponent<T>();
        }
    }

    /// <summary>
    /// True between the application's pause and its unpause.
    /// </summary>
    public bool IsPaused
    {
        get { return _isPaused; }
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Called both when the application is paused and when it quits.
    /// </summary>
    public virtual void OnApplicationPauseOrQuit()
    {
    }

    public virtual void OnApplicationPause()
    {
    }

    public virtual void OnApplicationUnpause()
    {
    }

    /// <summary>
    /// The engine's quit message; an override that does not call it skips OnApplicationPauseOrQuit.
    /// </summary>
    public virtual void OnApplicationQuit()
    {
        OnApplicationPauseOrQuit();
    }

    /// <summary>
    /// The engine's pause message, split into pause and unpause.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        _isPaused = pause;
        if (pause)
        {
            OnApplicationPause();
            OnApplicationPauseOrQuit();
        }
        else
        {
            OnApplicationUnpause();
        }
    }
}
