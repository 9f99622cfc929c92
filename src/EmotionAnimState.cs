/*
 * Reaction animations. Entering with callbacks picks a random victory, failure or bad-shot
 * sub-animation from ScoreManager's verdict once the profile's HasCompletedFtue is set, and a
 * victory before that. It then chooses the camera transform mapped to that sub-state and registers
 * the done callback. Execute keeps the golfer grounded at AboveGroundOffsetY each call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using URandom = UnityEngine.Random;

public class EmotionAnimState : BaseAnimState
{
    /// <summary>
    /// Serializable so the sub-state-to-camera list can be edited in the inspector.
    /// </summary>
    [Serializable]
    public class AnimTransformInfo
    {
        public Golfer.AnimSubState SubState;
        public Transform AnimTransform;
    }

    public Golfer.AnimSubState DebugSelectedAnim = Golfer.AnimSubState.None;
    public float AboveGroundOffsetY = 0.0f;

    public Transform DefaultCameraTransform = null;
    public List<AnimTransformInfo> CameraTransforms = null;

    private Transform _selectedCameraTransform = null;
    public Transform SelectedCameraTransform { get { return _selectedCameraTransform; } }

	public override void Init(Animator animator, Golfer golfer)
	{
		base.Init(animator, golfer);
		DebugSelectedAnim = Golfer.AnimSubState.None;
	}

    /// <summary>
    /// The second callback is ignored; onDone fires through OnAnimDone when the clip completes or
    /// the state exits.
    /// </summary>
    public override void OnEnter(Golfer.AnimSubState subState, OnAnimHandler onDone, OnAnimHandler none)
    {
        base.OnEnter(subState, onDone, none);

        if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
        {
            if (UnityService<ScoreManager>.Instance.IsFinalScoreGood())
            {
                PlayRandomEmotionAnim(Golfer.AnimSubState.Victory01, Golfer.AnimSubState.Victory04);
            }
            else if (UnityService<ScoreManager>.Instance.IsFinalScoreBad())
            {
                PlayRandomEmotionAnim(Golfer.AnimSubState.Failure01, Golfer.AnimSubState.Failure02);
            }
            else
            {
                PlayRandomEmotionAnim(Golfer.AnimSubState.BadShot01, Golfer.AnimSubState.BadShot03);
            }
        }
        else
        {
            PlayRandomEmotionAnim(Golfer.AnimSubState.Victory01, Golfer.AnimSubState.Victory04);
        }

        RegisterOnAnimDone(onDone);
    }

    public override void Execute()
    {
        AdjustGolferAboveGround(AboveGroundOffsetY);
    }

    protected void PlayRandomEmotionAnim(Golfer.AnimSubState startState, Golfer.AnimSubState endState)
    {
        Golfer.AnimSubState selectedAnim = SelectRandomAnim(startState, endState);
        PlayEmotionAnim(selectedAnim);
    }

    /// <summary>
    /// Range with ints excludes its maximum, so the +1 makes end reachable. With start 5 and end 8
    /// it calls Range(5, 9) and returns 5 to 8.
    /// </summary>
    protected Golfer.AnimSubState SelectRandomAnim(Golfer.AnimSubState start, Golfer.AnimSubState end)
    {
        return (Golfer.AnimSubState)URandom.Range((int)start, (int)end + 1);
    }

    /// <summary>
    /// Starts from the default camera; when several entries match, the last one wins.
    /// </summary>
    protected void PlayEmotionAnim(Golfer.AnimSubState animState)
    {
        _animator.SetFloat("AnimationSubID", (float)animState);

        _selectedCameraTransform = DefaultCameraTransform;

        foreach (AnimTransformInfo info in CameraTransforms)
        {
            if (animState == info.SubState)
            {
                _selectedCameraTransform = info.AnimTransform;
            }
        }
    }
    
    
}
