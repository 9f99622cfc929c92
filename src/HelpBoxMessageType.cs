/// <summary>
/// Severity levels for a help box message, from None through Error, numbered 0 to 3 in order.
/// </summary>
public enum HelpBoxMessageType
{
    None,
    Info,
    Warning,
    Error
}
