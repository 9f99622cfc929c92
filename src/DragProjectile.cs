/// <summary>
/// Adds quadratic air drag to a simple projectile and advances it with a fourth-order Runge-Kutta
/// solver. Init clears the stored drag before the base setup. Each update runs the base update and
/// then ODESolver.RungeKutta4, which calls GetRightHandSide once per stage. That method derives the
/// stage velocity, turns its speed into a drag magnitude, and writes velocity increments into slots
/// 0, 2 and 4 and position increments into slots 1, 3 and 5 of _resultDependents.
/// </summary>
public class DragProjectile : SimpleProjectile
{
	/// <summary>
	///区域
	/// </summary>
    protected float 				_area;
	
	/// <summary>
	///密度
	/// </summary>
    protected float 				_density;
	
	/// <summary>
	///阻力系数
	/// </summary>
    protected float 				_dragCoefficient;
	
	/// <summary>
	///阻力
	/// </summary>
    protected float 				_dragForce;									

	public float 					DragForce{ get { return _dragForce; } }

    public DragProjectile() : 
        base()
    {
        // These are the constants of the drag formula: with them a speed of 50 gives 0.5 × 1.225 ×
        // 0.0014320087 × 0.22 × 2500 ≈ 0.48.
        _area = 0.0014320087f;
        _density = 1.225f;
        _dragCoefficient = 0.22f;
    }

    public override void Init(UnityEngine.Vector3 pos0, UnityEngine.Vector3 v0, float time)
    {
        _dragForce = 0f;
        base.Init(pos0, v0, time);
    }

    public override void UpdateLocationAndVelocity(float deltaTime)
    {
        base.UpdateLocationAndVelocity(deltaTime);
        ODESolver.RungeKutta4(this, deltaTime);
    }

    public override float[] GetRightHandSide(float independent, float[] dependents, float[] deltaDependents, float deltaIndependent, float scale)
    {
        CalculateIntermediateVelocity(dependents, deltaDependents, scale);        
        CalculateDragForce(_velocityMagnitude);        
        SetResultDependents(deltaIndependent);		
        return _resultDependents;
    }

    protected virtual void CalculateDragForce(float velocityMagnitude)
    {
        // Drag grows with the square of speed, so doubling the speed quadruples the force.
        _dragForce = 0.5f * _density * _area * _dragCoefficient * velocityMagnitude * velocityMagnitude;
    }

    protected virtual void SetResultDependents(float deltaIndependent)
    {
        // Dividing by speed turns each velocity component into its share of the unit direction, so
        // drag acts against the motion; the y slot also puts _gravity inside the same division.
        _resultDependents[0] = -deltaIndependent * _dragForce * _velocity.x / (_mass * _velocityMagnitude);
        _resultDependents[2] = deltaIndependent * (_gravity - _dragForce * _velocity.y) / (_mass * _velocityMagnitude);
        _resultDependents[4] = -deltaIndependent * _dragForce * _velocity.z / (_mass * _velocityMagnitude);
        _resultDependents[1] = deltaIndependent * _velocity.x;
        _resultDependents[3] = deltaIndependent * _velocity.y;
        _resultDependents[5] = deltaIndependent * _velocity.z;
    }
}
