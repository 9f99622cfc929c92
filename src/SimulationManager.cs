using UnityEngine;

/// <summary>
/// Runs the play of a hole: the preplay machine (fly-through) on this object, then the drive or
/// putting machine on its children, one at a time. It launches the ball, watches it until it stops
/// and tells the listeners when the simulation is ready, a shot starts or ends, and the game starts
/// or is over.
/// </summary>
public class SimulationManager : ManagerSingleton<SimulationManager>
{
    /// <summary>
    /// Which shot machine takes the player's input.
    /// </summary>
    public enum StateMachineId
    {
        None,
        Drive,
        Putting
    }

    public delegate void SimulationEventHandler();

    /// <summary>
    /// Sent once the simulation has found its machines and can play.
    /// </summary>
    public static event SimulationEventHandler OnReady;
    public event SimulationEventHandler OnShotStarted;
    public event SimulationEventHandler OnShotEnded;
    public event SimulationEventHandler OnGameStarted;
    public event SimulationEventHandler OnGameOver;
    public event SimulationEventHandler OnSkipPressed;

    #region Attributes
    public bool DebugCamera;
    public bool DebugGolfer;
    public bool DebugPhysics;
    public bool DebugTerrain;

    private PreplayStateMachine _preplayStateMachine;
    private DriveStateMachine _driveStateMachine;
    private PuttingStateMachine _puttingStateMachine;
    private StateMachineId _currentStateMachineId = StateMachineId.None;
    private bool _forcePutting;
    private bool _ready;
    private bool _shotInProgress;
    #endregion Attributes

    /// <summary>
    /// The machine taking input now.
    /// </summary>
    public StateMachineId CurrentStateMachineId
    {
        get { return _currentStateMachineId; }
    }

    #region MonoBehaviour
    private void Start()
    {
        _preplayStateMachine = GetComponent<PreplayStateMachine>();
        _driveStateMachine = GetComponentInChildren<DriveStateMachine>();
        _puttingStateMachine = GetComponentInChildren<PuttingStateMachine>();
        _ready = true;
        if (OnReady != null)
        {
            OnReady();
        }
    }

    /// <summary>
    /// A launched ball that has come to rest on the ground (or in the cup) ends the shot, which
    /// counts a stroke of the yards it went.
    /// </summary>
    private void FixedUpdate()
    {
        if (_shotInProgress && Ball.Instance != null && Ball.Instance.Launched && Ball.Instance.CanBeStopped() && !Ball.Instance.IsMoving())
        {
            _shotInProgress = false;
            Ball.Instance.Stop();
            ManagerSingleton<SimulationStats>.Instance.UpdateShotsEndStats();
            UnityService<ScoreManager>.Instance.AddShot(ManagerSingleton<SimulationStats>.Instance.TotalYardsThisShot);
            SetShotMachineDone();
            if (OnShotEnded != null)
            {
                OnShotEnded();
            }
        }
    }
    #endregion MonoBehaviour

    #region Methods
    public bool IsReady()
    {
        return _ready;
    }

    /// <summary>
    /// A ball on the green is putted, and so is any shot while putting is forced.
    /// </summary>
    public bool IsPutting()
    {
        return _forcePutting || TerrainManager.Instance.IsCurrentGround(TerrainManager.GroundType.Green);
    }

    public void ForcePutting(bool force)
    {
        _forcePutting = force;
    }

    /// <summary>
    /// Starts the intro: the preplay machine waits, then flies the camera over the hole.
    /// </summary>
    public void StartFlyThrough()
    {
        _preplayStateMachine.StartStateMachine();
        _preplayStateMachine.ChangeState(PreplayStateMachine.States.StateFlyThrough);
    }

    /// <summary>
    /// Hands the input to the drive or putting machine, which starts from its first state; the
    /// other one stops. The hole's distance is taken for the shot, which is recorded for its replay.
    /// </summary>
    public void ChangeStateMachine(StateMachineId id)
    {
        _currentStateMachineId = id;
        EnableDriveAndPuttStateMachines(true);
        // The aim and the putt read how far the hole is from where the ball now lies.
        ManagerSingleton<SimulationStats>.Instance.UpdateToHoleInfoThisShot();
        // The shot about to be taken is recorded for its replay, from the resting ball on.
        ManagerSingleton<ReplayManager>.Instance.PrepareForRecording(Time.fixedDeltaTime, id == StateMachineId.Putting ? ShotReplay.Type.Putt : ShotReplay.Type.Drive);
        if (id == StateMachineId.Drive)
        {
            _driveStateMachine.StartStateMachine();
        }
        else if (id == StateMachineId.Putting)
        {
            _puttingStateMachine.StartStateMachine();
        }
    }

    /// <summary>
    /// Turns the current shot machine on or off (off while a replay plays the shots).
    /// </summary>
    public void EnableDriveAndPuttStateMachines(bool enable)
    {
        _driveStateMachine.enabled = enable && _currentStateMachineId == StateMachineId.Drive;
        _puttingStateMachine.enabled = enable && _currentStateMachineId == StateMachineId.Putting;
    }

