/*
 * Two-phase putt. Entering with PuttInAim places the golfer along the given forward and records
 * the desired force ratio. Entering with PuttInLaunch skips setup and hands the callbacks to the
 * first PuttLongAnimState in NextAvailableStates whose force range contains that ratio, which then
 * becomes the next state.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuttInAnimState : PuttAnimState
{
    public bool DebugPuttIn = false;
    public List<Golfer.AnimState> NextAvailableStates = null;

    private float _aimDesireRatio = 0.0f;

    public override void Init(Animator animator, Golfer golfer)
    {
        base.Init(animator, golfer);
        DebugPuttIn = false;
    }

    /// <summary>
    /// Other sub-states return before the base reset, so nothing about the state changes.
    /// </summary>
    public override void OnEnter(Golfer.AnimSubState subState, float desireRatio, Vector3 forward)
    {
        if (subState != Golfer.AnimSubState.PuttInAim)
            return;

        base.OnEnter(subState, desireRatio, forward);

        _aimDesireRatio = desireRatio;
    }

    public override void OnEnter(Golfer.AnimSubState subState, OnAnimHandler hitBallCallback, OnAnimHandler doneCallback)
    {
        if (subState != Golfer.AnimSubState.PuttInLaunch)
            return;

        // we just launch hit ball animation. so skip set up 
        _skipSetupOnEnter = true;
        base.OnEnter(subState, hitBallCallback, doneCallback);

        if (NextAvailableStates != null && NextAvailableStates.Count > 0)
        {
            foreach (Golfer.AnimState nextState in NextAvailableStates)
            {
                PuttLongAnimState puttAnimState = _golfer.GetAnim<PuttLongAnimState>(nextState);
                if (puttAnimState == null)
                    continue;

                // Each range excludes its minimum and includes its maximum. With ranges 0–0.4 and
                // 0.4–1, a ratio of 0.4 picks the first, and a ratio of 0 matches neither.
                if (_aimDesireRatio > puttAnimState.MinForceRange && _aimDesireRatio <= puttAnimState.MaxForceRange)
                {
                    if (hitBallCallback != null)
                    {
                        // The sound is due at hit time plus the configured delay and the hit
                        // callback at hit time; both fire when the chosen state's normalized time
                        // reaches them.
                        puttAnimState.RegisterOnAnimTimeReach(puttAnimState.PuttHitBallTime + _golfer.AnimSetting.HitBallSfxDelay, InGameSound.Instance.PlayHitSFX);
                        puttAnimState.RegisterOnAnimTimeReach(puttAnimState.PuttHitBallTime, hitBallCallback);
                    }

                    if (doneCallback != null)
                    {
                        puttAnimState.RegisterOnAnimDone(doneCallback);
                    }

                    // With no match, NextAnimState keeps what ResetNextAnimState chose.
                    NextAnimState = nextState;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Only during replays does it re-place the golfer along the stored forward each call.
    /// </summary>
    public override void ActiveExecute()
    {
        if (UnityService<TransientDataManager>.Instance.IsReplay())
        {
            SetupGolfer(_golferForward);
        }
    }
}
