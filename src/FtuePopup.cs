using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The tutorial popup of MessagePopup: the caddy's message over its own background. It scales the
/// MessagePopup in and out like the other popups.
/// </summary>
public class FtuePopup : AbstractPopup
{
    #region Inspector
    public UILabel MessageLabel;
    public GameObject PopupBackground;

    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;
    #endregion

    /// <summary>
    /// Hides the popup until MessagePopup shows a tutorial message.
    /// </summary>
    public override void Init()
    {
        gameObject.SetActive(false);
        base.Init();
    }

    protected override void OnOpen()
    {
        transform.parent.localScale = Vector3.zero;
        HOTween.To(transform.parent, TransitionTime, new TweenParms().Prop("localScale", Vector3.one).Ease(TransitionEaseOpen).OnComplete(() => OnCompleteOpen()));
    }

    protected override void OnClose()
    {
        HOTween.To(transform.parent, TransitionTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(TransitionEaseClose).OnComplete(() => OnCompleteClose()));
    }
}
