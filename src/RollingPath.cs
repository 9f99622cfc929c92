/*
 * Simulates a ball rolling along a floor. InitRolling must run first: it clears per-roll state,
 * turns the effect force off, re-enables braking, and folds any carried top or back spin into the
 * start velocity before the base setup. Each UpdateLocationAndVelocity integrates slope gravity,
 * an optional effect force and rolling-spin force through ODESolver.RungeKutta4, which calls
 * GetRightHandSide per stage. It then applies friction explicitly, handles slow and stopping
 * speeds, pins the height to the floor, and decays the spin. _rollingSpin and _bounceSpin are
 * shared by the spin transfer, force and decay steps.
 */
using UnityEngine;

public class RollingPath : BaseTrajectory
{
    /// <summary>
    /// Used squared (0.09) as the slow-speed cutoff, and also as a factor in the rolling-spin
    /// force.
    /// </summary>
    private const float kSlowSpeedThreshold                 = 0.3f;
    /// <summary>
    /// Growth per step of _frictionDeceleration while the velocity stays unchanged: after three
    /// such steps it is 1.05³ ≈ 1.158.
    /// </summary>
    private const float kFrictionDecelerationMultiplier     = 1.05f;
    /// <summary>
    /// The slow branch removes speed × floor friction × 0.04 per step, so a speed of 0.25 on
    /// friction 0.4 drops to 0.246.
    /// </summary>
    private const float kSpeedDecelerationMultiplier        = 0.04f;
    
    /// <summary>
    /// Slope gravity is scaled by floor angle / 5, clamped to [1, 1.2 × floor gravity multiplier]:
    /// 3° gives 0.6, which is raised to 1, and 10° gives 2, which is capped at 1.2 when the
    /// multiplier is 1.
    /// </summary>
    private const float kMinGravityForceMultiplier          = 1f;
    private const float kMaxGravityForceMultiplier          = 1.2f;
    private const float kMaxGravityForceFloorAngle          = 5f;
    
    /// <summary>
    /// The effect force needs a distance of at most 0.15, a velocity at least 45° away from its
    /// forward direction, and a speed of at least 0.3; its size is mass × -gravity × (distance /
    /// 0.15) × 1.2.
    /// </summary>
    private const float kMaxEffectDistance                  = 0.15f;
    private const float kMinEffectAngle                     = 45f;
    private const float kEffectForceMultiplier              = 1.2f;
    
    /// <summary>
    /// Set once in the constructor so the per-step speed checks compare squared magnitudes without
    /// a square root.
    /// </summary>
    private float                   _slowSpeedSqrt;
    private UnityEngine.Vector3     _frictionDirectional    = UnityEngine.Vector3.zero;
    private float                   _frictionForce;
    private UnityEngine.Vector3     _gravityDirectional     = UnityEngine.Vector3.zero;
    private float                   _gravityForce;

    private UnityEngine.Vector3     _lastVelocity          = UnityEngine.Vector3.zero;
    /// <summary>
    /// Multiplier on the friction that is reapplied when velocity does not change; InitRolling
    /// resets it to 1, and nothing else lowers it.
    /// </summary>
    private float                   _frictionDeceleration   = 1f;
	/// <summary>
	/// Holds the velocity after the friction step, captured just before the slow-speed or
	/// unchanged-velocity branch replaces it; it keeps its old value when neither branch runs.
	/// </summary>
	private UnityEngine.Vector3     _decelerateAtSlow       = UnityEngine.Vector3.zero;
    private UnityEngine.Vector3     _decelerateAtConst      = UnityEngine.Vector3.zero;
    
    // special directional force for golf game, only need to caculate for rolling path
    private UnityEngine.Vector3     _effectForward          = UnityEngine.Vector3.zero;
    private bool                    _effectEnabled          = false;
    private float                   _effectDistance         = 0f;
    private float                   _effectForce            = 0f;
    private UnityEngine.Vector3     _effectDirectional      = UnityEngine.Vector3.zero;

