/*
 * Drive state that turns a drag from the ball into a shot. Each gesture update recalculates the
 * force ratio, distance, club and target. It rolls back or shortens the target when GolfTarget
 * rejects a position. Dragging back past the ball's starting screen y moves to StateWaitForCancel.
 * On release, a short or empty pull returns to StateWait; otherwise the camera zooms back and
 * StateAim follows after the zoom duration.
 */
using UnityEngine;

public class StatePull : State<DriveStateMachine, DriveManager, DriveStateMachine.States>
{
    #region Constants
    /// <summary>
    /// Force ratio added or removed per gesture update while auto-adjusting; 100 updates in the
    /// bottom margin add 0.08.
    /// </summary>
    private const float kDeltaAutoAdjustment = 0.0008f;
    /// <summary>
    /// Angle in degrees under which a rejected target is reverted to the previous one instead of
    /// being pulled closer.
    /// </summary>
    private const float kLockTargetAtAngle = 0.1f;
    /// <summary>
    /// The first shortening step is 5 units, and each later step is 0.5 smaller down to 0.5, so the
    /// steps run 5, 4.5, 4 … 1, 0.5, 0.5.
    /// </summary>
    private const float kDeltaDistanceStartAt = 5.0f;
    private const float kDeltaDistanceDecrement = 0.5f;
    #endregion Constants

    #region Attributes
    private float _desiredDistance = 0.0f;
    /// <summary>
    /// Set on a valid release, so later gestures and releases are ignored during the zoom-back
    /// delay.
    /// </summary>
    private bool _changingState = false;
    /// <summary>
    /// True once a non-ended gesture has gone through the full calculation; a release without one
    /// counts as no pull.
    /// </summary>
    private bool _hasPulled = false;
    private bool _startPulling = false;

    /// <summary>
    /// Extra force built up by holding the finger in the bottom margin; reset on each entry and
    /// kept at zero or above.
    /// </summary>
    private float _autoAdjustedForceRatio = 0.0f;
    /// <summary>
    /// Previous gesture position, compared with the current one to tell whether the finger moved.
    /// </summary>
    private Vector2 _lastPressPosition = Vector2.zero;
    /// <summary>
    /// Club matching the desired distance, used when building the ball curve.
    /// </summary>
    private int _chosenClubIndex = 0;
    /// <summary>
    /// Result of the last GolfTarget.SetPosition; auto-adjustment pauses while the previous target
    /// was rejected.
    /// </summary>
    private bool _targetPositionAvailable = true;

    private Ball _ballInstance = null;
    private GolfTarget _golfTargetInstance = null;
    private ClubSet _clubSetInstance = null;
    private CameraController _cameraControllerInstance = null;
    private HUDController _hudControllerInstance = null;
    private TerrainManager _terrainManagerInstance = null;
    private Golfer _golferInstance = null;
    private PowerUpManager _powerUpManager = null;
    private AimDistance _aimingDistanceManager = null;

    #endregion Attributes

    #region Construction
    public StatePull() { }
    #endregion Construction

    #region Overrides
    public override void Init() { }

    public override void In()
    {
        FingerGestures.OnGestureEvent += OnGesture;

        _desiredDistance = 0.0f;
        _changingState = false;
        _hasPulled = false;
        _startPulling = false;
        _autoAdjustedForceRatio = 0.0f;

        _lastPressPosition = Vector3.zero;
        _targetPositionAvailable = true;

        // Singletons are cached once per entry for the per-gesture calculations.
        _ballInstance = Ball.Instance;
        _golfTargetInstance = ManagerSingleton<GolfTarget>.Instance;
        _clubSetInstance = ClubSet.Instance;
        _cameraControllerInstance = ManagerSingleton<CameraController>.Instance;
        _hudControllerInstance = ManagerSingleton<HUDController>.Instance;
        _terrainManagerInstance = TerrainManager.Instance;
        _golferInstance = ManagerSingleton<Golfer>.Instance;
        _powerUpManager = ManagerSingleton<PowerUpManager>.Instance;
        _aimingDistanceManager = ManagerSingleton<AimDistance>.Instance;

        FtueManager.Instance.OnDrivePull();
        PhysicsDebug.ResetPhysicsInfo();
    }

