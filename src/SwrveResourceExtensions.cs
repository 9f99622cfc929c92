/*
 * Reads Swrve resource attributes after checking their trimmed string form. GetUid and
 * GetResourceClass return the trimmed uid or item_class value, or null when it is absent.
 */
using Swrve;
using Swrve.ResourceManager;

public static class SwrveResourceExtensions
{
    public static string GetUid(this SwrveResource res)
    {
        string val;
        if(res.TryGetAttribute<string>("uid", null, out val))
        {
            return val.Trim();
        }

        return null;
    }

    public static string GetResourceClass(this SwrveResource res)
    {
        string val;
        if(res.TryGetAttribute<string>("item_class", null, out val))
        {
            return val.Trim();
        }

        return null;
    }

    public static bool TryGetAttribute<T>(this SwrveResource res, string key, T defaultValue, out T value)
    {
        string defVal = res.GetAttribute<string>(key, string.Empty).Trim();
        // An empty value or the "#DEFAULT#" marker, after trimming, yields defaultValue and false.
        // For example, " #DEFAULT# " counts as unset. Any other value is read again as T.
        if(string.IsNullOrEmpty(defVal) || defVal == "#DEFAULT#")
        {
            value = defaultValue;
            return false;
        }

        value = res.GetAttribute<T>(key, defaultValue);
        return true;
    }
}
