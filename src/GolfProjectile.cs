/*
 * Computes a golf shot's launch and slows its flight near the apex. The shot is built on the base
 * InterpolateProjectile's spin-path integration. InitGolf clears all spin state and measures the
 * target. It then adjusts distance, speed and spin for either live simulation or precalculation.
 * It derives a launch angle from club loft and slope, turns club-head impact into ball speed, and
 * tilts and yaws the target direction by that angle and by lie, control and side-spin offsets
 * before calling base.InitSpin. Golfer position, camera forward, club and floor info must be set
 * first by RetrieveGameInfo or SetupGameInfoForPrecalculation. The _precalculation flag decides
 * which setup runs, whether time scaling runs, and whether SimulationStats is updated.
 */
using UnityEngine;

public class GolfProjectile : InterpolateProjectile
{
	// Constructor
	public GolfProjectile(): base()
	{
		// Coefficient of restitution used by CalculateCollisionVelocity; 0.78 means the club-ball
		// contact keeps part of the impact energy.
		_restitutionCoefficient = 0.78f;  // https://en.wikipedia.org/wiki/Restitution#Restitution_and_energy
		_spinEnabled = _sideSpinEnabled = _snapControlSpinEnabled = _lieSpinEnabled = true;
		// Golfer and camera singletons are cached once here; RetrieveGameInfo re-fetches only the
		// golfer if it is null.
		_golferInstance = ManagerSingleton<Golfer>.Instance;
		_cameraController = ManagerSingleton<CameraController>.Instance;
	}
	
	// Accessors methods 
	public bool IsSideSpinActive {
		get {
			return _sideSpin.Active;
		}
	}
	
	public float ExpectedHeight {
		get {
			return _expectedHeight;
		}
	}
	
	// Public methods
	public virtual void InitGolf(Vector3 initialPos, Vector3 targetPos, float speed, float time, Vector3 wind, float spinX, float spinY)
	{
		// Reset all spin
		_controlSpin.Reset();
		// Every shot starts from inactive, zero-angle spins, so nothing from a previous shot
		// carries over unless a later step sets it again.
		_lieSpin.Reset();
		_topSpin.Reset();
		_backSpin.Reset();
		_sideSpin.Reset();
		
		_launchAngle = 0;
		_preParallelVelocity = _preNormalVelocity = 0;
		_postParallelVelocity = _postNormalVelocity = 0;
		_apexTimeScale = 1;
		
		// Initialize variables
		
		_targetPos = targetPos;
		_targetDir = (_targetPos - initialPos).normalized;
		_targetDistance = (_targetPos - initialPos).magnitude;
		
		_initialPosition = initialPos;
		_launchSpeed = speed;
		
		// Calculate Spins
		if (!_precalculation) {
			// Must run after _targetDistance and _launchSpeed are set above, because both setups
			// read them and the simulation path rewrites them.
			SetupSpinsForSimulation(spinX, spinY);
		}
		else {
			SetupSpinsForPrecalculation(spinX, spinY);
		}
		
		// The order matters: loft sets _launchAngle, lie spin may shift it, and only then does the
		// collision step turn that final angle into velocities.
		CalculateInitialSpinFromClub();
		CalculateLieSpinFromFloor(initialPos);
		CalculateControlSpinFromSnap();
		CalculateCollisionVelocity(_launchSpeed);
		// Reads _preNormalVelocity from the previous step and replaces any _angularVelocity set
		// during spin setup; the per-spin AngularVelocity fields keep their own values.
		CalculateAngularVelocity();
		CalculateSpinFromSnap(spinY);
		CalculateSideSpinFromSnap(spinX);
		CalculateRotateAxis(spinX, spinY);
		CalculateRotateAngularVelocity();
		
		_launchDirection = _targetDir;
		// Tilts the target direction about the horizontal axis across the target line by the
		// launch angle, then applies lie, control and side-spin yaws about world up, each signed
		// by its Direction.
		_launchDirection = _launchDirection.RotateAroundAxis(_spinAxis, -_launchAngle);
		_launchDirection = _launchDirection.RotateAroundAxis(Vector3.up, -_lieSpin.Angle*_lieSpin.Direction);
		_launchDirection = _launchDirection.RotateAroundAxis(Vector3.up, -_controlSpin.Angle*_controlSpin.Direction);
		_launchDirection = _launchDirection.RotateAroundAxis(Vector3.up, -_sideSpin.Angle*_sideSpin.Direction);
		
		// Only the post-impact parallel speed sets the launch speed; the direction comes entirely
		// from the rotations above.
		_initialVelocity = _postParallelVelocity * _launchDirection;
		
		_gravity = -0.5f*10f;
		
		// Init Path and Setting
		base.InitSpin(initialPos, _initialVelocity, time, wind, _spinAxis, _angularVelocity);
	}
	
