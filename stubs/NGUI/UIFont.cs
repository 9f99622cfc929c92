// Stand-in for NGUI: UIFont, a bitmap font (it measures text with a fixed glyph width; nothing is drawn).
using UnityEngine;

/// <summary>
/// A font; text is measured as if each glyph were half as wide as a line is high.
/// </summary>
public class UIFont : MonoBehaviour
{
    /// <summary>
    /// How symbols in text are shown.
    /// </summary>
    public enum SymbolStyle
    {
        None
    }

    /// <summary>
    /// Size of <paramref name="text"/> printed with this font, in lines (1 = the font's height).
    /// </summary>
    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
    {
        string[] lines = (text ?? "").Split('\n');
        int longest = 0;
        foreach (string line in lines)
            longest = Mathf.Max(longest, line.Length);
        return new Vector2(longest * 0.5f, lines.Length);
    }
}
