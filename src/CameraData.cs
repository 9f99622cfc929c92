/*
 * Snapshot of a camera transform in world and local space. Saved marks whether it holds data.
 */
using UnityEngine;


public class CameraData
{
	public bool Saved;
	public Vector3 Position = Vector3.zero;
	public Quaternion Rotation = Quaternion.identity;
	public Vector3 LocalPosition = Vector3.zero;
	public Quaternion LocalRotation = Quaternion.identity;
	public Vector3 LocalScale = Vector3.zero;
	
	/// <summary>
	/// Returns every field to its initializer value, including zero scale, and clears Saved.
	/// </summary>
	public void Reset()
	{
		Saved = false;
		Position = Vector3.zero;
		Rotation = Quaternion.identity;
		LocalPosition = Vector3.zero;
		LocalRotation = Quaternion.identity;
		LocalScale = Vector3.zero;
	}
}
