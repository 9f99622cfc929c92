using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The MessagePopup page that shows the rewards a daily challenge gives (its content is laid out
/// in the prefab). It scales the MessagePopup in and out like the other popups.
/// </summary>
public class DailyRewardsPopup : AbstractPopup
{
    #region Inspector
    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;
    #endregion

    /// <summary>
    /// Hides the popup until MessagePopup shows the daily rewards.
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
