/*
 * Adds a vertical boom to the pan camera. Each sequence starts from the parent's origin, and a
 * HOTween tween raises yPos from 0 to targetHeight after the set delay. Every frame, Update runs
 * the base look-and-zoom step and then writes yPos into the local Y position.
 */
using UnityEngine;
using Holoville.HOTween;

public class BoomCamera : PanCamera1 {
	public float targetHeight;
	public float delay = 0;
	public EaseType boomEaseType;
	
	protected float boomTime;
	private Tweener boomTween = null;
	private float yPos;
	
	public override void StartSequence(float time, Transform target)
	{
		boomTime = time;
		// Zeroing the position before the base call makes LookAt and the recorded start angle
		// measure from the parent's origin, not from where the last boom left off.
		transform.localPosition = Vector3.zero;
		base.StartSequence(time, target);
		yPos = 0;
		// HOTween finds yPos by its name, so renaming the field breaks the tween.
		boomTween = HOTween.To(this, boomTime, new TweenParms().Prop("yPos", targetHeight).Ease(boomEaseType).Delay(delay));
	}
	
	public override void StopSequence()
	{
		if (boomTween != null)
		{
			boomTween.Kill();
		}
		base.StopSequence();
	}
	
	protected override void Update()
	{
		base.Update();
		// Runs after base.Update so only the height changes and the base LookAt is kept; x and z
		// stay as they were.
		transform.localPosition = new Vector3(transform.localPosition.x, yPos, transform.localPosition.z);
	}
}
