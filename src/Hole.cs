using UnityEngine;

/// <summary>
/// The cup of the hole: where it is, its flag, the beam that shows it from afar and the effect
/// when the ball sinks.
/// </summary>
public class Hole : ManagerSingleton<Hole>
{
    #region Attributes
    public GameObject Flag;
    public GameObject Beam;
    public GameObject SinkVFX;

    private Transform _cachedTransform;
    private bool _isHolePositionInitialized;
    #endregion Attributes

    #region Properties
    public Transform CachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    /// <summary>
    /// True once Init has placed the hole.
    /// </summary>
    public bool IsHolePositionIsInitialized
    {
        get { return _isHolePositionInitialized; }
    }
    #endregion Properties

    #region Methods
    /// <summary>
    /// Places the hole at the chosen position of the green.
    /// </summary>
    public void Init(Vector3 position)
    {
        CachedTransform.position = position;
        _isHolePositionInitialized = true;
        PrepareForNextShot();
    }

    /// <summary>
    /// Shows the beam, which is only worth showing while the ball is at least
    /// kMinDistanceToShowBeam away.
    /// </summary>
    public void ShowBeam(bool show)
    {
        if (Beam == null)
        {
            return;
        }
        bool far = Ball.Instance == null || (Ball.Instance.CachedTransform.position - CachedTransform.position).magnitude >= PhysicsConst.kMinDistanceToShowBeam;
        Beam.SetActive(show && far);
    }

    public void ShowFlag(bool show)
    {
        if (Flag != null)
        {
            Flag.SetActive(show);
        }
    }

    public void PlaySinkVFX()
    {
        if (SinkVFX != null)
        {
            SinkVFX.SetActive(true);
        }
    }

    /// <summary>
    /// Back to how the hole looks before a shot: flag up, no sink effect.
    /// </summary>
    public void PrepareForNextShot()
    {
        ShowFlag(true);
        if (SinkVFX != null)
        {
            SinkVFX.SetActive(false);
        }
    }
    #endregion Methods
}