	public override void UpdateLocationAndVelocity(float deltaTime)
	{
		// Runs only outside precalculation, so precalculated paths use unscaled time.
		if (CanAdjustTimeScale()) {
            float heightRatio, timeScale;
            if (!_apexReached) {
                // Rising: height as a fraction of the expected no-spin apex, clamped to 0..1,
                // picks the slowdown from a curve. Each value is stored so the last one before the
                // apex is kept.
                heightRatio = Mathf.Clamp01(_height / _expectedHeight);
                timeScale = ClubSet.Instance.UpTimeScaleVsHeightRatio.Evaluate(heightRatio);
                
                _apexTimeScale = timeScale;
            }
            else {
                heightRatio = Mathf.Clamp01(_height / _apexHeight);  
                // Falling: blends back from the stored apex scale toward 1. For example, an apex
                // scale of 0.4 and a curve value of 0.5 give 0.4 + 0.6 × 0.5 = 0.7.
                timeScale = Mathf.Clamp01(_apexTimeScale + (1f-_apexTimeScale) * ClubSet.Instance.DownTimeScaleVsHeightRatio.Evaluate(heightRatio));
            }
            
            deltaTime *= timeScale;
       	 }
		
		base.UpdateLocationAndVelocity(deltaTime);
	}
	
	// Instance methods
	protected override void CalculateMagnusDirectional()
	{
		base.CalculateMagnusDirectional();
		
		// Calculate magnus + sideSpin
		if (_sideSpin.Active) {
			// Side spin's Magnus term is recomputed only while it is active. Otherwise the stored
			// MagnusDirectional is added, and Reset makes it zero for each new shot.
			float magnusCoefficient = GetMagnusCoefficient(_sideSpin.AngularVelocity);
			_sideSpin.MagnusDirectional = CalculateMagnus(magnusCoefficient, _sideSpin.Axis);
		}
		
		_magnusDirectional += _sideSpin.MagnusDirectional;
	}
	
	protected override void SetResultDependents(float deltaIndependent)
	{
		// From the apex on, the main, back and top spin axes are zeroed before the base step runs;
		// the side-spin axis is left unchanged.
		if (_apexReached) {
			_spinAxis = Vector3.zero;
			_backSpin.Axis = Vector3.zero;
			_topSpin.Axis = Vector3.zero;
		}
		
        base.SetResultDependents(deltaIndependent);
	}
	
	private void CalculateCollisionVelocity(float velocity)
	{
		// The launch angle splits the head speed into parallel and normal parts; the normal part
		// is negative for a positive angle.
		float alphaInRadian = Mathf.Deg2Rad * _launchAngle;
		
		_preParallelVelocity = Mathf.Cos(alphaInRadian) * velocity;
		_preNormalVelocity = -Mathf.Sin(alphaInRadian) * velocity;
		
		// Impact scaled by the head-to-total mass ratio. For example, with e = 0.78, head mass
		// 0.2, ball mass 0.046, speed 40 and angle 0: 1.78 × 0.2 × 40 / 0.246 ≈ 57.9.
		_postParallelVelocity = (1 + _restitutionCoefficient) * _golfClub.HeadMass * _preParallelVelocity /  (_golfClub.HeadMass + _mass);
		_postNormalVelocity = (2f/7f) * _golfClub.HeadMass * _preNormalVelocity / (_golfClub.HeadMass + _mass);
	}
	
