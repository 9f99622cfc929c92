using UnityEngine;

/// <summary>
/// The distance readout shown while pulling a full shot: how far the target lies from the ball.
/// </summary>
public class AimDistance : ManagerSingleton<AimDistance>
{
    /// <summary>
    /// Horizontal distance from the ball to the golf target.
    /// </summary>
    public float CurrentAimDistance
    {
        get { return Ball.Instance.GetParallelDistance(ManagerSingleton<GolfTarget>.Instance.GetPosition()); }
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
