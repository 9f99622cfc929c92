/*
 * Base for putting stances. Unless _skipSetupOnEnter is set, every enter applies a 10° slope limit
 * and PuttOffset, places the golfer and computes slope ratios, and facing uses PuttingTarget.
 * OnExit clears the skip flag, so a skip covers one entry only.
 */
using UnityEngine;

public abstract class PuttAnimState : BaseAnimState
{
    protected const float kMaxPuttSlopeAngle = 10f;

    public Vector3 PuttOffset = Vector3.zero;

    /// <summary>
    /// Subclasses set this before calling base.OnEnter to keep the existing stance.
    /// </summary>
    protected bool _skipSetupOnEnter = false;

    public override void OnEnter(Golfer.AnimSubState subState)
    {
        base.OnEnter(subState);
        if (!_skipSetupOnEnter)
        {
            SetMaxSlopeAngle(kMaxPuttSlopeAngle);
            SetupGolferOffset();
            SetupGolfer();
            SetupSlopeAnim();
        }
    }
	
	public override void OnEnter(Golfer.AnimSubState subState, float value, Vector3 v)
	{
		base.OnEnter(subState, value, v);
		if (!_skipSetupOnEnter)
		{
			SetMaxSlopeAngle(kMaxPuttSlopeAngle);
			SetupGolferOffset();
			SetupGolfer(v);
			SetupSlopeAnim();
		}
	}

    public override void OnEnter(Golfer.AnimSubState subState, OnAnimHandler event1Callback, OnAnimHandler event2Callback)
    {
        base.OnEnter(subState, event1Callback, event2Callback);
        if (!_skipSetupOnEnter)
        {
            SetMaxSlopeAngle(kMaxPuttSlopeAngle);
            SetupGolferOffset();
            SetupGolfer();
            SetupSlopeAnim();
        }
    }

    /// <summary>
    /// Base exit runs first so pending callbacks fire before the flag resets.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        _skipSetupOnEnter = false;
    }

    protected override void SetupGolferOffset()
    {
        _golferOffset = PuttOffset;
    }

    protected override Vector3 GetTargetPosition()
    {
        return PuttingTarget.Instance.GetPosition();
    }
}
