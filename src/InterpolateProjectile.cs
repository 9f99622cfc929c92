using UnityEngine;

/// <summary>
/// A dragged ball that also spins and feels the wind: the main spin turns around _spinAxis, and
/// back, top and side spin add their own Magnus force. Used for the flight (as GolfProjectile) and
/// for the hops after a bounce.
/// </summary>
public class InterpolateProjectile : DragProjectile
{
    #region Attributes
    protected float _radius = PhysicsConst.kBallRadius;

    protected Vector3 _wind = Vector3.zero;
    protected Vector3 _spinAxis = Vector3.zero;
    protected float _angularVelocity;
    protected Vector3 _magnusDirectional = Vector3.zero;

    protected GolfProjectileSpin _backSpin = new GolfProjectileSpin();
    protected GolfProjectileSpin _topSpin = new GolfProjectileSpin();
    protected GolfProjectileSpin _sideSpin = new GolfProjectileSpin();

    protected Vector3 _rotateAxis = Vector3.zero;
    protected float _rotateAngularVelocity;

    private BounceSpin _bounceSpin = new BounceSpin();
    #endregion Attributes

    #region Properties
    public GolfProjectileSpin BackSpin
    {
        get { return _backSpin; }
    }

    public GolfProjectileSpin TopSpin
    {
        get { return _topSpin; }
    }

    public float BackSpinAngularVelocity
    {
        get { return _backSpin.AngularVelocity; }
    }

    public float TopSpinAngularVelocity
    {
        get { return _topSpin.AngularVelocity; }
    }

    public float SideSpinAngularVelocity
    {
        get { return _sideSpin.AngularVelocity; }
    }
    #endregion Properties

    public InterpolateProjectile()
        : base()
    {
    }

    #region Methods
    /// <summary>
    /// Starts a path from pos0 at v0 with a constant wind (a velocity of the air) and a main spin
    /// of angularVelocity around spinAxis. Back, top and side spin are kept as they are.
    /// </summary>
    public void InitSpin(Vector3 pos0, Vector3 v0, float time, Vector3 wind, Vector3 spinAxis, float angularVelocity)
    {
        _wind = wind;
        _spinAxis = spinAxis;
        _angularVelocity = angularVelocity;
        _magnusDirectional = Vector3.zero;
        Init(pos0, v0, time);
    }

    public override void UpdateLocationAndVelocity(float deltaTime)
    {
        base.UpdateLocationAndVelocity(deltaTime);
        UpdateHeight();
    }

    /// <summary>
    /// Takes over the spins of another path (the flight, or this bounce for the next hop), their
    /// speed scaled by ratio.
    /// </summary>
    public void TransferSpin(InterpolateProjectile from, float ratio)
    {
        _backSpin.Copy(from._backSpin, ratio);
        _topSpin.Copy(from._topSpin, ratio);
        _sideSpin.Copy(from._sideSpin, ratio);
    }

    /// <summary>
    /// The speed the ball leaves the ground with after a bounce: back spin bites and takes off
    /// horizontal speed, top spin kicks it forward. The grip grows with friction and with the spin
    /// (full at kBounceSpinAngularMax), and halves on each further bounce.
    /// </summary>
    public Vector3 ApplySpinToBounceVelocity(Vector3 velocity, float friction, int numOfBounces)
    {
        _bounceSpin.Reset();
        _bounceSpin.CalculateFrictionSpinFactor(friction);
        float bounceRatio = _bounceSpin.FrictionSpinFactor * Mathf.Pow(PhysicsConst.kBounceSpinAngleReservedDecreaseRatioPerBounce, numOfBounces);

        Vector3 horizontal = new Vector3(velocity.x, 0f, velocity.z);
        if (_backSpin.Active)
        {
            horizontal *= 1f - bounceRatio * GetSpinGrip(_backSpin);
        }
        if (_topSpin.Active)
        {
            horizontal *= 1f + bounceRatio * GetSpinGrip(_topSpin);
        }
        return new Vector3(horizontal.x, velocity.y, horizontal.z);
    }