	// Apply Spins
	private void CalculateAngularVelocity()
	{
		// Spin rate from the normal impact speed over the ball radius, carrying the negative sign
		// of _preNormalVelocity.
		_angularVelocity = (5f/7f) * _preNormalVelocity / _radius; 
	}

    private void CalculateInitialSpinFromClub()
	{
		_launchAngle = _golfClub.LoftAngle;
		// Horizontal axis across the target line, from world up crossed with the target direction;
		// it is later used to tilt the launch direction and as the back/top spin axis.
		_spinAxis = Vector3.Cross(Vector3.up, _targetDir).normalized;
	}
	
	private void CalculateLieSpinFromFloor(Vector3 ballPos)
	{
		if (!CanApplyLieSpin()) {
            return;
        }
		
		// Compares the golfer direction with the floor normal and with world up to tell which way
		// the slope leans relative to the golfer.
		Vector3 ballToGolferDir = (_golferPos - ballPos).normalized;
		
		float floorToGolferAngle = Vector3.Angle(ballToGolferDir, _floorNormal);
		float planeToGolferAngle = Vector3.Angle(ballToGolferDir, Vector3.up);
		
		// When both angles are within 1 degree, the sideways comparison is not used. The camera
		// forward decides instead, and the launch angle changes by half the floor angle, so an
		// 8-degree slope gives ±4 degrees.
		if (Mathf.Abs(planeToGolferAngle - floorToGolferAngle) <= 1f) {
			// Uses the cached camera forward against the floor normal but the live camera forward
			// against world up.
			floorToGolferAngle = Vector3.Angle(_cameraForward, _floorNormal);
            planeToGolferAngle = Vector3.Angle(_cameraController.GetForward(), Vector3.up);
			
			if (planeToGolferAngle > floorToGolferAngle) {
			 	_launchAngle -= _floorAngle*0.5f;
			    PhysicsDebug.AppendPhysicsInfo("\nLie spin to front: -" + PhysicsDebug.GetAngleStr(_floorAngle*0.5f), false);
			} else {
				_launchAngle += _floorAngle*0.5f;
			    PhysicsDebug.AppendPhysicsInfo("\nLie spin to back: +" + PhysicsDebug.GetAngleStr(_floorAngle*0.5f), false);
			}
			
			return;
		}
		
		// Otherwise the slope becomes a sideways yaw of half the floor angle, with Direction +1 or
		// -1 set by which angle is larger.
		if (planeToGolferAngle > floorToGolferAngle) {
			_lieSpin.Active = true;
			_lieSpin.Direction = 1;
            _lieSpin.Angle = _floorAngle * 0.5f;
		    PhysicsDebug.AppendPhysicsInfo("\nLie spin to left: " + PhysicsDebug.GetAngleStr(_lieSpin.Angle), false);
		} else if (planeToGolferAngle < floorToGolferAngle) {
            _lieSpin.Active = true;
			_lieSpin.Direction = -1;
			_lieSpin.Angle = _floorAngle * 0.5f;
            PhysicsDebug.AppendPhysicsInfo("\nLie spin to right: " + PhysicsDebug.GetAngleStr(_lieSpin.Angle), false);
		}
	}
	
