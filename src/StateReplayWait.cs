/*
 * Pause between replays: after 1.75 s it starts one 0.5 s fade-out if the manager still has a
 * replay. At the end of the fade it picks the drive or putt state from the current shot's type.
 * Without a replay the state stays here.
 */
using UnityEngine;
using System.Collections;

public class StateReplayWait : State<ReplayStateMachine, ReplayManager, ReplayStateMachine.States> { 
    private bool _canReplay;
    private bool _fading;

    public StateReplayWait() : base() {
    }
    
    public override void Init() {
    }
    public override void In() {
        _canReplay = false;
        _fading = false;

        // Wait a little before we replay.
        StartCoroutine(DelayCoRoutine());
    }

    public IEnumerator DelayCoRoutine() {
        yield return new WaitForSeconds(1.75f);

        _canReplay = true;
    }
    
    public override void Execute() {
        // _fading ensures the fade-out is started only once per entry.
        if (_canReplay && !_fading && SM.ControlledObject.Replay) {
            // Start all fadeout to hide camera motion
            Fader.FadeOut(0.5f, FadeOutDone);
            _fading = true;
        }
    }
    public override void FixedExecute() {
    }
    public override void LateExecute() {
    }
    public override void Out() {
    }

    private void FadeOutDone() {
        // Undoes the ball hiding applied to water landings and resets the stance before the drive
        // state sets up.
        if (SM.ControlledObject.Replay && SM.ControlledObject.CurrentShotReplay.ReplayType == ShotReplay.Type.Drive) {
            // Show ball on next shoot.
            Ball.Instance.CachedRenderer.enabled = true;
            // Ensure stance is correct
            ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.DriveStandIn, Golfer.AnimSubState.None, ManagerSingleton<ReplayManager>.Instance.CurrentShotReplay.ShotForceRatio, 
                                                       ManagerSingleton<ReplayManager>.Instance.CurrentShotReplay.ShotDirection.ToUEVector3());
        }
        // Replay is read again at the end of the fade, so if it was cleared meanwhile the state
        // stays here.
        if (SM.ControlledObject.Replay && _canReplay) {
            if (SM.ControlledObject.CurrentShotReplay.ReplayType == ShotReplay.Type.Drive) {
                SM.ChangeState(ReplayStateMachine.States.StateReplayDrive);
            }
            else {
                SM.ChangeState(ReplayStateMachine.States.StateReplayPutt);
            }
        }
    }
}
