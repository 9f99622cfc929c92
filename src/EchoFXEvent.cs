using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of timed effect events, allocated once by EchoCoreManager and run each frame: an event
/// is taken from the pool, runs its action when its delay is over and goes back to the pool.
/// </summary>
public class EchoFXEvent
{
    private static List<EchoFXEvent> _pool = new List<EchoFXEvent>();
    private static List<EchoFXEvent> _active = new List<EchoFXEvent>();
    private static bool _dynamicAdd;

    private float _triggerTime;
    private System.Action _action;

    /// <summary>
    /// Fills the pool with count events; with dynamicAdd the pool grows when it runs dry.
    /// </summary>
    public static void PoolAlloc(int count, bool dynamicAdd)
    {
        _dynamicAdd = dynamicAdd;
        _pool.Clear();
        _active.Clear();
        for (int i = 0; i < count; i++)
        {
            _pool.Add(new EchoFXEvent());
        }
    }

    /// <summary>
    /// Runs the events whose time has come and returns them to the pool.
    /// </summary>
    public static void ProcessAllInUpdate()
    {
        for (int i = _active.Count - 1; i >= 0; i--)
        {
            EchoFXEvent fxEvent = _active[i];
            if (Time.time >= fxEvent._triggerTime)
            {
                _active.RemoveAt(i);
                _pool.Add(fxEvent);
                fxEvent._action();
            }
        }
    }
}
