using UnityEngine;

/// <summary>
/// The marker of a putt, where the ball is aimed on the green.
/// </summary>
public class PuttingTarget : ManagerSingleton<PuttingTarget>
{
    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
