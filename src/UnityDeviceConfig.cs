using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Device classes asset: parts of graphics device versions ("OpenGL ES 2.0"...) that mark a
/// device as low end, as needing blob shadows, or as not supported well.
/// </summary>
public class UnityDeviceConfig : ScriptableObject
{
	public List<string> LowEndDevices = new List<string>();
	public List<string> MidLevelBlobShadowDevices = new List<string>();
	public List<string> NotOptimizedDevices = new List<string>();
}
