/*
 * A menu base that opens by tweening its scale from zero to one and closes by tweening it back to
 * zero, each with its own ease type. The base completion hooks are called when each tween ends. A
 * menu that is not initially opened starts at zero scale.
 */
using Holoville.HOTween;
using UnityEngine;
using Holoville.HOTween.Core;

public class ScalingMenu<T> : AbstractMenu<T> where T : ScalingMenu<T>
{
    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;

    protected override void Awake()
    {
        if (!InitiallyOpened)
        {
            transform.localScale = Vector3.zero;
        }

        base.Awake();
    }

    protected override void OnOpen()
    {
        // Resetting scale to zero first makes every open animate the full range.
        transform.localScale = Vector3.zero;

        HOTween.To(transform, TransitionTime,
            new TweenParms()
                .Prop("localScale", Vector3.one)
                .Ease(TransitionEaseOpen)
                .OnComplete(delegate {
                OnCompleteOpen();
            }));
    }

    protected override void OnClose()
    {
        HOTween.To(transform, TransitionTime,
            new TweenParms()
                .Prop("localScale", Vector3.zero)
                .Ease(TransitionEaseClose)
                .OnComplete(delegate {
                OnCompleteClose();
            }));
    }
}
