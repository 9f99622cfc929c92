using System;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;

/// <summary>
/// Names of enum values for display, and the validity of the equipment and power-up types.
/// </summary>
public static class EnumExtension
{
    /// <summary>
    /// The [Description] of the value, or its name when it has none.
    /// </summary>
    public static string ToDescription(this Enum value)
    {
        string name = value.ToString();
        FieldInfo field = value.GetType().GetField(name);
        if (field != null)
        {
            DescriptionAttribute description = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
            if (description != null)
            {
                return description.Description;
            }
        }
        return name;
    }

    /// <summary>
    /// Display name of the power-up: its type's name in words ("NoWindNoLie" is "No Wind No Lie").
    /// </summary>
    public static string ToName(this PowerUpType powerUpType)
    {
        return Regex.Replace(powerUpType.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
    }

    /// <summary>
    /// The cup size in full, e.g. "Medium cup".
    /// </summary>
    public static string ToLongDescription(this LevelInfo.Size size)
    {
        return size + " cup";
    }

    /// <summary>
    /// The wind strength in full, e.g. "Light wind"; NoWind is "No wind".
    /// </summary>
    public static string ToLongDescription(this LevelInfo.WindSpeed windSpeed)
    {
        return windSpeed == LevelInfo.WindSpeed.NoWind ? "No wind" : windSpeed + " wind";
    }

    /// <summary>
    /// A real club: neither None nor COUNT.
    /// </summary>
    public static bool IsValid(this ClubType clubType)
    {
        return clubType > ClubType.None && clubType < ClubType.COUNT;
    }

    /// <summary>
    /// A real ball: neither None nor COUNT.
    /// </summary>
    public static bool IsValid(this BallType ballType)
    {
        return ballType > BallType.None && ballType < BallType.COUNT;
    }

    /// <summary>
    /// A real power-up: from 0 to COUNT - 1 (None is -1).
    /// </summary>
    public static bool IsValid(this PowerUpType powerUpType)
    {
        return powerUpType >= PowerUpType.PowerShot && powerUpType < PowerUpType.COUNT;
    }
}
