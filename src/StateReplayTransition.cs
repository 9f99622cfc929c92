/*
 * Fades the screen out over 0.5 s and restores the cached shot's scene with SetupForPlayback while
 * it is dark. It then waits 0.25 s, fades back in over 0.5 s and hands over to the wait state.
 */
using UnityEngine;
using System.Collections;

public class StateReplayTransition : State<ReplayStateMachine, ReplayManager, ReplayStateMachine.States> {
    private ShotReplay _cachedShotReplay;

    public StateReplayTransition() : base() {
    }

    public override void Init() {
    }
    public override void In() {
        // Cached on entry; the fade callback uses this replay later on.
        _cachedShotReplay = SM.ControlledObject.CurrentShotReplay;

        Fader.FadeOut(0.5f, OnFadeOutDone);
    }
    public override void Execute() {
    }
    public override void FixedExecute() {
    }
    public override void LateExecute() {
    }
    public override void Out() {
    }

    private void OnFadeOutDone() {
        _cachedShotReplay.SetupForPlayback();

        StartCoroutine(DelayCoRoutine());
    }
    private void OnFadeInDone() {
        SM.ChangeState(ReplayStateMachine.States.StateReplayWait);
    }

    public IEnumerator DelayCoRoutine() {
        yield return new WaitForSeconds(0.25f);

        Fader.FadeIn(0.5f, OnFadeInDone);
    }
}
