/*
 * Putt stroke states that reuse the slope ratios last computed by the golfer's PuttInAnim; their
 * force range is what selects them.
 */
using UnityEngine;

public class PuttLongAnimState : BaseAnimState
{
    public float PuttHitBallTime;

    public float MinForceRange = 0.0f;
    public float MaxForceRange = 1.0f;

    protected override void ResetOnEnter(Golfer.AnimSubState subState)
    {
        base.ResetOnEnter(subState);
        _animator.SetFloat("AnimationUpDown", _golfer.PuttInAnim.UpDownRatio);
        _animator.SetFloat("AnimationLeftRight", _golfer.PuttInAnim.LeftRightRatio);
    }
}
