using UnityEngine;

/// <summary>
/// Rotation helpers of the shot aiming.
/// </summary>
public static class MathUtils
{
    /// <summary>
    /// point turned by rotation around pivot.
    /// </summary>
    public static Vector3 RotateAroundPoint(Quaternion rotation, Vector3 point, Vector3 pivot)
    {
        return rotation * (point - pivot) + pivot;
    }
}
