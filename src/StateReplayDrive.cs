/*
 * Plays back a recorded drive. In restores the scene via SetupForPlayback and puts the golfer in
 * stance; if the screen is faded out, fixed-step work pauses until a 0.25 s delay and a 0.5 s
 * fade-in finish. Half a second later the swing starts, its hit callback starts playback, and one
 * second after the hit the camera begins following the ball. Each fixed step then advances one
 * frame, applies spin and power-up events and moves the ball between samples, switching to the
 * done state at the last sample.
 */
using UnityEngine;
using System.Collections;

public class StateReplayDrive : State<ReplayStateMachine, ReplayManager, ReplayStateMachine.States> { 
    private ShotReplay _cachedShotReplay;
    private int _currentFrameNum;
    /// <summary>
    /// Latest frame number that has a trajectory sample; LerpBall interpolates from it.
    /// </summary>
    private int _lastDataFrameNum;
    private bool _isPlaying;
    private bool _waiting;
    private float _driveAnimTimer;
    private float _cameraFollowTimer;

    public StateReplayDrive() : base() {
    }
	
	public override void Init() {
    }
    public override void In() {
        _cachedShotReplay = SM.ControlledObject.CurrentShotReplay;

        ManagerSingleton<FlagFeedback>.Instance.Open();
        ManagerSingleton<SimulationManager>.Instance.ForcePutting(false);
        ManagerSingleton<Hole>.Instance.ShowBeam(true);
        ManagerSingleton<Hole>.Instance.ShowFlag(true);
        _cachedShotReplay.SetupForPlayback();
        ManagerSingleton<CameraController>.Instance.AimingView();
        ManagerSingleton<CameraController>.Instance.DriveCamera.ResetFollowMode(false);
        _currentFrameNum = 0;
        _lastDataFrameNum = 0;
        _isPlaying = false;
        ManagerSingleton<Golfer>.Instance.PlayAnim(Golfer.AnimState.DriveStandIn, Golfer.AnimSubState.None, 
                                                   ManagerSingleton<ReplayManager>.Instance.CurrentShotReplay.ShotForceRatio, 
                                                   ManagerSingleton<ReplayManager>.Instance.CurrentShotReplay.ShotDirection.ToUEVector3());
        // Start animation a little after fadeout
        _driveAnimTimer = .5f;

        if (Fader.IsFadedOut()) {
            _waiting = true;
            StartCoroutine(DelayCoRoutine());
        }
    }

    public override void Execute() {
    }
    public override void FixedExecute() {
        if (_waiting) {
            return;
        }
        // Timers count down in fixed-time steps and fire once when they drop below zero, then rest
        // at zero.
        if (_driveAnimTimer > 0) {
            _driveAnimTimer -= Time.fixedDeltaTime;
            if (_driveAnimTimer < 0) {
                _driveAnimTimer = 0;
                ManagerSingleton<Golfer>.Instance.PlayDriveAnim(_cachedShotReplay.animState, OnDriveAnimHitBall, null);
            }
        }
        if (_cameraFollowTimer > 0) {
            _cameraFollowTimer -= Time.fixedDeltaTime;
            if (_cameraFollowTimer < 0) {
                _cameraFollowTimer = 0;
                ManagerSingleton<CameraController>.Instance.DriveCamera.SetFollowMode(Ball.Instance.CachedTransform, CameraFollowMode.SnapSmoothFollow);
            }
        }

        if (!_isPlaying) {
            return;
        }

        // Spin is applied for the frame just finished, before the counter moves; power-ups below
        // use the new frame.
        _cachedShotReplay.ActivateSpin(_currentFrameNum);
        ++_currentFrameNum;

        // Keeps the interpolation anchor on the latest sampled frame, so frames between samples
        // blend toward the next sample.
        if (_cachedShotReplay.BallTrajectory.FindIndex(x => x.FrameNum == _currentFrameNum) != -1) {
            _lastDataFrameNum = _currentFrameNum;
        }

        _cachedShotReplay.ActivatePowerUpFX(_currentFrameNum);

        if (!_cachedShotReplay.LerpBall(Ball.Instance, _currentFrameNum, _lastDataFrameNum)) {
            SM.ChangeState(ReplayStateMachine.States.StateReplayDone);
        }
    }

    /// <summary>
    /// Swing contact callback: hides the HUD, starts the frame stepping and arms the one-second
    /// camera-follow delay.
    /// </summary>
    public void OnDriveAnimHitBall() {
        ManagerSingleton<HUDController>.Instance.Hide();
        ManagerSingleton<FlagFeedback>.Instance.Close();
        _isPlaying = true;
        Ball.Instance.ShowTrailFlying(true);
        _cameraFollowTimer = 1f;
        ManagerSingleton<HUDController>.Instance.ActivateSkipButton(true);
        ManagerSingleton<HUDController>.Instance.ShowSkipButton(true);
    }

    public override void LateExecute() {
    }
    public override void Out() {
        Ball.Instance.ShowTrailFlying(false);
    }

    public IEnumerator DelayCoRoutine() {
        yield return new WaitForSeconds(0.25f);

        Fader.FadeIn(0.5f, FadeInComplete);
    }
    private void FadeInComplete() {
        _waiting = false;
    }
}
