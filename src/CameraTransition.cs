using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Moves the menu camera between the positions of a menu's sub-menus (the versus and daily menus).
/// </summary>
public class CameraTransition : MonoBehaviour
{
    #region Inspector
    public Transform CameraTransform;
    /// <summary>
    /// Where the camera stands for each sub-menu.
    /// </summary>
    public Transform[] CameraPositions;
    public float TransitionTime = 0.5f;
    public EaseType TransitionEase = EaseType.EaseOutExpo;
    #endregion

    /// <summary>
    /// Index of the position the camera is at (or moving to).
    /// </summary>
    public int CurrentCameraPosition { get; private set; }

    /// <summary>
    /// Index of the position the camera was at before.
    /// </summary>
    public int PreviousCameraPosition { get; private set; }

    /// <summary>
    /// Moves the camera to the position.
    /// </summary>
    public void ChangePosition(int positionIndex)
    {
        PreviousCameraPosition = CurrentCameraPosition;
        CurrentCameraPosition = positionIndex;
        HOTween.To(CameraTransform, TransitionTime, new TweenParms().Prop("position", CameraPositions[positionIndex].position).Ease(TransitionEase));
    }
}