	private void CalculateControlSpinFromSnap()
	{
		if (!CanApplyControlSpin()) {
            return;
        }
        
        // These log entries only label the direction; the sign that is applied comes from the same
        // value further down.
        if (ManagerSingleton<SimulationStats>.Instance.SnapImprecisionThisShot < 0) {
            PhysicsDebug.AppendPhysicsInfo("\nControl spin to right: ", false);
        } else if (ManagerSingleton<SimulationStats>.Instance.SnapImprecisionThisShot > 0) {
            PhysicsDebug.AppendPhysicsInfo("\nControl spin to left: ", false);
        }
        
		float snapControlFactor = 10f;
		
		// High snap control lowers the factor. Control 0.6 gives (1 - 0.6) × 10 = 4, and control
		// 0.97 gives 0.3, which the clamp below raises to 0.5. At 0.2 or less the factor stays 10.
		if (ClubSet.Instance.GetActualSnapControl(_golfClub) > 0.2f) {
			snapControlFactor = (1 - ClubSet.Instance.GetActualSnapControl(_golfClub)/1f) * 10f;
		}
       
		snapControlFactor = Mathf.Clamp(snapControlFactor, 0.5f, 10f);
		
		_controlSpin.Active = true;
		_controlSpin.Direction = Mathf.Sign(ManagerSingleton<SimulationStats>.Instance.SnapImprecisionThisShot);
		// The yaw angle is the size of the snap imprecision times the factor; its sign picks
		// Direction.
		_controlSpin.Angle = Mathf.Abs(ManagerSingleton<SimulationStats>.Instance.SnapImprecisionThisShot) * snapControlFactor;
		
        PhysicsDebug.AppendPhysicsInfo(PhysicsDebug.GetAngleStr(_controlSpin.Angle), false);
	}
	
	private void CalculateSpinFromSnap(float spinY)
	{
		// When spin is not applied, live shots still record "none" in the stats. Precalculation
		// always passes this check, even with spinY of 0.
		if (!CanApplySpin(spinY)) {
			if (!_precalculation) {
				ManagerSingleton<SimulationStats>.Instance.UpdateBackSpin(ObjectiveData.SnapTypeEnum.none);
			}
		
			return;
		}
        
		// Negative spinY means backspin on the cross axis; zero or positive means topspin on the
		// reversed axis.
		if (spinY < 0) {
			_backSpin.Active = true;
			_backSpin.Axis = _spinAxis;
			_backSpin.SpinDirection = -_targetDir;
			_backSpin.SpinEffectiveRatio = spinY;
			
			PhysicsDebug.AppendPhysicsInfo("\nBack spin: " + PhysicsDebug.GetPercentageStr(spinY, true) + ", " + _backSpin.AngularVelocity, false);
			
			if (!_precalculation) {
				ManagerSingleton<SimulationStats>.Instance.UpdateBackSpin(ObjectiveData.SnapTypeEnum.backSpin);
			}
		} else {
			_topSpin.Active = true;
			_topSpin.Axis = -_spinAxis;
			_topSpin.SpinDirection = _targetDir;
			_topSpin.SpinEffectiveRatio = spinY;
			
			PhysicsDebug.AppendPhysicsInfo("\nTop spin: " + PhysicsDebug.GetPercentageStr(spinY, true) + ", " + _topSpin.AngularVelocity, false);
			
			if (!_precalculation) {
				ManagerSingleton<SimulationStats>.Instance.UpdateBackSpin(ObjectiveData.SnapTypeEnum.topSpin);
			}
		}
	}
	
	private void CalculateSideSpinFromSnap(float spinX)
	{
		if (!CanApplySideSpin(spinX)) {
            if (!_precalculation) {
                ManagerSingleton<SimulationStats>.Instance.UpdateSideSpin(ObjectiveData.SnapTypeEnum.none);
            }
            
            return;
        }
        
        if (spinX < 0) {
            PhysicsDebug.AppendPhysicsInfo("\nRight spin: " + PhysicsDebug.GetPercentageStr(spinX, true) + ", " + _sideSpin.AngularVelocity, false);
        } else {
            PhysicsDebug.AppendPhysicsInfo("\nLeft spin: " + PhysicsDebug.GetPercentageStr(spinX, true) + ", " + _sideSpin.AngularVelocity, false);
        }
		
		_sideSpin.Active = true;
		// Mathf.Sign returns 1 for zero, so a zero spinX that gets through in precalculation is
		// treated as left spin.
		_sideSpin.Direction = Mathf.Sign(spinX);
		// The axis is world down for positive spinX and world up for negative.
		_sideSpin.Axis = Vector3.down * _sideSpin.Direction;
		_sideSpin.SpinEffectiveRatio = spinX;
		
		if (!_precalculation) {
			ManagerSingleton<SimulationStats>.Instance.UpdateSideSpin(ObjectiveData.SnapTypeEnum.sideSpin);
		}	
	}

