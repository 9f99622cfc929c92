using UnityEngine;


/// <summary>
/// Handles to WindAmbience from SFX. It updates Wind ambiance variable within Wind sound script.
/// </summary>
public class WindAmbianceEvent : BaseSoundEvent
{

	/// <summary>
	/// Height from which the wind ambiance starts to be heard.
	/// </summary>
	public float MinHeight = 10f;

	/// <summary>
	/// Height at which the wind ambiance reaches max volume.
	/// </summary>
	public float MaxHeight = 45f;

	/// <summary>
	/// Min volume of the wind when zero wind.
	/// </summary>
	public float MinNoWindVolume = 0.25f;

	/// <summary>
	/// Min volume of the wind.
	/// </summary>
	public float MinWindVolume = 0.5f;

	/// <summary>
	/// Max panning for wind.
	/// </summary>
	public float MaxPan2D = 0.45f;

	/// <summary>
	/// Distance of height range.
	/// </summary>
	float _distance;

	/// <summary>
	/// Computes the height range and mutes the sound at start.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Computed once in Awake, so changing MinHeight or MaxHeight later at runtime does not
		// update the range. If they are equal, the range is zero and the height ratio becomes
		// infinite or NaN.
		_distance = MaxHeight - MinHeight;
		// Start muted until the first Update sets a volume, so nothing is heard before a wind
		// exists.
		AudioSourceHandler.volume = 0;
	}

	/// <summary>
	/// If the ambience manager has a wind, play sound.
	/// </summary>
	void Update()
	{
		// The volume stays at its last value while any dependency is missing.
		if (CameraController.Instance == null || AmbianceManager.Instance == null || AmbianceManager.Instance.CurrentWind == null)
			return;

		UpdateVolume();

		// Pan is only updated while the sound is audible.
		if (AudioSourceHandler.volume > 0)
		{
			UpdatePan();
		}
	}

	/// <summary>
	/// update the sound volume.
	/// </summary>
	void UpdateVolume()
	{
		// Not clamped: below MinHeight this is negative, and above MaxHeight it is over 1. For
		// example, at y=27.5 with 10 to 45 it gives 0.5. AudioSource.volume is kept within 0 to 1
		// by Unity.
		float heightPerc = (CameraController.Instance.CachedTransform.position.y - MinHeight) / _distance;

		if (AmbianceManager.Instance.CurrentWind.WindForce == 0)
		{
			AudioSourceHandler.volume = MinNoWindVolume * heightPerc;
		}
		else
		{
			float forcePerc = AmbianceManager.Instance.CurrentWind.WindForce / AmbianceManager.Instance.CurrentWind.MaxWindForce;
			// Wind force maps volume from MinWindVolume up to 1. For example, half of max force
			// gives 0.5 + 0.5*0.5 = 0.75, and at height ratio 0.5 the result is 0.375. A
			// MaxWindForce of zero makes this divide by zero.
			AudioSourceHandler.volume = (MinWindVolume + (1 - MinWindVolume) * forcePerc) * heightPerc;
		}
		// The global sound setting is applied last, scaling the combined height and wind volume.
		AudioSourceHandler.volume *= SoundController.Instance.GetVolumeModifier(AudioType.Sound);
	}

	/// <summary>
	/// Update panning depending on side.
    /// Use "right facing vector".The camera's forward vector crossed with the wind vector and determine if it is up or down.
    /// if this is up, than ball goes to the left so we need to pan to the left, vice versa.
	/// </summary>
	void UpdatePan()
	{
		Vector3 direction = Vector3.Cross(CameraController.Instance.CachedTransform.forward, AmbianceManager.Instance.CurrentWind.WindDirection);
		// The sign of the cross product's y component gives which side the wind comes from
		// relative to the camera's facing. A zero y component gives a sign of 1.
		CalculatePan(Mathf.Sign(direction.y));
	}

	/// <summary>
	/// Pass a direction value to calculate the pan position.
	/// </summary>
	/// <param name="direction">Direction.</param>
	void CalculatePan(float direction)
	{
		float percentage;
		// Pan peaks when the wind is perpendicular to the view and is zero when it is along or
		// against it. For example, 45 or 135 degrees gives 0.5, times 0.45, so a pan of 0.225.
		float angle = Vector3.Angle(CameraController.Instance.CachedTransform.forward, AmbianceManager.Instance.CurrentWind.WindDirection);

		if (angle <= 90)
		{
			percentage = angle / 90f;
		}
		else
        {
			percentage = (180 - angle) / 90f;
		}

		// Negated so that a positive cross product y pans left.
		AudioSourceHandler.pan = percentage * MaxPan2D * -direction;
	}

}
