/*
 * Measures frame time in unscaled real time, so DeltaTime ignores Time.timeScale; each Update
 * stores the gap since the previous Update or Start.
 */
using UnityEngine;

public class RealTime : UnityService<RealTime>
{
    public float DeltaTime { get { return _deltaTime; } }
    
    float _deltaTime;
    float _lastFrameRealtime = Time.realtimeSinceStartup;
    
    public override void Start()
    {
        _lastFrameRealtime = Time.realtimeSinceStartup;
    }
    
    public override void Update()
    {
        _deltaTime = Time.realtimeSinceStartup - _lastFrameRealtime;
        _lastFrameRealtime = Time.realtimeSinceStartup;
    }
}
