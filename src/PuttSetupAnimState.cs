/*
 * Putt state that re-places and re-aims the golfer on every Execute.
 */
using UnityEngine;

public class PuttSetupAnimState : PuttAnimState
{
    public bool DebugPuttSetup = false;

    public override void Init(Animator animator, Golfer golfer)
    {
        base.Init(animator, golfer);
        DebugPuttSetup = false;
    }

    public override void Execute()
    {
        SetupGolfer();
    }
}
