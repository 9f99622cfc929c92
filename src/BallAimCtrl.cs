/*
 * Runs the timed aiming ring for a shot. Once the menu finishes opening, a ball indicator grows
 * every frame, and the player's tap freezes its size and position. The frozen size is measured
 * against concentric rings, which are sized from the equipped club, item bonuses and ground
 * friction, and turned into a shot power. The tap's offset from the ring centre becomes a spin
 * vector. One second after the tap, power and spin go out through OnBallHitEvent; letting the ball
 * reach full size, or tapping while it is still too small, raises OnBallMissedEvent instead.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class BallAimCtrl : AbstractMenu<BallAimCtrl>
{
	/// <summary>
	/// Power bands: early and late taps give 0.7 to 0.9, the sweet zone between the inner and
	/// target rings gives 0.9 to 1.0, and the outermost band or the hole gives a flat 0.4.
	/// </summary>
	private const float kTargetZoneBase = 0.7f;
	private const float kTargetZoneRange = 0.2f;
	private const float kSweetZoneBase = 0.9f;
	private const float kSweetZoneRange = 0.1f;
	private const float kOutZoneMax = 0.4f;
	private const float kOutZoneRange = 0.3f;

	/// <summary>
	/// Compared against the power rounded to a whole percent, so any power of 0.985 or more counts
	/// as a perfect snap.
	/// </summary>
	private const int kPerfectSnapPower = 99;
	
	public event System.Action<float, Vector3> OnBallHitEvent;
	public event System.Action OnBallMissedEvent;
	
	public UIWidget OuterCircle;
	public UIWidget TargetCircle;
	public UIWidget SecondTargetCircle;
	public UIWidget PerfectCircle;
	public UIWidget InnerCircle;
	
	public Transform FirstMask;
	public Transform PerfectMask;
	public Transform SecondMask;
	public Transform BallAimHit;
	
	/// <summary>
	/// Scale at the centre of the sweet zone; each ring is this size plus or minus a bonus-weighted
	/// friction term, so a tap at exactly this scale gives full power.
	/// </summary>
	public float PerfectSnapSize;
	/// <summary>
	/// Per-axis screen distance under which a tap offset counts as zero, so taps close to the
	/// centre add no spin on that axis.
	/// </summary>
	public float SpinDeadZoneSize;

	public float BallRotationSpeed = 500f;
	public UIBall3DIndicator BallIndicator;

	public UILabel BallAimHitResult;
	
	public GameObject ClickFx;
	public GameObject PerfectFx;
	public GameObject TapFeedback;

    /// <summary>
    /// Growth of _ballScale per real-time second; at 1 the indicator goes from zero to _maxHitSize
    /// in one second.
    /// </summary>
    public float ClubGrowthFactor = 1f;   

	private bool _showTapFeedback = false;

	/// <summary>
	/// Recomputed by CalculateCircleSizes on each open; CalculateShotPower checks them as band
	/// edges in the order hole, inner, target, outer, maxHit.
	/// </summary>
	private float _outerCircleSize;
	private float _targetCircleSize;
	private float _perfectCircleSize;
	private float _perfectMaskSize;
	private float _maxTargetRange;
	private float _innerCircleSize;
	private float _holeSize;
	private float _minHitSize;
	private float _maxHitSize;

	/// <summary>
	/// Seconds of post-tap spin left; Update rotates the indicator only while this is positive and
	/// rotation is enabled.
	/// </summary>
	private float _spinTimer = 0f;
	private float _ballRotationSpeed = 10f;
	private Vector3 _ballRotationAxis = Vector3.zero;
	private bool _isAiming;
	/// <summary>
	/// Growth progress, reset to 0 when opening completes; reaching 1 ends aiming with a miss.
	/// </summary>
	private float _ballScale;

	private bool _rotateBall = true;

	private bool _isPausedForFtue;
	
	/// <summary>
	/// Keeps the perfect effect to at most one play per opening.
	/// </summary>
	private bool _hasDisplayedPerfectFx;

	private ParticleSystem _cachedPerfectFx;
	private ParticleSystem _cachedClickFx;
    private Transform _cachedBallTransform;
    private Transform _cachedClickFxTransform;
    private Transform _cachedBallAimHitTransform;
    private BallType _activePowerUpType;

    /// <summary>
    /// Captured before any texture swap, so BallType.None can restore the ball's own texture.
    /// </summary>
    private Texture _defaultTexture;

    /// <summary>
    /// Read once in Awake from the customisation bonuses and added to the club's ring sizes.
    /// </summary>
    private float _bonusOuterRing;
    private float _bonusInnerRing;

    private void OnBallHit(float power, Vector3 direction)
    {
		if (OnBallHitEvent != null)
			OnBallHitEvent(power, direction);
	}

    /// <summary>
    /// The tutorial manager is told about the miss before any subscriber.
    /// </summary>
    private void OnBallMissed()
    {
		NFtueManager.Instance.PlayerMissedSnapRing();

		if (OnBallMissedEvent != null)
			OnBallMissedEvent();
	}
	
	protected override void Awake()
	{
		base.Awake();

        _cachedBallTransform = BallIndicator.transform;
        _cachedBallAimHitTransform = BallAimHit.transform;

        // The material's texture is read here before SetPowerUpTexture replaces it.
        Renderer _currentRenderer = _cachedBallTransform.renderer;
        _defaultTexture = _currentRenderer.material.mainTexture;

        _bonusOuterRing = UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.OuterRing);
        _bonusInnerRing = UnityService<CustomizeManager>.Instance.GetBonusOnItems(CustomizeManager.ItemBonusType.InnerRing);

        BallStats ball = ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetEquippedBallStats();
        if (ball != null)
        {
            SetPowerUpTexture(ball.Type);
        }
        else
        {
            SetPowerUpTexture(BallType.None);
        }
	}

    private void Update()
    {     
		// Post-tap spin about the axis chosen in CalculateAim, lasting the 1 second set there and
		// timed with RealTime's delta.
		if (_rotateBall && _spinTimer > 0)
        {
            _cachedBallTransform.Rotate(_ballRotationAxis, _ballRotationSpeed * UnityService<RealTime>.Instance.DeltaTime);
			_spinTimer -= UnityService<RealTime>.Instance.DeltaTime;
		}

		if (_isAiming)
        {
			if (!_isPausedForFtue)
            {
                // Example: with ClubGrowthFactor 1, half a second after opening _ballScale is 0.5
                // and the scale is half of _maxHitSize.
                _ballScale += ClubGrowthFactor * UnityService<RealTime>.Instance.DeltaTime;                
				_cachedBallTransform.localScale = Vector3.one * _maxHitSize * _ballScale;

				// Once the ball grows past the inner ring, the tap prompt appears if it is
				// enabled.
				if (_showTapFeedback && _maxHitSize * _ballScale > _innerCircleSize)
                {
					TapFeedback.SetActive(true);
				}
				
				// Fires when the scale reaches _perfectMaskSize, 3 below PerfectSnapSize, just
				// before the sweet spot; the effect is created on first use and replayed after
				// that.
				if (_maxHitSize * _ballScale >= _perfectMaskSize && !_hasDisplayedPerfectFx)
                {
					
					if (_cachedPerfectFx == null)
                    {
						GameObject go = Instantiate(PerfectFx, _cachedBallTransform.position + Vector3.back * 0.02f, Quaternion.identity) as GameObject;
						_cachedPerfectFx = go.GetComponent<ParticleSystem>();
					} else {
						_cachedPerfectFx.Play();
					}
					_hasDisplayedPerfectFx = true;
					FtueManager.Instance.OnBallAimGood();
				}
				
				// Growing to full size without a tap counts as a miss.
				if (_ballScale >= 1f)
                {
					TapFeedback.SetActive(false);
					_isAiming = false;
                    OnBallMissed();
				}
			}
            else
            {
				// While paused for the tutorial, _ballScale stops advancing and the ball is held
				// at PerfectSnapSize, so a tap then lands at the sweet-zone centre and gives power
				// 1.
				_cachedBallTransform.localScale = Vector3.one * PerfectSnapSize;
			}
		}
	}

    public void OnPress(bool isPressed)
    {
		// Only the first press after aiming starts is handled, because _isAiming is cleared here;
		// later presses do nothing until the next open.
		if (isPressed && _isAiming)
        {
			_isAiming = false;        
            TapFeedback.SetActive(false);

            // Mouse position takes priority over the first touch; with neither, the offset is
            // measured from the screen origin.
            Vector2 aimPosition = Vector2.zero;
            
            if (Input.GetMouseButton(0))
                aimPosition = Input.mousePosition;
            else if (Input.touchCount > 0) 
                aimPosition = Input.touches[0].position;
            
            CalculateAim(aimPosition);

			// Zoom Back after aiming
            if (!ManagerSingleton<SimulationManager>.Instance.IsPutting())
                ManagerSingleton<CameraController>.Instance.DriveCamera.ZoomBack();
            else
                ManagerSingleton<CameraController>.Instance.PuttingCamera.ZoomBack();
				
			FtueManager.Instance.OnBallAimPress();
		
		}

    }
	
    private void CalculateCircleSizes()
    {
        ClubLevel clubLevel = ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetEquippedClubLevel();

        float bonusOuterCircleSize = clubLevel.SnapOuterRingSize + _bonusOuterRing;
        float bonusInnerCircleSize = clubLevel.SnapInnerRingSize + _bonusInnerRing;

		// The friction term is the gap between the playable ground's maximum friction and the
		// current ground's friction. Example: PerfectSnapSize 100, outer bonus 20, inner bonus 10
		// and gap 1 give outer 120, target 110, inner 90, hole 80, perfect mask 97, min hit 40 and
		// max hit 150.
		_outerCircleSize = PerfectSnapSize 
			+ bonusOuterCircleSize 
			* (TerrainManager.Instance.PlayableGroundMaxFriction - TerrainManager.Instance.CurrentGround.setting.Friction);
		_targetCircleSize = PerfectSnapSize 
			+ bonusInnerCircleSize  
			* (TerrainManager.Instance.PlayableGroundMaxFriction - TerrainManager.Instance.CurrentGround.setting.Friction);
			
		_perfectCircleSize = PerfectSnapSize + 3;
		_perfectMaskSize = PerfectSnapSize - 3;

		_innerCircleSize = PerfectSnapSize 
			- bonusInnerCircleSize 
			* (TerrainManager.Instance.PlayableGroundMaxFriction - TerrainManager.Instance.CurrentGround.setting.Friction);
		_holeSize = PerfectSnapSize 
			- bonusOuterCircleSize
			* (TerrainManager.Instance.PlayableGroundMaxFriction - TerrainManager.Instance.CurrentGround.setting.Friction);
        // Any tap below this scale is a complete miss in CalculateAim.
        _minHitSize = (_holeSize) / 2;
        _maxHitSize = _outerCircleSize * 1.25f;
		
		OuterCircle.transform.localScale = new Vector3(_outerCircleSize, _outerCircleSize, 1f);
		TargetCircle.transform.localScale = new Vector3(_targetCircleSize, _targetCircleSize, 1f);
        SecondTargetCircle.transform.localScale = new Vector3(_perfectMaskSize, _perfectMaskSize, 1f);
		
		PerfectCircle.transform.localScale = new Vector3(_perfectCircleSize, _perfectCircleSize, 1f);
		PerfectMask.transform.localScale = new Vector3(_perfectMaskSize, _perfectMaskSize, 1f);
		
		FirstMask.transform.localScale = new Vector3(_innerCircleSize - 1f, _innerCircleSize - 1f, 1f);
        InnerCircle.transform.localScale = new Vector3(_innerCircleSize, _innerCircleSize, 1f);
        SecondMask.transform.localScale = new Vector3(_holeSize, _holeSize, 1f);

        // Disabling and then re-enabling each widget in one call runs its disable and enable
        // handlers with the new scales.
        OuterCircle.gameObject.SetActive(false);
        TargetCircle.gameObject.SetActive(false);
        SecondTargetCircle.gameObject.SetActive(false);
        PerfectCircle.gameObject.SetActive(false);
        PerfectMask.gameObject.SetActive(false);
		FirstMask.gameObject.SetActive(false);
		InnerCircle.gameObject.SetActive(false);
		SecondMask.gameObject.SetActive(false);

        OuterCircle.gameObject.SetActive(true);
        PerfectCircle.gameObject.SetActive(true);
        PerfectMask.gameObject.SetActive(true);
        TargetCircle.gameObject.SetActive(true);
        SecondTargetCircle.gameObject.SetActive(true);
		FirstMask.gameObject.SetActive(true);
		InnerCircle.gameObject.SetActive(true);
		SecondMask.gameObject.SetActive(true);
        
    }
	
    private float CalculateShotPower(float snapPosition)
	{
		float returnValue = 0f;
		
        // Stats are reset first, so each branch starts from zero imprecision and no quality.
        ManagerSingleton<SimulationStats>.Instance.UpdateSnapImprecision(0f);
        ManagerSingleton<SimulationStats>.Instance.UpdateSnapQuality(ObjectiveData.SnapQualityEnum.none);

		// Imprecision is negative for early taps and positive for late ones, with magnitude 1 in
		// the two outermost bands.
		if (snapPosition < _holeSize)
        {
            returnValue = kOutZoneMax;

            ManagerSingleton<SimulationStats>.Instance.UpdateSnapImprecision(-1.0f);

            ManagerSingleton<HUDController>.Instance.ShowAimFeedbackMissed();
        }
        else if (snapPosition < _innerCircleSize)
        {
            ManagerSingleton<HUDController>.Instance.ShowAimFeedbackEarly();
			
			float zoneSize = _innerCircleSize - _holeSize;
			// Example with the sizes above: snap 85 gives 0.5, power 0.8 and imprecision -0.5.
			float zonePercentage = (snapPosition - _holeSize) / zoneSize;
			
			returnValue = kTargetZoneBase + kTargetZoneRange * zonePercentage;
			
			ManagerSingleton<SimulationStats>.Instance.UpdateSnapImprecision(-(1.0f - zonePercentage));
        }
        else if (snapPosition < _targetCircleSize)
        {
            returnValue = GetGoodPerfPower(snapPosition);

			// Example: snap 99 gives power 0.99 and counts as perfect; snap 95 gives 0.95 and
			// counts as good.
			if (Mathf.RoundToInt(returnValue * 100f) >= kPerfectSnapPower)
            {
                ManagerSingleton<HUDController>.Instance.ShowAimFeedbackPerfect();
                ManagerSingleton<SimulationStats>.Instance.UpdateSnapQuality(ObjectiveData.SnapQualityEnum.perfect);
            }
            else
            {
                ManagerSingleton<HUDController>.Instance.ShowAimFeedbackGood();
                ManagerSingleton<SimulationStats>.Instance.UpdateSnapQuality(ObjectiveData.SnapQualityEnum.good);
            }
        }
        else if (snapPosition < _outerCircleSize)
        {
            ManagerSingleton<HUDController>.Instance.ShowAimFeedbackLate();
			
			float zoneSize = _outerCircleSize - _targetCircleSize;
			// Example: snap 115 gives 0.5, power 0.8 and imprecision +0.5.
			float zonePercentage = (snapPosition - _targetCircleSize) / zoneSize;
			
			returnValue = kTargetZoneBase + kTargetZoneRange * (1.0f - zonePercentage);
			
			ManagerSingleton<SimulationStats>.Instance.UpdateSnapImprecision(+zonePercentage);
        }
        else if (snapPosition < _maxHitSize)
        {
            returnValue = kOutZoneMax;
            ManagerSingleton<SimulationStats>.Instance.UpdateSnapImprecision(1.0f);
            ManagerSingleton<HUDController>.Instance.ShowAimFeedbackMissed();
        }
		else
        {
			// Power stays 0 in this branch.
			OnBallMissed();
		}

        InGameSound.Instance.PlaySnapFeedbackSFX();

        if (!Cheats.DisableLiePenalty &&
            !ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.NoWindNoLie))
        {
            // Example: a lie penalty of 0.25 turns 0.8 into 0.6; the cheat flag or the NoWindNoLie
            // power-up skips this.
            returnValue *= (1f - Ball.Instance.GetLiePenalty());

            PhysicsDebug.AppendPhysicsInfo(Ball.Instance.GetLiePenalty() > 0f? "\nLie Penalty: " + PhysicsDebug.GetPercentageStr(Ball.Instance.GetLiePenalty(), false) : string.Empty, false, string.Empty);
        }

        // This runs after the penalty, so the cheat always ends at exactly 1.
        if (Cheats.EnableFullSnapPower)
        {
            ManagerSingleton<SimulationStats>.Instance.UpdateSnapQuality(ObjectiveData.SnapQualityEnum.perfect);
            returnValue = 1f;
        }

        return returnValue;
	}
	
	/// <summary>
	/// Peaks at 1.0 midway between the inner and target rings and falls linearly to 0.9 at either
	/// ring; with inner 90 and target 110, sz is 10 and the peak is at 100.
	/// </summary>
	float GetGoodPerfPower(float snapPosition)
	{
		float sz = (_targetCircleSize - _innerCircleSize) / 2;
		return kSweetZoneBase + kSweetZoneRange * (1.0f - Mathf.Abs(sz - (snapPosition - _innerCircleSize)) / sz);
	}
	
    public void CalculateAim(Vector3 position)
    {
        // The indicator's scale is the snap position; it no longer grows because OnPress has
        // cleared _isAiming.
        float snapPosition = BallIndicator.transform.localScale.x;
        float power = 0f;

		// Missed everything !
		if (snapPosition < _minHitSize)
        {
			OnBallMissed();
		}
		else
        {
			power = CalculateShotPower(snapPosition);
			
            Vector3 CurrentSnapPosition = ManagerSingleton<HUDController>.Instance.CameraUI.WorldToScreenPoint(TargetCircle.transform.position);

            // Offset in screen pixels from the target circle's centre.
            Vector3 aim = position - CurrentSnapPosition;

            Vector3 previousAim = aim;
            if (Mathf.Abs(previousAim.x) < SpinDeadZoneSize) aim.x = 0;
            if (Mathf.Abs(previousAim.y) < SpinDeadZoneSize) aim.y = 0;

			// Scaled by half of PerfectSnapSize, so a tap at that distance or farther yields a
			// unit-length vector.
			float dist = aim.magnitude / (PerfectSnapSize / 2);
			aim = aim.normalized * Mathf.Clamp(dist, -1f, 1f);
			
			Vector3 worldPos2 = ManagerSingleton<HUDController>.Instance.CameraUI.ScreenToWorldPoint(position);
            _cachedBallAimHitTransform.position = worldPos2;
            _cachedBallAimHitTransform.localPosition = new Vector3(_cachedBallAimHitTransform.localPosition.x, _cachedBallAimHitTransform.localPosition.y, -240);
			BallAimHit.gameObject.SetActive(true);

            _spinTimer = 1f;

			// Visual spin is weighted by 0.2 plus 0.8 times the club's spin ratios, so even a club
			// with zero ratios shows some rotation.
			_ballRotationAxis = aim;
			float xRatio = kTargetZoneRange + 0.8f * ClubSet.Instance.CurrentClubSideSpinRatio;
			float yRatio = kTargetZoneRange + 0.8f * ClubSet.Instance.CurrentClubSpinRatio;
            _ballRotationAxis.x *= xRatio;
            _ballRotationAxis.y *= yRatio;
            _ballRotationAxis.z = 0;
			
			_ballRotationSpeed = _ballRotationAxis.magnitude * BallRotationSpeed;
			
			// Crossing (x, y, 0) with forward gives (y, -x, 0), perpendicular to the offset; a
			// zero offset leaves both axis and speed at zero.
			_ballRotationAxis = Vector3.Cross(_ballRotationAxis.normalized, Vector3.forward).normalized;

            // The click effect is instantiated once, then moved to the tap and replayed.
            if (_cachedClickFx == null)
            {
                GameObject go = Instantiate(ClickFx, _cachedBallAimHitTransform.position + Vector3.back * 0.02f, Quaternion.identity) as GameObject;
				_cachedClickFx = go.GetComponent<ParticleSystem>();
                _cachedClickFxTransform = _cachedClickFx.transform;
			}
            else
            {
                _cachedClickFxTransform.position = _cachedBallAimHitTransform.position + Vector3.back * 0.02f;
                _cachedClickFxTransform.rotation = Quaternion.identity;
				_cachedClickFx.Play();
			}
			
			MenuSoundHelper.StopAimSFX();
			MenuSoundHelper.PlayTapOnAimBallSFX();

            // Example: x 0.8 with side-spin ratio 0.5 becomes 0.4, then 0.6 after the 1.5 boost;
            // the clamp keeps each axis within [-1, 1].
            aim.x *= ClubSet.Instance.CurrentClubSideSpinRatio;
            aim.y *= ClubSet.Instance.CurrentClubSpinRatio;

            aim *= 1.5f;

            aim.x = Mathf.Clamp(aim.x, -1.0f, 1.0f);
            aim.y = Mathf.Clamp(aim.y, -1.0f, 1.0f);

            StartCoroutine(HitBallDelayed(power,aim));
        }

    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, unlike the RealTime deltas used for growth and spin.
    /// </summary>
    IEnumerator HitBallDelayed(float power, Vector3 aim)
    {
        yield return new WaitForSeconds(1.0f);

        OnBallHit(power, aim);
    }
	
	/// <summary>
	/// Aiming starts only after the open tween ends, so growth never overlaps the scale-in.
	/// </summary>
	protected override void OnCompleteOpen () {
		base.OnCompleteOpen ();
		_isAiming = true;
		_ballScale = 0;
	}
	
	protected override void OnCompleteClose()
	{
		base.OnCompleteClose();
		ManagerSingleton<HUDController>.Instance.HideAllAimFeedbacks();
	}
	
    protected override void OnOpen()
    {
        // Zero scale and identity rotation stop the last shot's size and spin from carrying over.
        BallIndicator.transform.rotation = Quaternion.identity;
		BallIndicator.transform.localScale = Vector3.zero;
        BallAimHitResult.transform.localScale = Vector3.zero;
        transform.localScale = Vector3.zero;

        _cachedBallTransform.localRotation = new Quaternion();

		_isPausedForFtue = false;
		
		_hasDisplayedPerfectFx = false;
		
		CalculateCircleSizes();
		
		HOTween.To(transform, TransitionTime, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnComplete(()=>
		{
			OnCompleteOpen();
		}));
    }

    protected override void OnClose()
    {
		HOTween.To(transform, TransitionTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.Linear).OnComplete(()=>
		{
			OnCompleteClose();
            // Each UITweener on the result label is disabled and rewound, so the next showing
            // starts from its beginning.
            var tweens = BallAimHitResult.GetComponents<UITweener>();
            foreach(var tween in tweens)
            {
                tween.enabled = false;
                tween.Reset();
            }
		}));
    }

	public void SetRotateBall(bool rotateBall)
    {
		_rotateBall = rotateBall;
	}
	
	public void SetDisplayTapFeedback(bool state)
    {
		_showTapFeedback = false;
	}
	
	public void PauseForFtue()
    {
		// Cleared again in OnOpen.
		_isPausedForFtue = true;
	}
	
    private void OnDrawGizmosSelected()
    {
        // The dead zone is drawn in this menu's local space.
        Gizmos.matrix = transform.localToWorldMatrix;

		Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(Vector3.zero, SpinDeadZoneSize);
	}

    private void ChangePowerUpTexture(BallType type)
    {        
        if (_activePowerUpType != type)
        {          
            SetPowerUpTexture(type);
        }
    }

    private void SetPowerUpTexture(BallType type)
    {
        Texture icon = GetPowerUpTexture(type);

        // A null texture leaves both the material and _activePowerUpType unchanged.
        if(icon != null)
        {                       
            _cachedBallTransform.renderer.material.mainTexture = icon;         

            _activePowerUpType = type;
        }        
    }
    
    private Texture GetPowerUpTexture(BallType type)
    {
        // The path is the prefix plus a ball name; unlisted types fall back to StandardBall, and
        // None returns the default texture without loading.
        string resourceToLoadPath = "Ball/Textures/Icon_";
        switch(type)
        {
            case BallType.None:
                return _defaultTexture;
            case BallType.ball_01:
                resourceToLoadPath += "BalanceBall";
                break;
            case BallType.ball_03:
                resourceToLoadPath += "StandardBall";
                break;
            case BallType.ball_04:
                resourceToLoadPath += "SideSpinBall";
                break;
            case BallType.ball_05:
                resourceToLoadPath += "SpinBall";
                break;
            case BallType.ball_02:
                resourceToLoadPath += "PowerBall";
                break;
            default:
                resourceToLoadPath += "StandardBall";
                break;
        }       

        Texture texture = Resources.Load(resourceToLoadPath) as Texture;
        texture.wrapMode = TextureWrapMode.Clamp;

        return texture;
    }
}
