using System;
using UnityEngine;

public class CameraShake
{
	// Multiplier value used to lower pitch and yaw shake effects
	private const float kMultiplier = 0.2f;
	private float _intensity = 0;
	private float _decay = 0;
	
	public void Update(Transform camTransform)
	{
			if(_intensity > 0)
			{
				camTransform.position += UnityEngine.Random.insideUnitSphere * _intensity;
	
	            // Adds noise directly to quaternion components without normalising, so the result
	            // is only an approximate rotation.
	            camTransform.rotation = new Quaternion(
		            camTransform.rotation.x + UnityEngine.Random.Range(-_intensity, _intensity) * kMultiplier,
		            camTransform.rotation.y + UnityEngine.Random.Range(-_intensity, _intensity) * kMultiplier,
		            camTransform.rotation.z + UnityEngine.Random.Range(-_intensity, _intensity) * kMultiplier,
		            camTransform.rotation.w + UnityEngine.Random.Range(-_intensity, _intensity) * kMultiplier);

        // Decay is per frame, not per second, so shake length depends on frame rate; e.g.
        // intensity 1, decay 0.1 lasts ten frames.
        _intensity -= _decay;
        }
	}
	
	// Assigns the intensity of the cam shake and its decay per frame.
	public void SetCamShake(float intensity, float decay)
	{
		_intensity = intensity;
		_decay = decay;
	}
}