    /// <summary>
    /// Used for its FrictionSpinFactor, computed from floor friction, which scales the spin
    /// transfer, the spin force and the spin decay.
    /// </summary>
    private BounceSpin              _bounceSpin             = new BounceSpin();
    /// <summary>
    /// Spin state carried into the roll; its force applies only while Active is set.
    /// </summary>
    private GolfProjectileSpin      _rollingSpin            = new GolfProjectileSpin();

    /// <summary>
    /// When false, an update may not lower the speed: a smaller result is replaced by the previous
    /// velocity.
    /// </summary>
    private	bool					_canBreak			    = true;

    public float FrictionForce
    {
        get { return _frictionForce; }
    }

    public UnityEngine.Vector3 FrictionDirectional
    {
        get { return _frictionDirectional; }
    }

    public float GravityForce
    {
        get { return _gravityForce; }
    }

    public UnityEngine.Vector3 GravityDirectional
    {
        get { return _gravityDirectional; }
    }

    public UnityEngine.Vector3 EffectDirectional
    {
        get { return _effectDirectional; }
    }

    public UnityEngine.Vector3 RollingSpinMagnusDirectional
    {
        get { return _rollingSpin.MagnusDirectional; }
    }

    public UnityEngine.Vector3 DecelerateAtSlow
    {
        get { return _decelerateAtSlow; }
    }

    public UnityEngine.Vector3 DecelerateAtConst
    {
        get { return _decelerateAtConst; }
    }

    public RollingPath()
        : base()
    {
        _slowSpeedSqrt = kSlowSpeedThreshold * kSlowSpeedThreshold;
    }

    /// <summary>
    /// Order matters here: effect and braking are reset before the spin transfers, and both
    /// transfers add to v0 before base.Init receives it. The back-spin transfer runs last and
    /// reuses _rollingSpin, so it overwrites the top-spin state, and a null carryBackSpin resets
    /// that state even when top spin was given.
    /// </summary>
    public virtual void InitRolling(UnityEngine.Vector3 pos0, UnityEngine.Vector3 v0, float time, float friction, GolfProjectileSpin carryTopSpin = null, GolfProjectileSpin carryBackSpin = null, float carryEffectiveRatio = 1f)
    {
        ResetFloorInfo();
        _frictionForce          = 0f;
        _frictionDirectional    = UnityEngine.Vector3.zero;
        _gravityForce           = 0f;
        _gravityDirectional     = UnityEngine.Vector3.zero;
        _lastVelocity           = UnityEngine.Vector3.zero;
        _frictionDeceleration   = 1f;
        _decelerateAtSlow       = UnityEngine.Vector3.zero;
        _decelerateAtConst      = UnityEngine.Vector3.zero;

        DisableEffectForce();
        SetBreak(true);
        TransferTopSpin(ref v0, friction, carryTopSpin, carryEffectiveRatio);
        TransferBackSpin(ref v0, friction, carryBackSpin, carryEffectiveRatio);
        base.Init(pos0, v0, time);
    }
    
    protected void TransferTopSpin(ref UnityEngine.Vector3 v0, float friction, GolfProjectileSpin carryTopSpin, float carryEffectiveRatio)
    {
        if (carryTopSpin != null)
        {
            _bounceSpin.Reset();
            _bounceSpin.CalculateFrictionSpinFactor(friction);
            // The scale passed to Copy combines the floor friction factor, the carried spin's own
            // ratio and carryEffectiveRatio. The ratio is then dropped to 0.01 so the kick added
            // to v0 is computed at that small ratio, and the spin is deactivated afterwards, so
            // later force steps treat it as spinless.
            _rollingSpin.Copy(carryTopSpin, _bounceSpin.FrictionSpinFactor * carryTopSpin.SpinEffectiveRatio * carryEffectiveRatio);
            ResetForRolling(ref _rollingSpin);
            _rollingSpin.SpinEffectiveRatio = 0.01f;
            CalculateRollingSpinDirectional();
            v0 += _rollingSpin.MagnusDirectional;
            _rollingSpin.Active = false;
        }
        else
        {
            _rollingSpin.Reset();
        }
    }

