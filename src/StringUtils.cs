using UnityEngine;

/// <summary>
/// Fits texts to the width of their labels. A label's font size in pixels is its local scale
/// (NGUI 2 labels), and a glyph is taken to be about half as wide as the font size.
/// </summary>
public static class StringUtils
{
    /// <summary>
    /// Average glyph width as a share of the font size.
    /// </summary>
    private const float kAverageGlyphWidth = 0.5f;

    private const string kEllipsis = "...";

    /// <summary>
    /// The text as it fits in maxWidth pixels on the label: whole, or cut with "..." at the end.
    /// </summary>
    public static string GetTruncatedString(float maxWidth, UILabel label, string text)
    {
        if (string.IsNullOrEmpty(text) || GetTextSizeX(label, text) <= maxWidth)
        {
            return text;
        }

        for (int length = text.Length - 1; length > 0; length--)
        {
            string truncated = text.Substring(0, length).TrimEnd() + kEllipsis;
            if (GetTextSizeX(label, truncated) <= maxWidth)
            {
                return truncated;
            }
        }
        return kEllipsis;
    }

    /// <summary>
    /// Width in pixels of the label's text (its longest line).
    /// </summary>
    public static float GetLabelSizeX(UILabel label)
    {
        return GetTextSizeX(label, label.text);
    }

    private static float GetTextSizeX(UILabel label, string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return 0f;
        }

        int longestLine = 0;
        foreach (string line in text.Split('\n'))
        {
            if (line.Length > longestLine)
            {
                longestLine = line.Length;
            }
        }
        return longestLine * label.transform.localScale.x * kAverageGlyphWidth;
    }
}