	// Speed calculation methods
	public void SetupSpinsForSimulation(float spinX, float spinY)
	{
		float prevSpinSpeed = 0, newSpinSpeed = 0;
		float launchSpeed = _launchSpeed;
		
		// backSpin or topSpin
		if (CanApplySpin(spinY)) {
			float spinPercentage = Mathf.Abs(spinY) / 1.0f;
			// Distance shift grows with spin amount and capped at 5. For example, 150 × 0.02 × 0.5
			// = 1.5 for spinY of -0.5 at 150 units.
			float spinDelta = _targetDistance * 0.02f * spinPercentage;
			spinDelta = Mathf.Min(spinDelta, 5f);
			
			if (spinY < 0) {
				prevSpinSpeed = _golfClub.GetBackSpinSpeed(_targetDistance);
				_targetDistance += spinDelta;
				newSpinSpeed = _golfClub.GetBackSpinSpeed(_targetDistance);
				
				// Apply spin speed differential to default launch speed
				launchSpeed = Mathf.Min(_launchSpeed + (newSpinSpeed - prevSpinSpeed), _launchSpeed);
				
				// Override the targetPos in new target distance
				_targetPos = _initialPosition + _targetDir * _targetDistance;
				
				// Update new target spin and angular velocity
				_angularVelocity = _backSpin.AngularVelocity = _golfClub.GetBackSpinAngular(_targetDistance);
			}
			else if (spinY > 0) {
				prevSpinSpeed = _golfClub.GetTopSpinSpeed(_targetDistance);
				_targetDistance -= spinDelta;
				newSpinSpeed = _golfClub.GetTopSpinSpeed(_targetDistance);
				
				float diff = newSpinSpeed - prevSpinSpeed;
				
				// Speed spin only if it is speedable
				if (Mathf.Abs(diff) < _launchSpeed) {
					launchSpeed = _launchSpeed + diff;
				} else {
					launchSpeed = _launchSpeed;
				}
				
				// Override the targetPos in new target distance
				_targetPos = _initialPosition + _targetDir * _targetDistance;
				
				// Update new target spin and angular velocity
				_angularVelocity = _topSpin.AngularVelocity = _golfClub.GetTopSpinAngular(_targetDistance);
			}
		}
		
		// sideSpin
		if (CanApplySideSpin(spinX)) {
			_sideSpin.Angle = _golfClub.GetSideSpinAngle(spinX);
			
			// When side spin applies, the club's side-spin speed replaces the launch speed
			// outright, including any back or top spin adjustment above.
			launchSpeed = _golfClub.GetSideSpinSpeed(spinX, _targetDistance);
			_sideSpin.AngularVelocity = _golfClub.GetSideSpinAngular(spinX, _targetDistance);
		}
		
		_launchSpeed = launchSpeed;
		// The apex estimate uses the final, possibly shifted, distance and is the denominator for
		// rising time scaling.
		_expectedHeight = _golfClub.GetNoSpinApexHeight(_targetDistance);
	}
	
	private bool CanApplySpin(float spinY)
	{
        if (_precalculation) {
            return true;
        }
        
		// Live shots need a nonzero spinY, spin not disabled by cheats, and the per-projectile
		// switch on.
		return (Mathf.Abs(spinY) > 0 && !Cheats.DisableSpin && _spinEnabled);
	}
	
