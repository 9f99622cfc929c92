using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide switches asset.
/// </summary>
public class UnityGameConfig : ScriptableObject
{
	/// <summary> Purchases are validated with the server before delivery. </summary>
	public bool ValidateIAP = true;
	/// <summary> Shaders that must be looked up again to work on Metal. </summary>
	public List<string> ShadersNotWorkingOnMetal = new List<string>();
}
