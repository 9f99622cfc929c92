using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// This popup display the buy power up confirmation for the highlighted power up
/// </summary>
public class PowerUpBuyPopup : AbstractPopup
{
	/// <summary>
	/// Confirmation popup for the power-up currently highlighted in the power-up menu.
	/// </summary>
	public EaseType TransitionEaseOpen;
	public EaseType TransitionEaseClose;
	public UISprite PurchaseItemIcon;
	public UILabel PurchaseTitleLabel;
	public UILabel CurrencyLabel;
	
	private Vector3 _scaleFactor = Vector3.one;

    public Vector3 ScaleFactor
    {
        get { return _scaleFactor; }
        set { _scaleFactor = value; }
    }

    /// <summary>
    /// Initialize
    /// </summary>
    public override void Init()
    {
        gameObject.SetActive(false);
        base.Init();
    }
	
	public void OnDestroy()
	{
		PurchaseItemIcon = null;
	}

    /// <summary>
    /// called when opening
    /// </summary>
    protected override void OnOpen()
    {
        // The tween runs on the parent and starts from zero, like the other popups.
        transform.parent.localScale = Vector3.zero;
        HOTween.To(transform.parent, TransitionTime, new TweenParms().Prop("localScale", ScaleFactor).Ease(TransitionEaseOpen).OnComplete(() => OnCompleteOpen()));
    }

    /// <summary>
    /// called when closing
    /// </summary>
    protected override void OnClose()
    {
        HOTween.To(transform.parent, TransitionTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(TransitionEaseClose).OnComplete(() => OnCompleteClose()));
    }
	
	/// <summary>
	/// Sets the power up buy pop up info.
	/// </summary>
	public void SetPowerUpBuyPopupInfo()
	{
		// Reads the highlighted stats when called, so this must be called after the highlight
		// changes and before the popup opens.
		PurchaseItemIcon.spriteName = PowerUpMenu.Instance.HighlightedPowerUpStats.SpriteName;
		PurchaseTitleLabel.text = PowerUpMenu.Instance.HighlightedPowerUpStats.LocalizeName;
		CurrencyLabel.text = PowerUpMenu.Instance.HighlightedPowerUpStats.Cost.AddCommaBetweenThousand();
	}
}
