using Holoville.HOTween;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class VersusGameDataSlot : MonoBehaviour
{
	public VersusGameData VersusGameData
	{
		get;
		private set;
	}

	public Action<string> OnDetailSelected = delegate(string a)
	{
	};

	public Action<string> OnAcceptSelected = delegate(string a)
	{
	};

	public Action<string> OnDeclineSelected = delegate(string a)
	{
	};

	public Action<string> OnDoneSelected = delegate(string a)
	{
	};

	public Action<string> OnPlaySelected = delegate(string a)
	{
	};

	public float TransitionTime;

	public EaseType TransitionType;

	public GameObject FrontInfo;

	public GameObject BackInfo;

	public GameObject FeeLabelGroup;

	public GameObject BettingLabelGroup;

	public UILabel GameTitleLabel;

	public UILabel Player1NameLabel;

	public UILabel Player2NameLabel;

	public UILabel YourRemainingTimeLabel;

	public UILabel OpponentRemainingTimeLabel;

	public GameObject AcceptButton;

	public GameObject DeclineButton;

	public GameObject PlayButton;

	public GameObject DoneButton;

	public GameObject InfoButton;

	public UILabel PrizeLabel;

	public UILabel PrizeLabelBack;

	public UILabel InfoLabel;

	public UILabel PlayButtonLabel;

	public GameObject ViewScoreCard;

	public UILabel RegularStatusLabel;

	public UILabel FinalStatusLabel;

	public GameObject RegularStatus;

	public GameObject FinalStatus;

	public GameObject HolesProgress;

	public UILabel HolesProgressLabel;

	public GameObject WinnerP1;

	public GameObject WinnerP2;

	public GameObject LeadingP1;

	public GameObject LeadingP2;

	public UILabel P1RankLabel;

	public UILabel P2RankLabel;

	public UILabel ViewScoreCardLabel;

	public UISprite CrestIcon;

	public UISprite P1MedalSprite;

	public UISprite P2MedalSprite;

	public WebImageDisplay Player1ImageDisplay;

	public WebImageDisplay Player2ImageDisplay;

	public UISprite FrameSprite;

	public UISprite RibbonSprite;

	public UISprite BackgroundSprite;

	public Color NormalTextColor;

	public Color VipTextColor;

	private long _lastRemainingTicks;

	private WWWPlayer.TurnBasedMatch _match;

	private string _matchId;

	private bool _isFlippingOver;

	private UILabel _activeTimeRemainingLabel;

	private bool _ignoreInputs;

	public string MatchId
	{
		get
		{
			return this._matchId;
		}
	}

	public VersusBettingMenu Owner
	{
		get;
		set;
	}

	protected void Update()
	{
		if (!string.IsNullOrEmpty(this._matchId))
		{
			TurnBasedMatchManager.MatchState matchState = UnityService<TurnBasedMatchManager>.Instance.GetMatchState(this._matchId);
			if (matchState == TurnBasedMatchManager.MatchState.MyTurn || matchState == TurnBasedMatchManager.MatchState.NotMyTurn || matchState == TurnBasedMatchManager.MatchState.ITimedOut || matchState == TurnBasedMatchManager.MatchState.OpponentTimedOut)
			{
				this.DisplayTimeRemaining(UnityService<TurnBasedMatchManager>.Instance.GetTurnTimeRemaining(this._matchId));
			}
			else
			{
				this.HideTimer();
			}
		}
	}

	private void OnDestroy()
	{
		this.FrontInfo = null;
		this.BackInfo = null;
		this.FeeLabelGroup = null;
		this.BettingLabelGroup = null;
		this.GameTitleLabel = null;
		this.Player1NameLabel = null;
		this.Player2NameLabel = null;
		this.YourRemainingTimeLabel = null;
		this.OpponentRemainingTimeLabel = null;
		this.PrizeLabel = null;
		this.InfoLabel = null;
		this.FrameSprite = null;
		this.RibbonSprite = null;
		this.BackgroundSprite = null;
		this.VersusGameData = null;
		this.Player1ImageDisplay = null;
		this.Player2ImageDisplay = null;
		this._match = null;
		if (this.Owner != null)
		{
			this.Owner.OnAcceptFailedPopupDismissed -= new Action(this.OnAcceptFailedPopupDismissed);
		}
	}

	private void OnEnable()
	{
		if (base.gameObject != null && base.gameObject.activeInHierarchy && this._match != null)
		{
			if (this.Player1ImageDisplay != null && !this.Player1ImageDisplay.TextureIsLoaded)
			{
				this.Player1ImageDisplay.LoadFriendPicture(this._match.GetPlayer1Id());
			}
			if (this.Player2ImageDisplay != null && !this.Player2ImageDisplay.TextureIsLoaded)
			{
				this.Player2ImageDisplay.LoadFriendPicture(this._match.GetPlayer2Id());
			}
		}
	}

	public void Init(VersusGameData versusGame, WWWPlayer.TurnBasedMatch match = null)
	{
		this._match = null;
		this._matchId = string.Empty;
		this.VersusGameData = versusGame;
		this.YourRemainingTimeLabel.gameObject.SetActive(false);
		this.OpponentRemainingTimeLabel.gameObject.SetActive(false);
		this.Player1NameLabel.gameObject.SetActive(false);
		this.Player2NameLabel.gameObject.SetActive(false);
		this.AcceptButton.SetActive(false);
		this.DeclineButton.SetActive(false);
		this.PlayButton.SetActive(false);
		this.DoneButton.SetActive(false);
		this.GameTitleLabel.text = Localization.instance.Get(versusGame.GameNameId);
		this.PrizeLabel.text = ((long)versusGame.WinReward).AddCommaBetweenThousand(null);
		this.PrizeLabelBack.text = ((long)versusGame.WinReward).AddCommaBetweenThousand(null);
		StringBuilder stringBuilder = new StringBuilder();
		using (List<string>.Enumerator enumerator = versusGame.HoleSettings.InfoBoxDescriptionLines.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				string current = enumerator.Current;
				stringBuilder.Append(Localization.instance.Get(current));
				stringBuilder.Append("\n");
			}
		}
		this.InfoLabel.text = stringBuilder.ToString();
		if (match != null)
		{
			this.Player1ImageDisplay.SetDefaultMaterial();
			this.Player1ImageDisplay.LoadFriendPicture(match.GetPlayer1Id());
			this.Player2ImageDisplay.SetDefaultMaterial();
			this.Player2ImageDisplay.LoadFriendPicture(match.GetPlayer2Id());
		}
		this.BackInfo.SetActive(false);
	}

	public void SetupNewGame()
	{
		this.FeeLabelGroup.SetActive(false);
		this.Player1NameLabel.gameObject.SetActive(true);
		this.Player2NameLabel.gameObject.SetActive(true);
		this.AcceptButton.SetActive(false);
		this.DeclineButton.SetActive(false);
		this.PlayButton.SetActive(false);
		this.DoneButton.SetActive(false);
		this.FinalStatus.SetActive(false);
		this.RegularStatus.SetActive(false);
		this.WinnerP1.SetActive(false);
		this.WinnerP2.SetActive(false);
		this.LeadingP1.SetActive(false);
		this.LeadingP2.SetActive(false);
		this.InfoButton.SetActive(false);
		this.ViewScoreCardLabel.gameObject.SetActive(false);
		this.Player1NameLabel.gameObject.SetActive(true);
		this.Player2NameLabel.gameObject.SetActive(true);
		this.Player1NameLabel.text = StringUtils.GetTruncatedString(this.Player1NameLabel.lineWidth, this.Player1NameLabel, UnityService<PersistentManager>.Instance.Players.ActivePlayer.Name);
		this.Player2NameLabel.text = "Pending";
		this.HolesProgressLabel.text = this.VersusGameData.NumberOfHoles + " " + ((this.VersusGameData.NumberOfHoles <= 1) ? Localization.instance.Get("id_daily_hole") : Localization.instance.Get("id_daily_holes"));
		string avatarImageUrl = UnityService<PersistentManager>.Instance.Players.ActivePlayer.AvatarImageUrl;
		if (!string.IsNullOrEmpty(avatarImageUrl))
		{
			this.Player1ImageDisplay.LoadImageFromUrl(UnityService<PersistentManager>.Instance.Players.ActivePlayer.Id, avatarImageUrl);
		}
		this.SetHeaderDisplay(this.VersusGameData);
		Utilities.DisplayCharacterRank(UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankLevel, this.P1RankLabel, this.P1MedalSprite);
		Utilities.DisplayCharacterRank(0, this.P2RankLabel, this.P2MedalSprite);
	}

	public void SetMatchInfo(WWWPlayer.TurnBasedMatch match, bool update = false)
	{
		this._match = match;
		this._matchId = match.Id;
		VersusGameData versusGameData = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(match.GameTypeId);
		string player1Id = match.GetPlayer1Id();
		string player2Id = match.GetPlayer2Id();
		this.FeeLabelGroup.SetActive(false);
		this.Player1NameLabel.gameObject.SetActive(true);
		this.Player2NameLabel.gameObject.SetActive(true);
		TurnBasedMatchManager.MatchState matchState = UnityService<TurnBasedMatchManager>.Instance.GetMatchState(match.Id);
		bool rewardReceived = UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasReceivedVersusReward(match.Id);
		bool isFinished = (matchState == TurnBasedMatchManager.MatchState.GameComplete && rewardReceived) || matchState == TurnBasedMatchManager.MatchState.OpponentDeclined || matchState == TurnBasedMatchManager.MatchState.OpponentTimedOut || matchState == TurnBasedMatchManager.MatchState.OpponentLeft || matchState == TurnBasedMatchManager.MatchState.ITimedOut;
		bool showPlayButton = matchState == TurnBasedMatchManager.MatchState.MyTurn || (matchState == TurnBasedMatchManager.MatchState.GameComplete && !rewardReceived);
		bool isInProgress = matchState == TurnBasedMatchManager.MatchState.MyTurn || matchState == TurnBasedMatchManager.MatchState.NotMyTurn;
		this.PlayButton.SetActive(showPlayButton && (UnityService<TurnBasedMatchManager>.Instance.HasMatchData(this._matchId) || (match.IsFriendlyMatch() && update)));
		this.AcceptButton.SetActive(matchState == TurnBasedMatchManager.MatchState.IAmInvited);
		this.DeclineButton.SetActive(matchState == TurnBasedMatchManager.MatchState.IAmInvited);
		this.ViewScoreCardLabel.gameObject.SetActive(matchState != TurnBasedMatchManager.MatchState.IAmInvited);
		this.DoneButton.SetActive(isFinished);
		this.SetHeaderDisplay(versusGameData);
		if (isFinished)
		{
			this.FinalStatusLabel.text = UnityService<TurnBasedMatchManager>.Instance.GetMatchStatusString(this._matchId);
			this.FinalStatus.SetActive(true);
			this.RegularStatus.SetActive(false);
			this.ViewScoreCard.SetActive(true);
			this.DisplayHolesProgress(false, null);
			this.DisplayWinner(true, match);
			this.DisplayLeader(false, null);
		}
		else
		{
			this.FinalStatus.SetActive(false);
			this.DisplayHolesProgress(true, match);
			this.DisplayWinner(false, null);
			this.DisplayLeader(isInProgress, match);
			if (showPlayButton)
			{
				this.PlayButtonLabel.text = UnityService<TurnBasedMatchManager>.Instance.GetMatchStatusString(this._matchId);
				this.RegularStatus.SetActive(false);
				this.ViewScoreCard.SetActive(false);
				this._activeTimeRemainingLabel = this.YourRemainingTimeLabel;
			}
			else
			{
				this.RegularStatusLabel.text = UnityService<TurnBasedMatchManager>.Instance.GetMatchStatusString(this._matchId);
				this.RegularStatus.SetActive(true);
				this.ViewScoreCard.SetActive(true);
				this._activeTimeRemainingLabel = this.OpponentRemainingTimeLabel;
			}
		}
		if (this._activeTimeRemainingLabel != null)
		{
			this._activeTimeRemainingLabel.gameObject.SetActive(true);
		}
		this.Player1ImageDisplay.BindNameLabel(this.Player1NameLabel, new float?((float)this.Player1NameLabel.lineWidth));
		this.Player1ImageDisplay.LoadFriendPicture(player1Id);
		this.Player2ImageDisplay.BindNameLabel(this.Player2NameLabel, new float?((float)this.Player2NameLabel.lineWidth));
		this.Player2ImageDisplay.LoadFriendPicture(player2Id);
		this.BettingLabelGroup.SetActive(match.IsRankedMatch() || match.IsFriendlyBettingGame);
		Utilities.DisplayCharacterRank(match.GetPlayer1Rank(), this.P1RankLabel, this.P1MedalSprite);
		Utilities.DisplayCharacterRank(match.GetPlayer2Rank(), this.P2RankLabel, this.P2MedalSprite);
	}

	public void SetScorecardMatchInfo(WWWPlayer.TurnBasedMatch match)
	{
		this._matchId = match.Id;
		VersusGameData versusGameData = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(match.GameTypeId);
		string player1Id = match.GetPlayer1Id();
		string player2Id = match.GetPlayer2Id();
		this.FeeLabelGroup.SetActive(false);
		this.Player1NameLabel.gameObject.SetActive(true);
		this.Player2NameLabel.gameObject.SetActive(true);
		TurnBasedMatchManager.MatchState matchState = UnityService<TurnBasedMatchManager>.Instance.GetMatchState(match.Id);
		bool rewardReceived = UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasReceivedVersusReward(match.Id);
		bool isFinished = (matchState == TurnBasedMatchManager.MatchState.GameComplete && rewardReceived) || matchState == TurnBasedMatchManager.MatchState.OpponentDeclined || matchState == TurnBasedMatchManager.MatchState.OpponentTimedOut || matchState == TurnBasedMatchManager.MatchState.OpponentLeft || matchState == TurnBasedMatchManager.MatchState.ITimedOut;
		bool showPlayButton = matchState == TurnBasedMatchManager.MatchState.MyTurn || (matchState == TurnBasedMatchManager.MatchState.GameComplete && !rewardReceived);
		bool isInProgress = matchState == TurnBasedMatchManager.MatchState.MyTurn || matchState == TurnBasedMatchManager.MatchState.NotMyTurn;
		this.PlayButton.SetActive(showPlayButton);
		this.AcceptButton.SetActive(false);
		this.DeclineButton.SetActive(false);
		this.DoneButton.SetActive(false);
		this.ViewScoreCardLabel.gameObject.SetActive(false);
		this.InfoButton.SetActive(false);
		this.SetHeaderDisplay(versusGameData);
		if (isFinished)
		{
			this.FinalStatusLabel.text = UnityService<TurnBasedMatchManager>.Instance.GetMatchStatusString(this._matchId);
			this.FinalStatus.SetActive(true);
			this.RegularStatus.SetActive(false);
			this.ViewScoreCard.SetActive(true);
			this.DisplayHolesProgress(false, null);
			this.DisplayWinner(true, match);
			this.DisplayLeader(false, null);
		}
		else
		{
			this.FinalStatus.SetActive(false);
			this.DisplayHolesProgress(true, match);
			this.DisplayWinner(false, null);
			this.DisplayLeader(isInProgress, match);
			if (showPlayButton)
			{
				this.PlayButtonLabel.text = UnityService<TurnBasedMatchManager>.Instance.GetMatchStatusString(this._matchId);
				this.RegularStatus.SetActive(false);
				this.ViewScoreCard.SetActive(false);
				this._activeTimeRemainingLabel = this.YourRemainingTimeLabel;
			}
			else
			{
				this.RegularStatusLabel.text = UnityService<TurnBasedMatchManager>.Instance.GetMatchStatusString(this._matchId);
				this.RegularStatus.SetActive(true);
				this.ViewScoreCard.SetActive(true);
				this._activeTimeRemainingLabel = this.OpponentRemainingTimeLabel;
			}
		}
		if (this._activeTimeRemainingLabel != null)
		{
			this._activeTimeRemainingLabel.gameObject.SetActive(true);
		}
		this.Player1ImageDisplay.BindNameLabel(this.Player1NameLabel, new float?((float)this.Player1NameLabel.lineWidth));
		this.Player1ImageDisplay.LoadFriendPicture(player1Id);
		this.Player2ImageDisplay.BindNameLabel(this.Player2NameLabel, new float?((float)this.Player2NameLabel.lineWidth));
		this.Player2ImageDisplay.LoadFriendPicture(player2Id);
		this.BettingLabelGroup.SetActive(match.IsRankedMatch() || match.IsFriendlyBettingGame);
		Utilities.DisplayCharacterRank(match.GetPlayer1Rank(), this.P1RankLabel, this.P1MedalSprite);
		Utilities.DisplayCharacterRank(match.GetPlayer2Rank(), this.P2RankLabel, this.P2MedalSprite);
	}

	private void SetHeaderDisplay(VersusGameData versusGame)
	{
		this.CrestIcon.spriteName = versusGame.CrestIconSprite;
		this.CrestIcon.MakePixelPerfect();
		if (versusGame.Type == VersusGameType.VIP)
		{
			this.RibbonSprite.spriteName = "Versus_Ribbon_VIP";
			this.PrizeLabel.color = this.VipTextColor;
			this.PrizeLabelBack.color = this.VipTextColor;
			this.GameTitleLabel.color = this.VipTextColor;
		}
		else
		{
			this.RibbonSprite.spriteName = "Versus_Ribbon";
			this.PrizeLabel.color = this.NormalTextColor;
			this.PrizeLabelBack.color = this.NormalTextColor;
			this.GameTitleLabel.color = this.NormalTextColor;
		}
	}

	private void OnInfoSelected()
	{
		this._isFlippingOver = true;
		MenuSoundHelper.PlaySelectSFX();
		TweenParms value = new TweenParms().Prop("localScale", new Vector3(0f, 1f, 1f)).Ease(this.TransitionType).OnComplete(delegate
		{
			this.BackInfo.SetActive(true);
			this.FrontInfo.SetActive(false);
			HOTween.To(base.transform, this.TransitionTime, new TweenParms().Prop("localScale", Vector3.one).Ease(this.TransitionType).OnComplete(delegate
			{
				this._isFlippingOver = false;
			}));
		});
		HOTween.To(base.transform, this.TransitionTime, value);
	}

	private void OnBackInfoSelected()
	{
		this._isFlippingOver = true;
		MenuSoundHelper.PlaySelectSFX();
		TweenParms value = new TweenParms().Prop("localScale", new Vector3(0f, 1f, 1f)).Ease(this.TransitionType).OnComplete(delegate
		{
			this.FrontInfo.SetActive(true);
			this.BackInfo.SetActive(false);
			HOTween.To(base.transform, this.TransitionTime, new TweenParms().Prop("localScale", Vector3.one).Ease(this.TransitionType).OnComplete(delegate
			{
				this._isFlippingOver = false;
			}));
		});
		HOTween.To(base.transform, this.TransitionTime, value);
	}

	private void SlotSelected()
	{
		if (!this._isFlippingOver)
		{
			if (this.FrontInfo.activeSelf)
			{
				if (!string.IsNullOrEmpty(this._matchId) && this.ViewScoreCardLabel.gameObject.activeInHierarchy)
				{
					this.OnDetailSelected(this._matchId);
					MenuSoundHelper.PlayAcceptSFX();
				}
			}
			else if (this.BackInfo.activeSelf)
			{
				this.OnBackInfoSelected();
			}
		}
	}

	private void DetailSelected()
	{
		this.OnDetailSelected(this._matchId);
	}

	private void PlaySelected()
	{
		this.OnPlaySelected(this._matchId);
	}

	private void DoneSelected()
	{
		this.OnDoneSelected(this._matchId);
	}

	private void AcceptSelected()
	{
		if (!this._ignoreInputs)
		{
			this.DisableInputs();
			if (UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Count <= this.GetMaxGameSlots())
			{
				WWWPlayer.TurnBasedMatch match = UnityService<TurnBasedMatchManager>.Instance.GetMatch(this._matchId);
				if (match.IsFriendlyBettingGame)
				{
					int gameTypeId = match.GameTypeId;
					VersusGameData versusGameData = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(gameTypeId);
					string arg = ((long)versusGameData.EntryFee).AddCommaBetweenThousand(null);
					MessagePopup.Instance.Show(string.Format(Localization.instance.Get("id_versus_invite_betting_confirmation"), arg), Localization.instance.Get("id_common_no"), Localization.instance.Get("id_common_yes"), new MessagePopup.OnButtonClickHandler(this.BettingConfirmationPopupCallback), string.Empty, false);
				}
				else
				{
					this.OnAcceptSelected(this._matchId);
					this.Owner.OnAcceptFailedPopupDismissed += new Action(this.OnAcceptFailedPopupDismissed);
				}
			}
			else if (!UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership)
			{
				MessagePopup.Instance.Show(string.Format(Localization.instance.Get("id_versus_notEnoughSlotsWithoutVIP"), 10), Localization.instance.Get("id_common_no"), Localization.instance.Get("id_common_yes"), new MessagePopup.OnButtonClickHandler(this.NotVIPPopupCallback), string.Empty, false);
			}
			else
			{
				MessagePopup.Instance.Show(Localization.instance.Get("id_versus_not_enough_slots_ranked"), Localization.instance.Get("id_common_ok"), new MessagePopup.OnButtonClickHandler(this.NotEnoughSlotsCallback), string.Empty, false);
			}
		}
	}

	private void DeclineSelected()
	{
		this.OnDeclineSelected(this._matchId);
	}

	public void NotVIPPopupCallback(int buttonIndex, string buttonText)
	{
		if (buttonIndex == 1 && this.Owner)
		{
			this.Owner.GoToStore();
		}
		this.EnableInputs();
	}

	public void NotEnoughSlotsCallback(int buttonIndex, string buttonText)
	{
		this.EnableInputs();
	}

	public void BettingConfirmationPopupCallback(int buttonIndex, string buttonText)
	{
		if (buttonIndex == 1 && this.HasAmount())
		{
			this.OnAcceptSelected(this._matchId);
			this.Owner.OnAcceptFailedPopupDismissed += new Action(this.OnAcceptFailedPopupDismissed);
		}
		else if (buttonIndex == 0)
		{
			this.EnableInputs();
		}
	}

	public void OnAcceptFailedPopupDismissed()
	{
		this.Owner.OnAcceptFailedPopupDismissed -= new Action(this.OnAcceptFailedPopupDismissed);
		this.EnableInputs();
	}

	private bool HasAmount()
	{
		int gameTypeId = UnityService<TurnBasedMatchManager>.Instance.GetMatch(this._matchId).CustomData.GameTypeId;
		int entryFee = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(gameTypeId).EntryFee;
		bool flag = UnityService<PersistentManager>.Instance.ProfileWallet.HasAmount(WalletName.SoftCurrency, entryFee);
		if (!flag)
		{
			MessagePopup.OnButtonClickHandler buttonClickCallback = new MessagePopup.OnButtonClickHandler(this.StorePopupCallback);
			string title = Localization.instance.Get("id_not_enough_money_title");
			string text = Localization.instance.Get("id_not_enough_money_betting_popupMsg");
			MessagePopup.Instance.Show(text, Localization.instance.Get("id_common_no"), Localization.instance.Get("id_common_yes"), buttonClickCallback, title, false);
		}
		return flag;
	}

	private void StorePopupCallback(int buttonIndex, string buttonText)
	{
		if (buttonIndex == 1)
		{
			this.Owner.OnCurrencySelected();
		}
		this.EnableInputs();
	}

	public int GetMaxGameSlots()
	{
		int result;
		if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership)
		{
			result = 10;
		}
		else
		{
			result = 5;
		}
		return result;
	}

	public void DisplayTimeRemaining(TimeSpan timeRemaining)
	{
		if (this._activeTimeRemainingLabel != null)
		{
			if (timeRemaining.Ticks > 0L)
			{
				if (timeRemaining.Hours > 1)
				{
					this._activeTimeRemainingLabel.text = string.Format(Localization.instance.Get("id_versus_time_left"), timeRemaining.Hours, Localization.instance.Get("id_time_hours"));
				}
				else if (timeRemaining.Hours > 0)
				{
					this._activeTimeRemainingLabel.text = string.Format(Localization.instance.Get("id_versus_time_left"), timeRemaining.Hours, Localization.instance.Get("id_time_hour"));
				}
				else if (timeRemaining.Minutes > 1)
				{
					this._activeTimeRemainingLabel.text = string.Format(Localization.instance.Get("id_versus_time_left"), timeRemaining.Minutes, Localization.instance.Get("id_time_minutes"));
				}
				else
				{
					this._activeTimeRemainingLabel.text = string.Format(Localization.instance.Get("id_versus_time_left"), timeRemaining.Minutes, Localization.instance.Get("id_time_minute"));
				}
				this._lastRemainingTicks = timeRemaining.Ticks;
			}
			else
			{
				this._activeTimeRemainingLabel.text = string.Format(Localization.instance.Get("id_versus_time_left"), timeRemaining.Minutes, Localization.instance.Get("id_time_minute"));
				if (this._lastRemainingTicks > 0L)
				{
					UnityService<TurnBasedMatchManager>.Instance.GetMatchData(this._matchId);
				}
				this._lastRemainingTicks = 0L;
			}
		}
	}

	public void HideTimer()
	{
		if (this._activeTimeRemainingLabel != null && this._activeTimeRemainingLabel.gameObject.activeSelf)
		{
			this._activeTimeRemainingLabel.gameObject.SetActive(false);
		}
	}

	private void DisplayHolesProgress(bool show, WWWPlayer.TurnBasedMatch match = null)
	{
		this.HolesProgress.SetActive(show);
		if (show && match != null)
		{
			WWWPlayer.TurnBasedMatchSummary summary = match.Summary;
			if (summary.PendingParticipantLevelOrdinalToPlay == 0)
			{
				this.HolesProgressLabel.text = string.Empty;
			}
			else
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(Localization.instance.Get("id_daily_hole"));
				stringBuilder.Append(" ");
				stringBuilder.Append(summary.PendingParticipantLevelOrdinalToPlay);
				stringBuilder.Append(" / ");
				stringBuilder.Append(summary.PendingParticipantNumLevelsInRound);
				this.HolesProgressLabel.text = stringBuilder.ToString();
			}
		}
	}

	private void DisplayWinner(bool show, WWWPlayer.TurnBasedMatch match = null)
	{
		this.WinnerP1.SetActive(false);
		this.WinnerP2.SetActive(false);
		if (show && match != null)
		{
			WWWPlayer.TurnBasedMatchSummary summary = match.Summary;
			if (summary.WinningPlayerId != summary.LosingPlayerId)
			{
				if (match.GetPlayer1Id() == summary.WinningPlayerId)
				{
					this.WinnerP1.SetActive(true);
					this.WinnerP2.SetActive(false);
				}
				else
				{
					this.WinnerP1.SetActive(false);
					this.WinnerP2.SetActive(true);
				}
			}
		}
	}

	private void DisplayLeader(bool show, WWWPlayer.TurnBasedMatch match = null)
	{
		this.LeadingP1.SetActive(false);
		this.LeadingP2.SetActive(false);
		if (show && match != null)
		{
			TurnBasedMatchManager.TurnBasedMatchWinning winningOrLosing = UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(match.Id);
			bool flag = match.GetPlayer1Id() == WWWCache.Instance.LoginUserId;
			if (winningOrLosing == TurnBasedMatchManager.TurnBasedMatchWinning.Winning)
			{
				this.LeadingP1.SetActive(flag);
				this.LeadingP2.SetActive(!flag);
			}
			else if (winningOrLosing == TurnBasedMatchManager.TurnBasedMatchWinning.Losing)
			{
				this.LeadingP1.SetActive(!flag);
				this.LeadingP2.SetActive(flag);
			}
		}
	}

	private void EnableInputs()
	{
		this._ignoreInputs = false;
	}

	private void DisableInputs()
	{
		this._ignoreInputs = true;
	}
}
