/*
 * Simulates a golf ball's flight, bounce, roll and free fall with its own projectile and rolling
 * models rather than the physics engine, and reacts to terrain, hole and vegetation events. Shot
 * picks the first state and seeds the matching model; FixedUpdate then advances that model one or
 * more times per physics step, writes the result to the transform and snaps it above the current
 * ground. Collision callbacks from TerrainManager route through HandleCollision, which reflects
 * the velocity and reseeds the next model, while trigger callbacks track the hole, penalty zones
 * and obstacles. Counters, spin and penalty flags are shared state that Stop, Reset, Restart and
 * Shot clear in different subsets. Fast forward and pause work only by changing how many inner
 * updates each physics step runs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Which motion model FixedUpdate advances; None means the ball is idle and FixedUpdate skips all
/// simulation.
/// </summary>
public enum BallMovementState
{
  None,
  Flight,
  Bounce,
  Roll,
  FreeFall
}

/// <summary>
/// Playback speed of the simulation; each value other than Normal is set together with a change to
/// UpdateFrequency.
/// </summary>
public enum BallStatus
{
   Normal,
   FastForward,
   SuperFastForward,
   Pause
}

public class BallPhysics : MonoBehaviour
{
/* ========================= General Component ============================= */

  public bool                 IsGhostBall;
  public Transform            BallMesh;

  private Rigidbody           _cachedRigidBody;
  private Transform           _cachedTransform;
  private Renderer            _cachedRenderer;

  /// <summary>
  /// Changed only through SetMovementState, so entering Bounce always resets _numOfUpdatesOnBounce.
  /// </summary>
  protected BallMovementState _movementState;
  protected BallStatus        _currentStatus;
  protected int               _numOfUpdates;
  /// <summary>
  /// Counts inner updates since the last entry into Bounce; HandleCollision and
  /// OnTerrainCollisionStay read it to decide between bouncing again and rolling.
  /// </summary>
  protected int               _numOfUpdatesOnBounce;
  protected int               _numOfBounces;

/* ========================= General Component - End ============================= */

  public int                  UpdateFrequency                = 1;
  public int                  FastForwardSpeed               = 2;
  public int                  SuperFastForwardSpeed          = 100;
  public float                TimeScale                      = 1f;

  /// <summary>
  /// Captured in Start and restored by ResetFastForward and Resume, so those calls go back to this
  /// rate rather than to an earlier fast-forward rate.
  /// </summary>
  private int                 _initialUpdateFrequency        = 1;

/* ========================= Protected Component ============================= */

  protected bool              _canFastforward                = true;

  protected GolfProjectile    _flightProjectile              = new GolfProjectile();
  protected InterpolateProjectile _bounceProjectile         = new InterpolateProjectile();
  protected RollingPath       _rollingPath                  = new RollingPath();
  protected RollingPath       _rollingOnFlatGround          = new RollingPath();
  protected SimpleProjectile  _freeFallProjectile           = new SimpleProjectile();
/* ========================= Protected Component - End ============================= */

/* ========================= Private variables ============================= */

  private Vector3             _velocity                      = Vector3.zero;

  private Vector3             _angularVelocity               = Vector3.zero;
  private float               _velocityMagnitude;

  private bool                _isKinematic                   = true;

  protected bool              _colliding;
  private Vector3             _rawPosition                   = Vector3.zero;

  private Vector3             _lastMovementPosition          = Vector3.zero;

  private Vector3             _movementDirection             = Vector3.zero;

/* ========================= Protected variables ============================= */

  protected float             _launchTime                    = float.MaxValue;
  protected Vector3           _launchSpeed                   = Vector3.zero;

  protected Vector2           _airSpin                       = Vector2.zero;
  
  protected float             _airSpinDeviation              = 0f;
  
  protected float             _airSpinAngular                = 0f;

  protected bool              _enterHole;
  protected bool              _insideHole;
  protected bool              _putting;

  protected bool              _vegetationPenaltyZoneEntered;
  protected bool              _vegetationPenaltyApplied;
  /// <summary>
  /// Smallest squared distance from the penalty collider's center seen so far;
  /// ApplyVegetationPenalty waits for this to start growing before applying the penalty.
  /// </summary>
  protected float             _vegetationPenaltyCenterToBallSqrDistance = float.MaxValue;
  protected Collider          _vegetationPenaltyCollider;

  protected bool              _deepInGround;

  /// <summary>
  /// Non-playable vegetation triggers the ball is currently inside, added on enter and removed on
  /// exit; RepositionIfNearObstacleObject moves the next spawn away from each of them.
  /// </summary>
  protected List<Collider>    _vegetationNonPlayableEnteredList = new List<Collider>();

  /// <summary>
  /// float.MaxValue marks a radius not yet read from the collider; Radius fills it on first access.
  /// </summary>
  protected float             _radius = float.MaxValue;

  /// <summary>
  /// Vector3.zero marks that no alternative spawn location is set.
  /// </summary>
  protected Vector3           _spawnLocationNearDecoration = Vector3.zero;
  private TerrainManager.GroundType _groundTypeNearDecoration = TerrainManager.GroundType.Unknown;
  
/* ========================= Variables End ============================= */
  
