using UnityEngine;

/// <summary>
/// A ball under gravity alone, stepped by the fourth-order solver on the [vx, x, vy, y, vz, z]
/// state of BaseTrajectory.
/// </summary>
public class SimpleProjectile : BaseTrajectory
{
    public SimpleProjectile()
        : base()
    {
    }

    public override void Init(Vector3 pos0, Vector3 v0, float time)
    {
        base.Init(pos0, v0, time);
    }

    /// <summary>
    /// One solver step of deltaTime, then the cached position, velocity, height and apex follow
    /// the new state.
    /// </summary>
    public override void UpdateLocationAndVelocity(float deltaTime)
    {
        ODESolver.RungeKutta4(this, deltaTime);
        UpdateHeight();
    }

    /// <summary>
    /// Increments over deltaIndependent: gravity changes the vertical speed, each speed moves its
    /// position.
    /// </summary>
    public override float[] GetRightHandSide(float independent, float[] dependents, float[] deltaDependents, float deltaIndependent, float scale)
    {
        CalculateIntermediateVelocity(dependents, deltaDependents, scale);
        _resultDependents[0] = 0f;
        _resultDependents[2] = deltaIndependent * _gravity;
        _resultDependents[4] = 0f;
        _resultDependents[1] = deltaIndependent * _velocity.x;
        _resultDependents[3] = deltaIndependent * _velocity.y;
        _resultDependents[5] = deltaIndependent * _velocity.z;
        return _resultDependents;
    }

    /// <summary>
    /// Reads the solver state back and tracks the height above the start and the apex: the apex is
    /// reached on the first step that no longer climbs.
    /// </summary>
    protected void UpdateHeight()
    {
        GetODEValue();
        _height = _position.y - _initialPosition.y;
        if (!_apexReached)
        {
            _apexHeight = Mathf.Max(_apexHeight, _height);
            if (_velocity.y <= 0f)
            {
                _apexReached = true;
            }
        }
    }
}
