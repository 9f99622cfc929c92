/*
 * Collects terrain debug data in static lists: the corners of unrecognised triangles, converted to
 * world space, and a set of distinct colours, plus the last log message seen. Each public method
 * carries Conditional attributes, so calls to it are compiled out unless one of the listed symbols
 * is defined. Every method that checks IsDebug returns early unless the SimulationManager instance
 * exists with DebugTerrain set. SetTransform must run first, because AddUnknownVertex reads the
 * transform it stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class TerrainDebug
{
    const string TAG = "TERRAIN";
    private static Transform _terrainTransform;

    #region Log系

    /// <summary>
    /// Text of the most recent message that differed from the one before it, shared by Log and both
    /// LogWarning overloads.
    /// </summary>
    private static string _prevMsg = string.Empty;

    private static bool IsDebug()
    {
        return ManagerSingleton<SimulationManager>.Instance != null && ManagerSingleton<SimulationManager>.Instance.DebugTerrain;
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("TERRAIN_DEBUG_ON")]
    public static void Log(object message)
    {
        if (IsDebug() == false) return;
        // Repeating the same message leaves _prevMsg unchanged. ToString runs on every call, so a
        // null message throws here.
        if (message.ToString() != _prevMsg)
        {
            _prevMsg = message.ToString();
        }
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("TERRAIN_DEBUG_ON")]
    [Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(bool condition, object message)
    {
        if (IsDebug() == false) return;
        // A true condition counts as passing and leaves the stored message untouched.
        if (condition == false && message.ToString() != _prevMsg)
        {
            _prevMsg = message.ToString();
        }
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("TERRAIN_DEBUG_ON")]
    [Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogWarning(object message)
    {
        if (IsDebug() == false) return;
        if (message.ToString() != _prevMsg)
        {
            _prevMsg = message.ToString();
        }
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("TERRAIN_DEBUG_ON")]
    [Conditional("DEBUG_WARNING_ENABLED")]
    public static void LogError(bool condition, object message)
    {
        if (condition == false)
        {
        }
    }

    #endregion

    private static List<Vector3> _unknownVertices = new List<Vector3>();
    private static List<Color32> _unknownColor = new List<Color32>();

    [Conditional("UNITY_EDITOR")]
    [Conditional("TERRAIN_DEBUG_ON")]
    public static void AddUnknownVertex(Vector3 v1, Vector3 v2, Vector3 v3)
    {
        if (IsDebug() == false) return;
        // ローカル座標からワールド座標に変換
        _unknownVertices.Add(_terrainTransform.TransformPoint(v1));
        _unknownVertices.Add(_terrainTransform.TransformPoint(v2));
        _unknownVertices.Add(_terrainTransform.TransformPoint(v3));
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("TERRAIN_DEBUG_ON")]
    public static void DrawUnknownVertices()
    {
        if (IsDebug() == false) return;
        int count = _unknownVertices.Count;
        // Steps through the list one triangle at a time: with six stored points, i takes 0 and
        // then 3, drawing two outlines of three white edges each.
        for (int i = 0; i < count; i += 3)
        {
            Debug.DrawLine(_unknownVertices[i], _unknownVertices[i + 1], Color.white);
            Debug.DrawLine(_unknownVertices[i + 1], _unknownVertices[i + 2], Color.white);
            Debug.DrawLine(_unknownVertices[i + 2], _unknownVertices[i], Color.white);
        }
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("TERRAIN_DEBUG_ON")]
    public static void SetTransform(Transform transform)
    {
        if (IsDebug() == false) return;
        _terrainTransform = transform;
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("TERRAIN_DEBUG_ON")]
    public static void AddUnknownColor(Color32[] color)
    {
        if (IsDebug() == false) return;
        if (color != null)
        {
            int count = color.Length;
            for (int i = 0; i < count; i++)
            {
                // Contains checks each colour against the whole list, so a colour repeated within
                // one array or across calls is stored once.
                if (_unknownColor.Contains(color[i]) == false)
                {
                    _unknownColor.Add(color[i]);
                }
            }
        }
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("TERRAIN_DEBUG_ON")]
    public static void PrintUnknownColor()
    {
        if (IsDebug() == false) return;
        foreach (Color32 c in _unknownColor)
        {
        }
    }
}