/* ========================= Properties ================================*/

  /// <summary>
  ///  Ball Velocity
  /// </summary>
  public Vector3 Velocity
  {
    get
    {
      return _velocity;
    }
    set
    {
      _velocity = value;
    }
  }

  /// <summary>
  ///  Ball Angular Velocity
  /// </summary>
  public Vector3 AngularVelocity
  {
    get
    {
      return _angularVelocity;
    }
    protected set
    {
      _angularVelocity = value;
    }
  }

  public float VelocityMagnitude
  {
    get
    {
      return _velocityMagnitude;
    }
  }

  /// <summary>
  /// Indicating whether ball is controlled by Unity Physics engine.
  /// </summary>
  public bool IsKinematic
  {
    get
    {
      return _isKinematic;
    }
    set
    {
      _isKinematic = value;
    }
  }

  /// <summary>
  /// Ball raw Position ( without any resolving)
  /// </summary>
  public Vector3 RawPosition
  {
    get
    {
      return _rawPosition;
    }
    protected set
    {
      _rawPosition = value;
    }
  }

  public Vector3 LastMovementPosition
  {
    get
    {
      return _lastMovementPosition;
    }
    protected set
    {
      _lastMovementPosition = value;
    }
  }

  /// <summary>
  /// The current movement state of ball
  /// </summary>
  public BallMovementState MovementState
  {
    get
    {
      return _movementState;
    }
  }

  public Vector3 MovementDirection
  {
    get
    {
      return _movementDirection;
    }
  }

  public float LaunchTime
  {
    get 
    {
      return _launchTime;
    }
    set
    {
      _launchTime = value;
    }
  }

  public bool Launched
  {
    get
    {
      // True once Shot has stored a launch time; Reset puts the sentinel back, making this false
      // again.
      return !(_launchTime == float.MaxValue);
    }
  }

  public bool IsColliding
  {
    get
    {
      return _colliding;
    }
  }

  public bool IsEnterHole
  {
    get { return _enterHole; }
  }

  public bool IsInsideHole
  {
    get { return _insideHole; }
  }

  public bool IsDeepInGround
  {
    get { return _deepInGround; }
  }
  
  public bool HasFallInHole
  {
    get;
    private set;
  }
  
  public Vector3 SpawnLocationNearDecoration
  {
    get { return _spawnLocationNearDecoration; }
    set { _spawnLocationNearDecoration = value; }
  }

  public bool HasSpawnableLocationNearDecoration
  {
    // Because zero marks no location, PrepareForNextShot clears the value by assigning
    // Vector3.zero, which makes the location usable for one next shot only.
    get { return _spawnLocationNearDecoration != Vector3.zero; }
  }

  public TerrainManager.GroundType GroundTypeNearDecoration
  {
    get { return _groundTypeNearDecoration; }
    set { _groundTypeNearDecoration = value; }
  }

  /// <summary>
  /// Return the ball radius. ( 0.21336 to 0.21848 as defined on http://www.usga.org/Rule-Books/Rules-of-Golf-2012-2015/Equipment/#/standards/the-ball/size-of-ball)
  /// </summary>
  public float Radius
  {
    get
    {
      // Computed once: the sphere collider radius times the x scale of this transform, then reused
      // from _radius.
      if (_radius == float.MaxValue)
      {
        SphereCollider sphereC = (SphereCollider) BallMesh.renderer.collider;
        _radius = sphereC.radius * CachedTransform.localScale.x;
      }
      return _radius;
    }
  }

/* ========================= Properties End ============================= */

/* ========================= Level 1 Properties ============================= */

  public Transform CachedTransform
  {
    get
    {
      // Caches the component lookups on first access so later reads reuse the stored reference.
      if (_cachedTransform == null)
      {
        _cachedTransform = transform;
      }
      return _cachedTransform;
    }
  }

  public Rigidbody CachedRigidBody
  {
    get
    {
      if (_cachedRigidBody == null)
      {
        _cachedRigidBody = rigidbody;
      }
      return _cachedRigidBody;
    }
  }

  public Renderer CachedRenderer
  {
    get
    {
      if (_cachedRenderer == null)
      {
        _cachedRenderer = BallMesh.renderer;
      }
      return _cachedRenderer;
    }
  }

  public bool IsNormalSpeed
  {
    get
    {
      return _currentStatus == BallStatus.Normal;
    }
  }
  public bool IsFastForward
  {
    get
    {
      return _currentStatus == BallStatus.FastForward;
    }
  }

  public bool IsSuperFastForward
  {
    get
    {
      return _currentStatus == BallStatus.SuperFastForward;
    }
  }

/* ========================= Level 1 Properties End ============================= */

/* ========================= MonoBehaviour Functions ============================= */

  protected virtual void Start()
  {
    // Each subscription here is removed in OnDestroy; the two lists must stay paired or handlers
    // keep firing on a destroyed ball.
    TerrainManager.Instance.OnAnyEnter += OnAnyGroundEnter;
    TerrainManager.Instance.OnAnyTouch += OnAnyGroundTouch;
    TerrainManager.Instance.OnFallOutside += OnFallOutsideTerrain;

    TerrainManager.Instance.RegisterOnTouch(TerrainManager.GroundType.Bunker, OnBunkerTouch);
    TerrainManager.Instance.RegisterOnTouch(TerrainManager.GroundType.Water, OnWaterTouch);
    
    // Records the configured rate before any fast forward so ResetFastForward and Resume have a
    // value to return to.
    _initialUpdateFrequency = UpdateFrequency;
  }

  protected virtual void OnDestroy()
  {
    // The manager may already be gone during teardown, in which case there is nothing to
    // unsubscribe from.
    if (TerrainManager.Instance != null)
    {
      TerrainManager.Instance.OnAnyEnter -= OnAnyGroundEnter;
      TerrainManager.Instance.OnAnyTouch -= OnAnyGroundTouch;
      TerrainManager.Instance.OnFallOutside -= OnFallOutsideTerrain;
      
      TerrainManager.Instance.UnregisterOnTouch(TerrainManager.GroundType.Bunker, OnBunkerTouch);
      TerrainManager.Instance.UnregisterOnTouch(TerrainManager.GroundType.Water, OnWaterTouch);
    }
  }

/* ========================= MonoBehaviour Functions - End ============================= */

