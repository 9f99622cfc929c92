// Stand-in for NGUI: UIButtonSound (as the game has changed it: a sound named by AudioName, played on an action).
using UnityEngine;

/// <summary>
/// Names the sound a button plays and on which action.
/// </summary>
public class UIButtonSound : MonoBehaviour
{
    /// <summary>
    /// Actions of a button that can play the sound.
    /// </summary>
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease
    }

    /// <summary>
    /// Name of the sound.
    /// </summary>
    public string AudioName;

    /// <summary>
    /// Action that plays the sound.
    /// </summary>
    public Trigger PlayingAction = Trigger.OnClick;
}
