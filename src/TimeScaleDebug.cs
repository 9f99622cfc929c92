/*
 * Both Log overloads are dropped at compile time unless DEBUG_TIMESCALE_ON is defined, and neither
 * writes output.
 */
using UnityEngine;
using System.Diagnostics;

public class TimeScaleDebug
{
    const string TAG = "TIMESCALE";

    [Conditional("DEBUG_TIMESCALE_ON")]
    public static void Log(object message)
    {
    }

    [Conditional("DEBUG_TIMESCALE_ON")]
    public static void Log(bool condition, object message)
    {
        if(!condition)
            return;
    }
}
