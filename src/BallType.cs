/// <summary>
///     The enumeration of ball types.
/// </summary>
public enum BallType
{
    None,
    ball_01,
    ball_02,
    ball_03,
    ball_04,
    ball_05,
    /// <summary>
    /// COUNT is last and equals 6, counting None and five balls.
    /// </summary>
    COUNT,
}
