/*
 * Fills and animates a confirmation popup for buying or upgrading the equipped club or ball.
 * SetGearUpBuyUpgradePopupInfo reads the equipped item and the next level's cost, shows the level
 * bars and stores the mode and level on the component. OnOpen and OnClose scale the parent
 * transform between zero and ScaleFactor with HOTween. They hand control back to the base class
 * only when the tween completes.
 */
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// This popup display the buy club/ball and upgrade club/ball confirmation based on parameter passed into SetGearUpBuyUpgradePopupInfo
/// </summary>
public class GearUpBuyUpgradePopup : AbstractPopup
{
	public EaseType TransitionEaseOpen;
	public EaseType TransitionEaseClose;
	public float YOffset; // Offset to compensate for the power bar positions
	public UISprite PurchaseItemIcon;
	/// <summary>
	/// PowerLevelBars and PowerLevelGreenBars are indexed in parallel, so the green array must be
	/// at least as long as the grey one and must have an entry at the level being offered.
	/// </summary>
	public UISprite[] PowerLevelBars;
	public UISprite[] PowerLevelGreenBars;
    public UILabel PurchaseTitleLabel;
	public UILabel CurrencyLabel;
	public UILabel MessageLabel;
	public Vector2 ClubSpriteOffset;
	public Vector2 BallSpriteOffset;
	
	/// <summary>
	/// Target scale of the open tween; a caller can change it through ScaleFactor before opening.
	/// </summary>
	private Vector3 _scaleFactor = Vector3.one;
	/// <summary>
	/// Written at the end of SetGearUpBuyUpgradePopupInfo, so these hold the values of the last
	/// fill.
	/// </summary>
	[HideInInspector] public bool BuyClubMode;
	[HideInInspector] public int Level = 0;
	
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
		// Deactivated before base initialization, so the popup starts hidden until opened.
		gameObject.SetActive(false);
        base.Init();
    }
	
	public void OnDestroy()
	{
		PurchaseItemIcon = null;
		
		if(PowerLevelBars != null)
	    {
	    	for(int n = 0; n < PowerLevelBars.Length; ++n)
	    	{
	    		PowerLevelBars[n] = null;
	    	}	
	    }
		
		if(PowerLevelGreenBars != null)
	    {
	    	for(int n = 0; n < PowerLevelGreenBars.Length; ++n)
	    	{
	    		PowerLevelGreenBars[n] = null;
	    	}	
	    }
	}
	
    /// <summary>
    /// called when opening
    /// </summary>
    protected override void OnOpen()
    {
        // Starting from zero scale makes the popup grow in to _scaleFactor; OnCompleteOpen runs
        // only after the tween finishes.
        transform.parent.localScale = Vector3.zero;
        HOTween.To(transform.parent, TransitionTime, new TweenParms().Prop("localScale", _scaleFactor).Ease(TransitionEaseOpen).OnComplete(() => OnCompleteOpen()));
    }

    /// <summary>
    /// called when closing
    /// </summary>
    protected override void OnClose()
    {
        // Shrinks back to zero, and OnCompleteClose runs when the tween ends.
        HOTween.To(transform.parent, TransitionTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(TransitionEaseClose).OnComplete(() => OnCompleteClose()));
    }
	
	/// <summary>
	/// Fills the popup with the equipped club or ball info
	/// </summary>
	/// <param name="buyClub"></param>
	/// <param name="level"></param>
	public void SetGearUpBuyUpgradePopupInfo(bool buyClub, int level)
	{
		string spriteName = string.Empty;
		int playerCurrentLevel = 0;
		
		if(buyClub)
		{
			spriteName = ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetEquippedClubLevel().Sprite;
			
			PurchaseTitleLabel.text = ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetEquippedClubStats().LocalizeName;
			// The offered level is the equipped level plus one: an equipped level of 2 gives 3.
			playerCurrentLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedClubLevel + 1;
			CurrencyLabel.text = UnityService<PersistentManager>.Instance.ProfilePlayerStats.NextClubLevel().ClubCost.AddCommaBetweenThousand();
			
			// Balancing the sprite
			PurchaseItemIcon.gameObject.transform.localPosition = new Vector3(ClubSpriteOffset.x, ClubSpriteOffset.y, 0.0f);
		}
		else
		{
			spriteName = ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetEquippedBallLevel().Sprite;
			
			PurchaseTitleLabel.text = ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetEquippedBallStats().LocalizeName;
			playerCurrentLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.EquippedBallLevel + 1;
			CurrencyLabel.text = UnityService<PersistentManager>.Instance.ProfilePlayerStats.NextBallLevel().BallCost.AddCommaBetweenThousand();
			
			// Balancing the sprite
			PurchaseItemIcon.gameObject.transform.localPosition = new Vector3(BallSpriteOffset.x, BallSpriteOffset.y, 0.0f);
		}
			
		// Only the message depends on level: a negative value picks the buy text, and zero or more
		// picks the upgrade text.
		if(level < 0)
		{
			MessageLabel.text = Localization.instance.Get("id_item_buy_popup_description");
		}
		else
		{
			MessageLabel.text = Localization.instance.Get("id_item_upgrade_popup_description");
		}
		

		// Grey bars up to and including the offered level are shown, and every green bar is
		// hidden. With 6 bars and level 3, bars 0 to 3 are on and bars 4 to 5 are off.
		for(int n = 0; n < PowerLevelBars.Length; ++n)
		{
			if( n <= playerCurrentLevel )
			{
				PowerLevelBars[n].gameObject.SetActive(true); 
				PowerLevelGreenBars[n].gameObject.SetActive(false); 
			}
			else
			{
				PowerLevelBars[n].gameObject.SetActive(false); 
				PowerLevelGreenBars[n].gameObject.SetActive(false); 
			}
		}
				
		// One green bar then marks the offered level on top of the grey ones.
		PowerLevelGreenBars[playerCurrentLevel].gameObject.SetActive(true); 

		PurchaseItemIcon.spriteName = spriteName;
		// Runs after the sprite name is set, so the widget is sized to the new sprite.
		PurchaseItemIcon.MakePixelPerfect();
		
		// Stores these information to self
		BuyClubMode = buyClub;
		// Stores the level argument as passed, not the computed playerCurrentLevel.
		Level = level;
	}
}
