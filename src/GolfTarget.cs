using UnityEngine;

/// <summary>
/// The target marker of a full shot, put on the ground where the player aims.
/// </summary>
public class GolfTarget : ManagerSingleton<GolfTarget>
{
    /// <summary>
    /// Shown around the target while a power shot reaches beyond the normal range.
    /// </summary>
    public ParticleSystem PowerShotParticles;

    private Transform _cachedTransform;

    private Transform CachedTransform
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

    public Vector3 GetPosition()
    {
        return CachedTransform.position;
    }

    /// <summary>
    /// Puts the target at position. Returns false, and leaves it where it was, for a spot outside
    /// the terrain.
    /// </summary>
    public bool SetPosition(Vector3 position)
    {
        if (TerrainManager.Instance.IsOutsideTerrainHorizontally(position))
        {
            return false;
        }
        CachedTransform.position = position;
        return true;
    }

    /// <summary>
    /// As SetPosition; a target at no distance from the ball is never placed.
    /// </summary>
    public bool SetPosition(Vector3 position, float distance)
    {
        return distance > 0f && SetPosition(position);
    }

    /// <summary>
    /// Height of the target above the ball: from the ball's lowest point on the ground, or from its
    /// centre.
    /// </summary>
    public float GetHeightDiff(bool fromBallGround)
    {
        float ballHeight = Ball.Instance.CachedTransform.position.y;
        if (fromBallGround)
        {
            ballHeight -= Ball.Instance.Radius;
        }
        return CachedTransform.position.y - ballHeight;
    }

    /// <summary>
    /// Shows the target, with or without the power-shot particles.
    /// </summary>
    public void Activate(bool show, bool showPowerShotParticles)
    {
        gameObject.SetActive(show);
        if (PowerShotParticles != null)
        {
            PowerShotParticles.gameObject.SetActive(show && showPowerShotParticles && ManagerSingleton<PowerUpManager>.Instance.IsPowerUpActivated(PowerUpType.PowerShot));
        }
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
