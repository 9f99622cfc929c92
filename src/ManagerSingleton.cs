using UnityEngine;

/// <summary>
/// Base of the scene managers: the object registers itself when it wakes and unregisters when it
/// is destroyed. An unregistered one is looked up in the scene, so Instance is null only in a scene
/// that holds none.
/// </summary>
public class ManagerSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    /// <summary>
    /// The registered manager, or the one found in the scene, or null. Setting null lets the next
    /// one that wakes register.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
        set { _instance = value; }
    }

    /// <summary>
    /// Registers this object; the one that woke last is the instance.
    /// </summary>
    protected virtual void Awake()
    {
        _instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
