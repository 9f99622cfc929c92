/*
 * Saves a camera's field of view and writes it back later; Reset sets the stored value to zero.
 */
using UnityEngine;


public class CameraSetting
{
	public float FieldOfView;
	
	public void Save(Camera cam)
	{
		FieldOfView = cam.fieldOfView;
	}
	
	public void Restore(Camera cam)
	{
		cam.fieldOfView = FieldOfView;
	}
	
	public void Reset()
	{
		FieldOfView = 0;
	}
}
