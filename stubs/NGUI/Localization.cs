// Stand-in for NGUI: Localization, which looks up texts by key (no language files ship here).
using UnityEngine;

/// <summary>
/// Looks up the texts of the interface by key. No language file ships here, so every key
/// reads as itself, as NGUI shows a key that its language lacks.
/// </summary>
public class Localization : MonoBehaviour
{
    private static Localization _instance;

    /// <summary>
    /// Language of the texts.
    /// </summary>
    public string currentLanguage = "English";

    /// <summary>
    /// The one Localization, found in the scene or made on a GameObject kept across loads.
    /// </summary>
    public static Localization instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Object.FindObjectOfType(typeof(Localization)) as Localization;
                if (_instance == null)
                {
                    GameObject go = new GameObject("_Localization");
                    Object.DontDestroyOnLoad(go);
                    _instance = go.AddComponent<Localization>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Text of <paramref name="key"/> in the current language; the key itself when there is none.
    /// </summary>
    public static string Get(string key)
    {
        return key;
    }
}

/// <summary>
/// The game calls Get both on the class and on <see cref="Localization.instance"/> (NGUI's later
/// and earlier forms); C# can't hold both as members, so the instance form is this extension.
/// </summary>
public static class LocalizationInstanceGet
{
    /// <summary>
    /// Text of <paramref name="key"/> in the current language, as <see cref="Localization.Get"/>.
    /// </summary>
    public static string Get(this Localization localization, string key)
    {
        return Localization.Get(key);
    }
}