	private bool CanApplySideSpin(float spinX)
	{
        // Shots of 30 units or less never get side spin, even in precalculation.
        if (_targetDistance <= 30f) {
            return false;
        }
        if (_precalculation) {
            return true;
        }
        
        return (Mathf.Abs(spinX) > 0 && !Cheats.DisableSideSpin && _sideSpinEnabled);
	}
	
	private bool CanApplyControlSpin()
	{
		// Control spin never applies in precalculation and needs a nonzero snap imprecision.
		return (!_precalculation && Mathf.Abs(ManagerSingleton<SimulationStats>.Instance.SnapImprecisionThisShot) > 0 && !Cheats.DisableSnapControlSpin && _snapControlSpinEnabled);
	}
    
	private bool CanApplyLieSpin()
	{
        // Lie spin needs a slope steeper than 1 degree and is off while the NoWindNoLie power-up
        // is active.
        return (_floorAngle > 1f && !Cheats.DisableLieSpin && !ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.NoWindNoLie) && _lieSpinEnabled);
	}
	
	private bool CanAdjustTimeScale()
	{
		return (!_precalculation);
	}
    
    // Enable/Disable spins
    public void EnableSpin(bool enabled)
    {
        _spinEnabled = enabled;
    }
    
    public void EnableSideSpin(bool enabled)
    {
        _sideSpinEnabled = enabled;
    }
    
    public void EnableSnapControlSpin(bool enabled)
    {
        _snapControlSpinEnabled = enabled;
    }
    
    public void EnableLieSpin(bool enabled)
    {
        _lieSpinEnabled = enabled;
    }
    
    /// <summary>
    /// Sets all four switches at once; each is read by the matching CanApply check on the next
    /// InitGolf.
    /// </summary>
    public void EnableAllSpins(bool enabled)
    {
        EnableSpin(enabled);
        EnableSideSpin(enabled);
        EnableSnapControlSpin(enabled);
        EnableLieSpin(enabled);
    }
    
    // Some game related info
    public void RetrieveGameInfo(BallPhysics ball)
    {
        if (_golferInstance == null) {
            _golferInstance = ManagerSingleton<Golfer>.Instance;
        }
        
        // Snapshots golfer position, camera forward, current club and ground under the ball;
        // lie-spin and loft steps read these during InitGolf.
        _golferPos = _golferInstance.CachedTransform.position;
        _cameraForward = _cameraController.GetForward();
        SetGolfClub(ClubSet.Instance.CurrentClub);
        
        CurrentGroundInfo floorInfo = TerrainManager.Instance.GetCurrentGroundOf(ball);
        SetFloorInfo(floorInfo.contactNormal, floorInfo.setting.Friction, floorInfo.contactPos.y, floorInfo.floorAngle, floorInfo.setting.GravityMultiplier);
    }
    
    public void SetGolfClub(Club club)
	{
		_golfClub = club;
	}
    
    // Precalculation setup
    public void SetupGameInfoForPrecalculation(Club club)
    {
        // Switches this instance to precalculation with a neutral golfer position, camera forward
        // and floor, so lie and control spin stay off and stats are not updated.
        _precalculation = true;
        _golferPos = Vector3.zero;
        _cameraForward = Vector3.forward;
        SetGolfClub(club);
        ResetFloorInfo();
    }
    
    public void SetupSideSpinForPrecalculation(float angle, float angularVelcoty)
    {
        // Stored values that SetupSpinsForPrecalculation copies into the side spin when side spin
        // applies.
        _sideSpinAngleForPrecalculation = angle;
        _sideSpinAngularVelocityForPrecalculation = angularVelcoty;
    }
    
    private void SetupSpinsForPrecalculation(float spinX, float spinY)
    {
        // Back and top spin take the current _angularVelocity. _expectedHeight is not recomputed
        // here, which only matters for time scaling, and that is off in precalculation.
        _topSpin.AngularVelocity = _angularVelocity;
        _backSpin.AngularVelocity = _angularVelocity;
        
        if (CanApplySideSpin(spinX)) {
            _sideSpin.AngularVelocity = _sideSpinAngularVelocityForPrecalculation;
            _sideSpin.Angle = _sideSpinAngleForPrecalculation;
        }
    }
    
    // Properties
    protected float _restitutionCoefficient;
    protected Club _golfClub;
    protected float _targetDistance;
    protected float _launchSpeed;
    protected float _launchAngle;
    /// <summary>
    /// Apex height expected without spin, written by SetupSpinsForSimulation and read while rising.
    /// </summary>
    protected float _expectedHeight;
    protected float _preParallelVelocity;
    protected float _preNormalVelocity;
    protected float _postParallelVelocity;
    protected float _postNormalVelocity;
    
    // Spins 
    protected GolfProjectileSpin _lieSpin = new GolfProjectileSpin();
    protected GolfProjectileSpin _controlSpin = new GolfProjectileSpin();
    
    // Utilities during calculation
    protected Vector3 _golferPos = Vector3.zero;
    protected Vector3 _cameraForward = Vector3.zero;
    
    protected Vector3 _targetPos = Vector3.zero;
    protected Vector3 _targetDir = Vector3.zero;
    
    protected Vector3 _launchDirection = Vector3.forward;
    /// <summary>
    /// Time scale reached while rising; the falling phase blends from it back toward 1.
    /// </summary>
    protected float _apexTimeScale = 1f;
    
    // Enable/Disable spin
    protected bool _spinEnabled = true;
    protected bool _sideSpinEnabled = true;
    protected bool _snapControlSpinEnabled = true;
    protected bool _lieSpinEnabled = true;
    
    // sideSpin Calculation for precalculation
    protected float _sideSpinAngleForPrecalculation;
    /// <summary>
    /// Set by SetupSideSpinForPrecalculation; used only in precalculation mode.
    /// </summary>
    protected float _sideSpinAngularVelocityForPrecalculation;
    
    protected Golfer _golferInstance;
    protected CameraController _cameraController;
}

