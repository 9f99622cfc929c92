using System.Globalization;

/// <summary>
/// Converts the game's units for display. The world is measured in yards and speeds in yards per
/// second. Distances are shown in yards (big unit) and feet (small unit), or in meters for both
/// when the profile's distance unit setting is Metric; wind in mph or km/h.
/// </summary>
public static class UnitConvertor
{
    #region Constants
    private const float kMetersPerYard = 0.9144f;
    private const float kFeetPerYard = 3f;
    private const float kSecondsPerHour = 3600f;
    private const float kYardsPerMile = 1760f;
    private const float kMetersPerKilometer = 1000f;

    private const string kYardsShort = "y";
    private const string kFeetShort = "ft";
    private const string kMetersShort = "m";
    private const string kYardsLong = "yards";
    private const string kFeetLong = "feet";
    private const string kMetersLong = "meters";
    private const string kMPH = "mph";
    private const string kKPH = "km/h";
    #endregion

    /// <summary>
    /// True when the profile shows distances in meters.
    /// </summary>
    public static bool IsMetric()
    {
        return UnityService<PersistentManager>.Instance.ProfileSetting != null &&
               UnityService<PersistentManager>.Instance.ProfileSetting.DistanceUnit == Setting.DistanceUnitValues.Metric;
    }

    #region Conversions
    /// <summary>
    /// The distance in yards that is shown as range in the current big unit: 200 gives 200
    /// yards, or 218.7 yards (200 meters) in metric.
    /// </summary>
    public static float GetActualRange(int range)
    {
        return IsMetric() ? range / kMetersPerYard : range;
    }

    public static float FeetToYards(float feet)
    {
        return feet / kFeetPerYard;
    }

    public static float ToFeet(float yards)
    {
        return yards * kFeetPerYard;
    }

    public static float MPHToYardsPerSecond(float mph)
    {
        return mph * kYardsPerMile / kSecondsPerHour;
    }

    /// <summary>
    /// Yards per second to kilometers per hour.
    /// </summary>
    public static float ToKPH(float yardsPerSecond)
    {
        return yardsPerSecond * kMetersPerYard * kSecondsPerHour / kMetersPerKilometer;
    }
    #endregion

    #region Display strings
    /// <summary>
    /// e.g. "250y" or "228.6m" (format "F1").
    /// </summary>
    public static string ToBigUnitDistanceShortString(float yards, string format)
    {
        return IsMetric() ? Format(yards * kMetersPerYard, format) + kMetersShort : Format(yards, format) + kYardsShort;
    }

    /// <summary>
    /// e.g. "250 yards" or "228.6 meters".
    /// </summary>
    public static string ToBigUnitDistanceLongString(float yards, string format)
    {
        return IsMetric() ? Format(yards * kMetersPerYard, format) + " " + kMetersLong : Format(yards, format) + " " + kYardsLong;
    }

    /// <summary>
    /// e.g. "12.0ft" or "3.7m".
    /// </summary>
    public static string ToSmallUnitDistanceShortString(float yards, string format)
    {
        return IsMetric() ? Format(yards * kMetersPerYard, format) + kMetersShort : Format(ToFeet(yards), format) + kFeetShort;
    }

    /// <summary>
    /// e.g. "12.0 feet" or "3.7 meters".
    /// </summary>
    public static string ToSmallUnitDistanceLongString(float yards, string format)
    {
        return IsMetric() ? Format(yards * kMetersPerYard, format) + " " + kMetersLong : Format(ToFeet(yards), format) + " " + kFeetLong;
    }

    /// <summary>
    /// A wind force in yards per second, e.g. "9 mph" or "14 km/h".
    /// </summary>
    public static string ToWindForceString(float yardsPerSecond)
    {
        return IsMetric()
            ? Format(ToKPH(yardsPerSecond), "F0") + " " + kKPH
            : Format(yardsPerSecond * kSecondsPerHour / kYardsPerMile, "F0") + " " + kMPH;
    }

    /// <summary>
    /// A ratio as a whole percentage: 0.55 gives "55%".
    /// </summary>
    public static string ToPercentageString(float ratio)
    {
        return ratio.ToPercentageString();
    }
    #endregion

    private static string Format(float value, string format)
    {
        return value.ToString(format, CultureInfo.InvariantCulture);
    }
}
