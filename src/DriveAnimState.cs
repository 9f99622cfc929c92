/*
 * Drive stance states. Every enter applies a 20° slope limit, picks an offset by club type, places
 * the golfer, and then sets the club-specific sub-animation and slope ratios. The order matters:
 * the offset must be set before SetupGolfer uses it, and SetupSlopeAnim samples positions that
 * SetupGolfer has just set.
 */
using UnityEngine;

public class DriveAnimState : BaseAnimState
{
    /// <summary>
    /// Slope limit for the ratios, so a 10° incline gives a ratio of 0.5.
    /// </summary>
    protected const float kMaxDriveSlopeAngle = 20f;	

    public Vector3 WoodOffset = Vector3.zero;
    public Vector3 IronOffset = Vector3.zero;
    

    public override void OnEnter(Golfer.AnimSubState subState)
    {
        base.OnEnter(subState);
        SetMaxSlopeAngle(kMaxDriveSlopeAngle);
        SetupGolferOffset();
        SetupGolfer();  
        SetupSubAnim();
    }
	
	/// <summary>
	/// This overload places the golfer along v while facing GolfTarget; value is unused.
	/// </summary>
	public override void OnEnter(Golfer.AnimSubState subState, float value, Vector3 v)
	{
		base.OnEnter(subState, value, v);
		SetMaxSlopeAngle(kMaxDriveSlopeAngle);
		SetupGolferOffset();
		SetupGolfer(v);		
		SetupSubAnim();
	}

    public override void OnEnter(Golfer.AnimSubState subState, OnAnimHandler event1Callback, OnAnimHandler event2Callback)
    {
        base.OnEnter(subState, event1Callback, event2Callback);
        SetMaxSlopeAngle(kMaxDriveSlopeAngle);
        SetupGolferOffset();
        SetupGolfer();
        SetupSubAnim();
    }

    protected override void SetupGolferOffset()
    {
        if (ClubSet.Instance.CurrentClub.ClubType == Club.ClubTypes.Wood)
        {
            _golferOffset = WoodOffset;
        }
        else
        {
            _golferOffset = IronOffset;
        }
    }

    /// <summary>
    /// Selects the wood or iron slope blend, then computes the slope ratios for the new stance.
    /// </summary>
    protected virtual void SetupSubAnim()
    {
        if (ClubSet.Instance.CurrentClub.ClubType == Club.ClubTypes.Wood)
        {
            _animator.SetFloat("AnimationSubID", (float)Golfer.AnimSubState.DriveWoodSlope);
        }
        else
        {
            _animator.SetFloat("AnimationSubID", (float)Golfer.AnimSubState.DriveIronSlope);
        }
        SetupSlopeAnim();
    }

    protected override Vector3 GetTargetPosition()
    {
        return GolfTarget.Instance.GetPosition();
    }
}
