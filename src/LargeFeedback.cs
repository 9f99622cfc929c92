using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The feedback banner of FeedbackPopup: a message over a background, with the icons and labels
/// that FeedbackPopup switches on for each kind of feedback. It scales in and out.
/// </summary>
public class LargeFeedback : AbstractPopup
{
    #region Inspector
    public UILabel MessageLabel;
    public UISprite Background;
    public UISprite DailyIcon;
    public UISprite ObjectiveIcon;
    public UISprite GreenCheckmarkIcon;
    public UISprite CashIcon;
    public UILabel RewardLabel;
    public UISprite AchievementIcon;
    public UISprite NewGearIcon;
    public UILabel NewGearLabel;
    public UISprite GearDetailIcon;
    public UISprite ClubhouseIcon;
    public UISprite GreyStarIcon;
    public UISprite VersusRequestIcon;
    public UISprite VersusYourTurnIcon;
    public UISprite VersusEndIcon;
    public UISprite SinkTheBallIcon;
    public WebImageDisplay OpponentIcon;
    public CustomizationMenuItem UnlockItem;

    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;
    #endregion

    /// <summary>
    /// Hides the banner until the first feedback opens it.
    /// </summary>
    public override void Init()
    {
        gameObject.SetActive(false);
        base.Init();
    }

    protected override void OnOpen()
    {
        transform.localScale = Vector3.zero;
        HOTween.To(transform, TransitionTime, new TweenParms().Prop("localScale", Vector3.one).Ease(TransitionEaseOpen).OnComplete(() => OnCompleteOpen()));
    }

    protected override void OnClose()
    {
        HOTween.To(transform, TransitionTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(TransitionEaseClose).OnComplete(() => OnCompleteClose()));
    }
}
