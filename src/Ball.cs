using UnityEngine;

/// <summary>
/// The player's ball: the physics of BallPhysics plus what is shown around it (aiming curve,
/// trails, power-up effects) and the lie penalty of the ground it sits on.
/// </summary>
public class Ball : BallPhysics
{
    private static Ball _instance;

    #region Attributes
    /// <summary>
    /// Aiming curve drawn from the ball to the target while pulling.
    /// </summary>
    public BallCurve Curve;
    public RainbowTrailActivation RainbowTrailActivation;
    public GameObject FlyingTrail;
    public GameObject RollingTrail;

    /// <summary>
    /// Effect shown on the ball for each power-up, indexed by PowerUpType.
    /// </summary>
    public GameObject[] PowerUpEffects = new GameObject[(int)PowerUpType.COUNT];

    /// <summary>
    /// Share of the shot's power lost on each ground, indexed by TerrainManager.GroundType: none on
    /// short grass, more the deeper the rough, most in a bunker.
    /// </summary>
    public float[] LiePenalties = new float[(int)TerrainManager.GroundType.COUNT] { 0f, 0f, 0f, 0.05f, 0.1f, 0.2f, 0.3f, 0f, 0f, 0f, 0f, 0f, 0f };
    #endregion Attributes

    /// <summary>
    /// The ball of the scene.
    /// </summary>
    public static Ball Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Ball>();
            }
            return _instance;
        }
    }

    #region MonoBehaviour
    private void Awake()
    {
        _instance = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_instance == this)
        {
            _instance = null;
        }
    }
    #endregion MonoBehaviour

    #region Methods
    /// <summary>
    /// Power lost to the lie of the ball, 0 to 1.
    /// </summary>
    public float GetLiePenalty()
    {
        int groundType = (int)TerrainManager.Instance.GetCurrentGroundOf(this).type;
        if (groundType < 0 || groundType >= LiePenalties.Length)
        {
            return 0f;
        }
        return LiePenalties[groundType];
    }

    public void ShowTrailFlying(bool show)
    {
        if (FlyingTrail != null)
        {
            FlyingTrail.SetActive(show);
        }
    }

    public void ShowTrailRolling(bool show)
    {
        if (RollingTrail != null)
        {
            RollingTrail.SetActive(show);
        }
    }

    /// <summary>
    /// Shows the effect of this power-up on the ball.
    /// </summary>
    public void ActivatePowerUpEffect(PowerUpType powerUpType)
    {
        GameObject effect = PowerUpEffects[(int)powerUpType];
        if (effect != null)
        {
            effect.SetActive(true);
        }
    }

    public void DeactivateAllEffects()
    {
        foreach (GameObject effect in PowerUpEffects)
        {
            if (effect != null)
            {
                effect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Spins the ball as it spun at this frame of the recorded shot.
    /// </summary>
    public void SetReplaySpin(ShotReplay.BallSpinFrameData spinFrameData)
    {
        AngularVelocity = spinFrameData.Axis.ToUEVector3() * spinFrameData.AngularVelocity;
    }
    #endregion Methods
}
