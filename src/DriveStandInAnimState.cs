/*
 * Drive state whose stance keeps updating while it is active.
 */
using UnityEngine;

public class DriveStandInAnimState : DriveAnimState
{
    public bool DebugDriveStandIn = false;

    public override void Init(Animator animator, Golfer golfer)
    {
        base.Init(animator, golfer);
        DebugDriveStandIn = false;
    }

    /// <summary>
    /// Reapplies the club offset, the position along the stored forward and the slope blend, so a
    /// club change updates the stance at once.
    /// </summary>
    public override void ActiveExecute()
    {
        SetupGolferOffset();
        SetupGolfer(_golferForward);              
        SetupSubAnim();  
    }
}