    /// <summary>
    /// A full shot toward targetPosition: power (the quality of the snap, 0 to 1) scales the
    /// distance, spinX and spinY are the side and back or top spin.
    /// </summary>
    public void Launch(Vector3 targetPosition, float spinX, float spinY, float power)
    {
        Vector3 ballPosition = Ball.Instance.CachedTransform.position;
        Vector3 finalTarget = ballPosition + (targetPosition - ballPosition) * power;
        Ball.Instance.Shot(Vector3.zero, finalTarget, spinX, spinY, false);
        ShotStarted();
    }

    /// <summary>
    /// A putt along direction at speed force.
    /// </summary>
    public void Putt(Vector3 direction, float force)
    {
        Ball.Instance.Shot(direction.normalized * force, Ball.Instance.CachedTransform.position, 0f, 0f, true);
        ShotStarted();
    }

    /// <summary>
    /// The skip button: a flying ball rushes to its end, a finished shot moves on.
    /// </summary>
    public void SkipToNextShot()
    {
        Ball.Instance.SuperFastForward();
        if (OnSkipPressed != null)
        {
            OnSkipPressed();
        }
    }

    /// <summary>
    /// Between shots: no shot is under way and a forced putt is over, so the next shot follows the
    /// ground again.
    /// </summary>
    public void ResetForNextShot()
    {
        _shotInProgress = false;
        _forcePutting = false;
    }

    /// <summary>
    /// The next shot goes to the machine that fits where the ball lies.
    /// </summary>
    public void PrepareForNextShot()
    {
        ChangeStateMachine(IsPutting() ? StateMachineId.Putting : StateMachineId.Drive);
    }

    /// <summary>
    /// Mulligan: the last shot is taken back. Its stroke is uncounted and, behind a fade, the ball
    /// goes back to where it was hit from, as at the end of a shot.
    /// </summary>
    public void ApplyMulligan()
    {
        ManagerSingleton<SimulationStats>.Instance.MulliganApplied = true;
        UnityService<ScoreManager>.Instance.ShotsForLevel = UnityService<ScoreManager>.Instance.LastShotsForLevel;
        ManagerSingleton<SimulationStats>.Instance.ResetEndPositionThisShot();
        SimulationShotEnded shotEnded = ManagerSingleton<SimulationCallbacks>.Instance.GetComponent<SimulationShotEnded>();
        ManagerSingleton<HUDController>.Instance.CameraFade.FadeOutEndedCallBack += shotEnded.OnFadeDone;
        ManagerSingleton<HUDController>.Instance.CameraFade.StartFadeOutTransition(0f);
    }

    public void Pause()
    {
        Ball.Instance.Pause();
    }

    public void Resume()
    {
        Ball.Instance.Resume();
    }

    public void GameStarted()
    {
        if (OnGameStarted != null)
        {
            OnGameStarted();
        }
    }

    public void GameOver()
    {
        _currentStateMachineId = StateMachineId.None;
        EnableDriveAndPuttStateMachines(false);
        ManagerSingleton<SimulationStats>.Instance.GameOver = true;
        if (OnGameOver != null)
        {
            OnGameOver();
        }
    }

    /// <summary>
    /// Plays the hole again from the tee: the ball and the listeners start over and the intro runs.
    /// </summary>
    public void Restart()
    {
        _shotInProgress = false;
        _forcePutting = false;
        _currentStateMachineId = StateMachineId.None;
        EnableDriveAndPuttStateMachines(false);
        Ball.Instance.Restart();
        ManagerSingleton<SimulationStats>.Instance.Restart();
        ManagerSingleton<SimulationCallbacks>.Instance.Restart();
        StartFlyThrough();
    }

    /// <summary>
    /// Restart behind a fade of the HUD's camera fader.
    /// </summary>
    public void RestartWithFade()
    {
        ManagerSingleton<HUDController>.Instance.CameraFade.FadeOutEndedCallBack += OnRestartFadeDone;
        ManagerSingleton<HUDController>.Instance.CameraFade.StartFadeOutTransition(0.5f);
    }

    public void DeactivateDrivingGuides()
    {
        ManagerSingleton<GolfTarget>.Instance.Deactivate();
        if (Ball.Instance.Curve != null)
        {
            Ball.Instance.Curve.gameObject.SetActive(false);
        }
    }

    public void DeactivatePuttingGuides()
    {
        ManagerSingleton<PuttingTarget>.Instance.Deactivate();
    }

    public void DeactivateAllAimingGuides()
    {
        DeactivateDrivingGuides();
        DeactivatePuttingGuides();
    }

    /// <summary>
    /// A shot taken ends a restart or a mulligan.
    /// </summary>
    private void ShotStarted()
    {
        ManagerSingleton<SimulationStats>.Instance.ResetBeforeNextShot();
        _shotInProgress = true;
        if (OnShotStarted != null)
        {
            OnShotStarted();
        }
    }

    private void SetShotMachineDone()
    {
        if (_currentStateMachineId == StateMachineId.Drive)
        {
            _driveStateMachine.ChangeState(DriveStateMachine.States.StateDone);
        }
        else if (_currentStateMachineId == StateMachineId.Putting)
        {
            _puttingStateMachine.ChangeState(PuttingStateMachine.States.StatePuttDone);
        }
    }

    private void OnRestartFadeDone()
    {
        ManagerSingleton<HUDController>.Instance.CameraFade.FadeOutEndedCallBack -= OnRestartFadeDone;
        Restart();
    }
    #endregion Methods
}
