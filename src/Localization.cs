using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the interface by key, in the language of the profile's settings. The texts of a
/// language ship as Resources/Localization/&lt;Language&gt;.json, one object of key to text; a
/// language without a file reads English, and a key without a text reads as itself.
/// </summary>
public class Localization
{
    private const string kTextsPath = "Localization/";
    private const string kDefaultLanguage = "English";

    private static Localization _instance;

    private string _loadedLanguage;
    private Dictionary<string, object> _texts = new Dictionary<string, object>();

    /// <summary>
    /// The one Localization.
    /// </summary>
    public static Localization instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Localization();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Name of the profile's language (a SystemLanguage name, e.g. "French"); the device's until the
    /// profile is loaded.
    /// </summary>
    public string currentLanguage
    {
        get
        {
            // Before the profile loads, the device's language, which a new profile starts with.
            Setting setting = UnityService<PersistentManager>.Instance.ProfileSetting;
            return (setting != null ? setting.Language : Application.systemLanguage).ToString();
        }
    }

    /// <summary>
    /// Text of the key in the profile's language; the key itself when that language has no text
    /// for it.
    /// </summary>
    public static string Get(string key)
    {
        return instance.Lookup(key);
    }

    private string Lookup(string key)
    {
        string language = currentLanguage;
        if (language != _loadedLanguage)
        {
            Load(language);
        }

        object text;
        if (key != null && _texts.TryGetValue(key, out text) && text is string)
        {
            return (string)text;
        }
        return key;
    }

    private void Load(string language)
    {
        TextAsset asset = Resources.Load(kTextsPath + language, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            asset = Resources.Load(kTextsPath + kDefaultLanguage, typeof(TextAsset)) as TextAsset;
        }

        Dictionary<string, object> texts = asset != null ? MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object> : null;
        _texts = texts ?? new Dictionary<string, object>();
        _loadedLanguage = language;
    }
}

/// <summary>
/// The game calls Get both on the class and on <see cref="Localization.instance"/>; C# can't hold
/// both forms as members, so the instance form is this extension.
/// </summary>
public static class LocalizationInstanceGet
{
    /// <summary>
    /// Text of the key in the profile's language, as <see cref="Localization.Get"/>.
    /// </summary>
    public static string Get(this Localization localization, string key)
    {
        return Localization.Get(key);
    }
}
