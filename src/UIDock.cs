using UnityEngine;

/// <summary>
/// Extension of the UITable used to reproduce the dock effect for the right panel, the one that contains controllers in the Game Scene
/// </summary>
[AddComponentMenu("UI/Components/UIDock")]
public class UIDock : MonoBehaviour
{
    public bool DockOnForward = false;
    TweenPosition _transition;
    TweenPosition _targetTransition;

    private void Start()
    {
        this._transition = GetComponent<TweenPosition>();
        // The eventReceiver of this tween must carry its own TweenPosition; the dock compares both
        // tweens' positions.
        this._targetTransition = this._transition.eventReceiver.GetComponent<TweenPosition>();
    }

    /// <summary>
    /// Method called when the transition used to reproduce the dock effect finishes.
    /// </summary>
    public void OnTransFinished()
    {
        // Plays back only when both tweens rest at the same end point, the 'to' end when
        // DockOnForward is set, otherwise 'from'.
        if (ValidatePos(this._targetTransition) && ValidatePos(this._transition))
        {
            this._transition.Play(!this.DockOnForward);
        }
    }

    private bool ValidatePos(TweenPosition tween)
    {
        return tween.position == (DockOnForward ? this._transition.to : this._transition.from);
    }
}
