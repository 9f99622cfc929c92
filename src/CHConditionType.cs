/// <summary>
///     The enumeration of clubhouse condition types.
/// </summary>
public enum CHConditionType
{
    // Holes completed
    HolesCompleted,

    // Stars collected
    StarsCollected,

    // Entry fee
    RegistrationFee,

    /// <summary>
    /// COUNT is 3, the number of condition types; keep it last.
    /// </summary>
    COUNT
}
