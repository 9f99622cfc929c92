/*
 * Static helpers for physics debugging: console logging, scene ray drawing, writing lines into
 * DebugHud info slots, and formatting numbers for display. Most methods carry Conditional
 * attributes, so calls to them, including evaluation of their arguments, are dropped unless the
 * calling code is compiled with UNITY_EDITOR or DEBUG_PHYSICS_ON defined, or DEBUG_WARNING_ENABLED
 * for the warning overloads. At run time they also need a SimulationManager instance with
 * DebugPhysics set, and the slot 0 and 1 HUD writers further need _showInfo. The slot 2
 * physics-info methods are not conditional and are gated by Cheats.ShowPhysicsInfo instead.
 */
using UnityEngine;

public class PhysicsDebug
{
	private const string TAG = "PHYSICS";
    
    /// <summary>
    /// This is the second run-time switch for the slot 0 and 1 HUD writers; both it and IsDebug
    /// must be true before they write anything.
    /// </summary>
    private static bool _showInfo;

    /// <summary>
    /// Holds the text of the last LogOnce message so a repeat can be told from a new one; it starts
    /// null, so a first message with non-null text counts as new.
    /// </summary>
    private static string _previousLogMsg = null;

    private static bool IsDebug()
    {
        // The null check comes first, so when no SimulationManager instance exists every gated
        // helper returns without reading DebugPhysics.
        return ManagerSingleton<SimulationManager>.Instance != null && ManagerSingleton<SimulationManager>.Instance.DebugPhysics;
    }
    
    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG_PHYSICS_ON")]
	public static void Log(bool condition, object message)
	{
        if (!IsDebug())
            return;
	}

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG_PHYSICS_ON")]
	public static void Log(object message)
	{
        if (!IsDebug())
            return;
	}

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG_PHYSICS_ON")]
    public static void LogOnce(object message)
    {
        if (!IsDebug())
            return;

        // message must be non-null because ToString is called on it; string inequality compares
        // text by value, so an equal message built as a different object still counts as a repeat.
        if (_previousLogMsg != message.ToString())
        {
            _previousLogMsg = message.ToString();
        }
    }

	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG_PHYSICS_ON"), System.Diagnostics.Conditional("DEBUG_WARNING_ENABLED")]
	public static void LogWarning(object message)
    {
	}

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG_PHYSICS_ON"), System.Diagnostics.Conditional("DEBUG_WARNING_ENABLED")]
	public static void LogWarning(bool condition, object message)
	{
	}

    [System.Diagnostics.Conditional("DEBUG_PHYSICS_ON"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir)
    {
        if (!IsDebug())
            return;
        
        UnityEngine.Debug.DrawRay(start, dir);
    }

    [System.Diagnostics.Conditional("DEBUG_PHYSICS_ON"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color)
    {
        if (!IsDebug())
            return;
        
        UnityEngine.Debug.DrawRay(start, dir, color);
    }

    [System.Diagnostics.Conditional("DEBUG_PHYSICS_ON"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void SetInfo0(object message)
    {
        if (!IsDebug() || !_showInfo)
            return;

        // SetInfo0 and AppendInfo0 both address HUD slot 0, just as the slot 1 pair uses slot 1
        // and the physics-info pair uses slot 2.
        ManagerSingleton<DebugHud>.Instance.Info.Reset(0);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG_PHYSICS_ON")]
    public static void AppendInfo0(object message)
    {
        if (!IsDebug() || !_showInfo)
            return;

        // appendOnce is fixed to false and the keyword to empty here, whereas AppendPhysicsInfo
        // forwards whatever the caller passes.
        ManagerSingleton<DebugHud>.Instance.Info.Append(0, message.ToString(), false, string.Empty);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG_PHYSICS_ON")]
    public static void SetInfo1(object message)
    {
        if (!IsDebug() || !_showInfo)
            return;

        ManagerSingleton<DebugHud>.Instance.Info.Reset(1);
    }

    [System.Diagnostics.Conditional("DEBUG_PHYSICS_ON"), System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void AppendInfo1(object message)
    {
        if (!IsDebug() || !_showInfo)
            return;

        ManagerSingleton<DebugHud>.Instance.Info.Append(1, message.ToString(), false, string.Empty);
    }

    public static void ResetPhysicsInfo()
    {
        // This method is not Conditional, so this check is its only gate and it runs in every
        // build.
        if (!Cheats.ShowPhysicsInfo)
            return;

        ManagerSingleton<DebugHud>.Instance.Info.Reset(2);
    }

    public static void AppendPhysicsInfo(object message, bool appendOnce = false, string appendOnceKeyword = "")
    {
        if (!Cheats.ShowPhysicsInfo)
            return;

        ManagerSingleton<DebugHud>.Instance.Info.Append(2, message.ToString(), appendOnce, appendOnceKeyword);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void LogPhysicsSpinDetail(object message, bool appendOnce = false, string appendOnceKeyword = "")
    {
        if (!Cheats.ShowPhysicsInfo)
            return;
    }

    public static string GetAngleStr(float angle)
    {
        // F2 rounds to two decimals using the current culture: 12.3 becomes "12.30°", and the
        // decimal separator can change with the locale.
        return angle.ToString("F2") + "°";
    }

    public static string GetPercentageStr(float percentage, bool absolute = false)
    {
        // With absolute set, the sign is dropped before scaling: -0.125 gives "12.50%" instead of
        // "-12.50%".
        if (absolute)
            percentage = UnityEngine.Mathf.Abs(percentage);

        return (percentage * 100f).ToString("F2") + "%";
    }

    public static string GetVectorStr(Vector3 v)
    {
        // Each component gets four decimals: (1, 0.5, -2) becomes "(1.0000, 0.5000, -2.0000)".
        return "(" + v.x.ToString("F4") + ", " + v.y.ToString("F4") + ", " + v.z.ToString("F4") + ")";
    }
}
