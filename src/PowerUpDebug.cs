/*
 * Log calls compile away unless DEBUG_POWERUP_ON is defined; the body does nothing.
 */
using System.Diagnostics;

public class PowerUpDebug
{
    [Conditional("DEBUG_POWERUP_ON")]
    public static void Log(object message)
    {
    }
}
