/// <summary>
/// Checks of what the code takes for granted.
/// </summary>
public static class DebugTools
{
    /// <summary>
    /// A false condition logs the message as an error; the caller goes on.
    /// </summary>
    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            Logger.Log("Assertion failed: " + message, Logger.Level.Error);
        }
    }
}