    protected void TransferBackSpin(ref UnityEngine.Vector3 v0, float friction, GolfProjectileSpin carryBackSpin, float carryEffectiveRatio)
    {
        if (carryBackSpin != null)
        {
            _bounceSpin.Reset();
            _bounceSpin.CalculateFrictionSpinFactor(friction);
            // Same steps as TransferTopSpin, except Active is left as Copy set it, so back spin
            // can keep pushing through CalculateRollingSpinDirectional and then decay in LossSpin.
            _rollingSpin.Copy(carryBackSpin, _bounceSpin.FrictionSpinFactor * carryBackSpin.SpinEffectiveRatio * carryEffectiveRatio);
            ResetForRolling(ref _rollingSpin);
            _rollingSpin.SpinEffectiveRatio = 0.01f;
            CalculateRollingSpinDirectional();
            v0 += _rollingSpin.MagnusDirectional;
        }
        else
        {
            _rollingSpin.Reset();
        }
    }

    protected void ResetForRolling(ref GolfProjectileSpin spin)
    {
        spin.MagnusDirectional = UnityEngine.Vector3.zero;
    }

    public override void UpdateLocationAndVelocity(float deltaTime)
    {
        // Saved before the solver step because the slow-speed, unchanged-velocity and no-break
        // branches all compare against it or rebuild from it.
        _lastVelocity = Velocity;
        ODESolver.RungeKutta4(this, deltaTime);
        GetODEValue();

        CalculateFrictionDirectional();
        // Friction is applied here, outside the solver stages, against the direction of the
        // post-solver velocity.
        _velocity += _frictionDirectional * deltaTime;
        
        if (_velocity.sqrMagnitude < _slowSpeedSqrt)
        {
            _decelerateAtSlow = _velocity;
            // Below 0.3 the solver result is discarded, and the previous velocity is shortened by
            // friction × 4 % while keeping its direction.
            _velocity = _lastVelocity + (-_lastVelocity.normalized) * (_lastVelocity.magnitude * _floorFriction * kSpeedDecelerationMultiplier);
        }
        else if (_velocity == _lastVelocity)
        {
            _decelerateAtSlow = _velocity;
            // Reapplies friction scaled by _frictionDeceleration, which then grows by 5 %, so
            // repeated unchanged steps brake harder each time.
            _velocity = _lastVelocity + _frictionDeceleration * _frictionDirectional * deltaTime;
            _frictionDeceleration *= kFrictionDecelerationMultiplier;
        }

        if (_velocity.sqrMagnitude < 0.1f * 0.1f)
        {
            // Speeds under 0.1 (squared 0.01) snap to rest.
            _velocity = UnityEngine.Vector3.zero;
        }

        if (!_canBreak && _velocity.sqrMagnitude < _lastVelocity.sqrMagnitude)
        {
            // This also undoes the snap to rest above, so a no-break roll keeps its speed.
            _velocity = _lastVelocity;
        }

        // x and z advance with the final velocity minus half the friction term times dt²; y is set
        // to the floor level, so any vertical motion from the solver is discarded.
        _position.x += _velocity.x * deltaTime - 0.5f * _frictionDirectional.x * deltaTime * deltaTime;
        _position.y = _floorLevel;
        _position.z += _velocity.z * deltaTime - 0.5f * _frictionDirectional.z * deltaTime * deltaTime;
        SetODEValue();

        // Spin decays once per step, after the position update.
        LossSpin(ref _rollingSpin);
    }

    protected void LossSpin(ref GolfProjectileSpin spin)
    {
        if (spin.Active)
        {
            // Each step multiplies angular velocity by 0.9 × the friction factor: starting at 10
            // with factor 1, it falls below 1 after 22 steps (10 × 0.9²² ≈ 0.98), and the spin is
            // switched off.
            spin.AngularVelocity *= 0.9f * _bounceSpin.FrictionSpinFactor;
            if (UnityEngine.Mathf.Abs(spin.AngularVelocity) < 1f)
            {
                spin.Active = false;
            }
        }
    }

