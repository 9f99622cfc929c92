using UnityEngine;

/// <summary>
/// Vector geometry used by the ball flight, the trajectory and the wind.
/// </summary>
public static class VectorExtension
{
    /// <summary>
    /// Where the line through linePoint along lineDirection meets the plane through planePoint
    /// with normal planeNormal. False (and intersection zero) when the line runs parallel to the
    /// plane.
    /// </summary>
    public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineDirection, Vector3 planeNormal, Vector3 planePoint)
    {
        float denominator = Vector3.Dot(lineDirection, planeNormal);
        if (Mathf.Abs(denominator) < 1e-6f)
        {
            intersection = Vector3.zero;
            return false;
        }

        float distance = Vector3.Dot(planePoint - linePoint, planeNormal) / denominator;
        intersection = linePoint + lineDirection * distance;
        return true;
    }

    /// <summary>
    /// The vector turned by angle degrees around axis (left-handed, as Quaternion.AngleAxis).
    /// </summary>
    public static Vector3 RotateAroundAxis(this Vector3 vector, Vector3 axis, float angle)
    {
        return Quaternion.AngleAxis(angle, axis) * vector;
    }
}