    public override void Execute()
    {
        // _changingState makes sure a release is handled only once during the delayed switch.
        if (UnityService<InputController>.Instance.JustReleased && !_changingState)
        {
            // A press held under half a second, or one with no completed pull step, counts as a
            // tap and restarts the shot through StateWait.
            if (UnityService<InputController>.Instance.PressingTime < 0.5f || !_hasPulled)
            {
                SM.ChangeState(DriveStateMachine.States.StateWait);
            }
            else
            {
                // On the tee the club is fixed only on release, to match the final distance; off
                // the tee CalculateDesiredDistance already changes it during the pull.
                if (_terrainManagerInstance.IsCurrentGround(TerrainManager.GroundType.Tee))
                {
                    int closestClubIndex = _clubSetInstance.GetClosestClubIndex(_desiredDistance);
                    _clubSetInstance.ChangeClub(closestClubIndex);
                }

                _changingState = true;
                _cameraControllerInstance.DriveCamera.ZoomBack();
                SetupBallCurve();
                // The aim state starts only after the camera zoom-back duration has passed.
                Invoke("SwitchToAimState", _cameraControllerInstance.DriveCamera.ZoomBackDuration);
                ManagerSingleton<SimulationManager>.Instance.DeactivateDrivingGuides();
            }
        }
    }

    public void OnGesture(Gesture gesture)
    {
        // A call that arrives while another state is active unsubscribes this handler and does
        // nothing else.
        if (SM.CurrentState != this)
        {
            FingerGestures.OnGestureEvent -= OnGesture;
            return;
        }

        if (_changingState)
        {
            return;
        }

        // Ended gestures skip the calculation and only record the position.
        if (gesture.State != GestureRecognitionState.Ended)
        {
            if (!_startPulling)
            {
                InitOnStartPulling();
            }

            // Saved before recalculating so SetupTarget can restore it when a new target is
            // rejected at almost the same angle.
            SM.ControlledObject.SavePrevDesiredData();

            CalculateDesiredRatioFromPulling(gesture);

            // Reaching the ball's starting screen y clears the forward direction and hands over to
            // StateWaitForCancel before anything else is updated.
            if (gesture.Position.y >= SM.ControlledObject.BallStartScreenPosition.y)
            {
                SM.ControlledObject.DesiredForward = Vector3.zero;
                SM.ChangeState(DriveStateMachine.States.StateWaitForCancel);
                return;
            }

            // Camera and golfer pose follow the force ratio before distance and club rework it.
            _cameraControllerInstance.DriveCamera.SetCamera(SM.ControlledObject.DesiredForceRatio);
            _golferInstance.PlayAnim(Golfer.AnimState.DriveStandIn, Golfer.AnimSubState.None, SM.ControlledObject.DesiredForceRatio, SM.ControlledObject.DesiredForward);

            CalculateDesiredDistance();
            CalculateFinalDesiredData();

            // SetupTarget may shorten the distance, so the ball curve is built after it from the
            // final target.
            SetupTarget();
            SetupBallCurve();

            _hudControllerInstance.UpdateClubInfo();

            _hasPulled = true;
        }

        _lastPressPosition = gesture.Position;
    }

    public override void FixedExecute()
    {
    }

    public override void LateExecute()
    {
    }

    public override void Out()
    {
        FingerGestures.OnGestureEvent -= OnGesture;
        _aimingDistanceManager.Close();
    }
    #endregion Overrides

    #region Methods
    private void InitOnStartPulling()
    {
        // Runs on the first gesture update; seeding the last position with the ball's screen
        // position makes the first movement check compare against the ball.
        _startPulling = true;
        SM.ControlledObject.StartPulling();

        _lastPressPosition = SM.ControlledObject.BallStartScreenPosition;

        _aimingDistanceManager.Open();
        _golfTargetInstance.Activate(true, true);
        _ballInstance.Curve.gameObject.SetActive(true);
    }

