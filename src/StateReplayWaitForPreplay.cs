/*
 * Waits for the game-start event before the first replay. On entry it previews the cached shot's
 * target and stance when one exists, subscribes to the replay manager's game-started delegate and
 * shows the skip button; Out removes the subscription. On game start it restores the HUD, hides
 * skip and pause, shows the opponent-turn popup and, if a replay is on, chooses done, drive or
 * putt.
 */
using UnityEngine;

public class StateReplayWaitForPreplay : State<ReplayStateMachine, ReplayManager, ReplayStateMachine.States> { 
    private ShotReplay _cachedShotReplay;
    
    public StateReplayWaitForPreplay() : base() {
    }
    
    public override void Init() {
    }
    public override void In() { 
        _cachedShotReplay = SM.ControlledObject.CurrentShotReplay;

        // To preview, we display the target and setup the ball
        if (_cachedShotReplay != null) {
            ManagerSingleton<GolfTarget>.Instance.SetPosition(_cachedShotReplay.ShotTarget.ToUEVector3());
            ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.DriveStandIn, Golfer.AnimSubState.None, 
                                                       _cachedShotReplay.ShotForceRatio, _cachedShotReplay.ShotDirection.ToUEVector3());
        }
        // We wait for the game to start.
        SM.ControlledObject.OnGameStartedDelegate += OnGameStarted;
        ManagerSingleton<HUDController>.Instance.ActivateSkipButton(true);
        ManagerSingleton<HUDController>.Instance.ShowSkipButton(true);
    }
    
    public override void Execute() {
    }

    public void OnGameStarted() {
        ManagerSingleton<HUDController>.Instance.Show();
        ManagerSingleton<HUDController>.Instance.ActivateSkipButton(false);
        ManagerSingleton<HUDController>.Instance.ShowSkipButton(false);
        ManagerSingleton<HUDController>.Instance.ShowPauseButton(false);
        ManagerSingleton<HUDController>.Instance.ShowOpponentTurnPopup();

        if (SM.ControlledObject.Replay) {
            // With no shot to play it goes straight to the done state, which advances to the next
            // shot.
            if (_cachedShotReplay == null) {
                SM.ChangeState(ReplayStateMachine.States.StateReplayDone);
            }
            else if (SM.ControlledObject.CurrentShotReplay.ReplayType == ShotReplay.Type.Drive) {
                SM.ChangeState(ReplayStateMachine.States.StateReplayDrive);
            }
            else {
                SM.ChangeState(ReplayStateMachine.States.StateReplayPutt);
            }
        }
    }
    
    public override void FixedExecute() {
    }
    public override void LateExecute() {
    }
    public override void Out() {
        SM.ControlledObject.OnGameStartedDelegate -= OnGameStarted;
    }
}
