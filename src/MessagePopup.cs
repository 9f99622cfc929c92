/*
 * Shows one modal popup at a time by switching among a set of child popups on a single prefab:
 * generic text with up to two buttons, tutorial, daily, purchase, save data, accounts, weekly,
 * score, bonus job and VIP. Each Show method either displays its popup now or, while a transition
 * runs or the child popups it checks are not yet initialised, pushes a Message onto a stack and
 * returns its uid. Showing over a visible popup snapshots the current one onto the same stack.
 * When a child popup finishes closing, OnPopupClosed pops the stack and replays the newest entry,
 * so entries come back last-in-first-out. Callers keep the returned uid to hide or retext their
 * message later; a hide request made during a transition is stored and applied from Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The _inTransitionIn and _inTransitionOut flags track the child popups' open and close animations
/// through the events wired in Awake, and every public entry point checks them before touching the
/// shared widget references.
/// </summary>
public class MessagePopup : BasePopup
{
    /// <summary>
    /// buttonIndex is the index passed to ShowButton (0 for the middle or left button, 1 for the
    /// right), or the slot index; buttonText is the button label, an account name or an empty
    /// string.
    /// </summary>
    public delegate void OnButtonClickHandler(int buttonIndex, string buttonText);
    /// <summary>
    /// ShowBase sets this to null, and each Show method adds its callback after that. A handler
    /// added before a Show call is therefore dropped, while one added after it stays for that
    /// popup.
    /// </summary>
    public OnButtonClickHandler OnButtonClick;
    /// <summary>
    /// A copy taken by Hide() so the three button handlers invoke the callback of the popup being
    /// closed, even if a replayed message has reset OnButtonClick in the meantime.
    /// </summary>
    private OnButtonClickHandler OnLastButtonClick;

    /// <summary>
    /// The child popup that Hide closes and that ShowBase quick-hides when another popup takes
    /// over. The Show methods assign it only after ShowBase returns.
    /// </summary>
    private AbstractPopup _currentActivePopup;
    /// <summary>
    /// These point at the generic popup's buttons, set by SetupGenericPopupReferences. The null
    /// checks before HideButton allow a button to be absent.
    /// </summary>
    private ButtonInfo _leftButton;
    private ButtonInfo _middleButton;
    private ButtonInfo _rightButton;

    /// <summary>
    /// The child popups are assigned on the prefab. Awake, Start and OnDestroy use them without
    /// null checks, so a missing reference fails at startup.
    /// </summary>
    [SerializeField]
    private GameObject _backgroundFade;
    [SerializeField]
    private GenericPopup _genericPopup;
    [SerializeField]
    private FtuePopup _ftuePopup;
    [SerializeField]
    private DailyCompletedPopup _dailyCompletedPopup;
    [SerializeField]
    private GearUpBuyUpgradePopup _gearUpBuyUpgradePopup;
    [SerializeField]
    private PowerUpBuyPopup _powerUpBuyPopup;
    [SerializeField]
    private DailyRewardsPopup _dailyRewardsPopup;
    [SerializeField]
    private SaveGameDataPopup _saveGameDataPopup;
    [SerializeField]
    private AccountsDataPopup _accountsDataPopup;
    [SerializeField]
    private WeeklyPopup _weeklyPopup;
    [SerializeField]
    private ScoreInformationPopup _scoreInformationPopup;
    [SerializeField]
    private BonusJobResultPopup _bonusJobResultPopup;
    [SerializeField]
    private VipMembershipPopup _vipMembershipPopup;

    /// <summary>
    /// The number of buttons given text for the current popup, from 0 to 2. EnableButton and
    /// PushMessage use it to choose between the middle button and the left/right pair, so it must
    /// match the buttons actually shown.
    /// </summary>
    private int _buttonCount;
    /// <summary>
    /// The three label fields and _backgroundGeneric are rebound by the Setup methods to whichever
    /// child popup is active. ShowBase writes through them, so a Setup call must come first.
    /// </summary>
    private UILabel _messageLabel;
    private UILabel _messageLabelAlone;
    private UILabel _titleLabel;
    /// <summary>
    /// While Enabled, Update writes its dotted text into the current message label each frame.
    /// ShowBase resets it, and PopMessage replaces it with a replayed message's own instance.
    /// </summary>
    private AnimatedText _animatedText = new AnimatedText();
    /// <summary>
    /// The uid of the message now on screen. Hide(uid) and UpdateText act only when their argument
    /// equals it.
    /// </summary>
    private string _uid = string.Empty;
    private MessagePopupType _messageType = MessagePopupType.Unknown;
    /// <summary>
    /// Holds both snapshots of popups that were covered by a newer one and messages queued because
    /// they could not be shown yet. PopMessage takes the newest first.
    /// </summary>
    private Stack<Message> _previousShowingMessages = new Stack<Message>();
    /// <summary>
    /// Uids whose hiding was requested while they could not be hidden at once. PopMessage skips a
    /// popped message that appears here, and Update hides the current message once its transition
    /// ends.
    /// </summary>
    private List<string> _messagesToHide = new List<string>();
    private bool _showing;
    private bool _inTransitionIn;
    private bool _inTransitionOut;
    /// <summary>
    /// Set when a message is queued because child popups are not initialised. Update then replays
    /// the stack once they report IsInit.
    /// </summary>
    private bool _checkQueueWhenInit;
    /// <summary>
    /// The uid of the VIP popup, so OnVipPopupDismiss can hide it by uid. It is emptied after the
    /// dismiss.
    /// </summary>
    private string _vipMembershipPopupUid = string.Empty;
    /// <summary>
    /// Localisation ids whose translated text marks a button as a back action. PlayButtonClickSFX
    /// compares each one, lowercased, against the clicked label.
    /// </summary>
    private readonly List<string> kBackSfxButtonTextId = new List<string>
    {
        "id_common_no",
        "id_common_cancel",
        "id_common_back",
        "id_revision_check_later_button"
    };

    /// <summary>
    /// One stacked popup, holding everything PopMessage needs to call the matching Show method
    /// again.
    /// </summary>
    private class Message
    {
        /// <summary>
        /// Keys into Data. The queueing Show methods add entries under literal strings with the
        /// same values, and PopMessage reads them back through these constants, so the two must
        /// stay identical.
        /// </summary>
        public const string kGearUpBuyClubKey    = "GearUpBuyClub";
        public const string kGearUpLevelKey      = "GearUpLevelKey";
        public const string kLocalSaveGameData   = "localSaveGameData";
        public const string kOnlineSaveGameData  = "onlineSaveGameData";
        public const string kAccountListGameData  = "accountListGameData";
        public const string kWeeklyType = "WeeklyType";
        public const string kWeeklyTitle = "WeeklyTitle";
        public const string kWeeklyDescription = "WeeklyDescription";
        public const string kWeeklyReward = "WeeklyReward";
        public const string kBonusJobUpdateList = "BonusJobUpdateList";
        public const string kBonusJobReward = "BonusJobReward";
        public const string kBonusJobIsReward = "BonusJobIsReward";

        public string Uid;
        public MessagePopupType Type;
        public string MessageText;
        public string TitleText;
        public OnButtonClickHandler ButtonCallback;
        public bool ButtonTextOnTwoLine;
        public AnimatedText AnimatingText = new AnimatedText();
        /// <summary>
        /// Ordered as left then right for two buttons, or the single middle text for one button.
        /// PopMessage derives the button count from this list's length. ButtonIconSpriteNames is
        /// filled in step, with null meaning no icon.
        /// </summary>
        public List<string> ButtonTexts = new List<string>();
        public List<string> ButtonIconSpriteNames = new List<string>();
        /// <summary>
        /// Holds type-specific arguments keyed by the k constants. QueueMessage replaces this
        /// dictionary when the caller passes one.
        /// </summary>
        public Dictionary<string, object> Data = new Dictionary<string, object>();
    }
    /// <summary>
    /// Animates a trailing row of dots under a message, stepping about every 0.2 seconds of frame
    /// time.
    /// </summary>
    private class AnimatedText
    {
        private const int kInitialDotCount = 1;
        /// <summary>
        /// Dots cycle from 1 to 6. When DotCount reaches 7, Update resets it to 1 before building
        /// the string.
        /// </summary>
        private const int kMaxDotCount     = 6;
        private const float kInterval      = .2f;

        public bool   Enabled;
        public string OriginalText;
        public string CurrentText;
        public int    DotCount;
        public float  DeltaTime;

        public AnimatedText()
        {
            Reset();
        }

        /// <summary>
        /// Copies field by field so that a snapshot in PushMessage keeps its own state when the
        /// live instance is later reset.
        /// </summary>
        public AnimatedText(AnimatedText animatedText)
        {
            Enabled      = animatedText.Enabled;
            OriginalText = animatedText.OriginalText;
            CurrentText  = animatedText.CurrentText;
            DotCount     = animatedText.DotCount;
            DeltaTime    = animatedText.DeltaTime;
        }

        /// <summary>
        /// With Enabled false, MessagePopup.Update stops rewriting the label.
        /// </summary>
        public void Reset()
        {
            Enabled      = false;
            OriginalText = string.Empty;
            CurrentText  = string.Empty;
            DotCount     = kInitialDotCount;
            DeltaTime    = 0;
        }

        /// <summary>
        /// DeltaTime starts at kInterval, so the first Update with any positive frame time crosses
        /// the threshold and shows one dot at once.
        /// </summary>
        public void Enable(string text)
        {
            Enabled      = true;
            OriginalText = text;
            CurrentText  = text;
            DotCount     = kInitialDotCount;
            DeltaTime    = kInterval;
        }

        /// <summary>
        /// Example: after Enable("Wait") and a 0.016 s frame, DeltaTime is 0.216, which is above
        /// 0.2, so it resets to 0 and CurrentText becomes "Wait\n." with DotCount set to 2. Frames
        /// in between return the previous CurrentText unchanged.
        /// </summary>
        public string Update()
        {
            DeltaTime += Time.deltaTime;
            if (DeltaTime > kInterval)
            {
                DeltaTime = 0;
                if (DotCount > kMaxDotCount)
                {
                    DotCount = kInitialDotCount;
                }

                string dots = string.Empty;
                for (int i = 0; i < DotCount; i++)
                {
                    dots += ".";
                }
                CurrentText = OriginalText + "\n" + dots;

                DotCount++;
            }

            return CurrentText;
        }
    }

    /// <summary>
    /// Filled lazily by Instance. It is not cleared in OnDestroy.
    /// </summary>
    private static MessagePopup _instance = null;
    /// <summary>
    /// On first access this instantiates the MessagePopup prefab from Resources and caches its
    /// MessagePopup component. Awake runs during that instantiation and deactivates the object.
    /// </summary>
    public static MessagePopup Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = Instantiate(Resources.Load("GUI/Popup/MessagePopup", typeof(GameObject))) as GameObject;
                if (go == null)
                {
                    Debug.LogError("MessagePopup Prefab is not found!");
                }
                _instance = go.GetComponent<MessagePopup>();
                if (_instance == null)
                {
                    Debug.LogError("MessagePopup script component is not found in prefab!");
                }
            }
            return _instance;
        }
    }

    public static bool IsActivated
    {
        get
        {
            // This needs the instance to exist, a message to be marked as showing, and one of the
            // child popups checked by IsOpened to report itself open.
            return (_instance != null) && _instance.IsShowing() && _instance.IsOpened();
        }
    }

    /// <summary>
    /// Runs once, when the prefab is instantiated by Instance.
    /// </summary>
    void Awake()
    {
        // Re-parenting happens only when the prefab was instantiated without a parent.
        if (CachedTransform.parent == null)
        {
            // There are two UICams, set the parent of the GUI-canvas of MessagePopup 
            // to the UICamera that is attached to MainCamera, not UICamera for BGCameraForeground
            UICamera uiCamera = FindObjectOfType(typeof(UICamera)) as UICamera;
            DebugTools.Assert(uiCamera != null, "No UICamera found, fail to set parent of MessagePopup!");
            if (uiCamera != null)
            {
                SetParent(uiCamera.transform.parent);
            }
        }

        // Every child popup reports a finished close to OnPopupClosed, which replays the next
        // stacked message.
        _genericPopup.OnCompleteCloseEvent           += OnPopupClosed;
        _ftuePopup.OnCompleteCloseEvent              += OnPopupClosed;
        _dailyCompletedPopup.OnCompleteCloseEvent    += OnPopupClosed;
        _gearUpBuyUpgradePopup.OnCompleteCloseEvent  += OnPopupClosed;
        _powerUpBuyPopup.OnCompleteCloseEvent        += OnPopupClosed;
        _dailyRewardsPopup.OnCompleteCloseEvent      += OnPopupClosed;
        _saveGameDataPopup.OnCompleteCloseEvent      += OnPopupClosed;
        _accountsDataPopup.OnCompleteCloseEvent      += OnPopupClosed;
        _weeklyPopup.OnCompleteCloseEvent            += OnPopupClosed;
        _scoreInformationPopup.OnCompleteCloseEvent  += OnPopupClosed;
        _bonusJobResultPopup.OnCompleteCloseEvent    += OnPopupClosed;

        _genericPopup.OnCompleteOpenEvent            += OnPopupOpened;
        // The tutorial popup's open event goes to OnFtuePopupOpened, which does not clear
        // _inTransitionIn. ShowTutorial never sets that flag, which keeps the two consistent.
        _ftuePopup.OnCompleteOpenEvent               += OnFtuePopupOpened;
        _dailyCompletedPopup.OnCompleteOpenEvent     += OnPopupOpened;
        _gearUpBuyUpgradePopup.OnCompleteOpenEvent   += OnPopupOpened;
        _powerUpBuyPopup.OnCompleteOpenEvent         += OnPopupOpened;
        _dailyRewardsPopup.OnCompleteOpenEvent       += OnPopupOpened;
        _saveGameDataPopup.OnCompleteOpenEvent       += OnPopupOpened;
        _accountsDataPopup.OnCompleteOpenEvent       += OnPopupOpened;
        _weeklyPopup.OnCompleteOpenEvent             += OnPopupOpened;
        _scoreInformationPopup.OnCompleteOpenEvent   += OnPopupOpened;
        _bonusJobResultPopup.OnCompleteOpenEvent     += OnPopupOpened;

        _vipMembershipPopup.OnCompleteCloseEvent     += OnPopupClosed;
        _vipMembershipPopup.OnCompleteOpenEvent      += OnPopupOpened;

        // The popup stays inactive until a Show call activates it. Update does not run while the
        // object is inactive, which is why the queueing paths activate it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Initialises the child popups. The Show methods keep queueing until the IsInit flags they
    /// check turn true.
    /// </summary>
    public void Start()
    {
        _genericPopup.Init();
        _ftuePopup.Init();
        _dailyCompletedPopup.Init();
        _gearUpBuyUpgradePopup.Init();
        _powerUpBuyPopup.Init();
        _dailyRewardsPopup.Init();
        _saveGameDataPopup.Init();
        _accountsDataPopup.Init();
        _weeklyPopup.Init();
        _scoreInformationPopup.Init();
        _bonusJobResultPopup.Init();
        _vipMembershipPopup.Init();
    }

    /// <summary>
    /// Runs three jobs each frame: animating text, replaying messages queued before initialisation,
    /// and applying deferred hides.
    /// </summary>
    public void Update()
    {
        if (_animatedText.Enabled)
        {
            SetCurrentMessageText(_animatedText.Update());
        }

        // Waits until nothing is showing and the listed child popups are initialised, so that
        // PopMessage's Show call can display the message rather than queue it again.
        if (_checkQueueWhenInit && !_showing
            && _genericPopup.IsInit
            && _ftuePopup.IsInit
            && _dailyCompletedPopup.IsInit
            && _gearUpBuyUpgradePopup.IsInit
            && _powerUpBuyPopup.IsInit
            && _dailyRewardsPopup.IsInit
            && _saveGameDataPopup.IsInit
            && _accountsDataPopup.IsInit
            && _weeklyPopup.IsInit
            && _bonusJobResultPopup.IsInit
            && _vipMembershipPopup.IsInit)
        {
            PopMessage();
            // The flag is cleared after a single replay. Any further stacked messages come back
            // through OnPopupClosed when this one closes.
            _checkQueueWhenInit = false;
        }

        // Hide is deferred while a transition runs. Only the current uid is checked here; uids of
        // stacked messages are dropped later by PopMessage.
        if (_showing && !_inTransitionIn && !_inTransitionOut && _messagesToHide.Contains(_uid))
        {
            Hide();
            _messagesToHide.Remove(_uid);
        }
    }

    /// <summary>
    /// Detaches the open and close handlers wired in Awake, then drops the child popup references
    /// and caller callbacks.
    /// </summary>
    void OnDestroy()
    {
        _genericPopup.OnCompleteCloseEvent           -= OnPopupClosed;
        _ftuePopup.OnCompleteCloseEvent              -= OnPopupClosed;
        _dailyCompletedPopup.OnCompleteCloseEvent    -= OnPopupClosed;
        _gearUpBuyUpgradePopup.OnCompleteCloseEvent  -= OnPopupClosed;
        _powerUpBuyPopup.OnCompleteCloseEvent        -= OnPopupClosed;

        _genericPopup.OnCompleteOpenEvent            -= OnPopupOpened;
        _ftuePopup.OnCompleteOpenEvent               -= OnFtuePopupOpened;
        _dailyCompletedPopup.OnCompleteOpenEvent     -= OnPopupOpened;
        _gearUpBuyUpgradePopup.OnCompleteOpenEvent   -= OnPopupOpened;
        _powerUpBuyPopup.OnCompleteOpenEvent         -= OnPopupOpened;
        _dailyRewardsPopup.OnCompleteOpenEvent       -= OnPopupOpened;
        _saveGameDataPopup.OnCompleteOpenEvent       -= OnPopupOpened;

        _saveGameDataPopup.OnCompleteCloseEvent      -= OnPopupClosed;
        _accountsDataPopup.OnCompleteOpenEvent       -= OnPopupOpened;
        _accountsDataPopup.OnCompleteCloseEvent      -= OnPopupClosed;
        _weeklyPopup.OnCompleteOpenEvent             -= OnPopupOpened;
        _weeklyPopup.OnCompleteCloseEvent            -= OnPopupClosed;
        _scoreInformationPopup.OnCompleteOpenEvent   -= OnPopupOpened;
        _scoreInformationPopup.OnCompleteCloseEvent  -= OnPopupClosed;
        _bonusJobResultPopup.OnCompleteOpenEvent     -= OnPopupOpened;
        _bonusJobResultPopup.OnCompleteCloseEvent    -= OnPopupClosed;

        _genericPopup = null;
        _ftuePopup = null;
        _dailyCompletedPopup = null;
        _gearUpBuyUpgradePopup = null;
        _powerUpBuyPopup = null;
        _dailyRewardsPopup = null;
        _saveGameDataPopup = null;
        _accountsDataPopup = null;
        _weeklyPopup = null;
        _scoreInformationPopup = null;
        _bonusJobResultPopup = null;

        _vipMembershipPopup.OnCompleteCloseEvent     -= OnPopupClosed;
        _vipMembershipPopup.OnCompleteOpenEvent      -= OnPopupOpened;
        _vipMembershipPopup = null;

        OnButtonClick = null;
    }

    /// <summary>
    /// Deactivates every child popup so that only the one a Setup method re-enables is visible.
    /// </summary>
    private void DisableAllPopupGameObjects()
    {
        _genericPopup.gameObject.SetActive(false);
        _ftuePopup.gameObject.SetActive(false);
        _dailyCompletedPopup.gameObject.SetActive(false);
        _gearUpBuyUpgradePopup.gameObject.SetActive(false);
        _powerUpBuyPopup.gameObject.SetActive(false);
        _dailyRewardsPopup.gameObject.SetActive(false);
        _saveGameDataPopup.gameObject.SetActive(false);
        _accountsDataPopup.gameObject.SetActive(false);
        _weeklyPopup.gameObject.SetActive(false);
        _scoreInformationPopup.gameObject.SetActive(false);
        _bonusJobResultPopup.gameObject.SetActive(false);
        _vipMembershipPopup.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// The base for every Setup method. It activates the generic popup and its labels, points the
    /// shared label, background and button fields at them, and hides all three buttons. Variant
    /// setups then hide the parts they do not use and rebind some of the fields.
    /// </summary>
    private void SetupGenericPopupReferences()
    {
        DisableAllPopupGameObjects();

        _genericPopup.gameObject.SetActive(true);
        _messageLabel        = _genericPopup.MessageLabel;
        _genericPopup.MessageLabel.gameObject.SetActive(true);

        _messageLabelAlone   = _genericPopup.MessageLabelAlone;
        _genericPopup.MessageLabelAlone.gameObject.SetActive(true);

        _titleLabel          = _genericPopup.TitleLabel;
        _genericPopup.TitleLabel.gameObject.SetActive(true);
        _backgroundGeneric   = _genericPopup.PopupBackground;
        _genericPopup.PopupBackground.SetActive(true);

        _leftButton          = _genericPopup.LeftButton;
        _middleButton        = _genericPopup.MiddleButton;
        _rightButton         = _genericPopup.RightButton;
        if (_leftButton != null)
        {
            _leftButton.HideButton();
        }
        if (_middleButton != null)
        {
            _middleButton.HideButton();
        }
        if (_rightButton != null)
        {
            _rightButton.HideButton();
        }
    }

    /// <summary>
    /// Redirects _messageLabelAlone and the background to the tutorial popup. Since ShowTutorial
    /// passes no title, ShowBase writes the text into the tutorial label and hides the generic
    /// message and title labels.
    /// </summary>
    private void SetupTutorialPopupReferences()
    {
        SetupGenericPopupReferences();

        _genericPopup.PopupBackground.SetActive(false);
        _genericPopup.MessageLabel.gameObject.SetActive(false);
        _genericPopup.MessageLabelAlone.gameObject.SetActive(false);

        _ftuePopup.gameObject.SetActive(true);
        _messageLabelAlone   = _ftuePopup.MessageLabel;
        _backgroundGeneric   = _ftuePopup.PopupBackground;
    }

    /// <summary>
    /// Only the background is redirected. Message and title writes from ShowBase still land on the
    /// generic popup's labels.
    /// </summary>
    private void SetupDailyCompletedPopupReferences()
    {
        SetupGenericPopupReferences();

        _genericPopup.PopupBackground.SetActive(false);
        _genericPopup.MessageLabel.gameObject.SetActive(false);
        _genericPopup.MessageLabelAlone.gameObject.SetActive(false);
        _genericPopup.TitleLabel.gameObject.SetActive(false);

        _dailyCompletedPopup.gameObject.SetActive(true);
        _backgroundGeneric   = _dailyCompletedPopup.PopupBackground;
    }

    /// <summary>
    /// Keeps the generic background but moves _titleLabel to the purchase popup's title, so the
    /// item name passed as title by ShowGearUpBuyUpgradePopup appears there, uppercased.
    /// </summary>
    private void SetupGearUpBuyUpgradePopupReferences()
    {
        SetupGenericPopupReferences();

        _genericPopup.PopupBackground.SetActive(true);
        _genericPopup.MessageLabel.gameObject.SetActive(false);
        _genericPopup.MessageLabelAlone.gameObject.SetActive(false);
        _genericPopup.TitleLabel.gameObject.SetActive(false);

        _gearUpBuyUpgradePopup.gameObject.SetActive(true);
        _titleLabel = _gearUpBuyUpgradePopup.PurchaseTitleLabel;
    }

    private void SetupPowerUpBuyPopupReferences()
    {
        SetupGenericPopupReferences();

        _genericPopup.PopupBackground.SetActive(true);
        _genericPopup.MessageLabel.gameObject.SetActive(false);
        _genericPopup.MessageLabelAlone.gameObject.SetActive(false);
        _genericPopup.TitleLabel.gameObject.SetActive(false);

        _powerUpBuyPopup.gameObject.SetActive(true);
        _titleLabel = _powerUpBuyPopup.PurchaseTitleLabel;
    }

    /// <summary>
    /// Nothing is rebound. The daily rewards popup supplies its own content, and ShowBase only
    /// toggles the generic labels.
    /// </summary>
    private void SetupDailyRewardsPopupReferences()
    {
        SetupGenericPopupReferences();

        _genericPopup.PopupBackground.SetActive(true);
        _genericPopup.MessageLabel.gameObject.SetActive(false);
        _genericPopup.MessageLabelAlone.gameObject.SetActive(false);
        _genericPopup.TitleLabel.gameObject.SetActive(false);

        _dailyRewardsPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// The localized title from ShowSaveGameDataPopup goes into the save data popup's own title
    /// label.
    /// </summary>
    private void SetupSaveGameDataPopupReferences()
    {
        SetupGenericPopupReferences();

        _genericPopup.PopupBackground.SetActive(true);
        _genericPopup.MessageLabel.gameObject.SetActive(false);
        _genericPopup.MessageLabelAlone.gameObject.SetActive(false);
        _genericPopup.TitleLabel.gameObject.SetActive(false);

        _saveGameDataPopup.gameObject.SetActive(true);
        _titleLabel = _saveGameDataPopup.TitleLabel;
    }

    private void SetupAccountGameDataPopupReferences()
    {
        SetupGenericPopupReferences();

        _genericPopup.PopupBackground.SetActive(true);
        _genericPopup.MessageLabel.gameObject.SetActive(false);
        _genericPopup.MessageLabelAlone.gameObject.SetActive(false);
        _genericPopup.TitleLabel.gameObject.SetActive(false);

        _accountsDataPopup.gameObject.SetActive(true);
        _titleLabel = _accountsDataPopup.TitleLabel;
    }

    /// <summary>
    /// Owner lets the weekly popup call back into this instance. The title label is rebound, but
    /// ShowWeeklyPopup passes no title, so ShowBase hides and empties it.
    /// </summary>
    private void SetupWeeklyPopupReferences()
    {
        SetupGenericPopupReferences();

        _genericPopup.PopupBackground.SetActive(false);
        _genericPopup.MessageLabel.gameObject.SetActive(false);
        _genericPopup.MessageLabelAlone.gameObject.SetActive(false);
        _genericPopup.TitleLabel.gameObject.SetActive(false);

        _weeklyPopup.gameObject.SetActive(true);
        _weeklyPopup.Owner = this;
        _titleLabel = _weeklyPopup.TitleLabel;
    }

    private void SetupScoreInformationPopupReferences()
    {
        SetupGenericPopupReferences();

        _genericPopup.PopupBackground.SetActive(false);
        _genericPopup.MessageLabel.gameObject.SetActive(false);
        _genericPopup.MessageLabelAlone.gameObject.SetActive(false);
        _genericPopup.TitleLabel.gameObject.SetActive(false);
        
        _scoreInformationPopup.gameObject.SetActive(true);
    }

    private void SetupBonusJobResultReferences()
    {
        SetupGenericPopupReferences();

        _genericPopup.PopupBackground.SetActive(false);
        _genericPopup.MessageLabel.gameObject.SetActive(false);
        _genericPopup.MessageLabelAlone.gameObject.SetActive(false);
        _genericPopup.TitleLabel.gameObject.SetActive(false);
        
        _bonusJobResultPopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Redirects the background so ShowBase activates the VIP popup's own background.
    /// </summary>
    private void SetupVipMembershipPopupReferences()
    {
        SetupGenericPopupReferences();

        _genericPopup.PopupBackground.SetActive(false);
        _genericPopup.MessageLabel.gameObject.SetActive(false);
        _genericPopup.MessageLabelAlone.gameObject.SetActive(false);
        _genericPopup.TitleLabel.gameObject.SetActive(false);

        _vipMembershipPopup.gameObject.SetActive(true);
        _backgroundGeneric = _vipMembershipPopup.PopupBackground;
    }

    /// <summary>
    /// msgId is used both as the step argument and as the localisation key for the text.
    /// </summary>
    public string ShowTutorial(string msgId)
    {
        return ShowTutorial(msgId, Localization.instance.Get(msgId));
    }
    
    public string ShowTutorial(string tutorialStep, string msg)
    {
        // Queues the message if either transition flag is set or either the generic or the
        // tutorial popup is not initialised. Only the second case asks Update to replay it later;
        // otherwise OnPopupClosed does.
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit || !_ftuePopup.IsInit)
        {
            if (!_genericPopup.IsInit || !_ftuePopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            // Only the text is stored. A replay calls ShowTutorial with an empty step.
            return QueueMessage(msg, null, null, null, null, null, MessagePopupType.Tutorial);
        }
        
        SetupTutorialPopupReferences();

        // Unlike most variants, the tutorial does not dim the background.
        DimBackground(false);

        ShowBase(msg, string.Empty, MessagePopupType.Tutorial);

        // _inTransitionIn is not set for the tutorial, so a Show call made while the tutorial is
        // opening is displayed at once instead of being queued.
        _ftuePopup.Open();
        _currentActivePopup = _ftuePopup;

        return _uid;
    }
    
    /// <summary>
    /// Shows the generic popup with one middle button at index 0. animateText adds the cycling dots
    /// under msg.
    /// </summary>
    public string Show(string msg, string btnText, OnButtonClickHandler buttonCallback, string title = "", bool animateText = false)
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit)
        {
            if (!_genericPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            // The single button text goes in the middle slot, which a replay turns back into this
            // overload because one text means one button.
            return QueueMessage(msg, null, null, btnText, buttonCallback, title, MessagePopupType.Generic, null, animateText);
        }
        
        SetupGenericPopupReferences();

        // This nested call runs ShowBase, which resets _buttonCount, OnButtonClick and the text
        // animation. The button, count, animation and callback must therefore be set after it
        // returns.
        Show(msg, title);
        
        if (animateText)
        {
            _animatedText.Enable(msg);
        }
        _middleButton.ShowButton(btnText, 0);
        _buttonCount++;
        OnButtonClick += buttonCallback;
        return _uid;
    }

    /// <summary>
    /// Shows the generic popup with a left button at index 0 and a right button at index 1.
    /// buttontextOnTwoLine is passed to both buttons.
    /// </summary>
    public string Show(string msg, string leftBtnText, string rightBtnText, OnButtonClickHandler buttonCallback, string title = "", bool buttontextOnTwoLine = false)
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit)
        {
            if (!_genericPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            // An empty left or right text is not stored, so such a message replays with fewer
            // buttons.
            return QueueMessage(msg, leftBtnText, rightBtnText, null, buttonCallback, title, MessagePopupType.Generic, null, false, buttontextOnTwoLine);
        }
        SetupGenericPopupReferences();
        Show(msg, title);
        _leftButton.ShowButton(leftBtnText, 0, buttontextOnTwoLine);
        _buttonCount++;
        _rightButton.ShowButton(rightBtnText, 1, buttontextOnTwoLine);
        _buttonCount++;
        OnButtonClick += buttonCallback;
        return _uid;
    }

    /// <summary>
    /// A message without buttons whose text can animate. Closing it relies on Hide or Hide(uid).
    /// </summary>
    public string Show(string msg, string title, bool animateText)
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit)
        {
            if (!_genericPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            return QueueMessage(msg, null, null, null, null, title, MessagePopupType.Generic, null, animateText);
        }

        SetupGenericPopupReferences();

        Show(msg, title);

        if (animateText)
        {
            _animatedText.Enable(msg);
        }
        return _uid;
    }

    /// <summary>
    /// The base generic display. The button overloads call it, then add their buttons.
    /// </summary>
    public string Show(string msg, string title)
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit)
        {
            if (!_genericPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            return QueueMessage(msg, null, null, null, null, title, MessagePopupType.Generic);
        }

        SetupGenericPopupReferences();

        // The background fade is a single object, so DimBackground(true) here stays until Hide
        // calls DimBackground(false).
        DimBackground(true);

        ShowBase(msg, title, MessagePopupType.Generic);
        // If the generic popup is already open, no open event follows, so the flag is left clear
        // instead of waiting for an event that never comes.
        if (!_genericPopup.IsOpened)
        {
            _inTransitionIn = true;
        }
        _genericPopup.Open();
        _currentActivePopup = _genericPopup;

        return _uid;
    }

    /// <summary>
    /// Shows the save data choice with the local and online data. The callback is fed from
    /// OnFirstSlotSelected and OnSecondSlotSelected with slot index 0 or 1.
    /// </summary>
    public string ShowSaveGameDataPopup(LogInManager.SaveGameData localSaveGameData, LogInManager.SaveGameData onlineSaveGameData, OnButtonClickHandler buttonCallback)
    {
        // fix issues save game data overlapping
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit || !_saveGameDataPopup.IsInit)
        {
            if (!_genericPopup.IsInit || !_saveGameDataPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            // The keys match Message.kLocalSaveGameData and Message.kOnlineSaveGameData, which
            // PopMessage uses to cast the entries back.
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("localSaveGameData", localSaveGameData);
            data.Add("onlineSaveGameData", onlineSaveGameData);
            return QueueMessage(string.Empty, null, null, null, buttonCallback, string.Empty, MessagePopupType.SaveGameData, data);
        }

        SetupSaveGameDataPopupReferences();

        DimBackground(true);

        ShowBase(string.Empty, Localization.instance.Get("id_title_savedData"), MessagePopupType.SaveGameData);

        if (!_saveGameDataPopup.IsOpened)
        {
            _inTransitionIn = true;
        }
        _saveGameDataPopup.Open();
        _currentActivePopup = _saveGameDataPopup;
        // The data is applied after Open. PushMessage reads it back from the popup if another
        // message covers this one.
        _saveGameDataPopup.SetSaveGameDataPopupInfo(localSaveGameData, onlineSaveGameData);
        OnButtonClick += buttonCallback;
        return _uid;
    }

    /// <summary>
    /// Lists account names. OnAccountClicked passes the chosen name to the callback with index 0.
    /// </summary>
    public string ShowAccountsGameDataPopup(List<string> accountsName, OnButtonClickHandler buttonCallback)
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit || !_saveGameDataPopup.IsInit)
        {
            if (!_genericPopup.IsInit || !_saveGameDataPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("accountListGameData", accountsName);
            return QueueMessage(string.Empty, null, null, null, buttonCallback, string.Empty, MessagePopupType.AccountsGameData, data);
        }

        SetupAccountGameDataPopupReferences();

        DimBackground(true);

        ShowBase(string.Empty, Localization.instance.Get("id_title_accounts_data"), MessagePopupType.AccountsGameData);

        if (!_accountsDataPopup.IsOpened)
        {
            _inTransitionIn = true;
        }
        _accountsDataPopup.Open();
        _currentActivePopup = _accountsDataPopup;
        // The popup receives this instance so that its entries can call back into
        // OnAccountClicked.
        _accountsDataPopup.SetAccountsDataPopupInfo(this, accountsName);
        OnButtonClick += buttonCallback;
        return _uid;
    }

    /// <summary>
    /// The currentDaily argument is not kept when queueing. A replay calls this again with
    /// DailyManager.Instance.CurrentDaily.
    /// </summary>
    public string ShowDailyPopup(WWWPlayer.Daily currentDaily, OnButtonClickHandler buttonCallback)
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit || !_dailyCompletedPopup.IsInit)
        {
            if (!_genericPopup.IsInit || !_dailyCompletedPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            return QueueMessage(string.Empty, null, null, null, buttonCallback, string.Empty, MessagePopupType.DailyCompleted);
        }

        SetupDailyCompletedPopupReferences();
        
        DimBackground(true);

        if (!_dailyCompletedPopup.IsOpened)
        {
            _inTransitionIn = true;
        }

        // Localize 'OK'
        string btnText = Localization.instance.Get("id_daily_done");

        // ShowBase hides all buttons, so the middle button is shown after it.
        ShowBase(string.Empty, string.Empty, MessagePopupType.DailyCompleted);
        _dailyCompletedPopup.Open();
        _currentActivePopup = _dailyCompletedPopup;
        _middleButton.ShowButton(btnText, 0);
        _buttonCount++;
        _dailyCompletedPopup.SetDailyPopupInfo(currentDaily);
        OnButtonClick += buttonCallback;
        return _uid;
    }

    /// <summary>
    /// Asks whether to buy or upgrade the equipped club (buyClub true) or ball. The callback gets 0
    /// for the left button and 1 for the right.
    /// </summary>
    public string ShowGearUpBuyUpgradePopup(OnButtonClickHandler buttonCallback, bool buyClub, int level)
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit || !_gearUpBuyUpgradePopup.IsInit)
        {
            if (!_genericPopup.IsInit || !_gearUpBuyUpgradePopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("GearUpBuyClub", buyClub);
            data.Add("GearUpLevelKey", level);
            return QueueMessage(string.Empty, null, null, null, buttonCallback, string.Empty, MessagePopupType.GearUpBuyUpgrade, data);
        }

        SetupGearUpBuyUpgradePopupReferences();

        // There is no dim, and the whole popup is shifted vertically by the purchase popup's
        // YOffset while x is set to 0 and z is kept.
        DimBackground(false);

        string name;
        // The title is the localized name of the equipped item. The replay rebuilds it the same
        // way from the current configuration.
        if (buyClub)
        {
            // Show club name
            name = ClubConfig.Instance.GetEquippedClubStats().LocalizeName;
        }
        else
        {
            // Show ball name
            name = BallConfig.Instance.GetEquippedBallStats().LocalizeName;
        }

        ShowBase(string.Empty, name, MessagePopupType.GearUpBuyUpgrade);
        CachedTransform.localPosition = new Vector3(0f, _gearUpBuyUpgradePopup.YOffset, CachedTransform.localPosition.z);

        if (!_gearUpBuyUpgradePopup.IsOpened)
        {
            _inTransitionIn = true;
        }

        // Localize buttons
        string leftBtnText = Localization.instance.Get("id_common_no");
        string rightBtnText = Localization.instance.Get("id_common_yes");

        _leftButton.ShowButton(leftBtnText, 0);
        _rightButton.ShowButton(rightBtnText, 1);
        _gearUpBuyUpgradePopup.Open();
        _currentActivePopup = _gearUpBuyUpgradePopup;
        _gearUpBuyUpgradePopup.SetGearUpBuyUpgradePopupInfo(buyClub, level);
        OnButtonClick += buttonCallback;
        return _uid;
    }

    /// <summary>
    /// Shows weekly information. OnWeeklySelectButtonClick reports index 0 with the localized OK
    /// text.
    /// </summary>
    public string ShowWeeklyPopup(OnButtonClickHandler buttonCallback, WeeklyPopup.WeeklyType type, string title, string description, WeeklyLeagueReward weeklyReward)
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit || !_weeklyPopup.IsInit)
        {
            if (!_genericPopup.IsInit || !_weeklyPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            Dictionary<string, object> data = new Dictionary<string, object>();
            // type is stored boxed. PopMessage casts it through int first, which requires the
            // boxed value to unbox as an int.
            data.Add("WeeklyType", type);
            data.Add("WeeklyTitle", title);
            data.Add("WeeklyDescription", description);
            data.Add("WeeklyReward", weeklyReward);
            return QueueMessage(string.Empty, null, null, null, buttonCallback, string.Empty, MessagePopupType.Weekly, data);
        }

        SetupWeeklyPopupReferences();
        
        DimBackground(true);

        if (!_weeklyPopup.IsOpened)
        {
            _inTransitionIn = true;
        }
        
        ShowBase(string.Empty, string.Empty, MessagePopupType.Weekly);
        _weeklyPopup.Open();
        _currentActivePopup = _weeklyPopup;

        _weeklyPopup.SetWeeklyInfo(type, title, description, weeklyReward);
        OnButtonClick += buttonCallback;

        return _uid;
    }

    /// <summary>
    /// The title comes from the power-up the power-up menu currently highlights, both on first show
    /// and on replay.
    /// </summary>
    public string ShowPowerUpBuyPopup(OnButtonClickHandler buttonCallback)
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit || !_powerUpBuyPopup.IsInit)
        {
            if (!_genericPopup.IsInit || !_powerUpBuyPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            return QueueMessage(string.Empty, null, null, null, buttonCallback, string.Empty, MessagePopupType.PowerUpBuy);
        }

        SetupPowerUpBuyPopupReferences();

        DimBackground(false);

        ShowBase(string.Empty, ManagerSingleton<PowerUpMenu>.Instance.HighlightedPowerUpStats.LocalizeName, MessagePopupType.PowerUpBuy);

        if (!_powerUpBuyPopup.IsOpened)
        {
            _inTransitionIn = true;
        }

        // Localize buttons
        string leftBtnText = Localization.instance.Get("id_common_no");
        string rightBtnText = Localization.instance.Get("id_common_yes");

        _leftButton.ShowButton(leftBtnText, 0);
        _rightButton.ShowButton(rightBtnText, 1);
        _powerUpBuyPopup.Open();
        _currentActivePopup = _powerUpBuyPopup;
        _powerUpBuyPopup.SetPowerUpBuyPopupInfo();
        OnButtonClick += buttonCallback;
        return _uid;
    }

    /// <summary>
    /// This popup takes no callback and shows no buttons through this class.
    /// </summary>
    public string ShowScoreInformationPopup()
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit || !_scoreInformationPopup.IsInit)
        {
            if (!_genericPopup.IsInit || !_scoreInformationPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            return QueueMessage(string.Empty, null, null, null, null, string.Empty, MessagePopupType.ScoreInformation);
        }
        SetupScoreInformationPopupReferences();

        DimBackground(true);

        if (!_scoreInformationPopup.IsOpened)
        {
            _inTransitionIn = true;
        }
        
        ShowBase(string.Empty, string.Empty, MessagePopupType.ScoreInformation);
        _scoreInformationPopup.Open();
        _currentActivePopup = _scoreInformationPopup;

        _scoreInformationPopup.SetScoreInformation();

        return _uid;
    }

    /// <summary>
    /// Offline, it shows a one-button generic error with no callback instead of the VIP popup.
    /// </summary>
    public void RequestVipMembershipPopup()
    {
        if (InternetChecker.Instance.IsInternetNotReachable)
        {
            Instance.Show(Localization.instance.Get("id_iap_error_offline"), Localization.instance.Get("id_common_ok"), null);
        }
        else
        {
            ShowVipMembershipPopup();
        }
    }

    /// <summary>
    /// Private, so other code goes through RequestVipMembershipPopup. The queued entry carries no
    /// data.
    /// </summary>
    private string ShowVipMembershipPopup()
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit || !_vipMembershipPopup.IsInit)
        {
            if (!_genericPopup.IsInit || !_vipMembershipPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            return QueueMessage(string.Empty, null, null, null, null, null, MessagePopupType.VipMembership);
        }
        SetupVipMembershipPopupReferences();

        DimBackground(true);

        if (!_vipMembershipPopup.IsOpened)
        {
            _inTransitionIn = true;
        }

        // The uid is kept so OnVipPopupDismiss can hide this popup. On a replay, PopMessage
        // overwrites it with the queued message's uid.
        _vipMembershipPopupUid = ShowBase(string.Empty, string.Empty, MessagePopupType.VipMembership);

        _vipMembershipPopup.Open();
        _currentActivePopup = _vipMembershipPopup;

        return _uid;
    }

    /// <summary>
    /// Takes no callback. The middle OK button is shown without raising _buttonCount, so
    /// EnableButton and PushMessage treat this popup as having no buttons.
    /// </summary>
    public string ShowDailyRewards()
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit || !_dailyRewardsPopup.IsInit)
        {
            if (!_genericPopup.IsInit || !_dailyRewardsPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            return QueueMessage(string.Empty, null, null, null, null, string.Empty, MessagePopupType.DailyRewards);
        }

        SetupDailyRewardsPopupReferences();

        DimBackground(true);

        ShowBase(string.Empty, string.Empty, MessagePopupType.DailyRewards);

        if (!_dailyRewardsPopup.IsOpened)
        {
            _inTransitionIn = true;
        }

        // Localize 'OK'
        string btnText = Localization.instance.Get("id_common_ok");

        _middleButton.ShowButton(btnText, 0);
        _dailyRewardsPopup.Open();
        _currentActivePopup = _dailyRewardsPopup;
        return _uid;
    }
    
    /// <summary>
    /// isReward selects which argument fills the popup: jobReward when true, jobsUpdateInfo
    /// otherwise. The other argument is still queued, for replay.
    /// </summary>
    public string ShowBonusJobsResultPopup(OnButtonClickHandler buttonCallback, List<BonusJobInfo> jobsUpdateInfo, BonusJobInfo jobReward, bool isReward = false)
    {
        if (_inTransitionIn || _inTransitionOut || !_genericPopup.IsInit || !_bonusJobResultPopup.IsInit)
        {
            if (!_genericPopup.IsInit || !_bonusJobResultPopup.IsInit)
            {
                _checkQueueWhenInit = true;
                gameObject.SetActive(true);
            }
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("BonusJobUpdateList", jobsUpdateInfo);
            data.Add("BonusJobReward", jobReward);
            data.Add("BonusJobIsReward", isReward);
            return QueueMessage(string.Empty, null, null, null, buttonCallback, string.Empty, MessagePopupType.BonusJobs, data);
        }

        SetupBonusJobResultReferences();

        DimBackground(true);

        ShowBase(string.Empty, string.Empty, MessagePopupType.BonusJobs);
        
        if (!_bonusJobResultPopup.IsOpened)
        {
            _inTransitionIn = true;
        }
        _bonusJobResultPopup.Open();
        _currentActivePopup = _bonusJobResultPopup;

        if (isReward)
        {
            _bonusJobResultPopup.SetBonusJobRewardInfo(jobReward);
        }
        else
        {
            _bonusJobResultPopup.SetBonusJobUpdateInfo(jobsUpdateInfo);
        }

        OnButtonClick += buttonCallback;

        return _uid;
    }
    
    /// <summary>
    /// Shared by every Show path. It optionally stacks the visible popup, assigns a new uid and
    /// type, clears the buttons and callback, and lays out the title and message labels. It returns
    /// the new uid.
    /// </summary>
    private string ShowBase(string msg, string title, MessagePopupType messageType)
    {
        AttachToActiveUICam();
        
        // PushMessage must run before _uid, the type and the labels are overwritten.
        // _currentActivePopup still refers to the previous popup here because callers assign it
        // after this returns.
        if (_showing)
        {
            PushMessage();
            _currentActivePopup.QuickHide();
        }

        // PopMessage later overwrites this with the stored message's uid, so the uid a caller
        // first received stays valid across a replay.
        _uid = GenerateUid(msg);
        SetMessageType(messageType);
        _animatedText.Reset();
        gameObject.SetActive(true);

        if (_leftButton != null)
        {
            _leftButton.HideButton();
        }
        if (_middleButton != null)
        {
            _middleButton.HideButton();
        }
        if (_rightButton != null)
        {
            _rightButton.HideButton();
        }

        // Clearing here discards any callback left from the previous popup. The callers add their
        // own afterwards.
        _buttonCount = 0;
        OnButtonClick = null;

        // A title that is null, empty or only whitespace selects the layout with the message
        // alone. For example, "  " trims to "" and takes the first branch.
        string trimmedTitle = string.IsNullOrEmpty(title) ? null : title.Trim();
        if (string.IsNullOrEmpty(trimmedTitle))
        {
            // The weekly and bonus job popups keep whatever background their Setup left. Their
            // Setup methods turn the generic background off.
            if (messageType != MessagePopupType.Weekly && messageType != MessagePopupType.BonusJobs)
            {
                _backgroundGeneric.SetActive(true);
            }
            _messageLabelAlone.gameObject.SetActive(true);
            _messageLabelAlone.text = msg;

            _messageLabel.gameObject.SetActive(false);
            _titleLabel.gameObject.SetActive(false);
            _messageLabel.text = string.Empty;
            _titleLabel.text   = string.Empty;
        }
        else
        {
            if (messageType != MessagePopupType.Weekly && messageType != MessagePopupType.BonusJobs)
            {
                _backgroundGeneric.SetActive(true);
            }
            _messageLabelAlone.gameObject.SetActive(false);

            _messageLabel.gameObject.SetActive(true);
            _messageLabel.text = msg;

            _titleLabel.gameObject.SetActive(true);
            // The untrimmed title is uppercased. For example, "Saved data" becomes "SAVED DATA".
            _titleLabel.text = title.ToUpper();
            _messageLabelAlone.text = string.Empty;
        }
        _showing = true;

        return _uid;
    }

    /// <summary>
    /// Hides the message with this uid when it is current, or marks it for skipping when it is
    /// stacked. A uid that is neither current nor matched while the stack is empty is ignored.
    /// </summary>
    public void Hide(string uid)
    {
        if (_uid == uid)
        {
            // During a transition the uid is deferred to Update, which hides it once both flags
            // clear.
            if (!_inTransitionIn && !_inTransitionOut)
            {
                Hide();
            }
            else
            {
                _messagesToHide.Add(_uid);
            }
        }
        else if (_previousShowingMessages.Count > 0)
        {
            // The uid is recorded without checking that it is on the stack. PopMessage drops the
            // matching entry when it reaches it.
            _messagesToHide.Add(uid);
        }
    }

    /// <summary>
    /// Starts closing the current child popup. The rest of the teardown happens in OnPopupClosed
    /// when the popup's close event fires.
    /// </summary>
    public void Hide()
    {
        // The callback is captured before the close so that a replay triggered by the close, which
        // resets OnButtonClick through ShowBase, cannot change what the button handlers invoke.
        OnLastButtonClick = OnButtonClick;
        DimBackground(false);
        _currentActivePopup.Close();
        // This is set after Close, so once Hide returns, a Show call (including one made from a
        // button callback) is queued rather than shown.
        _inTransitionOut = true;
    }

    /// <summary>
    /// Writes both message labels, whichever is visible. A uid that is not current, including one
    /// still on the stack, is ignored.
    /// </summary>
    public void UpdateText(string uid, string msg)
    {
        if (_uid == uid)
        {
            _messageLabel.text = msg;
            _messageLabelAlone.text = msg;
        }
    }

    /// <summary>
    /// Handles the close event of any child popup. The order matters: _inTransitionOut and _showing
    /// must be clear before PopMessage, or its Show call would queue the message again or stack a
    /// snapshot.
    /// </summary>
    public void OnPopupClosed()
    {
        _showing = false;
        gameObject.SetActive(false);
        _inTransitionOut = false;
        PopMessage();
    }

    /// <summary>
    /// Ends the opening transition, so queued Show calls and deferred hides can proceed.
    /// </summary>
    public void OnPopupOpened()
    {
        _inTransitionIn = false;
    }

    /// <summary>
    /// The tutorial's open only releases the HUD input blocker.
    /// </summary>
    public void OnFtuePopupOpened()
    {
        HUDController.Instance.SetFtueInputBlocker(false);
    }

    /// <summary>
    /// The scale factor goes to the generic popup, while this object's own local scale is set to
    /// zero.
    /// </summary>
    protected override void SetScale(float scaleFactor)
    {
        _genericPopup.ScaleFactor = new Vector3(scaleFactor, scaleFactor, 1);
        CachedTransform.localScale = Vector3.zero;
    }

    /// <summary>
    /// The background activated by ShowBase when there is no weekly or bonus job popup. It is
    /// rebound by each Setup method.
    /// </summary>
    GameObject _backgroundGeneric;
    /// <summary>
    /// Toggles the single fade object shared by all popups.
    /// </summary>
    private void DimBackground(bool dimBackground)
    {
        _backgroundFade.SetActive(dimBackground);
    }

    /// <summary>
    /// Call this after the matching Show, because ShowBase hides the buttons. PushMessage records
    /// the icon only while it is active.
    /// </summary>
    public void ShowButtonIcon(string btnIconSpriteName)
    {
        if (_middleButton != null)
        {
            _middleButton.ShowIcon(btnIconSpriteName);
        }
    }

    public void ShowButtonIcon(string leftBtnIconSpriteName, string rightBtnIconSpriteName)
    {
        if (_leftButton != null)
        {
            _leftButton.ShowIcon(leftBtnIconSpriteName);
        }
        if (_rightButton != null)
        {
            _rightButton.ShowIcon(rightBtnIconSpriteName);
        }
    }

    /// <summary>
    /// With one button, the call goes to the middle button. With two, the same index and flag go to
    /// both the left and right buttons. With zero, nothing happens.
    /// </summary>
    public void EnableButton(int index, bool enabled)
    {
        switch (_buttonCount)
        {
        case 1:
            _middleButton.Enable(index, enabled);
            break;
        case 2:
            _leftButton.Enable(index, enabled);
            _rightButton.Enable(index, enabled);
            break;
        }
    }

    /// <summary>
    /// Animates whichever label GetCurrentMessageText selects.
    /// </summary>
    private void EnableAnimateText()
    {
        _animatedText.Enable(GetCurrentMessageText());
    }

    public void SetMessageType(MessagePopupType type)
    {
        _messageType = type;
    }

    /// <summary>
    /// Snapshots the visible popup so that PopMessage can rebuild it through the same Show method
    /// after the covering popup closes.
    /// </summary>
    private void PushMessage()
    {
        Message message = new Message();
        message.Uid = _uid;
        message.Type = _messageType;

        // For animated text this is the label's current content, dots included. The restored
        // AnimatedText rewrites it on its next tick.
        string text = GetCurrentMessageText();
        message.MessageText = text;
        message.TitleText = _titleLabel.text;
        message.AnimatingText = new AnimatedText(_animatedText);
        message.ButtonCallback = OnButtonClick;

        // Button texts are read from the labels in the order the replay expects: middle alone, or
        // left then right. An inactive icon is stored as null.
        switch (_buttonCount)
        {
        case 1:
            message.ButtonTexts.Add(_middleButton.Label.text);
            if (_middleButton.Icon != null)
            {
                message.ButtonIconSpriteNames.Add(_middleButton.Icon.gameObject.activeInHierarchy ? _middleButton.Icon.spriteName : null);
            }
            break;
        case 2:
            message.ButtonTexts.Add(_leftButton.Label.text);
            message.ButtonTexts.Add(_rightButton.Label.text);
            if (_leftButton.Icon != null)
            {
                message.ButtonIconSpriteNames.Add(_leftButton.Icon.gameObject.activeInHierarchy ? _leftButton.Icon.spriteName : null);
            }
            if (_rightButton.Icon != null)
            {
                message.ButtonIconSpriteNames.Add(_rightButton.Icon.gameObject.activeInHierarchy ? _rightButton.Icon.spriteName : null);
            }
            break;
        }

        // Only types whose Show method takes arguments store them. Others, such as DailyCompleted
        // or PowerUpBuy, are rebuilt from current game state on replay.
        switch (_messageType)
        {
            case MessagePopupType.GearUpBuyUpgrade:
                // The gear data is recorded only while the purchase item icon is active in the
                // hierarchy.
                if (_gearUpBuyUpgradePopup.PurchaseItemIcon.gameObject.activeInHierarchy)
                {
                    message.Data.Add(Message.kGearUpBuyClubKey, _gearUpBuyUpgradePopup.BuyClubMode);
                    message.Data.Add(Message.kGearUpLevelKey, _gearUpBuyUpgradePopup.Level);
                }
                break;
            case MessagePopupType.SaveGameData:
                message.Data.Add(Message.kLocalSaveGameData, _saveGameDataPopup.LocalSaveGameData);
                message.Data.Add(Message.kOnlineSaveGameData, _saveGameDataPopup.OnlineSaveGameData);
                break;
            case MessagePopupType.AccountsGameData:
                message.Data.Add(Message.kAccountListGameData, _accountsDataPopup.AccountsInfo);
                break;
            case MessagePopupType.Weekly:
                message.Data.Add(Message.kWeeklyType, _weeklyPopup.Type);
                message.Data.Add(Message.kWeeklyTitle, _weeklyPopup.Title);
                message.Data.Add(Message.kWeeklyDescription, _weeklyPopup.Description);
                message.Data.Add(Message.kWeeklyReward, _weeklyPopup.WeeklyReward);
                break;
            case MessagePopupType.BonusJobs:
                message.Data.Add(Message.kBonusJobUpdateList, _bonusJobResultPopup.BonusJobUpdate);
                message.Data.Add(Message.kBonusJobReward, _bonusJobResultPopup.BonusJobReward);
                message.Data.Add(Message.kBonusJobIsReward, _bonusJobResultPopup.IsReward);
                break;
        }

        _previousShowingMessages.Push(message);
    }

    /// <summary>
    /// Builds a Message from the Show arguments and stacks it. The returned uid works with
    /// Hide(uid) before and after the message appears.
    /// </summary>
    private string QueueMessage(string msg, string leftBtnText, string rightBtnText, string middleBtnText, OnButtonClickHandler buttonCallback, string title, MessagePopupType messageType, Dictionary<string, object> data = null, bool animateText = false, bool buttontextOnTwoLine = false)
    {
        Message message = new Message();
        message.Uid = GenerateUid(msg);
        message.Type = messageType;
        message.MessageText = msg;
        message.TitleText = title;
        message.ButtonCallback = buttonCallback;
        message.ButtonTextOnTwoLine = buttontextOnTwoLine;

        // Order is left, right, middle, and empty texts are skipped. The resulting count decides
        // the overload on replay: one text replays as a middle button, two as left and right.
        if (!string.IsNullOrEmpty(leftBtnText))
        {
            message.ButtonTexts.Add(leftBtnText);
            message.ButtonIconSpriteNames.Add(null);
        }
        if (!string.IsNullOrEmpty(rightBtnText))
        {
            message.ButtonTexts.Add(rightBtnText);
            message.ButtonIconSpriteNames.Add(null);
        }
        if (!string.IsNullOrEmpty(middleBtnText))
        {
            message.ButtonTexts.Add(middleBtnText);
            message.ButtonIconSpriteNames.Add(null);
        }
        // The caller's dictionary is used directly rather than copied.
        if (data != null)
        {
            message.Data = data;
        }
        if (animateText)
        {
            // The animation starts from the raw message text and is handed to _animatedText when
            // PopMessage replays it.
            message.AnimatingText.Enable(msg);
        }

        _previousShowingMessages.Push(message);
        return message.Uid;
    }

    /// <summary>
    /// Replays the newest stacked message, discarding any whose uid was marked for hiding. Each
    /// discard consumes its hide mark and recurses, so several marked entries in a row are skipped
    /// in one call.
    /// </summary>
    private void PopMessage()
    {
        if (_previousShowingMessages.Count == 0)
        {
            return;
        }

        Message message = _previousShowingMessages.Pop();
        if (_messagesToHide.Contains(message.Uid))
        {
            _messagesToHide.Remove(message.Uid);
            PopMessage();
        }
        else
        {
            // For generic messages this count picks the overload. The Show call then resets it
            // through ShowBase and sets it again.
            _buttonCount = message.ButtonTexts.Count;

            switch (message.Type)
            {
                case MessagePopupType.Tutorial:
                    ShowTutorial(string.Empty, message.MessageText);
                    break;
                case MessagePopupType.DailyCompleted:
                    ShowDailyPopup(DailyManager.Instance.CurrentDaily, message.ButtonCallback);
                    break;
                case MessagePopupType.GearUpBuyUpgrade:
                    // The casts need the keys that ShowGearUpBuyUpgradePopup's queue path or
                    // PushMessage added.
                    ShowGearUpBuyUpgradePopup(message.ButtonCallback, (bool)message.Data[Message.kGearUpBuyClubKey], (int)message.Data[Message.kGearUpLevelKey]);
                    break;
                case MessagePopupType.PowerUpBuy:
                    ShowPowerUpBuyPopup(message.ButtonCallback);
                    break;
                case MessagePopupType.DailyRewards:
                    ShowDailyRewards();
                    break;
                case MessagePopupType.SaveGameData:
                    ShowSaveGameDataPopup((LogInManager.SaveGameData)message.Data[Message.kLocalSaveGameData], (LogInManager.SaveGameData)message.Data[Message.kOnlineSaveGameData], message.ButtonCallback);
                    break;
                case MessagePopupType.AccountsGameData:
                    ShowAccountsGameDataPopup((List<string>)message.Data[Message.kAccountListGameData], message.ButtonCallback);
                    break;
                case MessagePopupType.Weekly:
                    ShowWeeklyPopup(message.ButtonCallback,
                            (WeeklyPopup.WeeklyType)(int)message.Data[Message.kWeeklyType],
                            (string)message.Data[Message.kWeeklyTitle],
                            (string)message.Data[Message.kWeeklyDescription],
                            (WeeklyLeagueReward)message.Data[Message.kWeeklyReward]);
                    break;
                case MessagePopupType.ScoreInformation:
                    ShowScoreInformationPopup();
                    break;
                case MessagePopupType.BonusJobs:
                    ShowBonusJobsResultPopup(message.ButtonCallback, (List<BonusJobInfo>)message.Data[Message.kBonusJobUpdateList], (BonusJobInfo)message.Data[Message.kBonusJobReward], (bool)message.Data[Message.kBonusJobIsReward]);
                    break;
                case MessagePopupType.VipMembership:
                    ShowVipMembershipPopup();
                    // Runs after ShowVipMembershipPopup has stored its own uid, replacing it with
                    // the queued message's uid so OnVipPopupDismiss hides the right message.
                    _vipMembershipPopupUid = message.Uid;
                    break;
                default:
                    // Generic messages: 0, 1 or 2 stored button texts choose the matching Show
                    // overload. Icons are reapplied only when stored as non-null.
                    switch (_buttonCount)
                    {
                        case 0:
                            Show(message.MessageText, message.TitleText);
                            break;
                        case 1:
                            Show(message.MessageText, message.ButtonTexts[0], message.ButtonCallback, message.TitleText);
                            if (message.ButtonIconSpriteNames.Count > 0 && message.ButtonIconSpriteNames[0] != null)
                            {
                                ShowButtonIcon(message.ButtonIconSpriteNames[0]);
                            }
                            break;
                        case 2:
                            Show(message.MessageText, message.ButtonTexts[0], message.ButtonTexts[1], message.ButtonCallback, message.TitleText, message.ButtonTextOnTwoLine);
                            if (message.ButtonIconSpriteNames.Count > 0 && message.ButtonIconSpriteNames[0] != null &&
                                                                                message.ButtonIconSpriteNames[1] != null)
                            {
                                ShowButtonIcon(message.ButtonIconSpriteNames[0], message.ButtonIconSpriteNames[1]);
                            }
                            break;
                    }
                    break;
            }

            // These run after the Show call, so the restored uid and the stored animation state
            // replace what ShowBase just set.
            _uid = message.Uid;
            _animatedText = message.AnimatingText;
            SetMessageType(message.Type);
        }
    }

    /// <summary>
    /// _messageLabel has text only in the titled layout, because ShowBase empties it otherwise. An
    /// empty message label therefore means the message sits in _messageLabelAlone.
    /// </summary>
    private string GetCurrentMessageText()
    {
        return string.IsNullOrEmpty(_messageLabel.text) ? _messageLabelAlone.text : _messageLabel.text;
    }

    /// <summary>
    /// Uses the same emptiness test as GetCurrentMessageText to write into whichever label holds
    /// the message.
    /// </summary>
    private void SetCurrentMessageText(string text)
    {
        if (string.IsNullOrEmpty(_messageLabel.text))
        {
            _messageLabelAlone.text = text;
        }
        else
        {
            _messageLabel.text = text;
        }
    }

    /// <summary>
    /// The uid is the Base64 of the UTF-8 message followed by a 9-digit, zero-padded counter. Ticks
    /// / 10 is microseconds, and the modulo keeps the last 9 digits, so the counter wraps every
    /// 1000 seconds. For example, "Hi" gives "SGk=" followed by something like "000123456".
    /// Identical text within the same microsecond gives the same uid.
    /// </summary>
    private string GenerateUid(string msg)
    {
        return Base64Encode(msg) + string.Format("{0:d9}", (DateTime.Now.Ticks / 10) % 1000000000);
    }

    private string Base64Encode(string text)
    {
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
        return System.Convert.ToBase64String(bytes);
    }

    /// <summary>
    /// The reverse of Base64Encode. Convert.FromBase64String throws FormatException on input that
    /// is not valid Base64.
    /// </summary>
    private string Base64Decode(string encodedText)
    {
        byte[] bytes = System.Convert.FromBase64String(encodedText);
        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    public bool IsShowing()
    {
        return _showing;
    }

    /// <summary>
    /// Checks the open state of the listed child popups, unlike IsShowing, which reads the internal
    /// flag.
    /// </summary>
    public bool IsOpened()
    {
        return _genericPopup.IsOpened || _ftuePopup.IsOpened || _dailyCompletedPopup.IsOpened || _gearUpBuyUpgradePopup.IsOpened || _powerUpBuyPopup.IsOpened || _dailyRewardsPopup.IsOpened || _saveGameDataPopup.IsOpened || _accountsDataPopup.IsOpened || _weeklyPopup.IsOpened || _bonusJobResultPopup.IsOpened;
    }

    public bool IsShowing(MessagePopupType type)
    {
        return IsShowing() && _messageType == type;
    }

    private bool IsTransitioning()
    {
        return _inTransitionIn || _inTransitionOut;
    }
    
    /// <summary>
    /// Clicks during a transition are ignored. Hide runs first so OnLastButtonClick is captured and
    /// further clicks are blocked until the close completes.
    /// </summary>
    public void OnLeftButtonClick()
    {
        if (!IsTransitioning())
        {
            Hide();
            if (OnLastButtonClick != null)
            {
                try
                {
                    // Any exception from the caller's callback is swallowed, so the click sound
                    // still plays.
                    OnLastButtonClick(_leftButton.Index, _leftButton.Label.text);
                }
                catch (Exception)
                {
                    // Handling NullReference happening when popup is null
                }
            }
            // The label is read after the callback. A Show made inside the callback is queued
            // because Hide set _inTransitionOut, so the label still holds this button's text.
            PlayButtonClickSFX(_leftButton.Label.text.ToLower());
        }
    }
    
    public void OnMiddleButtonClick()
    {
        if (!IsTransitioning())
        {
            Hide();
            if (OnLastButtonClick != null)
            {
                try
                {
                    OnLastButtonClick(_middleButton.Index, _middleButton.Label.text);
                }
                catch (Exception)
                {
                    // Handling NullReference happening when popup is null
                }
            }
            PlayButtonClickSFX(_middleButton.Label.text.ToLower());
        }
    }
    
    public void OnRightButtonClick()
    {
        if (!IsTransitioning())
        {
            Hide();
            if (OnLastButtonClick != null)
            {
                try
                {
                    OnLastButtonClick(_rightButton.Index, _rightButton.Label.text);
                }
                catch (Exception)
                {
                    // Handling NullReference happening when popup is null
                }
            }
            PlayButtonClickSFX(_rightButton.Label.text.ToLower());
        }
    }

    public void OnFirstSlotSelected()
    {
        OnSlotSelected(0);
    }

    public void OnSecondSlotSelected()
    {
        OnSlotSelected(1);
    }

    /// <summary>
    /// The save data slots report index 0 or 1 with empty text. These handlers read OnButtonClick
    /// directly, and the sound plays only when a callback exists.
    /// </summary>
    private void OnSlotSelected(int index)
    {
        if (!IsTransitioning())
        {
            Hide();
            if (OnButtonClick != null)
            {
                try
                {
                    OnButtonClick(index, string.Empty);
                }
                catch (Exception)
                {
                    // Handling NullReference happening when popup is null
                }
                PlayButtonClickSFX(string.Empty);
            }
        }
    }

    /// <summary>
    /// Passes the clicked account name as the text with index 0. An empty text makes
    /// PlayButtonClickSFX choose the accept sound.
    /// </summary>
    public void OnAccountClicked(string accountName)
    {
        if (!IsTransitioning())
        {
            Hide();
            if (OnButtonClick != null)
            {
                try
                {
                    OnButtonClick(0, accountName);
                }
                catch (Exception)
                {
                    // Handling NullReference happening when popup is null
                }
                PlayButtonClickSFX(string.Empty);
            }
        }
    }

    /// <summary>
    /// Reports index 0 with the localized OK text, as if the OK button had been pressed.
    /// </summary>
    public void OnWeeklySelectButtonClick()
    {
        if (!IsTransitioning())
        {
            Hide();
            if (OnButtonClick != null)
            {
                try
                {
                    OnButtonClick(0, Localization.instance.Get("id_common_ok"));
                }
                catch (Exception)
                {
                    // Handling NullReference happening when popup is null
                }
                PlayButtonClickSFX(string.Empty);
            }
        }
    }

    public void OnBonusJobContinueButtonClick()
    {
        if (!IsTransitioning())
        {
            Hide();
            if (OnButtonClick != null)
            {
                try
                {
                    OnButtonClick(0, Localization.instance.Get("id_common_ok"));
                }
                catch (Exception)
                {
                    // Handling NullReference happening when popup is null
                }
                PlayButtonClickSFX(string.Empty);
            }
        }
    }

    /// <summary>
    /// Hides by the stored uid, whether the VIP popup is current or stacked. The emptied uid makes
    /// later dismiss calls do nothing until the popup is shown again.
    /// </summary>
    public void OnVipPopupDismiss()
    {
        if (!string.IsNullOrEmpty(_vipMembershipPopupUid))
        {
            Hide(_vipMembershipPopupUid);
            _vipMembershipPopupUid = string.Empty;
            MenuSoundHelper.PlayBackSFX();
        }
    }

    /// <summary>
    /// Plays the back sound when the lowercased label equals one of the lowercased localized back
    /// texts, and the accept sound otherwise. Empty text always gets the accept sound.
    /// </summary>
    private void PlayButtonClickSFX(string text)
    {
        if (!string.IsNullOrEmpty(text) && (kBackSfxButtonTextId.Count > 0))
        {
            for (int i = 0; i < kBackSfxButtonTextId.Count; i++)
            {
                if (text.Equals(Localization.instance.Get(kBackSfxButtonTextId[i]).ToLower()))
                {
                    MenuSoundHelper.PlayBackSFX();
                    return;
                }
            };
        }

        MenuSoundHelper.PlayAcceptSFX();
    }

    /// <summary>
    /// Closes the tutorial popup directly rather than through Hide, so no callback is captured and
    /// _inTransitionOut is not set. OnPopupClosed still runs from the close event.
    /// </summary>
    public void OnFingerPress()
    {
        if (IsShowing(MessagePopupType.Tutorial))
        {
            _ftuePopup.Close();
        }
    }
}