    private void CalculateDesiredRatioFromPulling(Gesture gesture)
    {
        // Used to setup some FX for feedback
        _hudControllerInstance.UpdateShotMarkerCursorAndArrowDuringPulling(gesture);
        SM.ControlledObject.CalculateForwardFromPulling(gesture);
        // Pull length becomes a ratio in two steps: length × 2.5 clamped to 0.01–1, then tan(ratio
        // × 1.4) / 5.5. A length of 0.2 gives 0.5, then tan(0.7) / 5.5 ≈ 0.153. A length of 0.4 or
        // more gives 1, then tan(1.4) / 5.5 ≈ 1.05. Because 1.4 is below π/2, the tangent stays
        // finite.
        SM.ControlledObject.DesiredForceRatio = Mathf.Clamp(SM.ControlledObject.DesiredForward.magnitude * 2.5f, 0.01f, 1.0f);
        SM.ControlledObject.DesiredForceRatio = Mathf.Tan(SM.ControlledObject.DesiredForceRatio * 1.4f) / 5.5f;

        SM.ControlledObject.ClampDesiredForceRatio(0.01f);

        // While the previous target was rejected the accumulated amount is still added but not
        // changed.
        if (_targetPositionAvailable)
        {
            AutoAdjustedForceRatio(gesture);
        }

        SM.ControlledObject.DesiredForceRatio += _autoAdjustedForceRatio;
        // Clamped again after the extra force is added.
        SM.ControlledObject.ClampDesiredForceRatio(0.01f);
    }

    private void AutoAdjustedForceRatio(Gesture gesture)
    {
        // Holding in the bottom margin grows the extra force until the manager reports the
        // maximum. Being in the start margin, or moving the finger, shrinks it toward zero.
        // Holding still elsewhere leaves it unchanged.
        if (SM.ControlledObject.IsWithinBottomMargin(gesture.Position))
        {
            if (!SM.ControlledObject.HasReachedMaxDesiredForceRatio())
            {
                _autoAdjustedForceRatio += kDeltaAutoAdjustment;
            }
        }
        else if (SM.ControlledObject.IsWithinStartMargin(gesture.Position) || _lastPressPosition != gesture.Position)
        {
            if (_autoAdjustedForceRatio > 0.0f)
            {
                _autoAdjustedForceRatio -= kDeltaAutoAdjustment;
                _autoAdjustedForceRatio = Mathf.Max(_autoAdjustedForceRatio, 0.0f);
            }
        }
    }

    private void CalculateDesiredDistance()
    {
        _desiredDistance = 0;
        // In a bunker the distance is sand wedge range × ratio; on the fringe it is pitching wedge
        // range × ratio, and that club is chosen. Elsewhere it is longest range × ratio, for
        // example 250 × 0.6 = 150, and the club closest to 150 is chosen.
        if (_terrainManagerInstance.IsCurrentGround(TerrainManager.GroundType.Bunker))
        {
            _desiredDistance = _clubSetInstance.GetClubRange(Club.ClubIds.SW) * SM.ControlledObject.DesiredForceRatio;
            _chosenClubIndex = _clubSetInstance.GetClubIndex(Club.ClubIds.SW);
        }
        else if (_terrainManagerInstance.IsCurrentGround(TerrainManager.GroundType.Fringe))
        {
            _desiredDistance = _clubSetInstance.GetClubRange(Club.ClubIds.PW) * SM.ControlledObject.DesiredForceRatio;
            _chosenClubIndex = _clubSetInstance.GetClubIndex(Club.ClubIds.PW);
        }
        else
        {
            _desiredDistance = _clubSetInstance.GetLongestClubRange() * SM.ControlledObject.DesiredForceRatio;
            _chosenClubIndex = _clubSetInstance.GetClosestClubIndex(_desiredDistance);

            // Off the tee the club follows the distance during the pull; on the tee it changes
            // only on release.
            if (!_terrainManagerInstance.IsCurrentGround(TerrainManager.GroundType.Tee))
            {
                _clubSetInstance.ChangeClub(_chosenClubIndex);
            }
        }
    }

