using UnityEngine;

/// <summary>
/// The ring drawn around the cup while putting.
/// </summary>
public class HoleTarget : ManagerSingleton<HoleTarget>
{
    public void Show()
    {
        transform.position = ManagerSingleton<Hole>.Instance.CachedTransform.position;
        gameObject.SetActive(true);
    }
}