    public override float[] GetRightHandSide(float independent, float[] dependents, float[] deltaDependents, float deltaIndependent, float scale)
    {
         // Runs once per solver stage. The stage velocity is derived first because the effect gate
         // and the result slots read _velocity; friction is not part of the stage and is added
         // after the solver.
         CalculateIntermediateVelocity(dependents, deltaDependents, scale);
         CalculateGravityDirectional();
         CalculateEffectDirectional();
         CalculateRollingSpinDirectional();
         SetResultDependents(deltaIndependent);
         return _resultDependents;
    }

    public override void SetFloorInfo(UnityEngine.Vector3 normal, float friction, float level, float angle, float gravityMultiplier)
    {
        base.SetFloorInfo(normal, friction, level, angle, gravityMultiplier);
        // Keeps the spin factor in step with the new floor friction; the precalculation setup
        // below skips this and only sets _precalculation.
        _bounceSpin.CalculateFrictionSpinFactor(friction);
    }

    public void SetupFloorInfoForPrecalculation(UnityEngine.Vector3 normal, float friction, float level, float angle, float gravityMultiplier)
    {
        _precalculation = true;
        base.SetFloorInfo(normal, friction, level, angle, gravityMultiplier);
    }
    
    protected void CalculateFrictionDirectional()
    {
        if (_floorAngle == 0f)
        {
            // Friction is floor friction × mass × -gravity, times cos(angle) on slopes: friction
            // 0.3, mass 1 and gravity -9.81 give 2.943 on the flat and about 2.898 at 10°.
            _frictionForce = _floorFriction * _mass * -_gravity;
        }
        else
        {
            _frictionForce = _floorFriction * _mass * -_gravity * UnityEngine.Mathf.Cos(_floorAngle * Mathf.Deg2Rad);
        }
        // normalized yields zero for a stationary ball, so friction then adds nothing.
        UnityEngine.Vector3 v = _velocity.normalized;
        _frictionDirectional.x = -v.x * _frictionForce;
        _frictionDirectional.y = -v.y * _frictionForce;
        _frictionDirectional.z = -v.z * _frictionForce;
    }
    
    protected void CalculateGravityDirectional()
    {
        float edgeFactor = _floorAngle / kMaxGravityForceFloorAngle;
        float gravityFactor = UnityEngine.Mathf.Clamp(edgeFactor, kMinGravityForceMultiplier, kMaxGravityForceMultiplier * _floorGravityMultiplier);
        // Example: 10°, mass 1, gravity -9.81 and multiplier 1 give 9.81 × sin 10° × 1.2 ≈ 2.04.
        _gravityForce = _mass * -_gravity * UnityEngine.Mathf.Sin(_floorAngle * Mathf.Deg2Rad) * gravityFactor;
        
        UnityEngine.Vector3 edge = UnityEngine.Vector3.Cross(_floorNormal, UnityEngine.Vector3.up);
        // edge runs along the slope contour, and edgeNormal lies in the floor plane across it,
        // along the steepest line; on a flat floor both are zero, so the force is zero too.
        UnityEngine.Vector3 edgeNormal = UnityEngine.Vector3.Cross(edge, _floorNormal).normalized;
        float floorAngle = UnityEngine.Vector3.Angle(edgeNormal, _floorNormal);
        float calcAngle = UnityEngine.Vector3.Angle(edgeNormal, UnityEngine.Vector3.up);
        // edgeNormal is perpendicular to the normal, so floorAngle is 90° there. An angle to up
        // above 90° means edgeNormal points downhill and is used as is; otherwise it is flipped,
        // so the force points downhill.
        if (calcAngle > floorAngle)
        {
            _gravityDirectional.x = edgeNormal.x * _gravityForce;
            _gravityDirectional.y = edgeNormal.y * _gravityForce;
            _gravityDirectional.z = edgeNormal.z * _gravityForce;
        }
        else
        {
            _gravityDirectional.x = -edgeNormal.x * _gravityForce;
            _gravityDirectional.y = -edgeNormal.y * _gravityForce;
            _gravityDirectional.z = -edgeNormal.z * _gravityForce;
        }
    }