/* ========================= Protected Functions ============================= */

  /// <summary>
  /// Update the physics every 0.02s and perform collision checking
  /// </summary>
  protected virtual void FixedUpdate()
  {
    // An idle or unlaunched ball runs no simulation, but the cached speed is still refreshed so
    // IsMoving stays in step with Velocity.
    if (!Launched || _movementState == BallMovementState.None)
    {
      _velocityMagnitude = Velocity.magnitude;
      return;
    }

    // Runs the whole update pipeline UpdateFrequency times within one physics step; with
    // UpdateFrequency 200 under super fast forward the ball covers 200 steps' worth of motion per
    // step, and with 0 after Pause the loop body never runs.
    for (int i = 0; i < UpdateFrequency; i++)
    {
      // Each state handler scales this further; with a fixedDeltaTime of 0.02, TimeScale 1 and a
      // power-up multiplier of 1, flight advances 0.021 per update.
      float deltaTime = Time.fixedDeltaTime * TimeScale;

      switch(_movementState)
      {
        case BallMovementState.Flight:
          UpdateFlight(deltaTime);
          break;

        case BallMovementState.Bounce:
          UpdateBounce(deltaTime);
          break;

        case BallMovementState.Roll:
          UpdateRoll(deltaTime);
          break;

        case BallMovementState.FreeFall:
          UpdateFreeFall(deltaTime);
          break;
      }
      _velocityMagnitude = Velocity.magnitude;

      // The state handler has already written the model's position; this stores it as the raw
      // position, refreshes the ground under it and lifts the transform above that ground if it
      // sank below.
      UpdatePosition(CachedTransform.position);

      UpdateDebugInfo(i);

      InnerFixedUpdate(deltaTime);

      ApplyVegetationPenalty();

      ApplyAirSpin();
      
      // Recorded once per inner update, so fast-forwarded shots record every simulated frame.
      ManagerSingleton<ReplayManager>.Instance.RecordBallFrame();

      // While fast forwarding, once the speed falls to 0.1 or below the remaining inner updates
      // are skipped and the normal rate is restored.
      if (UpdateFrequency > 1 && !IsMoving())
      {
        ResetFastForward();
        break;
      }
    }

    // Incremented once per physics step, not per inner update, and also while paused.
    _numOfUpdates++;
  }

  protected void UpdateFlight(float deltaTime)
  {
    // Flight time runs at 1.05 times real time, further scaled by the power-up multiplier, before
    // the projectile integrates.
    deltaTime *= 1.05f * ManagerSingleton<PowerUpManager>.Instance.GetFlightTimeScaleMultiplier();
    _flightProjectile.UpdateLocationAndVelocity(deltaTime);
    Velocity = _flightProjectile.Velocity;
    CachedTransform.position = _flightProjectile.Position;
  }

  protected void UpdateBounce(float deltaTime)
  {
    float multiplier = _putting? 0.75f : 0.75f;
    // Bounce time runs at 0.75 times real time, scaled by the bounce power-up multiplier.
    deltaTime *= multiplier * ManagerSingleton<PowerUpManager>.Instance.GetBounceTimeScaleMultiplier();
    _bounceProjectile.UpdateLocationAndVelocity(deltaTime);
    Velocity = _bounceProjectile.Velocity;
    CachedTransform.position = _bounceProjectile.Position;
    // Counts updates spent in the current bounce, which HandleCollision and OnTerrainCollisionStay
    // use to choose between another bounce and a roll.
    _numOfUpdatesOnBounce++;
  }

  protected void UpdateRoll(float deltaTime)
  {
    deltaTime *= 1.1f * ManagerSingleton<PowerUpManager>.Instance.GetRollingTimeScaleMultiplier();
    // The braking force is on by default and is switched off only when a putt is within 0.2 of the
    // hole center at a speed of 0.2 or less, letting the ball drop instead of stopping at the lip.
    _rollingPath.SetBreak(true);
    if (_putting)
    {
      float distHoleCenter = (ManagerSingleton<Hole>.Instance.CachedTransform.position - CachedTransform.position).magnitude;
      Vector3 dirToHoleCenter = (ManagerSingleton<Hole>.Instance.CachedTransform.position - CachedTransform.position).normalized;
      if (distHoleCenter <= 0.2f && VelocityMagnitude <= 0.2f)
      {
        _rollingPath.SetBreak(false);
      }

      // When putting, the rolling path gets the distance and direction to the hole so it can pull
      // the ball toward the cup.
      _rollingPath.EnableEffectForce(distHoleCenter, dirToHoleCenter);
    }
    else
    {
      _rollingPath.DisableEffectForce();
    }

    CurrentGroundInfo groundInfo = TerrainManager.Instance.GetCurrentGroundOf(this);
    // The rolling model is re-fed the contact normal, friction, ground height, slope and gravity
    // multiplier on every update, so slopes and surface changes take effect at once.
    _rollingPath.SetFloorInfo(groundInfo.contactNormal, groundInfo.setting.GetActualFriction(), groundInfo.contactPos.y, groundInfo.floorAngle, groundInfo.setting.GravityMultiplier);
    _rollingPath.UpdateLocationAndVelocity(deltaTime);
    Velocity = _rollingPath.Velocity;
    CachedTransform.position = _rollingPath.Position;
  }

  protected void UpdateFreeFall(float deltaTime)
  {
    // Free fall runs 1.5 times faster than real time, scaled by the power-up multiplier.
    deltaTime *= 1.5f * ManagerSingleton<PowerUpManager>.Instance.GetFreeFallTimeScaleMultiplier();
    _freeFallProjectile.UpdateLocationAndVelocity(deltaTime);
    Velocity = _freeFallProjectile.Velocity;
    CachedTransform.position = _freeFallProjectile.Position;
  }

  protected void UpdateDebugInfo(int innerUpdateIndex)
  {
  }

  protected virtual void InnerFixedUpdate(float deltaTime)
  {
    // To be inherited.
  }

  public void UpdatePosition(Vector3 pos, bool updateCurrentGround = true)
  {
    // The unclamped position is kept in RawPosition while the transform may be lifted to the
    // ground, so ground queries use where the model actually put the ball.
    RawPosition = pos;
    // Runs before the transform is rewritten below, so direction is measured from the position the
    // motion model just set.
    UpdateMovementDirection();
    if (updateCurrentGround)
    {
      // Callers pass false to reuse the last ground, for example OnFallOutsideTerrain after the
      // first consecutive fall outside the terrain.
      TerrainManager.Instance.FixedUpdateCurrentGround(this, RawPosition, !IsGhostBall, _putting, IsSuperFastForward);
    }
    CachedTransform.position = GetAboveGroundPosition(pos, TerrainManager.Instance.GetCurrentGroundOf(this).contactPos.y);
  }

  private Vector3 GetAboveGroundPosition(Vector3 pos, float contactPosY)
  {
    // Only raises the ball, never lowers it; a position already above ground plus offset is
    // returned unchanged.
    float aboveGroundY = contactPosY + GetCurrentAboveGroundOffset();
    if (pos.y < aboveGroundY)
    {
      return new Vector3(pos.x, aboveGroundY, pos.z);
    }
    else
      return pos;
  }

  private void UpdateMovementDirection()
  {
    // Direction changes only after the ball has moved more than 0.1 from the last recorded point,
    // so small jitter does not flip it; three moves of 0.05 along x total 0.15 and update it.
    Vector3 movementVector = CachedTransform.position - LastMovementPosition;
    if (movementVector.sqrMagnitude > 0.1f * 0.1f)
    {
      LastMovementPosition = CachedTransform.position;
      _movementDirection = movementVector.normalized;
    }
  }

  public void AddAirSpin(Vector2 dir)
  {
    // Spin input accumulates across calls; the branch is chosen by the dominant axis of this
    // call's input, with ties going to horizontal.
    _airSpin += dir;
    if(Mathf.Abs(dir.x) >= Mathf.Abs(dir.y))
    {
      // Uses the accumulated x spin, clamped to between -1 and 1, so two inputs of 0.6 add 0.6 and
      // then 1.0 to the pending deviation, 1.6 in total.
      float deviateDirection = Mathf.Clamp(_airSpin.x * 1f, -1, 1);
      PhysicsDebug.AppendPhysicsInfo(deviateDirection == 0? string.Empty : "\n<Air Spin on X " + PhysicsDebug.GetAngleStr(deviateDirection) + ">");
      _airSpinDeviation += deviateDirection;
    }
    else
    {
      // back spin and top spin
      _airSpinAngular = dir.y * 50;
      PhysicsDebug.AppendPhysicsInfo(_airSpinAngular == 0? string.Empty : "\n<Air Spin on Y " + _airSpinAngular + ">");
    }
  }

  public void ApplyAirSpin()
  {
    // Pending spin keeps accumulating while the power-up is inactive and is applied only once it
    // becomes active.
    if(!ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.AirSpin))
    {
      return;
    }
    
    // Deviation is spent 0.3 per update in the direction of its sign; a pending 1.6 is applied as
    // six steps of 0.3 before the overshoot past zero clears it.
    if(_airSpinDeviation != 0f)
    {
      float sign = Mathf.Sign(_airSpinDeviation);
      switch(_movementState)
      {
        case BallMovementState.Flight:
          _flightProjectile.ApplyVelocityDeviation(0.3f * sign );
          break;

        case BallMovementState.Bounce:
          _bounceProjectile.ApplyVelocityDeviation(0.3f * sign);
          break;
      }

      // The deviation is spent even in Roll or FreeFall, where no projectile receives it.
      _airSpinDeviation -= 0.3f * sign;
      if(Mathf.Sign(_airSpinDeviation) != sign)
      {
        _airSpinDeviation = 0;
      }
    }

    if(_airSpinAngular != 0)
    {
      switch(_movementState)
      {
        case BallMovementState.Flight:
          _flightProjectile.ApplyAirSpin(_airSpinAngular);
          break;

        case BallMovementState.Bounce:
          _bounceProjectile.ApplyAirSpin(_airSpinAngular);
          break;
      }
      // Vertical spin is a one-shot impulse: it is applied on a single update and cleared,
      // whatever the state.
      _airSpinAngular = 0;
    }
  }

  /// <summary>
  /// Apply Vector3 to a Velocity Vector3) and it should affect the velocity and projectile motion immediately
  /// </summary>
  public void ApplyForce(Vector3 force)
  {
    switch(_movementState)
    {
      case BallMovementState.Flight:
        _flightProjectile.ApplyForce(force);
        break;
      case BallMovementState.Bounce:
        _bounceProjectile.ApplyForce(force);
        break;
    }
  }

  protected virtual bool ApplyVegetationPenalty()
  {
    // Each entered penalty zone applies at most once; OnTriggerEnter and OnTriggerExit reset the
    // flags for the next zone.
    if (!_vegetationPenaltyZoneEntered || _vegetationPenaltyApplied)
      return false;

    if (_vegetationPenaltyCollider == null)
    {
      // With no collider there is nothing to measure, so the zone is treated as already handled.
      _vegetationPenaltyApplied = true;
      return false;
    }

    float currSqrDistance = (_vegetationPenaltyCollider.bounds.center - CachedTransform.position).sqrMagnitude;
    // While the ball is still getting closer to the collider's center the minimum is updated and
    // nothing happens; the penalty fires on the first update after the closest approach.
    if (_vegetationPenaltyCenterToBallSqrDistance >= currSqrDistance)
    {
      _vegetationPenaltyCenterToBallSqrDistance = currSqrDistance;
      return false; // not fully entered yet ( not yet at closest point )
    }

    PhysicsDebug.AppendPhysicsInfo(ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.LuckyBall) ? "\n<Lucky Ball reduce penalty " + PhysicsDebug.GetPercentageStr(0.8f, false) + ">" : string.Empty);

    float loss = 0f;
    float deviation = 0f;
    
    // Passing through the inner part of the bounds gives a larger random speed loss and deviation
    // than grazing the edge.
    if (IsInsideStrongPenaltyZone(_vegetationPenaltyCollider, CachedTransform.position))
    {
      loss = Random.Range(0.25f, 0.5f);
      deviation = Random.Range(-20f, 20f);
      PhysicsDebug.AppendPhysicsInfo("\nStrong tree penalty: -");
    }
    else
    {
      loss = Random.Range(0.05f, 0.25f);
      deviation = Random.Range(-10f, 10f);
      PhysicsDebug.AppendPhysicsInfo("\nLight tree penalty: -");
    }

    if (ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.LuckyBall))
    {
      // LuckyBall keeps 20 percent of the penalty, so a rolled loss of 0.4 becomes 0.08 and a
      // deviation of 15 becomes 3.
      loss *= 0.2f;
      deviation *= 0.2f;
    }
    PhysicsDebug.AppendPhysicsInfo(PhysicsDebug.GetPercentageStr(loss, false) + ", " + PhysicsDebug.GetAngleStr(deviation));

    // Only the flight and bounce models are penalised; in other states the penalty is still marked
    // as applied.
    switch(_movementState)
    {
      case BallMovementState.Flight:
        _flightProjectile.ApplyVelocityLoss(loss);
        _flightProjectile.ApplyVelocityDeviation(deviation);
        break;
      
      case BallMovementState.Bounce:
        _bounceProjectile.ApplyVelocityLoss(loss);
        _bounceProjectile.ApplyVelocityDeviation(deviation);
        break;
    }
    _vegetationPenaltyApplied = true;
    return true;
  }

  private bool IsInsideStrongPenaltyZone(Collider col, Vector3 pos)
  {
    const float colliderSize = 0.6f;
    // True when the position lies within 60 percent of the half extents on every axis; with an x
    // extent of 2 that means within 1.2 of the center along x.
    return Mathf.Abs(pos.x - col.bounds.center.x) <= col.bounds.extents.x * colliderSize
        && Mathf.Abs(pos.y - col.bounds.center.y) <= col.bounds.extents.y * colliderSize
        && Mathf.Abs(pos.z - col.bounds.center.z) <= col.bounds.extents.z * colliderSize;
  }

  /// <summary>
  /// This method is to know whether the ball still moves faster than the minimum velocity.
  /// </summary>
  public bool IsMoving()
  {
    // Reads the speed cached by FixedUpdate, so it reflects the last simulated update rather than
    // the current Velocity.
    return VelocityMagnitude > 0.1f;
  }

  /// <summary>
  /// This method is to know whether the current movement state can be terminated (stop)
  /// After checking, you could call Stop() to force the stop
  /// Should return false when the ball is in the air or bouncing in the air 
  /// </summary>
  public bool CanBeStopped()
  {
    // Only Flight and Bounce block stopping; None, Roll and FreeFall all allow it.
    return _movementState != BallMovementState.Flight && _movementState != BallMovementState.Bounce;
  }

  public virtual void PrepareForNextShot(Vector3 pos)
  {
    // if reposition, update the stats end position to new position
    bool reposition;
    // May move pos away from obstacle vegetation or to a stored decoration location before the
    // ball is placed there.
    RepositionIfNearObstacleObject(ref pos, out reposition);
    Spawn(pos);
    // Ground is refreshed immediately at the new spot so the next shot's ground queries do not use
    // the previous position.
    TerrainManager.Instance.ForceUpdateCurrentGround(this, pos);
    if (reposition)
    {
      ManagerSingleton<SimulationStats>.Instance.UpdateShotStartStats();
      ManagerSingleton<SimulationStats>.Instance.ResetEndPositionThisShot();
    }

    // The decoration location is consumed here, so it can affect only the next shot.
    SpawnLocationNearDecoration = Vector3.zero;
  }

  private void RepositionIfNearObstacleObject(ref Vector3 pos, out bool reposition)
  {
    reposition = false;

    // Repositioning is considered only while the current ground is playable.
    if (!TerrainManager.Instance.IsCurrentGroundPlayable())
    {
      return;
    }

    foreach (Collider col in _vegetationNonPlayableEnteredList)
    {
      Transform trans = col.gameObject.transform;
      Vector3 center = new Vector3(trans.position.x, pos.y, trans.position.z);
      Vector3 moveDir = (center - pos).normalized;

      // Places the spawn 8 units from the obstacle's transform on the side the ball came from; a
      // ball at x 9 near a trunk at x 10 is moved to x 2. Each collider uses the position left by
      // the previous one.
      pos = center - moveDir * 8f;
      reposition = true;
    }

    if (reposition)
    {
      // The moved point is lifted onto the ground at the ball's current above-ground offset.
      pos = TerrainManager.Instance.GetAboveGroundPos(pos, GetCurrentAboveGroundOffset());
      PhysicsDebug.AppendPhysicsInfo("\nReposition away from tree.");
    }
    else if (HasSpawnableLocationNearDecoration)
    {
      // The decoration location is used only when no obstacle moved the ball.
      pos = TerrainManager.Instance.GetAboveGroundPos(SpawnLocationNearDecoration, GetCurrentAboveGroundOffset());
      PhysicsDebug.AppendPhysicsInfo("\nReposition away from decroation.");
      reposition = true;
    }
  }

  public virtual void Reset()
  {
    _airSpin = Vector2.zero;
    // Clearing launch time makes Launched false, so FixedUpdate idles until the next Shot.
    Velocity = Vector3.zero;
    AngularVelocity = Vector3.zero;
    _launchTime = float.MaxValue;
    Stop(true);
  }

  public virtual void ResetFastForward()
  {
    _currentStatus = BallStatus.Normal;
    // Undoes any fast-forward multiplication in one step, however many times FastForward or
    // SuperFastForward were called.
    UpdateFrequency = _initialUpdateFrequency;
  }

  public virtual void ResetAirSpin()
  {
    _airSpin = Vector2.zero;
    _airSpinDeviation = 0f;
    _airSpinAngular = 0f;
  }

  private void ResetVegetationPenalty()
  {
    _vegetationPenaltyZoneEntered = false;
    _vegetationPenaltyApplied = false;
    _vegetationPenaltyCollider = null;
    // float.MaxValue makes the next distance reading the new minimum, restarting the
    // closest-approach search.
    _vegetationPenaltyCenterToBallSqrDistance = float.MaxValue;
  }

  private void ResetVegetationNonPlayable()
  {
    _vegetationNonPlayableEnteredList.Clear();
  }

  private void ResetPuttingStatus()
  {
    _enterHole = false;
    _insideHole = false;
    _putting = false;
    HasFallInHole = false;
  }
  
  private void ResetGroundStatus()
  {
    _deepInGround = false;
  }

  public virtual void Restart()
  {
    // Reset alone keeps fast forward, spin, vegetation, hole and ground flags; Restart clears all
    // of them for a fresh start.
    Reset();
    ResetFastForward();
    ResetAirSpin();
    ResetVegetationPenalty();
    ResetVegetationNonPlayable();
    ResetPuttingStatus();
    ResetGroundStatus();
  }

  /// <summary>
  /// Stop the Ball movement
  /// </summary>
  public virtual void Stop(bool resetKinematic = true)
  {
    // Velocities are zeroed only when the ball is not kinematic; a kinematic ball keeps its
    // Velocity value.
    if(!IsKinematic)
    {
      Velocity = Vector3.zero;
      AngularVelocity = Vector3.zero;

      if(resetKinematic)
      {
        IsKinematic = true;
      }
    }

    // Setting None makes FixedUpdate skip simulation from the next physics step on.
    SetMovementState(BallMovementState.None);

    _numOfUpdates = 0;
    _numOfUpdatesOnBounce = 0;
    _numOfBounces = 0;
  }

  public virtual void Shot(Vector3 launchSpeed, Vector3 finalTargetPos, float spinX, float spinY, bool putting)
  {
    ManagerSingleton<SimulationStats>.Instance.UpdateShotStartStats();
    // Air spin needs real-time control, so fast forward is disabled for the whole shot when that
    // power-up is active.
    _canFastforward = !ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.AirSpin);
    ResetPuttingStatus();
    ResetGroundStatus();
    ResetVegetationPenalty();

    _launchSpeed = launchSpeed;
    // Setting a launch time makes Launched true, which FixedUpdate and CanFastForward both
    // require.
    _launchTime = Time.time;
    IsKinematic = false;
    _numOfUpdates = 0;
    _numOfUpdatesOnBounce = 0;
    _numOfBounces = 0;
    Velocity = Vector3.zero;
    AngularVelocity = Vector3.zero;

    _putting = putting;
    if(!putting)
    {
      SetMovementState(BallMovementState.Flight);
      // Speed is chosen from the horizontal distance to the target and the height difference,
      // using the current club.
      float noSpinSpeed = ClubSet.Instance.CurrentClub.GetNoSpinSpeedByHeight(GetParallelDistance(finalTargetPos), ManagerSingleton<GolfTarget>.Instance.GetHeightDiff(true));
      _flightProjectile.RetrieveGameInfo(this);
      _flightProjectile.InitGolf(CachedTransform.position, finalTargetPos, noSpinSpeed, _launchTime, ManagerSingleton<AmbianceManager>.Instance.CurrentWind.WindDirectionalForce, spinX, spinY);
      // For full shots the launchSpeed argument is replaced by the flight model's own initial
      // velocity.
      _launchSpeed = _flightProjectile.InitialVelocity;
      _colliding = false;
    }
    else
    {
      SetMovementState(BallMovementState.Roll);
      // Putts start directly on the ground, so the ball begins rolling and is marked as colliding.
      _rollingPath.InitRolling(CachedTransform.position, launchSpeed, _launchTime, 1);

      _colliding = true;
    }

    _velocity = _launchSpeed;

    // Puts the ball on the cup layer if the shot starts inside the hole entry trigger, or back on
    // the floor layer if it was left on the cup layer.
    SetTerrainGroundLayer(TerrainManager.Instance.IsInsideHoleEntryTrigger(CachedTransform.position));
  }

  public float GetParallelDistance(Vector3 target)
  {
    // Flattens the target to the ball's height so only horizontal distance counts; from the origin
    // to (3, 5, 4) this gives 5.
    target.y = CachedTransform.position.y;
    return (target - CachedTransform.position).magnitude;
  }

  private void OnTriggerEnter(Collider col)
  {
    // Layers are compared to GameConst values; ghost balls ignore hole triggers but still react to
    // vegetation.
    if(col.gameObject.layer == GameConst.kHoleEntryLayerMask)
    {
      if(!IsGhostBall)
      {
        _enterHole = true;
        // Inside the hole entry the ball collides against the cup layer instead of the floor.
        TerrainManager.Instance.SetGroundLayer(this, GameConst.kCupLayerMask);
        OnEnterHole();
      }
    }
    else if(col.gameObject.layer == GameConst.kHoleInteriorLayerMask)
    {
      if(!IsGhostBall)
      {
        _insideHole = true;
        Stop();
      }
    }
    else if(col.gameObject.layer == GameConst.kVegetationPenaltyLayerMask)
    {
      // A new penalty zone replaces any previous one and restarts the closest-approach tracking.
      ResetVegetationPenalty();
      _vegetationPenaltyZoneEntered = true;
      _vegetationPenaltyCollider = col;
      InGameSound.Instance.PlayLeafSFX();
    }
    else if(col.gameObject.layer == GameConst.kVegetationNonPlayableLayerMask)
    {
      _vegetationNonPlayableEnteredList.Add(col);
    }
  }

  private void OnTriggerExit(Collider col)
  {
    if(col.gameObject.layer == GameConst.kHoleEntryLayerMask)
    {
      if(!IsGhostBall)
      {
        _enterHole = false;
        // Leaving the entry puts the ball back on the floor layer; if it is already below the
        // terrain by then it is counted as holed and stopped.
        TerrainManager.Instance.SetGroundLayer(this, GameConst.kFloorLayerMask);
        if(TerrainManager.Instance.IsBelowTerrain(CachedTransform.position))
        {
          _insideHole = true;
          Stop();
        }
        OnExitHole();
      }
    }
    else if(col.gameObject.layer == GameConst.kVegetationPenaltyLayerMask)
    {
      // Leaving a penalty zone before the closest point was passed drops that penalty.
      ResetVegetationPenalty();
    }
    else if(col.gameObject.layer == GameConst.kVegetationNonPlayableLayerMask)
    {
      _vegetationNonPlayableEnteredList.Remove(col);
    }
  }

  // To be overrided
  protected virtual void OnEnterHole()
  {

  }

  protected virtual void OnExitHole()
  {
  }

  protected virtual void HandleCollision(RaycastHit hit, bool downwardColliding, BallMovementState goToState = BallMovementState.None)
  {
    // A ball at or below the minimum speed ignores the contact entirely.
    if (!IsMoving())
    {
      return;
    }

    CurrentGroundInfo gInfo = TerrainManager.Instance.GetCurrentGroundOf(this);
    if (gInfo == null)
    {
      SetMovementState(BallMovementState.None);
      return;
    }

    // A downward contact uses the ground below; otherwise the surface ahead, such as a trunk,
    // supplies normal and setting.
    Vector3 normal = downwardColliding ? gInfo.contactNormal : gInfo.forwardContactNormal;
    GroundSetting setting = downwardColliding ? gInfo.setting : gInfo.forwardSetting;
    if (setting == null)
    {
      SetMovementState(BallMovementState.None);
      return;
    }

    float vBounciness, vHBounciness;
    setting.CalculateActualBounciness(_putting, Velocity.y, out vBounciness, out vHBounciness);

    Vector3 velocityNew = Vector3.Reflect(Velocity, normal);
    // Horizontal and vertical parts are damped separately: velocity (10, -5, 0) on flat ground
    // reflects to (10, 5, 0), and with factors 0.8 and 0.5 becomes (8, 2.5, 0).
    velocityNew = new Vector3(velocityNew.x * vHBounciness, velocityNew.y * vBounciness, velocityNew.z * vHBounciness);

    PhysicsDebug.AppendPhysicsInfo(!downwardColliding && gInfo.forwardType == TerrainManager.GroundType.Vegetation ? "\nCollide with trunk" : string.Empty);

    GolfProjectileSpin topSpin = null;
    GolfProjectileSpin backSpin = null;
    if(!_putting)
    {
      if(_movementState == BallMovementState.Flight)
      {
        topSpin = _flightProjectile.TopSpin;
        backSpin = _flightProjectile.BackSpin;
      }
      else
      {
        topSpin = _bounceProjectile.TopSpin;
        backSpin = _bounceProjectile.BackSpin;
      }

      // A forced Roll, as sent by OnTerrainCollisionStay, skips the spin transfer and bounce
      // logic.
      if(goToState == BallMovementState.Roll)
      {
        // In this case, velocityNew is calculated for safety of angular velocity cannot be null and it DOES NOT mean the movement direction
        SetMovementState(BallMovementState.Roll);
      }
      else
      {
        switch(_movementState)
        {
          case BallMovementState.Flight:
            // Apply spin effect before switching to bounce!
            velocityNew = _flightProjectile.ApplySpinToBounceVelocity(velocityNew, setting.Friction, 0);
            _bounceProjectile.TransferSpin(_flightProjectile, 0.95f);

            SetMovementState(BallMovementState.Bounce);
            break;

          case BallMovementState.Bounce:
            // Apply spin effect before updating velocity
            velocityNew = _bounceProjectile.ApplySpinToBounceVelocity(velocityNew, setting.Friction, _numOfBounces);
            _bounceProjectile.TransferSpin(_bounceProjectile, 0.95f);

            // num of frames on bounces>3: prevent stuck near ground
            if(_numOfUpdatesOnBounce > 3)
            {
              SetMovementState(BallMovementState.Bounce);
            }
            else
            {
              SetMovementState(BallMovementState.Roll);
            }
            break;

          default:
            SetMovementState(BallMovementState.Bounce);
            break;
        }
      }
    }
    else
    {
      if(goToState == BallMovementState.Roll)
      {
        SetMovementState(BallMovementState.Roll);
      }
      else if(_enterHole || !gInfo.property.CanRoll)
      {
        // For putts entering the hole or landing where the ground cannot roll, the bounce is not
        // allowed to move upward.
        velocityNew.y = Mathf.Min(velocityNew.y, 0);
        SetMovementState(BallMovementState.Bounce);
      }
      else
      {
        SetMovementState(BallMovementState.Roll);
      }
    }

    // ball drops too quickly and forms a too strong bounce, should go deeper in the ground
    if(_numOfUpdatesOnBounce == 0 && gInfo.setting.DeepVelocity > 0f && VelocityMagnitude > gInfo.setting.DeepVelocity)
    {
      _deepInGround = true;
      Velocity = Vector3.zero;
      IsKinematic = true;
      SetMovementState(BallMovementState.None);
    }

    switch(_movementState)
    {
      case BallMovementState.Bounce:
        _numOfBounces++;
        // The bounce starts at the current position lifted above the hit point, with the damped,
        // spin-adjusted velocity.
        _bounceProjectile.InitSpin(GetAboveGroundPosition(CachedTransform.position, hit.point.y), velocityNew, Time.time, Vector3.zero, Vector3.zero, 0);
        break;

      case BallMovementState.Roll:
        {
          Vector3 rollVelocity;
          // Full shots and putts in the hole keep only the part of the new velocity along the
          // incoming horizontal direction; other putts keep their current velocity.
          if(!_putting || _enterHole)
          {
            Vector3 vDir = new Vector3(Velocity.x, 0f, Velocity.z);
            vDir = vDir.normalized;
            rollVelocity = Vector3.Project(velocityNew, vDir);
          }
          else
          {
            rollVelocity = Velocity;
          }

          _rollingPath.InitRolling(GetAboveGroundPosition(CachedTransform.position, hit.point.y), rollVelocity, Time.time, setting.Friction, topSpin, backSpin);
        }
        break;
    }
  }

  public virtual void OnTerrainCollisionEnter(RaycastHit hit, bool downwardColliding, TerrainManager.GroundType collisionGroundType)
  {
    // During replay the recorded frames drive the ball, so live collisions are ignored.
    if (UnityService<TransientDataManager>.Instance.IsReplay())
      return;

    _colliding = true;
    HandleCollision(hit, downwardColliding);
  }

  public virtual void OnTerrainCollisionStay(RaycastHit hit, bool downwardColliding, TerrainManager.GroundType collisionGroundType)
  {
    if (UnityService<TransientDataManager>.Instance.IsReplay())
      return;

    // A ball still touching ground after more than 5 bounce updates is forced into rolling.
    if (_movementState == BallMovementState.Bounce && _numOfUpdatesOnBounce > 5)
    {
      HandleCollision(hit, true, BallMovementState.Roll);
    }
  }

  public virtual void OnTerrainCollisionExit(RaycastHit hit, bool downwardColliding, TerrainManager.GroundType collisionGroundType)
  {
    if (UnityService<TransientDataManager>.Instance.IsReplay())
      return;

    _colliding = false;
    if(_movementState == BallMovementState.Roll)
    {
      // Losing downward contact while rolling starts a free fall at 80 percent of the current
      // velocity, and inside the hole entry this counts as falling in.
      if(downwardColliding)
      {
        if (_enterHole)
        {
          HasFallInHole = true;
        }

        SetMovementState(BallMovementState.FreeFall);
        _freeFallProjectile.Init(CachedTransform.position, Velocity * 0.8f, Time.time);
      }
    }
  }

  public virtual void OnTerrainTriggerEnter(Collider col)
  {
    OnTriggerEnter(col);
  }

  public virtual void OnTerrainTriggerExit(Collider col)
  {
    OnTriggerExit(col);
  }

  protected virtual void OnAnyGroundEnter(TerrainManager.GroundType groundType)
  {
  }

  protected virtual void OnAnyGroundTouch(TerrainManager.GroundType groundType)
  {
    // Any ground contact cancels pending air spin, so spin input affects only the current airborne
    // segment.
    ResetAirSpin();
  }

  protected virtual void OnBunkerTouch()
  {
    
  }

  protected virtual void OnWaterTouch()
  {
  
  }

  protected virtual void OnFallOutsideTerrain(bool isBelow, int continuouslyFallOutsideCount)
  {
    // Drops the raw height to 0 before repositioning; the ground is refreshed only on the first
    // consecutive fall outside.
    RawPosition = new Vector3(RawPosition.x, 0f, RawPosition.z);
    bool forceUpdateGround = continuouslyFallOutsideCount <= 1;
    UpdatePosition(RawPosition, forceUpdateGround);
    RawPosition = CachedTransform.position;
    
    if (_putting)
    {
      Stop();
    }
    else if (continuouslyFallOutsideCount <= 2)
    {
      // Full shots stop after 2 seconds, scheduled only for the first two consecutive falls
      // outside; Invoke finds StopWithDelay by name, so the method name must stay as it is.
      Invoke("StopWithDelay", 2f);
    }
  }

  private void StopWithDelay()
  {
    Stop();
  }

  protected virtual void SetMovementState(BallMovementState state)
  {
    switch(state)
    {
      case BallMovementState.Bounce:
        // Re-entering Bounce from Bounce also restarts the count, so each bounce is measured on
        // its own.
        _numOfUpdatesOnBounce = 0;
        break;
    }
    _movementState = state;
  }

  protected void SetTerrainGroundLayer(bool insideHoleEntryTrigger)
  {
    // The layer is changed only on a real transition, so a ball already on the floor is not set
    // again.
    if(insideHoleEntryTrigger)
    {
      _enterHole = true;
      TerrainManager.Instance.SetGroundLayer(this, GameConst.kCupLayerMask);
    }
    else if(_enterHole)
    {
      _enterHole = false;
      TerrainManager.Instance.SetGroundLayer(this, GameConst.kFloorLayerMask);
    }
  }

  public void Spawn(Vector3 pos)
  {
    CachedTransform.position = pos;
    // Resetting the last movement point and direction keeps the next direction from measuring
    // across the jump to the spawn point.
    LastMovementPosition = RawPosition = pos;
    _movementDirection = Vector3.zero;
  }

  protected float GetCurrentAboveGroundOffset()
  {
    if (TerrainManager.Instance.CurrentGround != null)
    {
      float aboveGroundRatio = Mathf.Clamp01(_deepInGround ? TerrainManager.Instance.CurrentGround.setting.DeepAboveGroundRatio : TerrainManager.Instance.CurrentGround.setting.AboveGroundRatio);
      // Maps the clamped ratio to an offset between -Radius and +Radius: 0.5 gives 0, 1 gives
      // Radius, and 0.75 with a radius of 0.2 gives 0.1.
      return (aboveGroundRatio - 0.5f) / 0.5f * Radius;
    }
    else
    {
      return Radius;
    }
  }

  public virtual bool FastForward()
  {
    if (CanFastForward())
    {
      _currentStatus = BallStatus.FastForward;
      // Multiplies the current rate, so calls compound: from 1, FastForward gives 2 and a
      // following SuperFastForward gives 200.
      UpdateFrequency *= FastForwardSpeed;
      return true;
    }
    return false;
  }

  public virtual bool SuperFastForward()
  {
    if (CanFastForward())
    {
      _currentStatus = BallStatus.SuperFastForward;
      UpdateFrequency *= SuperFastForwardSpeed;
      return true;
    }
    return false;
  }

  public virtual bool CanFastForward()
  {
    return Launched && _canFastforward;
  }

  public void Pause()
  {
    _currentStatus = BallStatus.Pause;
    // Zero inner updates freeze the simulation while FixedUpdate keeps running.
    UpdateFrequency = 0;
  }

  public void Resume()
  {
    _currentStatus = BallStatus.Normal;
    // Resume returns to the initial rate, not to any fast-forward rate active before Pause.
    UpdateFrequency = _initialUpdateFrequency;
  }
}
