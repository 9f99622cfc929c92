using UnityEngine;

/// <summary>
/// The long tee of the hole; its markers lead the eye (golfer, camera, fly-through) down the hole.
/// </summary>
public class LongTee : ManagerSingleton<LongTee>
{
    /// <summary>
    /// The first waypoint after the tee.
    /// </summary>
    public TeeMarker NextMarker;

    /// <summary>
    /// Turns the tee, around the vertical only, to face its next marker.
    /// </summary>
    public void UpdateTransfoToMarker()
    {
        Vector3 toMarker = NextMarker.transform.position - transform.position;
        toMarker.y = 0f;
        if (toMarker != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(toMarker, Vector3.up);
        }
    }
}
