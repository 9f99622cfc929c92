/*
 * Holds the state of a projectile as a six-equation ODE, plus the data shared by concrete
 * trajectory types. Velocity and position are interleaved in the inherited Dependents array: even
 * slots hold velocity and odd slots hold position, in x, y, z order. Time lives in Independent,
 * and _position, _velocity and _time cache the same values. Init fills the caches and pushes them
 * into the ODE arrays with SetODEValue. GetODEValue copies them back, and
 * UpdateLocationAndVelocity is left to subclasses.
 */
using UnityEngine;

public abstract class BaseTrajectory : ODE
{
    protected Vector3 _initialPosition = Vector3.zero;
    protected Vector3 _initialVelocity = Vector3.zero;
    protected Vector3 _initialVelocityDirection = Vector3.zero;

    /// <summary>
    /// Scratch arrays with the same six-slot layout as Dependents: CalculateIntermediateVelocity
    /// fills _newDependents, and Init zeroes both.
    /// </summary>
    protected float[] _newDependents = new float[6];
    protected float[] _resultDependents = new float[6];

    /// <summary>
    /// Vector copies of the ODE state that match Dependents only right after SetODEValue or
    /// GetODEValue, so code changing one side must sync the other.
    /// </summary>
    protected Vector3 _position = Vector3.zero;
    protected Vector3 _velocity = Vector3.zero;

    protected float _gravity;
    protected float _mass;

    protected float _initialVelocityMagnitude;
    protected float _velocityMagnitude;

    protected float _height;
    protected float _apexHeight;
    protected bool _apexReached;

    /// <summary>
    /// The initializers equal the values ResetFloorInfo restores.
    /// </summary>
    protected Vector3 _floorNormal = Vector3.up;
    protected float _floorFriction;
    protected float _floorAngle;
    protected float _floorLevel;
    protected float _floorGravityMultiplier = 1.0f;

    /// <summary>
    /// Time cache behind AirTime; it follows Timer only when GetODEValue copies it back.
    /// </summary>
    protected float _time;

    protected bool _precalculation;

    /// <summary>
    /// Passing 6 to ODE gives Dependents three velocity/position pairs; gravity defaults to a
    /// negative value.
    /// </summary>
    public BaseTrajectory()
        : base(6)
    {
        _gravity = -9.81f;
        _mass = 0.0459f;
    }

    public Vector3 InitialPosition
    {
        get
        {
            return _initialPosition;
        }
    }

    public Vector3 InitialVelocity
    {
        get
        {
            return _initialVelocity;
        }
    }

    public Vector3 InitialVelocityDirection
    {
        get
        {
            return _initialVelocityDirection;
        }
    }

    public float InitialVelocityMagnitude
    {
        get
        {
            return _initialVelocityMagnitude;
        }
    }

    public float AirTime
    {
        get
        {
            return _time;
        }
    }

    /// <summary>
    /// Wraps the ODE independent variable, which RungeKutta4 advances by the step size.
    /// </summary>
    public float Timer
    {
        get
        {
            return Independent;
        }
        protected set
        {
            Independent = value;
        }
    }

    /// <summary>
    /// Position components sit at odd slots 1, 3, 5, each right after its velocity component at 0,
    /// 2, 4.
    /// </summary>
    public float PositionX
    {
        get
        {
            return Dependents[1];
        }
        protected set
        {
            Dependents[1] = value;
        }
    }

    public float PositionY
    {
        get
        {
            return Dependents[3];
        }
        protected set
        {
            Dependents[3] = value;
        }
    }

    public float PositionZ
    {
        get
        {
            return Dependents[5];
        }
        protected set
        {
            Dependents[5] = value;
        }
    }

    public Vector3 Position
    {
        get
        {
            return new Vector3(PositionX, PositionY, PositionZ);
        }
    }

    public float VelocityX
    {
        get
        {
            return Dependents[0];
        }
        protected set
        {
            Dependents[0] = value;
        }
    }

    public float VelocityY
    {
        get
        {
            return Dependents[2];
        }
        protected set
        {
            Dependents[2] = value;
        }
    }

    public float VelocityZ
    {
        get
        {
            return Dependents[4];
        }
        protected set
        {
            Dependents[4] = value;
        }
    }

    public Vector3 Velocity
    {
        get
        {
            return new Vector3(VelocityX, VelocityY, VelocityZ);
        }
    }

    public float Height
    {
        get
        {
            return _height;
        }
    }

    public float ApexHeight
    {
        get
        {
            return _apexHeight;
        }
    }

    public bool ApexReached
    {
        get
        {
            return _apexReached;
        }
    }

    /// <summary>
    /// Straight-line distance from the start point, not the length of the path travelled.
    /// </summary>
    public float Distance
    {
        get
        {
            return (Position - InitialPosition).magnitude;
        }
    }

    public virtual void Init(Vector3 pos0, Vector3 v0, float time)
    {
        _initialPosition = pos0;
        _initialVelocity = v0;
        _initialVelocityDirection = v0.normalized;
        _initialVelocityMagnitude = v0.magnitude;

        _position = pos0;
        _velocity = v0;

        // Starts at zero rather than at the magnitude of v0; only CalculateIntermediateVelocity
        // sets it.
        _velocityMagnitude = 0.0f;

        _height = 0;
        _apexHeight = 0;
        _apexReached = false;

        for (int i = 0; i < 6; ++i)
        {
            _newDependents[i] = 0;
            _resultDependents[i] = 0;
        }

        _time = time;

        // Runs last so the freshly reset caches overwrite whatever Dependents and Independent held
        // before.
        SetODEValue();
    }

    public abstract void UpdateLocationAndVelocity(float deltaTime);

    /// <summary>
    /// Forms the trial state dependents + scale × deltaDependents in _newDependents. For example, a
    /// velocity slot of 10 with delta 2 and scale 0.5 gives 11. It overwrites _velocity and its
    /// cached magnitude with trial values, not committed ones.
    /// </summary>
    protected virtual void CalculateIntermediateVelocity(float[] dependents, float[] deltaDependents, float scale)
    {
        for (int i = 0; i < 6; ++i)
        {
            _newDependents[i] = dependents[i] + scale * deltaDependents[i];
        }

        _velocity = new Vector3(_newDependents[0], _newDependents[2], _newDependents[4]);
        _velocityMagnitude = _velocity.magnitude;
    }

    protected void GetODEValue()
    {
        _time = Timer;

        _velocity = Velocity;
        _position = Position;
    }

    protected void SetODEValue()
    {
        Timer = _time;

        VelocityX = _velocity.x;
        PositionX = _position.x;

        VelocityY = _velocity.y;
        PositionY = _position.y;

        VelocityZ = _velocity.z;
        PositionZ = _position.z;
    }

    public virtual void SetFloorInfo(Vector3 normal, float friction, float level, float angle, float gravityMultiplier)
    {
        _floorNormal = normal;
        _floorFriction = friction;
        _floorLevel = level;
        _floorAngle = angle;
        _floorGravityMultiplier = gravityMultiplier;
    }

    public virtual void ResetFloorInfo()
    {
        _floorNormal = Vector3.up;
        _floorFriction = 0;
        _floorAngle = 0;
        _floorLevel = 0;
        _floorGravityMultiplier = 1;
    }
}
