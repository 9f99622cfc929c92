using System.Collections;

/// <summary>
/// Reads values of untyped dictionaries (push notification payloads).
/// </summary>
public static class DictionaryExtensions
{
    /// <summary>
    /// The value under key as a string, or defaultValue when the key is missing or null.
    /// </summary>
    public static string GetIDictionaryString(this IDictionary dictionary, string key, string defaultValue)
    {
        if (dictionary == null || !dictionary.Contains(key) || dictionary[key] == null)
        {
            return defaultValue;
        }
        return dictionary[key].ToString();
    }
}
