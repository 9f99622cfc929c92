/*
 * Cinematic camera that looks at a target every frame and zooms in once its yaw crosses the yaw it
 * had in Awake.
 */
using UnityEngine;
using Holoville.HOTween;

public class PanCamera1 : CinematicCamera {
	public float maxZoomFactor;
	public float maxZoomTime;
	public EaseType zoomEaseType;
	
	protected float referenceYAngle = 0.0f;
	protected float startAngle;
	protected float originalFOV;
	
	private Tweener zoomTween = null;
	
	protected virtual void Awake()
	{
		// The reference yaw and the base field of view are recorded once; each sequence starts
		// from that field of view.
		referenceYAngle = transform.localRotation.eulerAngles.y;
		originalFOV = camera.fieldOfView;
	}
	
	public override void StartSequence(float time, Transform target)
	{
		followTarget = target;
		transform.LookAt(target);
		startAngle = transform.localRotation.eulerAngles.y;
		camera.fieldOfView = originalFOV;
		camera.enabled = true;
	}
	
	public override void StopSequence()
	{
		if (zoomTween != null)
		{
			zoomTween.Kill();
		}

		camera.enabled = false;
	}
	
	protected virtual void Update()
	{
		transform.LookAt(followTarget);
		// True only when the yaw has moved to the other side of the reference from where the
		// sequence began. Example: reference 90, start 120; when yaw reaches 89, the field of view
		// tweens from 60 to 30 with a zoom factor of 2.
		if ( (startAngle > referenceYAngle && transform.localRotation.eulerAngles.y < referenceYAngle)
			||(startAngle < referenceYAngle && transform.localRotation.eulerAngles.y > referenceYAngle))
		{
			zoomTween = HOTween.To(camera, maxZoomTime, new TweenParms().Prop("fieldOfView", camera.fieldOfView / maxZoomFactor).Ease(zoomEaseType));
			// Setting startAngle equal to the reference makes both strict comparisons false, so
			// the zoom starts only once per sequence.
			startAngle = referenceYAngle;
		}
	}
}
