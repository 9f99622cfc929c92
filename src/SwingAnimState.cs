/*
 * Swing states that, on each enter, reuse the slope ratios last computed by the golfer's
 * DriveStandInAnim instead of sampling the ground themselves.
 */
using UnityEngine;

public class SwingAnimState : BaseAnimState
{
    public float SwingClubTime = 0f;
    public float HitBallTime = 0f;
    public float MaxDistance = 0f;

    protected override void ResetOnEnter(Golfer.AnimSubState subState)
    {
        base.ResetOnEnter(subState);
        _animator.SetFloat("AnimationUpDown", _golfer.DriveStandInAnim.UpDownRatio);
        _animator.SetFloat("AnimationLeftRight", _golfer.DriveStandInAnim.LeftRightRatio);
    }
}
