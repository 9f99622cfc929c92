/*
 * Drive state that only resets its debug flag during Init.
 */
using UnityEngine;

public class DriveStandAnimState : DriveAnimState
{
    public bool DebugDriveStand = false;

    public override void Init(Animator animator, Golfer golfer)
    {
        base.Init(animator, golfer);
        DebugDriveStand = false;
    }
}