    protected void CalculateEffectDirectional()
    {
        // The angle test uses the stage velocity, so a ball heading within 45° of forward gets no
        // effect force.
        if (!_effectEnabled
            || _effectDistance > kMaxEffectDistance
            || UnityEngine.Vector3.Angle(_velocity.normalized, _effectForward) < kMinEffectAngle
            || _velocity.sqrMagnitude < _slowSpeedSqrt)
        {
            _effectForce = 0f;
            _effectDirectional = UnityEngine.Vector3.zero;
            return;
        }
        // The force rises with distance: 0.075 gives a factor of 0.5, which makes the force 0.6 ×
        // mass × -gravity.
        float distanceFactor = UnityEngine.Mathf.Clamp01(_effectDistance / kMaxEffectDistance);
        _effectForce = _mass * -_gravity * distanceFactor * kEffectForceMultiplier;
        
        _effectDirectional = _effectForward * _effectForce;
    }
    
    protected void CalculateRollingSpinDirectional()
    {
        if (!_rollingSpin.Active)
        {
            _rollingSpin.MagnusDirectional = UnityEngine.Vector3.zero;
            return;
        }

        // Force is mass × -gravity × angular velocity × friction factor × ratio × 0.3, and its
        // direction comes only from SpinDirection because Abs drops the sign. For example, 50, 0.8
        // and 0.01 with mass 1 and gravity -9.81 give about 1.18.
        float angularScale = _rollingSpin.AngularVelocity * _bounceSpin.FrictionSpinFactor * _rollingSpin.SpinEffectiveRatio;
        float forceScale = angularScale * kSlowSpeedThreshold;
        float force = _mass * -_gravity * forceScale;
        _rollingSpin.MagnusDirectional = _rollingSpin.SpinDirection * UnityEngine.Mathf.Abs(force);
    }

    protected virtual void SetResultDependents(float deltaIndependent)
    {
        // Gravity and effect terms are divided by the stage speed while the spin term is not; at
        // zero speed the velocity slots 0, 2 and 4 are not written and keep the values already in
        // the array.
        if (_velocityMagnitude > 0f)
        {
            _resultDependents[0] = deltaIndependent * (_gravityDirectional.x + _effectDirectional.x) / _velocityMagnitude + deltaIndependent * _rollingSpin.MagnusDirectional.x;
            _resultDependents[2] = deltaIndependent * (_gravityDirectional.y + _effectDirectional.y) / _velocityMagnitude + deltaIndependent * _rollingSpin.MagnusDirectional.y;
            _resultDependents[4] = deltaIndependent * (_gravityDirectional.z + _effectDirectional.z) / _velocityMagnitude + deltaIndependent * _rollingSpin.MagnusDirectional.z;
        }

        // The odd slots hold position increments taken from the stage velocity.
        _resultDependents[1] = deltaIndependent * _velocity.x;
        _resultDependents[3] = deltaIndependent * _velocity.y;
        _resultDependents[5] = deltaIndependent * _velocity.z;
    }

	public void SetBreak(bool canBreak)
	{
		_canBreak = canBreak;
	}

    public void EnableEffectForce(float distance, UnityEngine.Vector3 forward)
    {
        // The values are only stored here; the force itself is computed in the next solver stage
        // by CalculateEffectDirectional.
        _effectDistance = distance;
        _effectForward = forward;
        _effectEnabled = true;
        _effectForce = 0f;
        _effectDirectional = UnityEngine.Vector3.zero;
    }

    public void DisableEffectForce()
    {
        // InitRolling calls this, so each roll starts with the effect off until EnableEffectForce
        // is called.
        _effectEnabled = false;
        _effectDistance = 0f;
        _effectForward = UnityEngine.Vector3.zero;
        _effectForce = 0f;
        _effectDirectional = UnityEngine.Vector3.zero;
    }
}
