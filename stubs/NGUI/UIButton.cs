// Stand-in for NGUI: UIButton, the button colour component (the game only finds it).
using UnityEngine;

/// <summary>
/// Marks a button of the interface.
/// </summary>
public class UIButton : MonoBehaviour
{
}
