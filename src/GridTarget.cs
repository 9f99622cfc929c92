using UnityEngine;

/// <summary>
/// The grid laid on the green around the ball to read the slope of a putt. It is rebuilt, when
/// marked dirty, the next time it is shown.
/// </summary>
public class GridTarget : ManagerSingleton<GridTarget>
{
    private bool _dirty = true;

    public void SetDirty(bool dirty)
    {
        _dirty = dirty;
    }

    /// <summary>
    /// Shows the grid under the ball, unless the ball is already next to the hole.
    /// </summary>
    public void Show()
    {
        Vector3 ballPosition = Ball.Instance.CachedTransform.position;
        bool show = (ManagerSingleton<Hole>.Instance.CachedTransform.position - ballPosition).magnitude >= PhysicsConst.kMinDistanceToShowGridHelper;
        if (show && _dirty)
        {
            transform.position = ballPosition;
            _dirty = false;
        }
        gameObject.SetActive(show);
    }
}
