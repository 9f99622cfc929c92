using System.Globalization;
using System.Text;

/// <summary>
/// Number formats of the menus: thousands separated by commas, thousands as "K", percentages.
/// </summary>
public static class NumberExtension
{
    /// <summary>
    /// 1234567 gives "1,234,567"; -1234 gives "-1,234".
    /// </summary>
    public static string AddCommaBetweenThousand(this int value)
    {
        return ((long)value).AddCommaBetweenThousand(null);
    }

    /// <summary>
    /// As for int; separator replaces the comma when it is not null.
    /// </summary>
    public static string AddCommaBetweenThousand(this long value, string separator)
    {
        return value.ToString(CultureInfo.InvariantCulture).AddCommaBetweenThousand(separator);
    }

    /// <summary>
    /// Puts commas between the thousands of the first number in an already formatted text, e.g.
    /// "$1999.99" gives "$1,999.99". The rest of the text is kept.
    /// </summary>
    public static string AddCommaBetweenThousand(this string text)
    {
        return text.AddCommaBetweenThousand(null);
    }

    /// <summary>
    /// 1000 gives "1K", 1500 "1.5K", 999 "999".
    /// </summary>
    public static string GetThousandValueText(this int value)
    {
        if (value < 1000 && value > -1000)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
        return (value / 1000f).ToString("0.#", CultureInfo.InvariantCulture) + "K";
    }

    /// <summary>
    /// A ratio as a whole percentage: 0.25 gives "25%".
    /// </summary>
    public static string ToPercentageString(this float ratio)
    {
        return (ratio * 100f).ToString("F0", CultureInfo.InvariantCulture) + "%";
    }

    private static string AddCommaBetweenThousand(this string text, string separator)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        int start = 0;
        while (start < text.Length && !char.IsDigit(text[start]))
        {
            start++;
        }
        int end = start;
        while (end < text.Length && char.IsDigit(text[end]))
        {
            end++;
        }

        string digits = text.Substring(start, end - start);
        StringBuilder grouped = new StringBuilder();
        for (int i = 0; i < digits.Length; i++)
        {
            if (i > 0 && (digits.Length - i) % 3 == 0)
            {
                grouped.Append(separator ?? ",");
            }
            grouped.Append(digits[i]);
        }
        return text.Substring(0, start) + grouped + text.Substring(end);
    }
}
