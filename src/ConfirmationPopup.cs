/*
 * Scales a confirmation popup from zero to full size on open and back to zero on close, with
 * separate eases, and reports completion to the base popup when each tween ends.
 */
using UnityEngine;
using Holoville.HOTween;

public class ConfirmationPopup : AbstractPopup
{
    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;

    protected override void OnOpen()
    {
        // Resetting to zero makes every open grow from nothing.
        transform.localScale = Vector3.zero;

        HOTween.To(transform, TransitionTime, new TweenParms()
            .Prop("localScale", Vector3.one)
            .Ease(TransitionEaseOpen)
            .OnComplete(() =>
        {
            OnCompleteOpen();
        }));
    }

    protected override void OnClose()
    {
        HOTween.To(transform, TransitionTime, new TweenParms()
            .Prop("localScale", Vector3.zero)
            .Ease(TransitionEaseClose)
            .OnComplete(() =>
        {
            OnCompleteClose();
        }));
    }
}
