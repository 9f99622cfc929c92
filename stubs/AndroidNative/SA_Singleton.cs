// Stand-in for Stan's Assets Android Native (SA_Singleton<T>): the plug-in's scene-wide singletons.
using UnityEngine;

/// <summary>
/// A MonoBehaviour of which one instance lives on its own object, made on first use and kept
/// across level loads.
/// </summary>
public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    /// <summary>
    /// The one instance, made on first use.
    /// </summary>
    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject owner = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(owner);
                _instance = owner.AddComponent<T>();
            }
            return _instance;
        }
    }
}