    private void CalculateFinalDesiredData()
    {
        // The ratio is re-expressed against the current club, so a distance of 150 with a club
        // length of 200 gives 0.75.
        SM.ControlledObject.DesiredForceRatio = _desiredDistance / _clubSetInstance.CurrentClubLength;
        // Forward keeps its direction but takes the desired distance as its length.
        SM.ControlledObject.DesiredForward = SM.ControlledObject.DesiredForward.normalized * _desiredDistance;
        SM.ControlledObject.DesiredTargetPosition = _ballInstance.CachedTransform.position + SM.ControlledObject.DesiredForward;
        // The world target is passed through GetOnScreenWorldPos before being copied to the
        // modified target.
        SM.ControlledObject.DesiredTargetPosition = _cameraControllerInstance.GetOnScreenWorldPos(SM.ControlledObject.DesiredTargetPosition);
        SM.ControlledObject.DesiredTargetPositionModified = SM.ControlledObject.DesiredTargetPosition;
    }

    private void SetupTarget()
    {
        _targetPositionAvailable = _golfTargetInstance.SetPosition(SM.ControlledObject.DesiredTargetPosition, _desiredDistance);

        // adjusting stuff
        if (!_targetPositionAvailable)
        {
            float angleDiff = Vector3.Angle(SM.ControlledObject.DesiredForward, SM.ControlledObject.PrevDesiredForward);
            // If the aim barely turned since the last update, the saved desired data is restored,
            // which keeps the last accepted target.
            if (Mathf.Abs(angleDiff) <= kLockTargetAtAngle)
            {
                SM.ControlledObject.RestoreToPrevDesiredData();
            }
            else
            {
                float deltaDistanceAdj = kDeltaDistanceStartAt;
                // Otherwise the distance is shortened step by step and the target recalculated
                // until SetPosition accepts it; two steps cut 5 + 4.5 = 9.5 units.
                while (!_targetPositionAvailable)
                {
                    _desiredDistance -= deltaDistanceAdj;
                    if (deltaDistanceAdj > kDeltaDistanceDecrement)
                        deltaDistanceAdj -= kDeltaDistanceDecrement;

                    CalculateFinalDesiredData();
                    _targetPositionAvailable = _golfTargetInstance.SetPosition(SM.ControlledObject.DesiredTargetPosition);
                }
            }
        }

        // With the power shot active, the particles turn on when the aim distance goes above the
        // base longest range, using the wedge range in a bunker. They turn off when it drops below
        // that range; an equal distance leaves them as they are.
        if (_powerUpManager.IsPowerUpActivated(PowerUpType.PowerShot))
        {
            float longestClubRange = 0.0f;
            if (_terrainManagerInstance.CurrentGround.type == TerrainManager.GroundType.Bunker)
            {
                longestClubRange = _clubSetInstance.GetBaseLongestWedgeRange();
            }
            else
            {
                longestClubRange = _clubSetInstance.GetBaseLongestClubRange();
            }

            if (!_golfTargetInstance.PowerShotParticles.gameObject.activeSelf && _aimingDistanceManager.CurrentAimDistance > longestClubRange)
            {
                _golfTargetInstance.PowerShotParticles.gameObject.SetActive(true);
            }
            if (ManagerSingleton<GolfTarget>.Instance.PowerShotParticles.gameObject.activeSelf && _aimingDistanceManager.CurrentAimDistance < longestClubRange)
            {
                ManagerSingleton<GolfTarget>.Instance.PowerShotParticles.gameObject.SetActive(false);
            }
        }
    }

    private void SetupBallCurve()
    {
        // Also called on release, so the curve reflects the final club and target.
        if (_ballInstance.Curve != null)
        {
            _ballInstance.Curve.SetupCurve(_ballInstance.CachedTransform.position, SM.ControlledObject.DesiredTargetPositionModified,
                                            _golfTargetInstance.GetHeightDiff(false), _clubSetInstance.GetClub(_chosenClubIndex), _ballInstance.GetParallelDistance(_golfTargetInstance.GetPosition()));
        }
    }

    private void SwitchToAimState()
    {
        MenuSoundHelper.PlayAimCircleSFX();
        // Shot parameters are recorded for replay just before switching, after the zoom-back
        // delay.
        ManagerSingleton<ReplayManager>.Instance.SetShotParameters(SM.ControlledObject.DesiredForceRatio, SM.ControlledObject.DesiredForward, _golfTargetInstance.GetPosition());
        SM.ChangeState(DriveStateMachine.States.StateAim);
    }
    #endregion Methods
}
