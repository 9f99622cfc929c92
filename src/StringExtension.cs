using System;
using System.Globalization;

/// <summary>
/// Conversions of texts read from the server, the analytics parameters and the bundle paths.
/// </summary>
public static class StringExtension
{
    /// <summary>
    /// The text as an int; throws FormatException or OverflowException when it is not one.
    /// </summary>
    public static int ToInt(this string text)
    {
        return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The text as a float, with '.' as decimal point; throws FormatException when it is not one.
    /// </summary>
    public static float ToFloat(this string text)
    {
        return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The enum value named by the text, ignoring case; throws ArgumentException for an unknown
    /// name.
    /// </summary>
    public static T ToEnum<T>(this string text) where T : struct
    {
        return (T)Enum.Parse(typeof(T), text, true);
    }

    /// <summary>
    /// The bundle name of an asset path: its last part, e.g. "Levels/Course1/Level_01.unity" gives
    /// "Level_01.unity".
    /// </summary>
    public static string GetBundleName(this string path)
    {
        int slash = path.LastIndexOfAny(new char[] { '/', '\\' });
        return slash < 0 ? path : path.Substring(slash + 1);
    }
}
