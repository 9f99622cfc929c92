using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The MessagePopup page shown when a daily challenge is completed: the daily's name with the
/// best points and strokes the player made in it. It scales the MessagePopup in and out like the
/// other popups.
/// </summary>
public class DailyCompletedPopup : AbstractPopup
{
    #region Inspector
    public GameObject PopupBackground;
    public UILabel DailyNameLabel;
    public UILabel PointsLabel;
    public UILabel HitsLabel;

    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;
    #endregion

    /// <summary>
    /// Hides the popup until MessagePopup shows a completed daily.
    /// </summary>
    public override void Init()
    {
        gameObject.SetActive(false);
        base.Init();
    }

    /// <summary>
    /// Shows the completed daily's name and the player's best result in it.
    /// </summary>
    public void SetDailyPopupInfo(WWWPlayer.Daily daily)
    {
        DailyNameLabel.text = Localization.instance.Get(daily.Name);
        PointsLabel.text = daily.BestPlayerPoint.ToString();
        HitsLabel.text = daily.BestPlayerHits.ToString();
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
