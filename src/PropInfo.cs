/*
 * Serializable data for one map prop: its position, scale and sprite names.
 */
using UnityEngine;

[System.Serializable]
public class PropInfo
{
	public Vector3 PropPosition;
    public Vector3 PropScale;
	public string PropSprite;
	public string PropShadowSprite;

}
