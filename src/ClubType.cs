/// <summary>
///     The enumeration of club types.
/// </summary>
public enum ClubType
{
    None,
    club_01,
    club_02,
    club_03,
    club_04,
    club_05,
    /// <summary>
    /// COUNT is last and equals 6, counting None and five clubs.
    /// </summary>
    COUNT,
}
