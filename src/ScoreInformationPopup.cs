using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// The MessagePopup page that explains the points of the hole just played: the points of each
/// score category (landing, green, strokes, penalties) and their total. It scales the MessagePopup
/// in and out like the other popups.
/// </summary>
public class ScoreInformationPopup : AbstractPopup
{
    #region Inspector
    /// <summary>
    /// One label per ScoreManager.ScoreCategorie, in the enum's order.
    /// </summary>
    public UILabel[] CategoryPointsLabels;
    public UILabel TotalPointsLabel;

    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;
    #endregion

    /// <summary>
    /// Hides the popup until MessagePopup shows the score information.
    /// </summary>
    public override void Init()
    {
        gameObject.SetActive(false);
        base.Init();
    }

    /// <summary>
    /// Shows the points of the current hole by category; a category without points reads 0.
    /// </summary>
    public void SetScoreInformation()
    {
        for (int i = 0; i < CategoryPointsLabels.Length; i++)
        {
            CategoryPointsLabels[i].text = "0";
        }
        foreach (var pointAction in UnityService<ScoreManager>.Instance.CurrentPointActions)
        {
            CategoryPointsLabels[(int)pointAction.Categorie].text = pointAction.Points.ToString();
        }
        TotalPointsLabel.text = UnityService<ScoreManager>.Instance.PointsForLevel.ToString();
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
