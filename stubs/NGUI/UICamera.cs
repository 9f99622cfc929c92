// Stand-in for NGUI: UICamera, which marks the camera that draws an interface (the game only finds it).
using UnityEngine;

/// <summary>
/// Marks the camera of an interface; interface objects are put under it.
/// </summary>
public class UICamera : MonoBehaviour
{
}
