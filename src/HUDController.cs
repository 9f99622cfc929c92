/*
 * Drives the in-game heads-up display of a golf game built on NGUI widgets and HOTween tweens. It
 * fills labels for hole, par, shot, club, wind and lie, shows short popups as a shot plays out,
 * and animates the aim cursor and the tutorial hand indicators. Gameplay code calls its public
 * methods at points in each shot, such as PrepareForNextShot before a shot and the Show...Popup
 * methods as the ball settles. Update turns the wind arrow and the 3D lie indicator to follow the
 * camera each frame. Events subscribed in Start make opening the pause or power-up menu pause the
 * simulation, and closing it resume. Screen pixels are mapped into UI units using the size
 * measured between the TopLeft and BottomRight anchors in Awake.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using UnityEngine;

public class HUDController : AbstractMenu<HUDController>
{
	private const float TotalDelayToCheckOfflinePopup = 5f;
	/// <summary>
	/// Duration in seconds of the scale ease that shows or hides the power-up and chip/putt
	/// buttons, and of the cancel-shot alpha fade.
	/// </summary>
	private const float kButtonEaseTime = 0.2f;
	/// <summary>
	/// Chip/putt switch timings. The screen fades out over 0.1 s and the mode changes. The fade-in
	/// is scheduled 0.5 s after that and lasts 0.8 s, so one switch takes about 1.4 s before
	/// another click is accepted.
	/// </summary>
	private const float kChipPuttFadeOutTime = 0.1f;
	private const float kChipPuttFadeInDelayTime = 0.5f;
	private const float kChipPuttFadeInTime = 0.8f;
	/// <summary>
	/// Alpha given to the info and score panels of whichever versus player is not taking the
	/// current turn; the active side gets 1.
	/// </summary>
	private const float kInactiveVersusPlayerInfoAlpha = 0.4f;
	[HideInInspector]
	public float TotalHoleDistance;
	public Camera CameraUI;
	public Camera FeedbackPopupCameraUI;
	public UILabel DistancePopupMsg;
	public UISprite DistancePopupBackground;
	public UILabel FeedbackPopupMsg;
	public ParticleSystem ForScoreFeedbackFX;
	public UILabel PointsScoreLabel;
	public UILabel PointsChipInScoreLabel;
	public UILabel BonusScoreLabel;
	public UILabel YourTurnLabel;
	public UILabel OpponentTurnLabel;
	public UILabel ChipInPopupMsg;
	public UISprite BallSettlePopupStrite;
	public UISprite EndGamePopupStrite;
	public UISprite ChipInPopupSprite;
	public UISprite ForScorePopupSprite;
	public UISprite BonusScoreSprite;
	public UISprite YourTurnSprite;
	public UISprite OpponentTurnSprite;
	public Color GoodColor;
	public Color NeutralColor;
	public Color NegativeColor;
	public UIDock CourseMap;
	public UITexture FadeOutTexture;
	public UISprite ContinueButton;
	public GameObject WindArrow;
	public UILabel WindText;
	public GameObject WindDisabledSprite;
	private Transform _windArrowCachedTransform;
	/// <summary>
	/// Set when the wind text must be rewritten. UpdateWindIndicator clears it after writing
	/// WindText, and while there is no wind it also decides whether the arrow is re-aimed.
	/// </summary>
	private bool _windSpeedDirty;
	public GameObject FullLieIndicatorParent;
	public UILabel LiePowerLabel;
	public GameObject LieIndicator3DParent;
	private Transform _lieIndicator3DParentCachedTransform;
	/// <summary>
	/// Backing field for ShowLieIndicator. Awake sets it to true directly and activates the parent
	/// itself.
	/// </summary>
	private bool _showLieIndicator;
	public GameObject LieIndicatorBunkerModel;
	public GameObject LieIndicatorBunkerDeepModel;
	public GameObject LieIndicatorFairwayModel;
	public GameObject LieIndicatorGreenModel;
	public GameObject LieIndicatorRoughModel;
	public GameObject LieIndicatorTeeModel;
	public GameObject LieDisabledSprite;
	public UISprite GroundIndicator;
	public UISprite GroundIndicatorBck;
	public GameObject AimFeedbackEarly;
	public GameObject AimFeedbackGood;
	public GameObject AimFeedbackPerfect;
	public GameObject AimFeedbackMissed;
	public GameObject AimFeedbackLate;
	public UIPanel HudPanel;
	public UIPanel MenuAccesPanel;
	public UIPanel VersusP1InfoPanel;
	public UIPanel VersusP2InfoPanel;
	public GameObject YardageCounter;
	public GameObject YardageBackground;
	public GameObject PowerUpButton;
	public ParticleSystem FX_PowerUpButton;
	public PowerUpMenu PowerUpMenu;
	public UIAnchor TopLeft;
	public UIAnchor BottomRight;
	private Transform _topLeftCachedTransform;
	private Transform _bottomRightCachedTransform;
	public GameObject ChipPuttButton;
	public UILabel InfoHoleNumber;
	public UILabel InfoHoleDistance;
	public UILabel InfoPar;
	public UILabel InfoCurrentShot;
	public UILabel InfoHoleNumberLabel;
	public UILabel InfoParLabel;
	public UILabel InfoShotLabel;
	public UILabel ClubName;
	public UILabel ClubRange;
	public UISprite ClubImage;
	public float FadeDelay;
	public Transform PauseButton;
	public Transform SkipButton;
	public UISprite CancelShotFeedback;
	public UILabel CancelShotLabel;
	public UISprite HandIndicator;
	public TextureScroller TextureScrollerScript;
	public float IndicatorPressTime;
	public float IndicatorWaitTime;
	public float IndicatorPullBackTime;
	public float IndicatorFadeOutTime;
	public float IndicatorTapTime;
	public Vector3 IndicatorPressOffset;
	public Vector3 IndicatorPullBackDisplacement;
	public GameObject FtueInputBlocker;
	public ParticleSystem CenterTargetIndicator;
	public UILabel P1Name;
	public UILabel P1ScoreLabel;
	public WebImageDisplay P1Image;
	public UIPanel P1Score;
	public UILabel P2Name;
	public UILabel P2ScoreLabel;
	public WebImageDisplay P2Image;
	public UIPanel P2Score;
	public GameObject VersusPrize;
	public Transform GoldSprite;
	public UILabel PrizeLabel;
	[SerializeField]
	private UISlicedSprite _shotMarkerCursor;
	[SerializeField]
	private UISlicedSprite _shotMarkerArrow;
	/// <summary>
	/// Rises from 0 to 1 while the aim cursor appears and drives both the cursor's alpha and its
	/// scale. DeactivateShotMarkerCursor resets it to 0.
	/// </summary>
	private float _shotMarkerCursorScale;
	/// <summary>
	/// Ball position in UI units, captured by SetShotMarkerCursorForPulling. The appearing cursor
	/// and both drag updates measure against it.
	/// </summary>
	private Vector3 _ballBaseScreenPos;
	/// <summary>
	/// Null until the prize branch of HighlightVersusInfo first records the gold icon's x.
	/// </summary>
	private float? _goldSpriteBaseX;
	private UILabel _chipPuttButtonLabel;
	private UIButtonMessage _chipPuttButtonMessage;
	private Transform _chipPuttButtonCachedTransform;
	/// <summary>
	/// True from a chip/putt click until the fade-in completes; clicks in that span are ignored.
	/// PrepareForNextShot also clears it.
	/// </summary>
	private bool _chipPuttToggleInProgress;
	private UIButtonMessage _powerUpButtonMessage;
	private Transform _powerUpButtonCachedTransform;
	private HUDPowerUpButton _powerUpButtonScript;
	private bool _feedbackPopupWasActiveAtPauseTime;
	/// <summary>
	/// UI size in UI units, measured between the TopLeft and BottomRight anchors; screen
	/// coordinates are scaled by it divided by the screen size.
	/// </summary>
	private float _UIWidth;
	private float _UIHeight;
	private UIRoot _UIRoot;
	/// <summary>
	/// Looping tutorial hand sequences. Each is killed before it is rebuilt, so a repeated show
	/// call does not leave two copies running.
	/// </summary>
	private Sequence _sequencePullBackMovement;
	private Sequence _sequencePullBackFade;
	private Sequence _sequenceTapMovement;
	public float StayInFadeOutTime = 0.25f;
	/// <summary>
	/// Cursor scale as set in the scene, read in Awake. The appearing state multiplies it by
	/// _shotMarkerCursorScale, and pulling restores it unchanged.
	/// </summary>
	private Vector3 _shotMarkerCursorStartScale = Vector3.zero;
	private MenuSound _hudSound = new MenuSound();
	private CameraFade _cameraFade = new CameraFade();
	/// <summary>
	/// Per-shot flags. Flag 0 marks that the for-score popup has run this shot; PrepareForNextShot
	/// clears all flags.
	/// </summary>
	private Flags _feedbackDisplayedThisShot = new Flags();
	/// <summary>
	/// Setting this also activates or deactivates the whole lie indicator hierarchy, which keeps
	/// the flag and the object in step.
	/// </summary>
	public bool ShowLieIndicator
	{
		get
		{
			return this._showLieIndicator;
		}
		set
		{
			this._showLieIndicator = value;
			this.FullLieIndicatorParent.SetActive(value);
		}
	}
	/// <summary>
	/// Width and height last measured from the corner anchors.
	/// </summary>
	public Vector2 UISize
	{
		get
		{
			return new Vector2(this._UIWidth, this._UIHeight);
		}
	}
	private bool _inOfflinePopup
	{
		get;
		set;
	}
	private float _currentDelayToCheckOfflinePopup
	{
		get;
		set;
	}
	public CameraFade CameraFade
	{
		get
		{
			return this._cameraFade;
		}
	}
	/// <summary>
	/// These lazy getters look up the component or transform on first use and cache it. The button
	/// objects must be assigned by then.
	/// </summary>
	private UILabel ChipPuttButtonLabel
	{
		get
		{
			if (this._chipPuttButtonLabel == null)
			{
				this._chipPuttButtonLabel = this.ChipPuttButton.GetComponentInChildren<UILabel>();
			}
			return this._chipPuttButtonLabel;
		}
	}
	private UIButtonMessage ChipPuttButtonMessage
	{
		get
		{
			if (this._chipPuttButtonMessage == null)
			{
				this._chipPuttButtonMessage = this.ChipPuttButton.GetComponent<UIButtonMessage>();
			}
			return this._chipPuttButtonMessage;
		}
	}
	private Transform ChipPuttButtonCachedTransform
	{
		get
		{
			if (this._chipPuttButtonCachedTransform == null)
			{
				this._chipPuttButtonCachedTransform = this.ChipPuttButton.transform;
			}
			return this._chipPuttButtonCachedTransform;
		}
	}
	private UIButtonMessage PowerUpButtonMessage
	{
		get
		{
			if (this._powerUpButtonMessage == null)
			{
				this._powerUpButtonMessage = this.PowerUpButton.GetComponent<UIButtonMessage>();
			}
			return this._powerUpButtonMessage;
		}
	}
	private Transform PowerUpButtonCachedTransform
	{
		get
		{
			if (this._powerUpButtonCachedTransform == null)
			{
				this._powerUpButtonCachedTransform = this.PowerUpButton.transform;
			}
			return this._powerUpButtonCachedTransform;
		}
	}
	private HUDPowerUpButton PowerUpButtonScript
	{
		get
		{
			if (this._powerUpButtonScript == null)
			{
				this._powerUpButtonScript = this.PowerUpButtonCachedTransform.GetComponent<HUDPowerUpButton>();
			}
			return this._powerUpButtonScript;
		}
	}
	protected override void Awake()
	{
		base.Awake();
		// Starts with the chip/putt button shrinking and its click message disabled, so it cannot
		// be tapped before the first shot sets it up.
		this.ShowChipPuttButton(false);
		this._cameraFade.Init(this.FadeOutTexture);
		this._shotMarkerCursorStartScale = this._shotMarkerCursor.transform.localScale;
		this._hudSound.RegisterDefaultSound(base.gameObject);
		this._windArrowCachedTransform = this.WindArrow.transform;
		this._windSpeedDirty = true;
		this._lieIndicator3DParentCachedTransform = this.LieIndicator3DParent.transform;
		this._showLieIndicator = true;
		this.FullLieIndicatorParent.SetActive(true);
		// The 3D lie indicator and wind arrow start at zero scale and the lie label at zero alpha.
		// They stay invisible until Show is called, even though their parent is active.
		this._lieIndicator3DParentCachedTransform.localScale = Vector3.zero;
		this._windArrowCachedTransform.localScale = Vector3.zero;
		this.LiePowerLabel.alpha = 0f;
		this._topLeftCachedTransform = this.TopLeft.transform;
		this._bottomRightCachedTransform = this.BottomRight.transform;
		// Width is the right anchor's x minus the left's, and height is the top anchor's y minus
		// the bottom's. For example, anchors at (-480, 320) and (480, -320) give 960 by 640.
		this._UIWidth = this._bottomRightCachedTransform.localPosition.x - this._topLeftCachedTransform.localPosition.x;
		this._UIHeight = this._topLeftCachedTransform.localPosition.y - this._bottomRightCachedTransform.localPosition.y;
		// Null when no UIRoot is found above this object. The pull-back and tap indicators then
		// show nothing.
		this._UIRoot = NGUITools.FindInParents<UIRoot>(base.gameObject);
		this.CancelShotLabel.text = Localization.instance.Get("id_common_cancel").ToUpper();
		this._inOfflinePopup = false;
		this._currentDelayToCheckOfflinePopup = 0f;
		// Each aim feedback object needs a direct child named Label that carries a UILabel; the
		// child gets the localized text.
		this.AimFeedbackEarly.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Localization.instance.Get("id_hudController_early");
		this.AimFeedbackLate.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Localization.instance.Get("id_hudController_late");
		this.AimFeedbackMissed.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Localization.instance.Get("id_hudController_missed");
		this.AimFeedbackGood.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Localization.instance.Get("id_hudController_good");
		this.AimFeedbackPerfect.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = Localization.instance.Get("id_hudController_perfect");
		// Both player panels show only in versus and replay modes. Other modes hide them and never
		// read the turn-based match.
		if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus || UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay)
		{
			this.VersusP1InfoPanel.gameObject.SetActive(true);
			this.VersusP2InfoPanel.gameObject.SetActive(true);
			this.SetupVersusPlayerInfo();
		}
		else
		{
			this.VersusP1InfoPanel.gameObject.SetActive(false);
			this.VersusP2InfoPanel.gameObject.SetActive(false);
		}
	}
	private void SetupVersusPlayerInfo()
	{
		// Reads the current turn-based match, so this runs only for versus or replay. In ranked
		// games the score panels show '-' until a player has at least one recorded turn.
		WWWPlayer.TurnBasedMatch currentTurnBasedMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
		bool isRanked = UnityService<TransientDataManager>.Instance.IsRankedGame();
		if (isRanked)
		{
			this.P1Score.gameObject.SetActive(true);
			this.P2Score.gameObject.SetActive(true);
			this.P1ScoreLabel.text = "-";
			this.P2ScoreLabel.text = "-";
		}
		else
		{
			this.P1Score.gameObject.SetActive(false);
			this.P2Score.gameObject.SetActive(false);
		}
		string player1Id = currentTurnBasedMatch.GetPlayer1Id();
		// Each picture loader is bound to its name label, with the label's line width as the width
		// limit.
		this.P1Image.BindNameLabel(this.P1Name, new float?((float)this.P1Name.lineWidth));
		this.P1Image.LoadFriendPicture(player1Id);
		// An empty match Id means there is no second player yet. Player 2 then gets the localized
		// waiting text, truncated to the label width, and no picture is loaded.
		if (!string.IsNullOrEmpty(currentTurnBasedMatch.Id))
		{
			string player2Id = currentTurnBasedMatch.GetPlayer2Id();
			this.P2Image.BindNameLabel(this.P2Name, new float?((float)this.P2Name.lineWidth));
			this.P2Image.LoadFriendPicture(player2Id);
			if (isRanked)
			{
				// Turn counts come from the match's turn list filtered by player id. A player with
				// zero turns keeps the '-' placeholder.
				List<WWWPlayer.TurnBasedMatchTurnResultData> player1Turns = currentTurnBasedMatch.Data.Data.TurnData.FindAll((WWWPlayer.TurnBasedMatchTurnResultData x) => x.PlayerId == player1Id);
				List<WWWPlayer.TurnBasedMatchTurnResultData> player2Turns = currentTurnBasedMatch.Data.Data.TurnData.FindAll((WWWPlayer.TurnBasedMatchTurnResultData x) => x.PlayerId == player2Id);
				int player1TurnCount = (player1Turns != null) ? player1Turns.Count : 0;
				int player2TurnCount = (player2Turns != null) ? player2Turns.Count : 0;
				bool isPlayer1LocalUser = player1Id == WWWCache.Instance.LoginUserId;
				if (player1TurnCount > 0)
				{
					// The second argument is true only in replay mode, and only for the player who
					// is not the logged-in user. In a replay, each side sets it for the opponent's
					// score.
					this.P1ScoreLabel.text = currentTurnBasedMatch.Data.Data.GetGolfScoreStringForPlayerId(player1Id, UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay && !isPlayer1LocalUser);
				}
				if (player2TurnCount > 0)
				{
					this.P2ScoreLabel.text = currentTurnBasedMatch.Data.Data.GetGolfScoreStringForPlayerId(player2Id, UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay && isPlayer1LocalUser);
				}
			}
		}
		else
		{
			this.P2Name.text = StringUtils.GetTruncatedString(this.P2Name.lineWidth, this.P2Name, Localization.instance.Get("id_versus_waiting"));
		}
	}
	private void Start()
	{
		// Both menus notify this HUD when they finish opening, which calls Pause, and when they
		// finish closing, which restores the HUD and calls Resume.
		ManagerSingleton<PauseMenu>.Instance.OnCompleteOpenEvent += new Action(this.OnPauseMenuOpen);
		ManagerSingleton<PauseMenu>.Instance.OnCompleteCloseEvent += new Action(this.OnPauseMenuClosed);
		ManagerSingleton<PowerUpMenu>.Instance.OnCompleteOpenEvent += new Action(this.OnPowerUpMenuOpen);
		ManagerSingleton<PowerUpMenu>.Instance.OnCompleteCloseEvent += new Action(this.OnPowerUpMenuClosed);
	}
	private void Update()
	{
		// Escape acts as the pause button unless a message popup is on screen.
		if (Input.GetKeyDown(KeyCode.Escape) && !MessagePopup.Instance.IsShowing())
		{
			this.OnPauseButtonClick();
		}
		this.UpdateWindIndicator();
		this.UpdateLieIndicatorDirection();
		this._cameraFade.Update();
		// The stored size is re-read from the anchors each frame, but only while width is at least
		// height. After a read in which height exceeds width, the values are no longer refreshed
		// here.
		if (this._UIWidth >= this._UIHeight)
		{
			this._UIWidth = this._bottomRightCachedTransform.localPosition.x - this._topLeftCachedTransform.localPosition.x;
			this._UIHeight = this._topLeftCachedTransform.localPosition.y - this._bottomRightCachedTransform.localPosition.y;
		}
	}
	protected override void OnDestroy()
	{
		// Drops references to scene widgets after the base class cleanup has run.
		base.OnDestroy();
		this.DistancePopupBackground = null;
		this.BallSettlePopupStrite = null;
		this.EndGamePopupStrite = null;
		this.ChipInPopupSprite = null;
		this.ForScorePopupSprite = null;
		this.BonusScoreSprite = null;
		this.ForScoreFeedbackFX = null;
		this.FadeOutTexture = null;
		this.ContinueButton = null;
		this.GroundIndicator = null;
		this.GroundIndicatorBck = null;
		this.ClubImage = null;
		this.CancelShotFeedback = null;
		this.HandIndicator = null;
		this._shotMarkerCursor = null;
		this._shotMarkerArrow = null;
		this.TextureScrollerScript = null;
	}
	/// <summary>
	/// Shows the panel and the lie items, then reports the open as complete at once, without an
	/// animation.
	/// </summary>
	protected override void OnOpen()
	{
		this.HudPanel.gameObject.SetActive(true);
		this.LieIndicator3DParent.SetActive(true);
		this.LiePowerLabel.gameObject.SetActive(true);
		this.OnCompleteOpen();
	}
	protected override void OnClose()
	{
		this.ActivateHudPanel(false);
		this.LieIndicator3DParent.SetActive(false);
		this.LiePowerLabel.gameObject.SetActive(false);
		this.OnCompleteOpen();
	}
	public void Show()
	{
		// Makes the HUD visible at once, unlike Hide, which tweens. The wind arrow's shown size is
		// five times unit scale. The power-up button is eased in subject to its own mode checks.
		this.HudPanel.alpha = 1f;
		this._lieIndicator3DParentCachedTransform.localScale = Vector3.one;
		this._windArrowCachedTransform.localScale = Vector3.one * 5f;
		this.LiePowerLabel.alpha = 1f;
		this.ShowPowerUpButton(true);
	}
	public void Hide()
	{
		// Fades the panel and label and shrinks the 3D items over TransitionTime from the menu
		// base class. The power-up and chip/putt buttons are left as they are.
		HOTween.To(this.HudPanel, this.TransitionTime, new TweenParms().Prop("alpha", 0));
		HOTween.To(this._lieIndicator3DParentCachedTransform, this.TransitionTime, new TweenParms().Prop("localScale", Vector3.zero));
		HOTween.To(this._windArrowCachedTransform, this.TransitionTime, new TweenParms().Prop("localScale", Vector3.zero));
		HOTween.To(this.LiePowerLabel, this.TransitionTime, new TweenParms().Prop("alpha", 0));
	}
	private void ShowOffineFeaturePopup()
	{
		// Whichever button closes this popup, the callback force-quits the game through the pause
		// menu.
		MessagePopup.OnButtonClickHandler callback = new MessagePopup.OnButtonClickHandler(this.OfflinePopupCallback);
		MessagePopup.Instance.Show(Localization.instance.Get("id_offline_feature_ingame_warning_description"), Localization.instance.Get("id_common_ok"), callback, Localization.instance.Get("id_offline_feature_title"), false);
	}
	private void OfflinePopupCallback(int buttonIndex, string buttonText)
	{
		ManagerSingleton<PauseMenu>.Instance.ForceQuitGame();
	}
	public void UpdateLevelInfo()
	{
		this.InfoShotLabel.text = Localization.instance.Get("id_hudController_shot");
		// The shot number shown is ShotsForLevel + 1, so after 2 strokes it reads 3.
		this.InfoCurrentShot.text = (UnityService<ScoreManager>.Instance.ShotsForLevel + 1).ToString();
		if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null)
		{
			this.InfoHoleNumberLabel.text = Localization.instance.Get("id_hudController_hole");
			this.InfoParLabel.text = Localization.instance.Get("id_common_par");
			// Hole and par show '-' until the tutorial flow is complete. With no level info, the
			// hole and par labels are not touched at all.
			if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
			{
				int displayIndexForCurrentHole = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.GetDisplayIndexForCurrentHole();
				this.InfoHoleNumber.text = displayIndexForCurrentHole.ToString();
				this.InfoPar.text = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.Par.ToString();
			}
			else
			{
				this.InfoHoleNumber.text = "-";
				this.InfoPar.text = "-";
			}
		}
	}
	public void UpdateClubInfo()
	{
		this.UpdateClubInfo(ClubSet.Instance.CurrentClubIndex);
	}
	public void UpdateClubInfo(int index)
	{
		// Reads the club at the given index from ClubSet. The range text is GetActualLength's
		// value passed through ToString, with no unit or rounding added here.
		this.ClubName.text = ClubSet.Instance.Clubs[index].ClubName;
		this.ClubImage.spriteName = ClubSet.Instance.Clubs[index].ClubImage;
		this.ClubRange.text = ClubSet.Instance.GetActualLength(ClubSet.Instance.Clubs[index]).ToString();
	}
	public void OnChipPuttClick()
	{
		// Starts a chip/putt switch. The screen fades out, then OnChipPuttToggleStarted swaps the
		// mode, then ChipPuttFadeIn and OnChipPuttToggleCompleted finish it. The guard stays set
		// the whole time.
		if (this._chipPuttToggleInProgress)
		{
			return;
		}
		this._chipPuttToggleInProgress = true;
		Fader.FadeOut(kChipPuttFadeOutTime, new Action(this.OnChipPuttToggleStarted));
	}
	private void OnChipPuttToggleStarted()
	{
		// From drive, the simulation is forced into putting. From any other state machine it goes
		// back to drive with forced putting off.
		if (ManagerSingleton<SimulationManager>.Instance.CurrentStateMachineId == SimulationManager.StateMachineId.Drive)
		{
			ManagerSingleton<SimulationManager>.Instance.ForcePutting(true);
			ManagerSingleton<SimulationManager>.Instance.ChangeStateMachine(SimulationManager.StateMachineId.Putting);
		}
		else
		{
			ManagerSingleton<SimulationManager>.Instance.ForcePutting(false);
			ManagerSingleton<SimulationManager>.Instance.ChangeStateMachine(SimulationManager.StateMachineId.Drive);
		}
		// The label is updated after the swap, so it names the mode the next click switches to.
		// Invoke finds ChipPuttFadeIn by its name string, so a rename must change this string too.
		this.UpdateChipPuttButtonLabelText();
		ManagerSingleton<Golfer>.Instance.PlaySetupAnim();
		base.Invoke("ChipPuttFadeIn", kChipPuttFadeInDelayTime);
	}
	private void UpdateChipPuttButtonLabelText()
	{
		// While putting, the button offers chip; otherwise it offers putt.
		if (ManagerSingleton<SimulationManager>.Instance.IsPutting())
		{
			this.ChipPuttButtonLabel.text = Localization.instance.Get("id_hudController_chip");
		}
		else
		{
			this.ChipPuttButtonLabel.text = Localization.instance.Get("id_hudController_putt");
		}
	}
	private void ChipPuttFadeIn()
	{
		Fader.FadeIn(kChipPuttFadeInTime, new Action(this.OnChipPuttToggleCompleted));
	}
	private void OnChipPuttToggleCompleted()
	{
		this._chipPuttToggleInProgress = false;
	}
	public void ShowPauseButton(bool show)
	{
		this.PauseButton.gameObject.SetActive(show);
		// Both the active state and the scale are set. The pause tweens animate this transform's
		// scale, so a shown button must not be left at zero scale.
		this.PauseButton.localScale = ((!show) ? Vector3.zero : Vector3.one);
	}
	public void ShowSkipButton(bool show)
	{
		this.SkipButton.gameObject.SetActive(show);
		this.SkipButton.localScale = ((!show) ? Vector3.zero : Vector3.one);
	}
	public void HideFeedbackPopup()
	{
		// The feedback message stays up while the power-up menu is open.
		if (!this.PowerUpMenu.IsOpened)
		{
			this.FeedbackPopupMsg.gameObject.SetActive(false);
		}
	}
	public void Pause()
	{
		ManagerSingleton<SimulationManager>.Instance.Pause();
		this.HideHudItemsOnPause();
	}
	public void Resume()
	{
		ManagerSingleton<SimulationManager>.Instance.Resume();
		this.ShowHudItemsOnResume();
	}
	private void HideHudItemsOnPause()
	{
		this.LiePowerLabel.gameObject.SetActive(false);
		this.LieIndicator3DParent.SetActive(false);
	}
	private void ShowHudItemsOnResume()
	{
		// The lie label and 3D indicator return only outside the fly-through camera view. The
		// feedback popup camera is switched on in either case.
		if (!ManagerSingleton<CameraController>.Instance.IsFlyThroughView)
		{
			this.LiePowerLabel.gameObject.SetActive(true);
			this.LieIndicator3DParent.SetActive(true);
		}
		this.FeedbackPopupCameraUI.gameObject.SetActive(true);
	}
	public void OnPauseButtonClick()
	{
		// The pause button and 3D lie indicator shrink over the pause menu's transition time as
		// the menu opens. Pause runs only when the menu reports its open as complete.
		HOTween.To(this.PauseButton, ManagerSingleton<PauseMenu>.Instance.TransitionTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInCirc));
		HOTween.To(this._lieIndicator3DParentCachedTransform, ManagerSingleton<PauseMenu>.Instance.TransitionTime, new TweenParms().Prop("localScale", Vector3.zero));
		ManagerSingleton<PauseMenu>.Instance.Open();
	}
	public void OnPauseMenuOpen()
	{
		this.Pause();
	}
	public void OnPauseMenuClosed()
	{
		// The pause button grows back with an overshoot ease over the pause menu's time, but the
		// lie indicator uses this HUD's TransitionTime.
		HOTween.To(this.PauseButton, ManagerSingleton<PauseMenu>.Instance.TransitionTime, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		HOTween.To(this._lieIndicator3DParentCachedTransform, this.TransitionTime, new TweenParms().Prop("localScale", Vector3.one));
		this.Resume();
	}
	public void OnPowerUpClick()
	{
		// Shrinks the lie indicator, then opens the power-up menu. OnPowerUpMenuOpen pauses once
		// the menu is fully open.
		HOTween.To(this._lieIndicator3DParentCachedTransform, ManagerSingleton<PowerUpMenu>.Instance.TransitionTime, new TweenParms().Prop("localScale", Vector3.zero));
		this.PowerUpMenu.Open();
	}
	public void OnDisabledPowerUpClick()
	{
		// Explains why the button is disabled. Versus matches with the power-up limit set to none
		// get the not-allowed message, and every other case gets the limit message. Nothing
		// happens while a popup already shows.
		if (!MessagePopup.Instance.IsShowing())
		{
			if (UnityService<TransientDataManager>.Instance.IsVersusGame() && UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData.LimitOnPowerups == TurnBasedMatchManager.PowerUpLimit.none)
			{
				MessagePopup.Instance.ShowTutorial("id_powerUp_notAllowedVersus");
			}
			else
			{
				MessagePopup.Instance.ShowTutorial("id_powerUp_limit");
			}
		}
	}
	public void OnPowerUpMenuOpen()
	{
		this.Pause();
	}
	public void OnPowerUpMenuClosed()
	{
		HOTween.To(this._lieIndicator3DParentCachedTransform, this.TransitionTime, new TweenParms().Prop("localScale", Vector3.one));
		this.Resume();
	}
	public void Continue()
	{
		// Asks the simulation to skip straight to the next shot.
		ManagerSingleton<SimulationManager>.Instance.SkipToNextShot();
	}
	public void DeactivateShotMarkerCursor()
	{
		// Resetting the scale to 0 makes the next appearing phase start from invisible and tiny.
		this._shotMarkerCursorScale = 0f;
		this._shotMarkerCursor.gameObject.SetActive(false);
		this._shotMarkerArrow.gameObject.SetActive(false);
	}
	public void UpdateShotMarkerCursorAppearing()
	{
		// Meant to be called each frame before a shot. It acts only once the camera fade has
		// finished fading in and the golfer is idle. Alpha and scale use the value before this
		// frame's step, which adds deltaTime capped at 1, so full size takes about one second.
		if (this.CameraFade.FadedIn && ManagerSingleton<Golfer>.Instance.CurAnimState == Golfer.AnimState.Idle)
		{
			this._shotMarkerCursor.gameObject.SetActive(true);
			this._shotMarkerCursor.transform.localRotation = Quaternion.identity;
			this._shotMarkerCursor.transform.position = this._ballBaseScreenPos;
			this._shotMarkerCursor.color = new Color(1f, 1f, 1f, this._shotMarkerCursorScale);
			this._shotMarkerCursor.transform.localScale = this._shotMarkerCursorStartScale * this._shotMarkerCursorScale;
			this._shotMarkerCursorScale = Mathf.Min(this._shotMarkerCursorScale + Time.deltaTime, 1f);
		}
	}
	public void SetShotMarkerCursorForPulling()
	{
		// Must run before the pulling and putting updates, because it captures the ball position
		// they measure against.
		this._shotMarkerCursor.gameObject.SetActive(true);
		this._shotMarkerCursor.color = Color.white;
		this._shotMarkerCursor.transform.localScale = this._shotMarkerCursorStartScale;
		this._ballBaseScreenPos = ManagerSingleton<CameraController>.Instance.camera.WorldToScreenPoint(Ball.Instance.CachedTransform.position);
		// Screen pixels are scaled into UI units on each axis, and z is dropped. For example, with
		// a UI width of 960 on a 1920-pixel screen, a ball at x = 1000 px becomes 500.
		this._ballBaseScreenPos = new Vector3(this._ballBaseScreenPos.x * (this._UIWidth / (float)Screen.width), this._ballBaseScreenPos.y * (this._UIHeight / (float)Screen.height), 0f);
		this._shotMarkerArrow.gameObject.SetActive(true);
	}
	public void UpdateShotMarkerCursorAndArrowDuringPulling(Gesture gesture)
	{
		Vector3 localPosition = new Vector3(gesture.Position.x * (this._UIWidth / (float)Screen.width), gesture.Position.y * (this._UIHeight / (float)Screen.height), 0f);
		this._shotMarkerCursor.transform.localPosition = localPosition;
		// The arrow is anchored at the horizontal middle of the UI at the ball's height, not at
		// the ball's own x.
		this._shotMarkerArrow.transform.localPosition = new Vector3(this._UIWidth / 2f, this._ballBaseScreenPos.y, this._ballBaseScreenPos.z);
		// Atan2 gives the angle from the touch toward the ball in radians. Multiplying by 57.29578
		// converts it to degrees, and subtracting 90 aligns the sprite's up axis with it. A touch
		// straight below the ball gives 90 - 90 = 0, so there is no rotation.
		Quaternion rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(this._ballBaseScreenPos.y - localPosition.y, this._ballBaseScreenPos.x - localPosition.x) * 57.29578f - 90f);
		this._shotMarkerArrow.transform.localRotation = rotation;
		this._shotMarkerCursor.transform.localRotation = rotation;
		// Arrow length is the touch-to-ball distance minus a fifth of the cursor's height, and the
		// arrow shows only above a third of that height. With a cursor height of 60, a distance of
		// 100 gives 88 and shows; a distance of 30 gives 18, which is below 20, so it hides.
		float arrowLength = (this._ballBaseScreenPos - localPosition).magnitude;
		arrowLength -= this._shotMarkerCursor.transform.localScale.y / 5f;
		this._shotMarkerArrow.transform.localScale = new Vector3(this._shotMarkerArrow.transform.localScale.x, arrowLength, 0f);
		this._shotMarkerArrow.gameObject.SetActive(arrowLength > this._shotMarkerCursor.transform.localScale.y / 3f);
	}
	public void UpdateShotMarkerCursorAndArrowForPutting(Gesture gesture, float pressPositionX)
	{
		// Same as the pulling update, but the cursor's x stays at the press position, so only
		// vertical drag moves it. The arrow's visibility is not changed here.
		Vector3 localPosition = new Vector3(pressPositionX * (this._UIWidth / (float)Screen.width), gesture.Position.y * (this._UIHeight / (float)Screen.height), 0f);
		this._shotMarkerCursor.transform.localPosition = localPosition;
		this._shotMarkerArrow.transform.localPosition = new Vector3(this._UIWidth / 2f, this._ballBaseScreenPos.y, this._ballBaseScreenPos.z);
		Quaternion rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(this._ballBaseScreenPos.y - localPosition.y, this._ballBaseScreenPos.x - localPosition.x) * 57.29578f - 90f);
		this._shotMarkerArrow.transform.localRotation = rotation;
		this._shotMarkerCursor.transform.localRotation = rotation;
		float arrowLength = (this._ballBaseScreenPos - localPosition).magnitude;
		arrowLength -= this._shotMarkerCursor.transform.localScale.y / 5f;
		this._shotMarkerArrow.transform.localScale = new Vector3(this._shotMarkerArrow.transform.localScale.x, arrowLength, 0f);
	}
	public void ActivateSkipButton(bool activate)
	{
		// Toggles ContinueButton, which is a separate object from the SkipButton handled by
		// ShowSkipButton.
		this.ContinueButton.gameObject.SetActive(activate);
	}
	public void ShowPowerUpButton(bool show)
	{
		// Showing does nothing in replay mode or before the tutorial flow is complete. In versus
		// with power-ups limited to none, the button is disabled first, and the effect then stays
		// off.
		if (show)
		{
			if (UnityService<TransientDataManager>.Instance.CurrentGameMode != TransientDataManager.GameMode.Replay && UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
			{
				if (UnityService<TransientDataManager>.Instance.IsVersusGame() && UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData.LimitOnPowerups == TurnBasedMatchManager.PowerUpLimit.none)
				{
					this.DisablePowerUpButton();
				}
				if (!this.PowerUpButtonScript.IsDisable)
				{
					this.FX_PowerUpButton.gameObject.SetActive(true);
				}
				// The click message is enabled only when the grow ease completes, so taps during
				// the ease are ignored. Hiding disables it before the shrink starts.
				HOTween.To(this.PowerUpButtonCachedTransform, kButtonEaseTime, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnComplete(delegate
				{
					this.PowerUpButtonMessage.enabled = true;
				}));
			}
		}
		else
		{
			if (!this.PowerUpButtonScript.IsDisable)
			{
				this.FX_PowerUpButton.gameObject.SetActive(false);
			}
			this.PowerUpButtonMessage.enabled = false;
			HOTween.To(this.PowerUpButtonCachedTransform, kButtonEaseTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInCirc));
		}
	}
	public void EnablePowerUpButton()
	{
		// Enable and disable keep the particle effect in step with the button script's state.
		this.FX_PowerUpButton.gameObject.SetActive(true);
		this.PowerUpButtonScript.EnableButton();
	}
	public void DisablePowerUpButton()
	{
		this.FX_PowerUpButton.gameObject.SetActive(false);
		this.PowerUpButtonScript.DisableButton();
	}
	public void ShowChipPuttButton(bool show)
	{
		if (show)
		{
			// Shown only when the ball is on fringe, the tutorial flow is complete and this is not
			// a replay. In any other case the click message is disabled but the button's scale is
			// left unchanged.
			if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue && TerrainManager.Instance.CurrentGround.type == TerrainManager.GroundType.Fringe && !UnityService<TransientDataManager>.Instance.IsReplay())
			{
				this.UpdateChipPuttButtonLabelText();
				HOTween.To(this.ChipPuttButtonCachedTransform, kButtonEaseTime, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnComplete(delegate
				{
					this.ChipPuttButtonMessage.enabled = true;
				}));
			}
			else
			{
				this.ChipPuttButtonMessage.enabled = false;
			}
		}
		else
		{
			this.ChipPuttButtonMessage.enabled = false;
			HOTween.To(this.ChipPuttButtonCachedTransform, kButtonEaseTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInCirc));
		}
	}
	public void ShowTraveledDistance(bool show)
	{
		this.YardageBackground.SetActive(show);
		this.YardageCounter.SetActive(show);
	}
	public void ShowDistanceToHolePopup(float distance)
	{
		// Distance to the pin in the big unit with one decimal. ShowDistanceOnGreenPopup uses the
		// small unit instead.
		this.DistancePopupMsg.text = UnitConvertor.ToBigUnitDistanceLongString(distance, "F1") + " " + Localization.instance.Get("id_hudController_fromPin");
		this.DistancePopupMsg.gameObject.SetActive(true);
		this.DistancePopupBackground.gameObject.SetActive(true);
	}
	public void ShowBallSettleBackground(FeedbackColor color)
	{
		// Color follows the feedback kind, and any other value keeps the previous color.
		if (color == FeedbackColor.Positive)
		{
			this.BallSettlePopupStrite.color = this.GoodColor;
		}
		else if (color == FeedbackColor.Neutral)
		{
			this.BallSettlePopupStrite.color = this.NeutralColor;
		}
		else if (color == FeedbackColor.Negative)
		{
			this.BallSettlePopupStrite.color = this.NegativeColor;
		}
		// Switching the object off and then on re-enables it even if it is already active, so its
		// enable-time behaviour runs again.
		this.BallSettlePopupStrite.gameObject.SetActive(false);
		this.BallSettlePopupStrite.gameObject.SetActive(true);
	}
	public void ShowFinalScoreBackground(FeedbackColor color)
	{
		if (color == FeedbackColor.Positive)
		{
			this.EndGamePopupStrite.color = this.GoodColor;
		}
		else if (color == FeedbackColor.Neutral)
		{
			this.EndGamePopupStrite.color = this.NeutralColor;
		}
		else if (color == FeedbackColor.Negative)
		{
			this.EndGamePopupStrite.color = this.NegativeColor;
		}
		this.EndGamePopupStrite.gameObject.SetActive(false);
		this.EndGamePopupStrite.gameObject.SetActive(true);
	}
	public void ShowDistanceOnGreenPopup(float distance)
	{
		this.DistancePopupMsg.text = UnitConvertor.ToSmallUnitDistanceLongString(distance, "F1") + " " + Localization.instance.Get("id_hudController_fromPin");
		this.DistancePopupMsg.gameObject.SetActive(true);
		this.DistancePopupBackground.gameObject.SetActive(true);
	}
	public void ShowDistanceTraveledPopup(float distance)
	{
		this.DistancePopupMsg.text = Localization.instance.Get("id_hudController_hittheGroundAt") + UnitConvertor.ToBigUnitDistanceLongString(distance, "F1");
		this.DistancePopupMsg.gameObject.SetActive(true);
		this.DistancePopupBackground.gameObject.SetActive(true);
	}
	public void ShowForScorePopup()
	{
		// Runs once per shot, because flag 0 blocks repeats until PrepareForNextShot. It needs
		// level info and a completed tutorial flow.
		if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo == null || !UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue || this._feedbackDisplayedThisShot.GetFlag(0))
		{
			return;
		}
		// scoreToPar is CurrentFromPar + 1. For example, CurrentFromPar -2 gives -1 and the
		// for-birdie text.
		int scoreToPar = UnityService<ScoreManager>.Instance.CurrentFromPar + 1;
		if (scoreToPar == -3)
		{
			this.ShowForScoreBackground();
			this.ShowFeedbackPopup(Localization.instance.Get("id_hudController_forAlbatross"), null);
		}
		else if (scoreToPar == -2)
		{
			this.ShowForScoreBackground();
			this.ShowFeedbackPopup(Localization.instance.Get("id_hudController_forEagle"), null);
		}
		else if (scoreToPar == -1)
		{
			this.ShowForScoreBackground();
			this.ShowFeedbackPopup(Localization.instance.Get("id_hudController_forBirdie"), null);
		}
		else if (scoreToPar == 0)
		{
			this.ShowForScoreBackground();
			this.ShowFeedbackPopup(Localization.instance.Get("id_hudController_forPar"), null);
		}
		// Values outside -3 to 0 show no text, but the flag is still set and the effect still
		// plays, so the popup cannot appear later in the same shot.
		this._feedbackDisplayedThisShot.SetFlag(0);
		this.ForScoreFeedbackFX.Play();
	}
	public void ShowLandOnGreenPopup()
	{
		if (UnityService<TransientDataManager>.Instance.CurrentLevelInfo == null || !UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
		{
			return;
		}
		// Compares this stroke's number with par. With par 4 and one shot taken, 1 + 1 - 4 = -2
		// requests an eagle bonus based on the ball's straight distance to the hole. Other
		// results, or an empty bonus string, show nothing.
		int scoreToPar = UnityService<ScoreManager>.Instance.ShotsForLevel + 1 - UnityService<TransientDataManager>.Instance.CurrentLevelInfo.Par;
		string bonusScore = string.Empty;
		if (scoreToPar == -2)
		{
			bonusScore = UnityService<ScoreBonusManager>.Instance.SetLandOnGreenScore((ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).magnitude, ManagerSingleton<SimulationStats>.Instance.EndGroundTypeThisShot, ScoreManager.Score.Eagle);
		}
		else if (scoreToPar == -1)
		{
			bonusScore = UnityService<ScoreBonusManager>.Instance.SetLandOnGreenScore((ManagerSingleton<Hole>.Instance.CachedTransform.position - Ball.Instance.CachedTransform.position).magnitude, ManagerSingleton<SimulationStats>.Instance.EndGroundTypeThisShot, ScoreManager.Score.Birdie);
		}
		if (!string.IsNullOrEmpty(bonusScore))
		{
			this.BonusScoreSprite.gameObject.SetActive(true);
			this.BonusScoreLabel.gameObject.SetActive(true);
			this.BonusScoreLabel.text = string.Format(Localization.instance.Get("id_hudController_scoreBonus"), bonusScore.ToInt().AddCommaBetweenThousand());
		}
	}
	public void ShowFeedbackPopup(string feedback, string pointsScore = null)
	{
		this.FeedbackPopupMsg.text = feedback;
		// The points line appears only for a non-empty score, which goes through ToInt and
		// AddCommaBetweenThousand. The label and its parent are switched off and on so their
		// enable-time behaviour runs again, as with the message below.
		if (!string.IsNullOrEmpty(pointsScore))
		{
			this.PointsScoreLabel.text = pointsScore.ToInt().AddCommaBetweenThousand() + " " + Localization.instance.Get("id_hudController_pointsShort");
			this.PointsScoreLabel.gameObject.SetActive(false);
			this.PointsScoreLabel.gameObject.SetActive(true);
			this.PointsScoreLabel.gameObject.transform.parent.gameObject.SetActive(false);
			this.PointsScoreLabel.gameObject.transform.parent.gameObject.SetActive(true);
		}
		this.FeedbackPopupMsg.gameObject.SetActive(false);
		this.FeedbackPopupMsg.gameObject.SetActive(true);
	}
	public void ShowForScoreBackground()
	{
		// The background is restarted only after the tutorial flow is complete.
		if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
		{
			this.ForScorePopupSprite.gameObject.SetActive(false);
			this.ForScorePopupSprite.gameObject.SetActive(true);
		}
	}
	public void ShowChipInPopup()
	{
		// Before the tutorial flow is complete nothing shows. Afterwards, the popup also requests
		// the chip-in bonus.
		if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
		{
			this.ChipInPopupMsg.text = Localization.instance.Get("id_score_chipIn");
			this.ChipInPopupMsg.gameObject.SetActive(true);
			this.ChipInPopupSprite.gameObject.SetActive(true);
			this.ShowChipInScoreBonus();
		}
	}
	public void ShowPointToPointScoreBonus()
	{
		if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
		{
			// The bonus manager returns the bonus as a string. An empty result leaves the bonus
			// label as it was.
			string bonusScore = UnityService<ScoreBonusManager>.Instance.SetScorePointToPoint();
			if (!string.IsNullOrEmpty(bonusScore))
			{
				this.PointsChipInScoreLabel.gameObject.SetActive(true);
				this.PointsChipInScoreLabel.text = string.Format(Localization.instance.Get("id_hudController_scoreBonus"), bonusScore.ToInt().AddCommaBetweenThousand());
			}
		}
	}
	public void ShowChipInScoreBonus()
	{
		if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasCompletedFtue)
		{
			// Passes true to SetPointsForPar, while ShowFinalScore passes false. The returned
			// string is shown only when it is non-empty.
			bool falsePoints = true;
			string bonusScore = UnityService<ScoreBonusManager>.Instance.SetPointsForPar(falsePoints);
			if (!string.IsNullOrEmpty(bonusScore))
			{
				this.PointsChipInScoreLabel.gameObject.SetActive(true);
				this.PointsChipInScoreLabel.text = string.Format(Localization.instance.Get("id_hudController_scoreBonus"), bonusScore.ToInt().AddCommaBetweenThousand());
			}
		}
	}
	public void ShowYourTurnPopup()
	{
		this.YourTurnLabel.text = Localization.instance.Get("id_versus_my_turn");
		this.YourTurnLabel.gameObject.SetActive(true);
		this.YourTurnSprite.gameObject.SetActive(true);
		// Highlights the local player's side. ShowOpponentTurnPopup passes false to highlight the
		// other side.
		this.HighlightVersusInfo(true);
	}
	public void ShowOpponentTurnPopup()
	{
		this.OpponentTurnLabel.text = Localization.instance.Get("id_versus_opponent_turn");
		this.OpponentTurnLabel.gameObject.SetActive(true);
		this.OpponentTurnSprite.gameObject.SetActive(true);
		this.HighlightVersusInfo(false);
	}
	public void HighlightVersusInfo(bool playerTurn)
	{
		WWWPlayer.TurnBasedMatch currentTurnBasedMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
		string player1Id = currentTurnBasedMatch.GetPlayer1Id();
		string opponentPlayerId = currentTurnBasedMatch.GetOpponentPlayerId();
		// Panels are chosen by comparing the logged-in user id and the opponent id with player 1;
		// whichever is not player 1 is treated as player 2.
		UIPanel playerInfoPanel = (WWWCache.Instance.LoginUserId == player1Id) ? this.VersusP1InfoPanel : this.VersusP2InfoPanel;
		UIPanel playerScorePanel = (WWWCache.Instance.LoginUserId == player1Id) ? this.P1Score : this.P2Score;
		UIPanel opponentInfoPanel = (opponentPlayerId == player1Id) ? this.VersusP1InfoPanel : this.VersusP2InfoPanel;
		UIPanel opponentScorePanel = (opponentPlayerId == player1Id) ? this.P1Score : this.P2Score;
		UILabel opponentScoreLabel = (opponentPlayerId == player1Id) ? this.P1ScoreLabel : this.P2ScoreLabel;
		if (playerTurn)
		{
			bool isRanked = UnityService<TransientDataManager>.Instance.IsRankedGame();
			bool isReplay = UnityService<TransientDataManager>.Instance.IsReplay();
			playerInfoPanel.alpha = 1f;
			playerScorePanel.alpha = 1f;
			opponentInfoPanel.alpha = kInactiveVersusPlayerInfoAlpha;
			opponentScorePanel.alpha = kInactiveVersusPlayerInfoAlpha;
			// On the local player's turn, the opponent's score is refreshed. Ranked or
			// friendly-betting matches outside replays also show the win reward for their game
			// type.
			opponentScoreLabel.text = currentTurnBasedMatch.Data.Data.GetGolfScoreStringForPlayerId(opponentPlayerId, isReplay);
			if ((isRanked || currentTurnBasedMatch.IsFriendlyBettingGame) && !isReplay)
			{
				// A match game type id of 0 falls back to the current game type held by the
				// transient data manager.
				int currentGameTypeId = (currentTurnBasedMatch.GameTypeId != 0) ? currentTurnBasedMatch.GameTypeId : UnityService<TransientDataManager>.Instance.CurrentGameTypeId;
				int winReward = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(currentGameTypeId).WinReward;
				this.VersusPrize.gameObject.SetActive(true);
				this.PrizeLabel.text = winReward.AddCommaBetweenThousand();
				// The gold icon is shifted left by half of the label's width beyond its own x, to
				// keep the icon and the number grouped. The shift is taken from the icon's original
				// position, so it does not add up when this branch runs again.
				float prizeOffset = (StringUtils.GetLabelSizeX(this.PrizeLabel) - this.PrizeLabel.transform.localPosition.x) / 2f;
				if (!this._goldSpriteBaseX.HasValue)
				{
					this._goldSpriteBaseX = this.GoldSprite.localPosition.x;
				}
				this.GoldSprite.localPosition = new Vector3(this._goldSpriteBaseX.Value - prizeOffset, this.GoldSprite.localPosition.y, this.GoldSprite.localPosition.z);
			}
		}
		else
		{
			playerInfoPanel.alpha = kInactiveVersusPlayerInfoAlpha;
			playerScorePanel.alpha = kInactiveVersusPlayerInfoAlpha;
			opponentInfoPanel.alpha = 1f;
			opponentScorePanel.alpha = 1f;
		}
	}
	public void StartFadeOnPopupDone()
	{
		// While the pause menu is open, the fade waits until it closes. StartFade then removes
		// this subscription, so one request gives one fade.
		if (ManagerSingleton<PauseMenu>.Instance.IsOpened)
		{
			ManagerSingleton<PauseMenu>.Instance.OnCompleteCloseEvent += new Action(this.StartFade);
		}
		else
		{
			this.StartFade();
		}
	}
	public void StartFade()
	{
		this.StartFade(this.FadeDelay, this.StayInFadeOutTime);
	}
	public void StartFade(float fadeDelay, float stayInFadeOutTime)
	{
		// Ignored while a fade is already running. The current camera's velocity is reset before
		// the fade begins.
		if (this._cameraFade.Fading)
		{
			return;
		}
		ManagerSingleton<PauseMenu>.Instance.OnCompleteCloseEvent -= new Action(this.StartFade);
		if (ManagerSingleton<CameraController>.Instance.CurCamera != null)
		{
			ManagerSingleton<CameraController>.Instance.CurCamera.ResetVelocity();
		}
		this._cameraFade.StartFadeTransition(fadeDelay, stayInFadeOutTime);
	}
	private void UpdateWindIndicator()
	{
		// Runs every frame from Update and returns early when no ambiance or wind exists. With
		// wind, the arrow is re-aimed every frame to follow the camera. Without wind, it is aimed
		// at the no-wind direction only on a frame when the dirty flag is set.
		if (ManagerSingleton<AmbianceManager>.Instance == null || ManagerSingleton<AmbianceManager>.Instance.CurrentWind == null)
		{
			return;
		}
		if (!ManagerSingleton<AmbianceManager>.Instance.HasWind())
		{
			if (this._windSpeedDirty)
			{
				this.ShowWindArrow(ManagerSingleton<AmbianceManager>.Instance.CurrentWind.WindIndicatorDirectionWhenNoWind);
			}
		}
		else
		{
			this.ShowWindArrow(ManagerSingleton<AmbianceManager>.Instance.CurrentWind.WindDirection);
		}
		// The force text is rewritten once per SetWindSpeedDirty call, not every frame.
		if (this._windSpeedDirty)
		{
			this.WindText.text = ManagerSingleton<AmbianceManager>.Instance.CurrentWind.WindForceStr;
			this._windSpeedDirty = false;
		}
	}
	public void SetWindSpeedDirty()
	{
		this._windSpeedDirty = true;
	}
	private void ShowWindArrow(Vector3 direction)
	{
		this.WindArrow.gameObject.SetActive(true);
		// Turns the adjusted wind direction into a rotation, then applies the camera's negative
		// yaw so the arrow shows the wind relative to the view.
		Quaternion rotation = Quaternion.LookRotation(HUDController.ComputeWindDirection(direction));
		rotation *= Quaternion.AngleAxis(-ManagerSingleton<CameraController>.Instance.GetEulerAngles().y, Vector3.up);
		this._windArrowCachedTransform.localRotation = rotation;
	}
	private static Vector3 ComputeWindDirection(Vector3 direction)
	{
		// Builds a flat unit vector from the signed angle between the direction and world left.
		// Unity's Sign returns 1 for zero. Left gives angle 0 and (1,0,0). Forward gives 90° with
		// cross y of -1, so (0,0,-1). Right gives 180° and (-1,0,0). The horizontal heading is
		// reversed and height is dropped.
		float angle = Vector3.Angle(direction, Vector3.left) * 0.0174532924f;
		angle *= Mathf.Sign(Vector3.Cross(direction, Vector3.left).y);
		return new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle));
	}
	public void UpdateLieIndicatorDirection()
	{
		if (this.FullLieIndicatorParent.activeSelf)
		{
			// The ground contact normal, or world up without a terrain manager, is turned by the
			// negative camera yaw into view space. Its sideways part is then dropped.
			Quaternion cameraRotation = Quaternion.Euler(0f, -ManagerSingleton<CameraController>.Instance.GetEulerAngles().y, 0f);
			Vector3 groundNormal = (TerrainManager.Instance != null) ? TerrainManager.Instance.CurrentGround.contactNormal : Vector3.up;
			Vector3 rotatedNormal = cameraRotation * groundNormal;
			Vector3 from = new Vector3(0f, rotatedNormal.y, rotatedNormal.z);
			// The remaining tilt, signed by the normal's z, bends the model's forward toward down
			// by that many degrees. Flat ground gives 0, so the model faces straight ahead with
			// the normal as its up.
			float tiltAngle = Vector3.Angle(from, Vector3.up) * Mathf.Sign(rotatedNormal.z);
			Vector3 forward = Vector3.RotateTowards(Vector3.forward, Vector3.down, tiltAngle * 0.0174532924f, 3f);
			this._lieIndicator3DParentCachedTransform.rotation = Quaternion.LookRotation(forward, rotatedNormal);
		}
	}
	public void UpdateLieIndicatorInfo()
	{
		// Hides every model, then shows the one for the current ground. Types not listed here,
		// such as water, leave no model showing.
		this.ClearLieIndicator();
		CurrentGroundInfo currentGround = TerrainManager.Instance.CurrentGround;
		// Lie power is one minus the ball's lie penalty, as a floored percentage. A penalty of
		// 0.333 gives 66.7, shown as 66%.
		this.LiePowerLabel.text = Mathf.Floor((1f - Ball.Instance.GetLiePenalty()) * 100f).ToString() + "%";
		switch (currentGround.type)
		{
		case TerrainManager.GroundType.Bunker:
			// A deep bunker lie has its own model.
			if (Ball.Instance.IsDeepInGround)
			{
				this.LieIndicatorBunkerDeepModel.SetActive(true);
			}
			else
			{
				this.LieIndicatorBunkerModel.SetActive(true);
			}
			break;
		case TerrainManager.GroundType.Fairway:
		case TerrainManager.GroundType.Fringe:
			this.LieIndicatorFairwayModel.SetActive(true);
			break;
		case TerrainManager.GroundType.Green:
			this.LieIndicatorGreenModel.SetActive(true);
			break;
		case TerrainManager.GroundType.HeavyRough:
		case TerrainManager.GroundType.LightRough:
		case TerrainManager.GroundType.Rough:
			this.LieIndicatorRoughModel.SetActive(true);
			break;
		case TerrainManager.GroundType.Tee:
			this.LieIndicatorTeeModel.SetActive(true);
			break;
		}
	}
	public void OnSimulationReady()
	{
		// At simulation start, the tee model and 100% are shown without reading the terrain.
		this.ClearLieIndicator();
		this.LiePowerLabel.text = "100%";
		this.LieIndicatorTeeModel.SetActive(true);
		this.LiePowerLabel.gameObject.SetActive(true);
		this.LieIndicator3DParent.SetActive(true);
	}
	public void ClearLieIndicator()
	{
		// Turns off all six lie models. Each caller then turns on the one it needs.
		this.LieIndicatorBunkerModel.SetActive(false);
		this.LieIndicatorBunkerDeepModel.SetActive(false);
		this.LieIndicatorFairwayModel.SetActive(false);
		this.LieIndicatorGreenModel.SetActive(false);
		this.LieIndicatorRoughModel.SetActive(false);
		this.LieIndicatorTeeModel.SetActive(false);
	}
	public void ShowAimFeedbackEarly()
	{
		// Each of these only turns its object on. HideAllAimFeedbacks turns all five off again.
		this.AimFeedbackEarly.SetActive(true);
	}
	public void ShowAimFeedbackLate()
	{
		this.AimFeedbackLate.SetActive(true);
	}
	public void ShowAimFeedbackGood()
	{
		this.AimFeedbackGood.SetActive(true);
	}
	public void ShowAimFeedbackPerfect()
	{
		this.AimFeedbackPerfect.SetActive(true);
	}
	public void ShowAimFeedbackMissed()
	{
		this.AimFeedbackMissed.SetActive(true);
	}
	public void HideAllAimFeedbacks()
	{
		this.AimFeedbackEarly.SetActive(false);
		this.AimFeedbackLate.SetActive(false);
		this.AimFeedbackGood.SetActive(false);
		this.AimFeedbackPerfect.SetActive(false);
		this.AimFeedbackMissed.SetActive(false);
	}
	public void ShowFinalScore()
	{
		string feedback = string.Empty;
		string pointsScore = string.Empty;
		// Chooses the text and background color from the final score and increments the matching
		// achievements, each by 1. The points from SetPointsForPar(false) are shown in the same
		// popup.
		switch (UnityService<ScoreManager>.Instance.FinalScoreForLevel)
		{
		case ScoreManager.Score.HoleInOne:
			this.ShowFinalScoreBackground(FeedbackColor.Positive);
			feedback = Localization.instance.Get("id_hudController_holeInOne");
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.HoleInOne.ToString(), 1);
			break;
		case ScoreManager.Score.Albatross:
			this.ShowFinalScoreBackground(FeedbackColor.Positive);
			feedback = Localization.instance.Get("id_hudController_albatross");
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Albatros1.ToString(), 1);
			break;
		case ScoreManager.Score.Eagle:
			this.ShowFinalScoreBackground(FeedbackColor.Positive);
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Eagles1.ToString(), 1);
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Eagles10.ToString(), 1);
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Eagles30.ToString(), 1);
			feedback = Localization.instance.Get("id_hudController_eagle");
			break;
		case ScoreManager.Score.Birdie:
			this.ShowFinalScoreBackground(FeedbackColor.Positive);
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Birdies1.ToString(), 1);
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Birdies20.ToString(), 1);
			UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Birdies50.ToString(), 1);
			feedback = Localization.instance.Get("id_hudController_birdie");
			break;
		case ScoreManager.Score.Par:
			this.ShowFinalScoreBackground(FeedbackColor.Neutral);
			feedback = Localization.instance.Get("id_hudController_par");
			break;
		case ScoreManager.Score.Bogey:
			this.ShowFinalScoreBackground(FeedbackColor.Negative);
			feedback = Localization.instance.Get("id_hudController_bogey");
			break;
		case ScoreManager.Score.DoubleBogey:
			this.ShowFinalScoreBackground(FeedbackColor.Negative);
			feedback = Localization.instance.Get("id_hudController_doubleBogey");
			break;
		case ScoreManager.Score.TripleBogey:
			this.ShowFinalScoreBackground(FeedbackColor.Negative);
			feedback = Localization.instance.Get("id_hudController_tripleBogey");
			break;
		case ScoreManager.Score.Plus:
			this.ShowFinalScoreBackground(FeedbackColor.Negative);
			// Exactly 8 over par uses the localized snowman text. Other Plus values show '+ '
			// followed by the count.
			if (UnityService<ScoreManager>.Instance.FromParForLevel == 8)
			{
				feedback = Localization.instance.Get("id_hudController_snowman");
			}
			else
			{
				feedback = "+ " + UnityService<ScoreManager>.Instance.FromParForLevel;
			}
			break;
		case ScoreManager.Score.Minus:
			this.ShowFinalScoreBackground(FeedbackColor.Positive);
			// Minus shows the absolute value after '- ', so -5 becomes '- 5'.
			feedback = "- " + Mathf.Abs(UnityService<ScoreManager>.Instance.FromParForLevel);
			break;
		case ScoreManager.Score.HoleOut:
			this.ShowFinalScoreBackground(FeedbackColor.Positive);
			feedback = Localization.instance.Get("id_hudController_holeOut");
			break;
		}
		pointsScore = UnityService<ScoreBonusManager>.Instance.SetPointsForPar(false);
		this.ShowFeedbackPopup(feedback, pointsScore);
	}
	public void ShowBallSettleInfo()
	{
		// The text is the ground type's description, and the color depends on the kind of ground.
		// Bunker and water also show the points from GetScoreForGround for the shot's end ground.
		// Any other type shows nothing.
		switch (TerrainManager.Instance.CurrentGround.type)
		{
		case TerrainManager.GroundType.Fairway:
		case TerrainManager.GroundType.Fringe:
		case TerrainManager.GroundType.Green:
			this.ShowFeedbackPopup(TerrainManager.Instance.CurrentGround.type.ToDescription(), null);
			this.ShowBallSettleBackground(FeedbackColor.Positive);
			break;
		case TerrainManager.GroundType.HeavyRough:
		case TerrainManager.GroundType.LightRough:
		case TerrainManager.GroundType.Rough:
			this.ShowFeedbackPopup(TerrainManager.Instance.CurrentGround.type.ToDescription(), null);
			this.ShowBallSettleBackground(FeedbackColor.Neutral);
			break;
		case TerrainManager.GroundType.Bunker:
		case TerrainManager.GroundType.Water:
			this.ShowFeedbackPopup(TerrainManager.Instance.CurrentGround.type.ToDescription(), UnityService<ScoreBonusManager>.Instance.GetScoreForGround(ManagerSingleton<SimulationStats>.Instance.EndGroundTypeThisShot).ToString());
			this.ShowBallSettleBackground(FeedbackColor.Negative);
			break;
		}
	}
	public void ShowCancelShotFeedback(bool show)
	{
		// The cancel sprite and label fade together over 0.2 s, to full alpha or to zero.
		HOTween.To(this.CancelShotFeedback, kButtonEaseTime, new TweenParms().Prop("alpha", (!show) ? 0f : 1f));
		HOTween.To(this.CancelShotLabel, kButtonEaseTime, new TweenParms().Prop("alpha", (!show) ? 0f : 1f));
	}
	public void ShowPullBackIndicator(bool show)
	{
		// Running hand sequences are killed first, so repeated calls never stack them.
		if (this._sequencePullBackMovement != null)
		{
			this._sequencePullBackMovement.Kill();
		}
		if (this._sequencePullBackFade != null)
		{
			this._sequencePullBackFade.Kill();
		}
		if (show)
		{
			if (this._UIRoot != null)
			{
				// The hand is placed at the ball's viewport height times the root's active height.
				// For example, 0.4 of a 640-high root gives y = 256.
				float handY = ManagerSingleton<CameraController>.Instance.camera.WorldToViewportPoint(Ball.Instance.CachedTransform.position).y * (float)this._UIRoot.activeHeight;
				Vector3 localPosition = new Vector3(0f, handY, this.HandIndicator.transform.localPosition.z);
				this.HandIndicator.transform.localPosition = localPosition;
				// Movement loop: press in from IndicatorPressOffset with a relative From tween,
				// hold in place for IndicatorWaitTime, then move by IndicatorPullBackDisplacement.
				this._sequencePullBackMovement = new Sequence(new SequenceParms().Loops(-1));
				Tweener pressTween = HOTween.From(this.HandIndicator.transform, this.IndicatorPressTime, new TweenParms().Prop("localPosition", this.IndicatorPressOffset, true));
				Tweener waitTween = HOTween.To(this.HandIndicator.transform, this.IndicatorWaitTime, new TweenParms().Prop("localPosition", localPosition));
				Tweener pullBackTween = HOTween.To(this.HandIndicator.transform, this.IndicatorPullBackTime, new TweenParms().Prop("localPosition", this.IndicatorPullBackDisplacement, true).Ease(EaseType.EaseOutCubic));
				this._sequencePullBackMovement.Append(pressTween);
				this._sequencePullBackMovement.Append(waitTween);
				this._sequencePullBackMovement.Append(pullBackTween);
				this._sequencePullBackFade = new Sequence(new SequenceParms().Loops(-1));
				Tweener fadeInTween = HOTween.To(this.HandIndicator, this.IndicatorPressTime, new TweenParms().Prop("alpha", 1f));
				// The fade loop has the same cycle as the movement: press + (wait + pullBack -
				// fadeOut) + fadeOut. With press 0.3, wait 0.5, pullBack 1 and fadeOut 0.4, that
				// is 0.3 + 1.1 + 0.4 = 1.8 s, so the hand fades out as the pull ends. FadeOutTime
				// above wait plus pull-back makes the hold duration negative.
				Tweener holdTween = HOTween.To(this.HandIndicator, this.IndicatorWaitTime + this.IndicatorPullBackTime - this.IndicatorFadeOutTime, new TweenParms().Prop("alpha", 1f));
				Tweener fadeOutTween = HOTween.To(this.HandIndicator, this.IndicatorFadeOutTime, new TweenParms().Prop("alpha", 0f));
				this._sequencePullBackFade.Append(fadeInTween);
				this._sequencePullBackFade.Append(holdTween);
				this._sequencePullBackFade.Append(fadeOutTween);
				this._sequencePullBackMovement.Play();
				this._sequencePullBackFade.Play();
				Transform scrollerTransform = this.TextureScrollerScript.transform;
				// The scroller sits where the pull ends. Its texture starts at u 0.1, and its
				// animation repeats on the same 1.8 s-style cycle, first firing after press plus
				// wait, when the pull begins.
				scrollerTransform.localPosition = new Vector3(scrollerTransform.localPosition.x, handY + this.IndicatorPullBackDisplacement.y, scrollerTransform.localPosition.z);
				this.TextureScrollerScript.SetTextureUV(0.1f, 0f);
				this.TextureScrollerScript.gameObject.SetActive(true);
				base.InvokeRepeating("Indicator3dAnimation", this.IndicatorWaitTime + this.IndicatorPressTime, this.IndicatorWaitTime + this.IndicatorPullBackTime + this.IndicatorPressTime);
			}
		}
		else
		{
			HOTween.To(this.HandIndicator, this.IndicatorFadeOutTime, new TweenParms().Prop("alpha", 0f));
			this.TextureScrollerScript.gameObject.SetActive(false);
			// Only the scroller animation is cancelled, so other pending Invokes on this
			// component, such as a scheduled ChipPuttFadeIn, still run.
			base.CancelInvoke("Indicator3dAnimation");
		}
	}
	public void Indicator3dAnimation()
	{
		// The second slide returns to u 0.1, the same value ShowPullBackIndicator sets before the
		// loop starts.
		this.TextureScrollerScript.SlideTextureCoroutine(new Vector2(0.5f, 0f), this.IndicatorPullBackTime / 2f, 0f);
		this.TextureScrollerScript.SlideTextureCoroutine(new Vector2(0.1f, 0f), this.IndicatorWaitTime / 2f, this.IndicatorPullBackTime * 0.88f);
	}
	public void ShowTapIndicator(bool show, bool forBackspin = false)
	{
		if (this._sequenceTapMovement != null)
		{
			this._sequenceTapMovement.Kill();
		}
		if (show)
		{
			if (this._UIRoot != null)
			{
				HOTween.To(this.HandIndicator, this.IndicatorPressTime, new TweenParms().Prop("alpha", 1f));
				// Works like the pull-back hand, but is placed at the ball indicator's height as
				// seen by the UI camera.
				float handY = this.CameraUI.WorldToViewportPoint(ManagerSingleton<BallAimCtrl>.Instance.BallIndicator.transform.position).y * (float)this._UIRoot.activeHeight;
				Vector3 localPosition = new Vector3(0f, handY, this.HandIndicator.transform.localPosition.z);
				Vector3 backspinOffset = Vector3.zero;
				if (forBackspin)
				{
					// For backspin, the hand and target are lowered by 0.375 of the perfect snap
					// size; a size of 40 gives 15 UI units.
					backspinOffset = 0.375f * ManagerSingleton<BallAimCtrl>.Instance.PerfectSnapSize * Vector3.down;
				}
				this.HandIndicator.transform.localPosition = localPosition + backspinOffset;
				this._sequenceTapMovement = new Sequence(new SequenceParms().Loops(-1));
				// Tap loop: press in from the relative offset, then move back out by the same
				// offset, each taking IndicatorTapTime.
				Tweener pressTween = HOTween.From(this.HandIndicator.transform, this.IndicatorTapTime, new TweenParms().Prop("localPosition", this.IndicatorPressOffset, true).Ease(EaseType.EaseInCirc));
				Tweener releaseTween = HOTween.To(this.HandIndicator.transform, this.IndicatorTapTime, new TweenParms().Prop("localPosition", this.IndicatorPressOffset, true).Ease(EaseType.EaseOutCirc));
				this._sequenceTapMovement.Append(pressTween);
				this._sequenceTapMovement.Append(releaseTween);
				this._sequenceTapMovement.Play();
				// The target effect is optional, and a null reference is skipped both when showing
				// and when hiding. The offset is added to its current position.
				if (this.CenterTargetIndicator != null)
				{
					this.CenterTargetIndicator.gameObject.transform.localPosition += backspinOffset;
					this.CenterTargetIndicator.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			HOTween.To(this.HandIndicator, this.IndicatorFadeOutTime, new TweenParms().Prop("alpha", 0f));
			if (this.CenterTargetIndicator != null)
			{
				this.CenterTargetIndicator.gameObject.SetActive(false);
			}
		}
	}
	public void SetFtueInputBlocker(bool active)
	{
		if (active)
		{
			// Stretches the blocker to the UI width and height before showing it. Hiding leaves
			// its scale as it was.
			this.FtueInputBlocker.transform.localScale = new Vector3(this._UIWidth, this._UIHeight, 1f);
		}
		this.FtueInputBlocker.SetActive(active);
	}
	public void ActivatePowerUpIndicator(PowerUpType type)
	{
		PowerUpType powerUpType = type;
		// Only NoWindNoLie turns on the wind and lie disabled sprites. Any other type changes
		// nothing.
		if (powerUpType != PowerUpType.NoWindNoLie)
		{
			return;
		}
		this.WindDisabledSprite.gameObject.SetActive(true);
		this.LieDisabledSprite.gameObject.SetActive(true);
	}
	public void DeactivateAllPowerUpsIndicators()
	{
		this.WindDisabledSprite.gameObject.SetActive(false);
		this.LieDisabledSprite.gameObject.SetActive(false);
	}
	public void ActivateHudPanel(bool active)
	{
		this.HudPanel.gameObject.SetActive(active);
	}
	public void PrepareForNextShot()
	{
		// Resets per-shot state: hides the continue button, clears the chip/putt guard and
		// feedback flags, and refreshes the lie model from the terrain. It then shows the
		// chip/putt button if that button's conditions hold.
		this.ActivateSkipButton(false);
		this._chipPuttToggleInProgress = false;
		this._feedbackDisplayedThisShot.ClearAllFlags();
		this.UpdateLieIndicatorInfo();
		this.ShowChipPuttButton(true);
	}
	public void Restart()
	{
		this.PrepareForNextShot();
		this.ActivateHudPanel(true);
		// Re-enables the power-up button unless a versus match limits power-ups to none.
		// ShowPowerUpButton applies the same rule, then eases the button in.
		if (!UnityService<TransientDataManager>.Instance.IsVersusGame() || UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData.LimitOnPowerups != TurnBasedMatchManager.PowerUpLimit.none)
		{
			this.EnablePowerUpButton();
		}
		this.ShowPauseButton(true);
		this.ShowPowerUpButton(true);
		this.ShowSkipButton(false);
		this.HideFeedbackPopup();
	}
}
