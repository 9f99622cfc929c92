/*
 * Camera debug helpers that only work when the simulation manager exists and its DebugCamera flag
 * is set.
 */
using UnityEngine;
using System.Diagnostics;


public class CameraDebug
{
    private const string TAG = "CAMERA";

    public CameraDebug()
    {}

    private static bool IsDebug()
    {
        // Checks the manager for null first, so logging before it exists just returns.
        return (ManagerSingleton<SimulationManager>.Instance != null && ManagerSingleton<SimulationManager>.Instance.DebugCamera);
    }

    /// <summary>
    /// Because of the Conditional attributes, calls to these methods are removed from builds where
    /// none of the listed symbols is defined.
    /// </summary>
    [Conditional("UNITY_EDITOR"), Conditional("DEBUG_CAMERA_ON")]
    public static void Log(object message)
    {
        if(!IsDebug())
        {
            return;
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEBUG_CAMERA_ON")]
    public static void Log(bool condition, object message)
    {
        if(!IsDebug())
        {
            return;
        }
    }

    /// <summary>
    /// Warnings also survive in builds that only define DEBUG_WARNING_ENABLED.
    /// </summary>
    [Conditional("UNITY_EDITOR"), Conditional("DEBUG_CAMERA_ON"), Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(object message)
    {
        if(!IsDebug())
        {
            return;
        }
    }

    [Conditional("UNITY_EDITOR"), Conditional("DEBUG_CAMERA_ON"), Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(bool condition, object message)
    {
        if(!IsDebug())
        {
            return;
        }
    }

	[Conditional("UNITY_EDITOR"), Conditional("DEBUG_CAMERA_ON")]
	public static void SetInfo0(object message)
	{
		if(!IsDebug())
		{
			return;
		}
		
		// Clears info slot 0 on the debug HUD.
		ManagerSingleton<DebugHud>.Instance.Info.Reset(0);
	}

	[Conditional("UNITY_EDITOR"), Conditional("DEBUG_CAMERA_ON")]
	public static void AppendInfo0(object message)
	{
		if (!IsDebug())
		{
			return;
		}

		// Adds the message text to info slot 0, after anything already there.
		ManagerSingleton<DebugHud>.Instance.Info.Append(0, message.ToString());
	}
}
