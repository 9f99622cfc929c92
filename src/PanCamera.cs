/*
 * Fixed camera holding the start and end field of view that PanCameraState zooms between.
 */
using UnityEngine;

public class PanCamera : FixedCamera
{
	public float StartFOV = 20.0f;
	public float EndFOV = 5.0f;
}
