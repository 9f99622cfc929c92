/*
 * Shows a local and an online save-game record side by side in a popup, so the player can pick
 * one, and animates the popup's parent in and out by scale. SetSaveGameDataPopupInfo stores both
 * records and fills each slot object through SetSlotInfo. SetSlotInfo finds the slot's widgets by
 * fixed child paths and writes name, source icon, rank, stars, currency and a localized
 * last-played text. OnOpen grows the parent from zero to the scale factor and OnClose shrinks it
 * back to zero, each tween then calling the base completion callback.
 */
using UnityEngine;
using Holoville.HOTween;

public class SaveGameDataPopup : AbstractPopup
{
    /// <summary>
    /// Paths relative to each slot root, resolved with Transform.Find; every one must exist under
    /// both slot objects, since the results are used without null checks.
    /// </summary>
    private const string kNameLabel = "NameLabel";
    private const string kIconGamecenter = "Icon_Gamecenter";
    private const string kIconGooglePlay = "Icon_GooglePlay";
    private const string kGameLocalLabel = "GameLocalLabel";
    private const string kTimeLabel = "TimeLabel";
    private const string kRankSprite = "Currencies/Rank/RankSprite";
    private const string kRankLabel = "Currencies/Rank/RankLabel";
    private const string kStarLabel = "Currencies/Stars/StarLabel";
    private const string kCurrencyLabel = "Currencies/Currency/CurrencyLabel";

    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;

    public UILabel TitleLabel;
    public UILabel DescriptionLabel;
	
	public GameObject LocalSaveGameSlot;
	public GameObject OnlineSaveGameSlot;

    public LogInManager.SaveGameData LocalSaveGameData { get; private set; }
    public LogInManager.SaveGameData OnlineSaveGameData { get; private set; }

    /// <summary>
    /// Target scale of the open tween; OnOpen reads it when it starts, so set ScaleFactor before
    /// opening.
    /// </summary>
    private Vector3 _scaleFactor = Vector3.one;

    public Vector3 ScaleFactor
    {
        get { return _scaleFactor; }
        set { _scaleFactor = value; }
    }

    public override void Init()
    {
        gameObject.SetActive(false);
        base.Init();
    }

    public void OnDestroy()
    {
    }

    protected override void OnOpen()
    {
        // Resetting to zero first makes every open grow from nothing, even if a close tween left
        // the parent part-way.
        transform.parent.localScale = Vector3.zero;

        HOTween.To(transform.parent, TransitionTime, new TweenParms()
            .Prop("localScale", _scaleFactor)
            .Ease(TransitionEaseOpen)
            .OnComplete(() => OnCompleteOpen()));
    }

    protected override void OnClose()
    {
        HOTween.To(transform.parent, TransitionTime, new TweenParms()
            .Prop("localScale", Vector3.zero)
            .Ease(TransitionEaseClose)
            .OnComplete(() => OnCompleteClose()));
    }

	/// <summary>
	/// Keeps both records readable through the properties, then pairs each record with its own slot
	/// object.
	/// </summary>
	public void SetSaveGameDataPopupInfo(LogInManager.SaveGameData localSaveGameData, LogInManager.SaveGameData onlineSaveGameData)
	{
		LocalSaveGameData 	= localSaveGameData;
		OnlineSaveGameData  = onlineSaveGameData;
		
		SetSlotInfo(LocalSaveGameSlot, localSaveGameData);
		SetSlotInfo(OnlineSaveGameSlot, onlineSaveGameData);
	}

	public void SetSlotInfo(GameObject slotGameObject, LogInManager.SaveGameData saveGameData)
	{
		UILabel nameLable = slotGameObject.transform.Find(kNameLabel).GetComponent<UILabel>();
		GameObject gamecenterIconObject = slotGameObject.transform.Find(kIconGamecenter).gameObject;
		GameObject googlePlayIconObject = slotGameObject.transform.Find(kIconGooglePlay).gameObject;
		
		UILabel gameLocalLabel = slotGameObject.transform.Find(kGameLocalLabel).GetComponent<UILabel>();
		UILabel timeLabel = slotGameObject.transform.Find(kTimeLabel).GetComponent<UILabel>();
		
		UISprite rankSprite = slotGameObject.transform.Find(kRankSprite).GetComponent<UISprite>();
		UILabel rankLabel = slotGameObject.transform.Find(kRankLabel).GetComponent<UILabel>();
		UILabel starLabel = slotGameObject.transform.Find(kStarLabel).GetComponent<UILabel>();
		UILabel currencyLabel = slotGameObject.transform.Find(kCurrencyLabel).GetComponent<UILabel>();

		// Set on every slot fill, so it is written twice per SetSaveGameDataPopupInfo with the
		// same text.
		DescriptionLabel.text = Localization.instance.Get("id_loading_selectSaveGame");

		// IsLocal picks which name widget shows: an online record shows NameLabel and the Google
		// Play icon, a local one shows GameLocalLabel; both labels get the name text either way,
		// and the Game Center icon is hidden for both.
		nameLable.gameObject.SetActive(!saveGameData.IsLocal);
		nameLable.text = saveGameData.Name;
		gamecenterIconObject.SetActive(false);
		googlePlayIconObject.SetActive(!saveGameData.IsLocal);
		gameLocalLabel.gameObject.SetActive(saveGameData.IsLocal);
		gameLocalLabel.text = saveGameData.Name;
		
		// Level drives both the medal sprite and the rank number.
		rankSprite.spriteName = ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.GetMedalSpriteNameForRank(saveGameData.Level);
		rankLabel.text = saveGameData.Level.ToString();
		starLabel.text = saveGameData.Stars.ToString();
        currencyLabel.text = saveGameData.SoftCash.ToString();

		// DateTime.MinValue stands for a record with no known save time, shown as unknown.
		if(saveGameData.LastSaveTime == System.DateTime.MinValue)
		{
			timeLabel.text = Localization.instance.Get("id_loading_lastPlayed") + " " + Localization.instance.Get("id_loading_unknown");
		}
		else
		{
			// Measured against local DateTime.Now, so LastSaveTime must be local time for the
			// difference to be right.
			System.TimeSpan timeSpan = System.DateTime.Now - saveGameData.LastSaveTime;
			
			if(timeSpan.TotalMinutes < 1)
			{
				timeLabel.text = Localization.instance.Get("id_loading_lastPlayed") + " " + Localization.instance.Get("id_loading_fewSecondsAgo");
			}
			else 
			{
				string dayString 		= Localization.instance.Get("id_loading_day");
				string hourString 		= Localization.instance.Get("id_loading_hour");
				string minuteString 	= Localization.instance.Get("id_loading_minute");
				// Days and hours are left out when zero, minutes never; 1 day 0 hours 5 minutes
				// gives "1" + day + "5" + minute, and exactly 2 hours gives "2" + hour + "0" +
				// minute. Parts are joined with no separator, so any spacing has to come from the
				// localized texts.
				string timeString		= (timeSpan.Days > 0 ? timeSpan.Days.ToString() + dayString : string.Empty)
						   				+  (timeSpan.Hours > 0 ? timeSpan.Hours.ToString() + hourString : string.Empty)
						   				+  timeSpan.Minutes.ToString() + minuteString;
				  
				// The "ago" text is a format string whose {0} receives the joined time string.
				string lastPlayed = string.Format(Localization.instance.Get("id_loading_ago"),timeString);
				timeLabel.text 	= Localization.instance.Get("id_loading_lastPlayed") + " " + lastPlayed;
			}
		}
	}
}
