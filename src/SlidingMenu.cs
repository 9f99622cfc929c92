/*
 * A menu base that slides in local space between ClosedPosition and OpenedPosition using HOTween,
 * with a separate ease type for each direction. OnCompleteOpen or OnCompleteClose is called when
 * each tween ends.
 */
using Holoville.HOTween;
using UnityEngine;
using Holoville.HOTween.Core;

public abstract class SlidingMenu<T> : AbstractMenu<T> where T : SlidingMenu<T>
{
    public Vector3 OpenedPosition;
    public Vector3 ClosedPosition;
    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;

    protected override void OnOpen()
    {
        // Jumping to the closed position first makes every open slide the full way, wherever the
        // menu currently sits.
        transform.localPosition = ClosedPosition;

        HOTween.To(transform, TransitionTime,
            new TweenParms()
                .Prop("localPosition", OpenedPosition)
                .Ease(TransitionEaseOpen)
                .OnComplete(delegate
            {
                OnCompleteOpen();
            }));
    }

    protected override void OnClose()
    {
        HOTween.To(transform, TransitionTime,
            new TweenParms()
                .Prop("localPosition", ClosedPosition)
                .Ease(TransitionEaseClose)
                .OnComplete(delegate
            {
                OnCompleteClose();
            }));
    }
}