/// <summary>
/// Holds one spin effect, whether a yaw angle with a sign, an axis and rate, or a Magnus
/// contribution. The projectile keeps one instance per spin kind and resets each one every shot.
/// </summary>
public class GolfProjectileSpin
{	
	public bool Active = false;
	public Vector3 Axis = Vector3.zero;
    public Vector3 MagnusDirectional = Vector3.zero;
	public float AngularVelocity = 0;
	public float Angle = 0;
	/// <summary>
	/// +1 or -1 sign multiplied into Angle and Axis; sign conventions are set by the callers.
	/// </summary>
	public float Direction = 1;
	public Vector3 SpinDirection = Vector3.zero;
	public float SpinEffectiveRatio = 1;
    
	public GolfProjectileSpin()
	{
	}
	
	/// <summary>
	/// Restores the same defaults as the field initializers, so a reset spin equals a fresh one.
	/// </summary>
	public void Reset()
	{
		Active = false;
		Axis = Vector3.zero;
		MagnusDirectional = Vector3.zero;
		AngularVelocity = 0;
		Angle = 0;
		Direction = 1;
		SpinDirection = Vector3.zero;
		SpinEffectiveRatio = 1;
	}
	
	public void Combine(GolfProjectileSpin spin)
	{
		// Only the rate is merged; every other field of this spin stays as it was.
		AngularVelocity += spin.AngularVelocity;
	}
	
	public void Copy(GolfProjectileSpin spin, float factor)
	{
		Active = spin.Active;
		Axis = spin.Axis;
		MagnusDirectional = spin.MagnusDirectional;
		// Copies every field but scales the rate by factor, so a factor of 0.5 halves the spin
		// rate while axis and angle stay the same.
		AngularVelocity = spin.AngularVelocity * factor;
		Angle = spin.Angle;
		Direction = spin.Direction;
		SpinDirection = spin.SpinDirection;
		SpinEffectiveRatio = spin.SpinEffectiveRatio;
	}
}
