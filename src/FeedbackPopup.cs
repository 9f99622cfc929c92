/*
 * A lazily created singleton loads the popup prefab from Resources and drives one LargeFeedback
 * panel. Awake parents the popup beside the UICamera, hooks the panel's close event and
 * deactivates the object. Show moves the popup in front of the deepest active UI-layer camera,
 * activates it, initialises the panel if needed, then picks a setup method by message type. Each
 * setup method first hides every optional element and sets the message text, then turns on its own
 * icons. Show opens the panel and sets _showing; closing runs OnFeedbackPopupClosed, which clears
 * the flag and deactivates the object again.
 */
using UnityEngine;

public class FeedbackPopup : MonoBehaviour
{
    /// <summary>
    /// Filled on the first read of Instance and reused after that.
    /// </summary>
    private static FeedbackPopup _instance = null;

    /// <summary>
    /// Set only at the end of Show, so Hide does nothing before the first Show.
    /// </summary>
    private AbstractPopup _currentActiveFeedback;
    /// <summary>
    /// Filled lazily by Awake, AttachToActiveUICam and SetParent, because any of them can be the
    /// first to run.
    /// </summary>
    private Transform _cachedTransform;

    [SerializeField] private LargeFeedback _genericFeedback;

    private UILabel _messageLabel;

    /// <summary>
    /// True from Show until the panel's close event fires, not merely until Hide is called.
    /// </summary>
    private bool _showing = false;

    /// <summary>
    /// Stays Unknown until the first setup method runs, and is used only by IsShowing(type).
    /// </summary>
    private FeedbackType _feedbackType = FeedbackType.Unknown;

    public static FeedbackPopup Instance
    {
        get
        {
            if (_instance == null)
            {
                // Instantiate runs Awake on the new object when the prefab is active, so the popup
                // is parented and deactivated before this getter returns.
                GameObject feedbackPrefab = Instantiate(Resources.Load("GUI/Popup/FeedbackPopup", typeof(GameObject))) as GameObject;

                DebugTools.Assert(feedbackPrefab != null, "FeedbackPopup Prefab is not found!");

                _instance = feedbackPrefab.GetComponent<FeedbackPopup>();

                DebugTools.Assert(_instance != null, "FeedbackPopup script component is not found in prefab!");
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (_cachedTransform == null)
        {
            _cachedTransform = transform;
        }

        // An instance that already sits under some parent keeps it; only a root-level instance is
        // moved.
        if (_cachedTransform.parent == null)
        {
            UICamera uiCam = FindObjectOfType(typeof(UICamera)) as UICamera;

            DebugTools.Assert(uiCam != null, "No UICamera found, fail to set parent of FeedbackPopup!");

            if (uiCam != null)
            {
                // The popup becomes a sibling of the UICamera, under the camera's parent.
                SetParent(uiCam.transform.parent);
            }
        }

        // This subscription is what resets _showing and hides the object once the panel finishes
        // closing.
        _genericFeedback.OnCompleteCloseEvent += OnFeedbackPopupClosed;
        // Starts hidden; Show or Init activates it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unity runs Start only on first activation, and Show may already have initialised the panel
    /// by then, so the IsInit check keeps it from being initialised twice.
    /// </summary>
    void Start()
    {
        if (!IsInit())
        {
            _genericFeedback.Init();
        }
    }

    /// <summary>
    /// Every optional element is switched off first so icons from the previous message do not stay
    /// visible; each type-specific setup calls this before enabling its own elements.
    /// </summary>
    private void SetupGenericFeedbackGameObjects(FeedbackMessage message)
    {
        _genericFeedback.gameObject.SetActive(true);
        _messageLabel = _genericFeedback.MessageLabel;
        _genericFeedback.MessageLabel.gameObject.SetActive(true);
        _genericFeedback.Background.gameObject.SetActive(true);
        _genericFeedback.DailyIcon.gameObject.SetActive(false);
        _genericFeedback.ObjectiveIcon.gameObject.SetActive(false);
        _genericFeedback.GreenCheckmarkIcon.gameObject.SetActive(false);
        _genericFeedback.CashIcon.gameObject.SetActive(false);
        _genericFeedback.RewardLabel.gameObject.SetActive(false);
        _genericFeedback.AchievementIcon.gameObject.SetActive(false);
        _genericFeedback.NewGearIcon.gameObject.SetActive(false);
        _genericFeedback.NewGearLabel.gameObject.SetActive(false);
        _genericFeedback.GearDetailIcon.gameObject.SetActive(false);
        _genericFeedback.ClubhouseIcon.gameObject.SetActive(false);
        _genericFeedback.GreyStarIcon.gameObject.SetActive(false);
        _genericFeedback.VersusRequestIcon.gameObject.SetActive(false);
        _genericFeedback.VersusYourTurnIcon.gameObject.SetActive(false);
        _genericFeedback.VersusEndIcon.gameObject.SetActive(false);
        _genericFeedback.OpponentIcon.gameObject.SetActive(false);
        _genericFeedback.UnlockItem.gameObject.SetActive(false);
        _genericFeedback.SinkTheBallIcon.gameObject.SetActive(false);
        _messageLabel.text = message.MessageText;

        // _feedbackType is recorded only here, so IsShowing(type) reflects the last message that
        // reached a setup method.
        _feedbackType = message.Type;
    }

    private void SetupDailyNotCompletedFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        _genericFeedback.DailyIcon.gameObject.SetActive(true);
    }

    private void SetupObjectiveObtainedFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        _genericFeedback.ObjectiveIcon.gameObject.SetActive(true);
        _genericFeedback.RewardLabel.gameObject.SetActive(true);
        _genericFeedback.CashIcon.gameObject.SetActive(true);
        // Objective and achievement rewards share RewardLabel and CashIcon, and differ only in the
        // icon.
        _genericFeedback.RewardLabel.text = message.RewardAmount.AddCommaBetweenThousand();
    }

    private void SetupAchievementEarnedFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        _genericFeedback.AchievementIcon.gameObject.SetActive(true);
        _genericFeedback.RewardLabel.gameObject.SetActive(true);
        _genericFeedback.CashIcon.gameObject.SetActive(true);
        _genericFeedback.RewardLabel.text = message.RewardAmount.AddCommaBetweenThousand();
    }

    private void SetupFirstTimeOnMapFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        _genericFeedback.GreenCheckmarkIcon.gameObject.SetActive(true);
    }

    private void SetupNewClubhouseAvailableFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        _genericFeedback.ClubhouseIcon.gameObject.SetActive(true);
    }

    private void SetupNewGearAvailableFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        _genericFeedback.NewGearIcon.gameObject.SetActive(true);
        _genericFeedback.NewGearLabel.gameObject.SetActive(true);
        // # Localization
        _genericFeedback.NewGearLabel.text = Localization.instance.Get("id_feedback_new");
        _genericFeedback.GearDetailIcon.gameObject.SetActive(true);
        // The gear icon's sprite is taken by name from the message.
        _genericFeedback.GearDetailIcon.spriteName = message.GearDetailSpriteName;
    }

    private void SetupNoStarsEarnedFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        _genericFeedback.GreyStarIcon.gameObject.SetActive(true);
    }

    private void SetupNeedToSinkTheBallFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        _genericFeedback.SinkTheBallIcon.gameObject.SetActive(true);
    }

    private void SetupVersusGameEndFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        _genericFeedback.VersusEndIcon.gameObject.SetActive(true);
        _genericFeedback.OpponentIcon.gameObject.SetActive(true);
        // OpponentIcon is shared by all three versus setups, and each one loads the avatar from
        // the opponent's id and image URL.
        _genericFeedback.OpponentIcon.LoadImageFromUrl(message.OpponentPlayerId, message.OpponentAvatarImageUrl);
    }

    private void SetupVersusGameRequestedFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        _genericFeedback.VersusRequestIcon.gameObject.SetActive(true);
        _genericFeedback.OpponentIcon.gameObject.SetActive(true);
        _genericFeedback.OpponentIcon.LoadImageFromUrl(message.OpponentPlayerId, message.OpponentAvatarImageUrl);
    }

    private void SetupVersusGameYourTurnFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        _genericFeedback.VersusYourTurnIcon.gameObject.SetActive(true);
        _genericFeedback.OpponentIcon.gameObject.SetActive(true);
        _genericFeedback.OpponentIcon.LoadImageFromUrl(message.OpponentPlayerId, message.OpponentAvatarImageUrl);
    }

    private void SetupScheduledNotificationRequestedFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        // Scheduled notifications reuse DailyIcon, so they look the same as DailyNotCompleted.
        _genericFeedback.DailyIcon.gameObject.SetActive(true);
    }

    private void SetupUnlockItemFeedback(FeedbackMessage message)
    {
        SetupGenericFeedbackGameObjects(message);
        _genericFeedback.UnlockItem.gameObject.SetActive(true);
        _genericFeedback.UnlockItem.SetImage(message.UnlockItemInfo);
    }

    public void Show(FeedbackMessage message)
    {
        // The popup is re-parented on every Show; if no active UI-layer camera exists, the call
        // returns false and the popup stays where it was.
        AttachToActiveUICam();
        // Activating before setup, and initialising here when needed, so the popup is set up before it is opened.
        gameObject.SetActive(true);
        if (!IsInit())
        {
            _genericFeedback.Init();
        }

        switch (message.Type)
        {
            case FeedbackType.AchievementEarned:
                SetupAchievementEarnedFeedback(message);
                break;

            case FeedbackType.DailyNotCompleted:
                SetupDailyNotCompletedFeedback(message);
                break;

            case FeedbackType.FirstTimeOnMap:
                SetupFirstTimeOnMapFeedback(message);
                break;

            case FeedbackType.NewClubhouseAvailable:
                SetupNewClubhouseAvailableFeedback(message);
                break;

            case FeedbackType.NewGearAvailable:
                SetupNewGearAvailableFeedback(message);
                break;

            case FeedbackType.NoStarsEarned:
                SetupNoStarsEarnedFeedback(message);
                break;

            case FeedbackType.NeedToSinkTheBall:
                SetupNeedToSinkTheBallFeedback(message);
                break;

            case FeedbackType.ObjectiveObtained:
                SetupObjectiveObtainedFeedback(message);
                break;

            case FeedbackType.VersusGameEnd:
                SetupVersusGameEndFeedback(message);
                break;

            case FeedbackType.VersusGameRequested:
                SetupVersusGameRequestedFeedback(message);
                break;

            case FeedbackType.VersusGameYourTurn:
                SetupVersusGameYourTurnFeedback(message);
                break;

            case FeedbackType.ScheduledNotification:
                SetupScheduledNotificationRequestedFeedback(message);
                break;

            case FeedbackType.UnlockItem:
                SetupUnlockItemFeedback(message);
                break;

            default:
                // With an unlisted type no setup runs, so the label text and _feedbackType keep
                // whatever the previous message left, yet the panel still opens below.
                break;
        }

        _showing = true;
        _genericFeedback.Open();
        // Hide closes whatever this field holds, so it must be set on every Show.
        _currentActiveFeedback = _genericFeedback;
    }

    /// <summary>
    /// Closing does not clear _showing; that happens only when the close event reaches
    /// OnFeedbackPopupClosed.
    /// </summary>
    public void Hide()
    {
        if (_currentActiveFeedback != null)
        {
            _currentActiveFeedback.Close();
        }
    }
    public void OnFeedbackPopupClosed()
    {
        _showing = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// False when no panel is assigned as well as when the panel has not been initialised.
    /// </summary>
    public bool IsInit()
    {
        return (_genericFeedback != null && _genericFeedback.IsInit);
    }

    /// <summary>
    /// Only activates the object; on first activation Unity then runs Start, which initialises the
    /// panel.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(true);
    }

    // Find the prefered active UICamera and attach this popup to it.
    private bool AttachToActiveUICam()
    {
        if (_cachedTransform == null)
        {
            _cachedTransform = transform;
        }

        Camera ncam = null;

        foreach (Camera cam in Camera.allCameras)
        {
            // A camera is taken only when it is active and on the UI layer. Later cameras
            // replace it only when they are active, on the UI layer and deeper.
            if (ncam == null && cam.gameObject.activeInHierarchy && cam.gameObject.layer == GameConst.kGameUILayerMask)
            {
                ncam = cam;
            }
            else if (cam.gameObject.activeInHierarchy && cam.gameObject.layer == GameConst.kGameUILayerMask && cam.depth > ncam.depth)
            {
                ncam = cam;
            }
        }

        if (ncam == null)
        {
            return false;
        }

        // Ends as the most negative child local z, never above 0; children at z 0, -3 and -1 give
        // -3.
        float maxZPos = 0.0f;

        for (int i = 0; i < _cachedTransform.childCount; i++)
        {
            Transform child = _cachedTransform.GetChild(i);

            if (child.localPosition.z < maxZPos)
            {
                maxZPos = child.localPosition.z;
            }
        }

        // Reset widget's position
        SetParent(ncam.gameObject.transform);

        // The screen centre projected just past the near clip plane puts the popup directly in
        // front of the chosen camera.
        Vector3 pos = ncam.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, ncam.nearClipPlane + 0.01f));
        _cachedTransform.position = pos;

        Vector3 updatedLocalPos = _cachedTransform.localPosition;

        // Moves the root 1 - maxZPos along local z. With maxZPos -3 it moves by 4, so the nearest
        // child lands exactly one unit past the near-plane point.
        updatedLocalPos.z -= maxZPos - 1.0f;

        _cachedTransform.localPosition = updatedLocalPos;

        return true;
    }

    // Attach to the parent transform, this can be non null if we use
    // this prefab instance in another parent transform.
    private void SetParent(Transform parentTransform)
    {
        if (_cachedTransform == null)
        {
            _cachedTransform = transform;
        }

        // Assigning parent keeps the world transform, so local position and scale would change.
        // Saving them first lets x and y be zeroed and the local z and scale be restored
        // afterwards.
        Vector3 pos = _cachedTransform.localPosition;
        Vector3 scale = _cachedTransform.localScale;

        _cachedTransform.parent = parentTransform;

        _cachedTransform.localPosition = new Vector3(0.0f, 0.0f, pos.z);
        _cachedTransform.localRotation = Quaternion.identity;
        _cachedTransform.localScale = scale;
    }

    public bool IsShowing()
    {
        return _showing;
    }

    public bool IsShowing(FeedbackType type)
    {
        // Both conditions are needed, because _feedbackType keeps its last value after the popup
        // closes.
        return _showing && _feedbackType == type;
    }

    public void OnFeedbackPressed()
    {
        // A press closes the popup only while it is showing.
        if (IsShowing())
        {
            Hide();
        }
    }
}
