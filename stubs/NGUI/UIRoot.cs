// Stand-in for NGUI: UIRoot, the top of an interface, which gives its height in virtual pixels.
using UnityEngine;

/// <summary>
/// Top of an interface: its height in virtual pixels.
/// </summary>
public class UIRoot : MonoBehaviour
{
    /// <summary>
    /// Height of the interface in virtual pixels.
    /// </summary>
    public int activeHeight = 720;
}
