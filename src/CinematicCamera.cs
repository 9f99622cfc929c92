using UnityEngine;

/// <summary>
/// Base for cameras that run a timed shot on a target.
/// </summary>
public abstract class CinematicCamera : MonoBehaviour 
{
	
	// Start and end the sequence with a specific time
	public abstract void StartSequence(float time, Transform target);
	public abstract void StopSequence();
	
	protected float followDistance;
	protected Transform followTarget;
}