    /// <summary>
    /// Turns the velocity around the vertical axis by angle degrees.
    /// </summary>
    public void ApplyVelocityDeviation(float angle)
    {
        SetVelocity(Quaternion.AngleAxis(angle, Vector3.up) * Velocity);
    }

    /// <summary>
    /// Takes the share loss (0 to 1) off the speed.
    /// </summary>
    public void ApplyVelocityLoss(float loss)
    {
        SetVelocity(Velocity * (1f - loss));
    }

    /// <summary>
    /// Adds force to the velocity at once.
    /// </summary>
    public void ApplyForce(Vector3 force)
    {
        SetVelocity(Velocity + force);
    }

    /// <summary>
    /// Adds angular speed to the main spin; a path without one gets an axis across its heading.
    /// </summary>
    public void ApplyAirSpin(float angularVelocity)
    {
        if (_spinAxis == Vector3.zero)
        {
            _spinAxis = Vector3.Cross(Vector3.up, new Vector3(VelocityX, 0f, VelocityZ)).normalized;
        }
        _angularVelocity += angularVelocity;
    }

    /// <summary>
    /// Drag and gravity from the base, then the Magnus force of the spins and the push of the wind,
    /// which grows with the drag the ball meets.
    /// </summary>
    protected override void SetResultDependents(float deltaIndependent)
    {
        base.SetResultDependents(deltaIndependent);

        CalculateMagnusDirectional();
        Vector3 acceleration = _magnusDirectional / _mass;
        if (_velocityMagnitude > 0f)
        {
            acceleration += _wind * PhysicsConst.kWindMultiplier * _dragForce / (_mass * _velocityMagnitude);
        }

        _resultDependents[0] += deltaIndependent * acceleration.x;
        _resultDependents[2] += deltaIndependent * acceleration.y;
        _resultDependents[4] += deltaIndependent * acceleration.z;
    }

    /// <summary>
    /// Magnus force of the main spin and of back and top spin, at the current velocity.
    /// </summary>
    protected virtual void CalculateMagnusDirectional()
    {
        _magnusDirectional = CalculateMagnus(GetMagnusCoefficient(_angularVelocity), _spinAxis);
        if (_backSpin.Active)
        {
            _backSpin.MagnusDirectional = CalculateMagnus(GetMagnusCoefficient(_backSpin.AngularVelocity), _backSpin.Axis);
            _magnusDirectional += _backSpin.MagnusDirectional;
        }
        if (_topSpin.Active)
        {
            _topSpin.MagnusDirectional = CalculateMagnus(GetMagnusCoefficient(_topSpin.AngularVelocity), _topSpin.Axis);
            _magnusDirectional += _topSpin.MagnusDirectional;
        }
    }

    /// <summary>
    /// Lift factor of a spinning ball, 0.5·ρ·A·r·ω: the force is this times axis × velocity.
    /// </summary>
    protected float GetMagnusCoefficient(float angularVelocity)
    {
        return 0.5f * _density * _area * _radius * angularVelocity;
    }

    protected Vector3 CalculateMagnus(float magnusCoefficient, Vector3 axis)
    {
        return magnusCoefficient * Vector3.Cross(axis, _velocity);
    }

    /// <summary>
    /// Axis the ball mesh turns around: across the flight for back or top spin, tilted up or down
    /// by side spin.
    /// </summary>
    protected void CalculateRotateAxis(float spinX, float spinY)
    {
        _rotateAxis = (_spinAxis * (spinY <= 0f ? 1f : -1f) + Vector3.down * spinX).normalized;
    }

    protected void CalculateRotateAngularVelocity()
    {
        _rotateAngularVelocity = PhysicsConst.kFlightRotationSpeed;
    }

    private float GetSpinGrip(GolfProjectileSpin spin)
    {
        return Mathf.Clamp01(Mathf.Abs(spin.AngularVelocity) / PhysicsConst.kBounceSpinAngularMax) * Mathf.Clamp01(Mathf.Abs(spin.SpinEffectiveRatio));
    }

    private void SetVelocity(Vector3 velocity)
    {
        VelocityX = velocity.x;
        VelocityY = velocity.y;
        VelocityZ = velocity.z;
        _velocity = velocity;
    }
    #endregion Methods
}
