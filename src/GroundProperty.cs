using System;
using UnityEngine;

/// <summary>
/// One kind of ground of a course (green, fairway, bunker...): the terrain vertex colours painted
/// with it and how the ball behaves on it.
/// </summary>
[Serializable]
public class GroundProperty
{
	/// <summary> Terrain vertex colours that mark this ground. </summary>
	public Color[] VertexColors;
	/// <summary> How the ball bounces and rolls on this ground. </summary>
	public GroundSetting Setting = new GroundSetting();
	/// <summary> The ball may roll on this ground (false for water, trunks...). </summary>
	public bool CanRoll = true;
}
