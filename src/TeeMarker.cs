using UnityEngine;

/// <summary>
/// A waypoint of the path down the hole from a tee; each one points at the next.
/// </summary>
public class TeeMarker : MonoBehaviour
{
    public TeeMarker NextMarker;
}
