/*
 * Marks fixed cameras used by HoleCameraState; adds no members.
 */
using UnityEngine;

public class HoleCamera : FixedCamera 
{
}
