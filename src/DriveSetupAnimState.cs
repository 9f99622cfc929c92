/*
 * Drive state that re-places and re-aims the golfer on every Execute, following the ball, hole and
 * tee marker.
 */
using UnityEngine;

public class DriveSetupAnimState : DriveAnimState
{
    public bool DebugDriveSetup = false;

    public override void Init(Animator animator, Golfer golfer)
    {
        base.Init(animator, golfer);
        DebugDriveSetup = false;
    }

    public override void Execute()
    {
        SetupGolfer();
    }
}
