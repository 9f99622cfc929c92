/*
 * Putt stance that, after the normal setup, chooses a normal or close standing sub-animation by
 * how near the ball is to the hole.
 */
using UnityEngine;

public class PuttStandAnimState : PuttAnimState
{
    public bool DebugPuttStand = false;
    public float ClosePuttRange = 0.5f;

    public override void Init(Animator animator, Golfer golfer)
    {
        base.Init(animator, golfer);
        DebugPuttStand = false;
    }

    public override void OnEnter(Golfer.AnimSubState subState)
    {
        base.OnEnter(subState);

        // Distance from ball to hole. With the default 0.5 range, a ball 0.3 from the hole selects
        // PuttStandClose.
        float golferAndHoleDistance = (ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).magnitude;
        if (golferAndHoleDistance > ClosePuttRange)
        {
            _animator.SetFloat("AnimationSubID", (float)Golfer.AnimSubState.PuttStand);
        }
        else
        {
            _animator.SetFloat("AnimationSubID", (float)Golfer.AnimSubState.PuttStandClose);
        }
    }
}
