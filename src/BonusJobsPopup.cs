/*
 * Shows a popup listing the player's bonus jobs. It scales the popup in from zero and fades a
 * background behind it, then scales it back to zero on close. OpenMenu fills the labels and slots,
 * then Open starts a tween whose completion sets IsOpened. CloseMenu hands off to Close, whose
 * tween completion deactivates the object. IsOpening, IsOpened and IgnoreInputs together drop a
 * second open or close that arrives during a transition. During the first-time tutorial, inputs
 * stay blocked for a short countdown in Update after opening, and closing may unlock the feature
 * that matches the first stored job.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class BonusJobsPopup : MonoBehaviour
{
    public bool   IsOpening{ get; private set; }
    public bool   IsOpened { get; private set; }

    public float              TransitionTime;
    public EaseType           TransitionEaseOpen;
    public EaseType           TransitionEaseClose;

    public UILabel            Title;
    public UILabel            Description;
    public UILabel            NoJobLabel;
    public UITexture          Background;
    /// <summary>
    /// Alpha the background fades up to on open, reached in half of TransitionTime.
    /// </summary>
    public float              BackgrounAlpha;
    public GameObject         BonusJobsDisplay2Jobs;
    public GameObject         BonusJobsDisplay1or3Jobs;
    /// <summary>
    /// Both slot lists are indexed directly by position, so they must already hold as many items as
    /// InitBonusJobsSlot and SetBonusJobsData reach.
    /// </summary>
    public List<BonusJobDisplayItem> BonusJobsDisplay2JobsItemsList = new List<BonusJobDisplayItem>();
    public List<BonusJobDisplayItem> BonusJobsDisplay1or3JobsItemsList = new List<BonusJobDisplayItem>();

    public List<GameObject>   FadeObjectOnEnter = new List<GameObject>();

    /// <summary>
    /// True while a transition runs, and in the tutorial for a further 0.3 seconds after opening;
    /// OpenMenu and Close both refuse to act while it is set.
    /// </summary>
    protected bool            IgnoreInputs { get; set; }
    private Vector3           _scaleFactor = Vector3.one;
    private const float       _totalTimeToIgnoreInput = 0.3f;
    /// <summary>
    /// Seconds counted so far, and whether Update is counting; only OnCompleteOpen starts the
    /// count, and only in the tutorial.
    /// </summary>
    private float             _currentTimeToIgnoreInput;
    private bool              _startingCountDownIgnoreInput;

    #region Unity Methods
    void Update()
    {
        // Adds frame time until the total reaches 0.3 seconds, then releases inputs; at 60 frames
        // per second that is about 18 frames.
        if (_startingCountDownIgnoreInput)
        {
            _currentTimeToIgnoreInput += Time.deltaTime;
            if (_currentTimeToIgnoreInput >= _totalTimeToIgnoreInput)
            {
                IgnoreInputs = false;
                _startingCountDownIgnoreInput = false;
            }
        }
    }
    #endregion //Unity Methods

    #region Public Methods
    /// <summary>
    /// Opens the popup menu
    /// </summary>
    public void OpenMenu()
    {

        // Records this popup as the non-context menu before the guard below, so this happens even
        // when the open is then refused.
        if (NFtueManager.Instance.InFtue) {
            NFtueManager.Instance.NonContextMenuName = "JobsMenu";
        }

        if (IsOpened || IgnoreInputs)
            return;

        // Set only once the open really starts, so a call while already open or busy leaves it
        // as it is; CloseMenu does nothing while this is true.
        IsOpening = true;

        UnityService<ScheduledNotification>.Instance.MarkAsRead(ScheduledNotification.kNewJobsIds);

        NoJobLabel.enabled = false;
        Title .text = Localization.instance.Get( "id_bonus_job_popup_title");
        if (UnityService<BonusJobsManager>.Instance.IsAllFTUEJobsCompleted()) {
            if (WWWStashboard.HasFailedToConnectServer) {
                Description.text = Localization.instance.Get( "id_new_job_add_everyday_offline");
            } else {
                Description.text = Localization.instance.Get( "id_new_job_add_everyday_online");
            }
            // A scale of 40 shows the description and zero hides it, so it appears only once all
            // tutorial jobs are done, with the text chosen by whether the server connection
            // failed.
            Description.gameObject.transform.localScale = new Vector3(40,40,1);
        } else {
            Description.gameObject.transform.localScale = Vector3.zero;
        }               
       
        InitBonusJobsSlot();
        SetBonusJobsData();

        Open();
        // Open has already set the transform's scale to zero, so the object becomes visible
        // starting from zero scale.
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the popup menu
    /// </summary>
    public void CloseMenu()
    {
        NFtueManager nftueManager = NFtueManager.Instance;
        if (nftueManager.InFtue) {
            ///ignore inputs during the ftue tips to avoid going to the shop or a map
            if (nftueManager.GetTagId == FtueProgress.FtueStage.BreakMyGolferCustomizationLock.ToString() && nftueManager.GetTaId != "EnteringNewJobBuyClothing" ||
                nftueManager.GetTagId == FtueProgress.FtueStage.BreakVersusLock.ToString() && nftueManager.GetTaId != "EnteringNewJobPlayVersus" ||
                nftueManager.GetTagId == FtueProgress.FtueStage.BreakDailyLock.ToString() && nftueManager.GetTaId != "EnteringNewJobPlayDaily") {
                // Each stage is paired with the one tip that may close the popup: at stage
                // BreakVersusLock, for example, close goes ahead only while the tip id is
                // EnteringNewJobPlayVersus; && binds tighter than ||, so each pair is tested on
                // its own.
                return;
            }
        }


        // Close is skipped while the open tween still runs, because OnCompleteOpen clears
        // IsOpening only at its end.
        if (!IsOpening)
        {
            if (NFtueManager.Instance.InFtue) {
                NFtueManager.Instance.NonContextMenuName = string.Empty;
            }
            Close();
        }
    }
    #endregion //Public Methods

    /// <summary>
    /// Initialises the first two items of the two-job list and the first MaxJobAtTheSameTime items
    /// of the other list.
    /// </summary>
    public void InitBonusJobsSlot() {
        for (int i = 0; i < 2; ++i ) { ///2jobs UI
            BonusJobsDisplay2JobsItemsList[i].Init();
        }

        for (int i = 0; i < BonusJobsManager.MaxJobAtTheSameTime; ++i) { ///1or3jobs UI
            BonusJobsDisplay1or3JobsItemsList[i].Init();
        }
    }

    /// <summary>
    /// The profile's stored job list decides the empty case; otherwise the count of the manager's
    /// saved job infos picks the layout.
    /// </summary>
    public void SetBonusJobsData() {
        // With no stored jobs after the tutorial, only the middle of the three slots shows,
        // disabled, under a no-job label. During the tutorial the three-slot layout is just
        // activated and nothing else changes.
        if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList.Count == 0) {
            if (UnityService<BonusJobsManager>.Instance.IsAllFTUEJobsCompleted()) {
                BonusJobsDisplay1or3Jobs.SetActive(true);
                BonusJobsDisplay2Jobs.SetActive(false);
                NoJobLabel.text = Localization.instance.Get( "id_bonusjob_nojob");
                NoJobLabel.enabled = true;
                BonusJobsDisplay1or3JobsItemsList[0].EnableSlotObject(false);
                BonusJobsDisplay1or3JobsItemsList[1].EnableSlotObject(true);
                BonusJobsDisplay1or3JobsItemsList[2].EnableSlotObject(false);
                BonusJobsDisplay1or3JobsItemsList[1].EnableSlot(false);
            } else {
                ///nothing when no jobs and ftue

                BonusJobsDisplay1or3Jobs.SetActive(true);
            }
        } else {
            NoJobLabel.enabled = false;
            List<BonusJobInfo> infoSaveBonusJobsInfos = UnityService<BonusJobsManager>.Instance.GetSaveBonusJobInfo();

            // A single job goes in the middle slot so it sits centred, with the outer slots
            // hidden.
            if (infoSaveBonusJobsInfos.Count == 1) {
                BonusJobsDisplay1or3Jobs.SetActive(true);
                BonusJobsDisplay2Jobs.SetActive(false);

                BonusJobsDisplay1or3JobsItemsList[0].EnableSlotObject(false);
                BonusJobsDisplay1or3JobsItemsList[1].EnableSlotObject(true);
                BonusJobsDisplay1or3JobsItemsList[1].SetInfo(infoSaveBonusJobsInfos[0]);
                BonusJobsDisplay1or3JobsItemsList[2].EnableSlotObject(false);
            } else if (infoSaveBonusJobsInfos.Count == 2) {
                BonusJobsDisplay1or3Jobs.SetActive(false);
                BonusJobsDisplay2Jobs.SetActive(true);

                for (int i = 0; i < infoSaveBonusJobsInfos.Count; ++i) {
                    BonusJobsDisplay2JobsItemsList[i].EnableSlotObject(true);
                    BonusJobsDisplay2JobsItemsList[i].SetInfo(infoSaveBonusJobsInfos[i]);
                }
            } else {
                // Any other count fills the three-slot layout from index 0 upward; three infos,
                // for example, go to slots 0, 1 and 2.
                BonusJobsDisplay1or3Jobs.SetActive(true);
                BonusJobsDisplay2Jobs.SetActive(false);

                for (int i = 0; i < infoSaveBonusJobsInfos.Count; ++i) {
                    BonusJobsDisplay1or3JobsItemsList[i].EnableSlotObject(true);
                    BonusJobsDisplay1or3JobsItemsList[i].SetInfo(infoSaveBonusJobsInfos[i]);
                }
            }

        }
    }

    #region Action
    /// <summary>
    /// Open popup
    /// </summary>
    public void Open()
    {
        // Inputs stay blocked from the start of the open tween until OnCompleteOpen or, in the
        // tutorial, the Update countdown releases them.
        IgnoreInputs = true;

        FadeTopBarVisualOnEnter(true);
        Background.alpha = 0;
        Background.gameObject.SetActive(true);
        // With TransitionTime 0.4, for example, the background fade ends after 0.2 seconds while
        // the scale tween runs the full 0.4.
        TweenAlpha.Begin(Background.gameObject, TransitionTime / 2, BackgrounAlpha);
        gameObject.transform.localScale = Vector3.zero;
        // Scales from zero up to _scaleFactor, which stays Vector3.one, then runs OnCompleteOpen.
        HOTween.To(gameObject.transform, TransitionTime, new TweenParms().Prop("localScale", _scaleFactor)
                                                                         .Ease(TransitionEaseOpen)
                                                                         .OnComplete(() => { OnCompleteOpen(); })
            );
    }
    /// <summary>
    /// Close popup
    /// </summary>
    public void Close()
    {
        if (!IsOpened || IgnoreInputs)
            return;

        IgnoreInputs = true;
        // Stops any running countdown so Update cannot clear IgnoreInputs in the middle of the
        // close tween.
        _currentTimeToIgnoreInput = 0f;
        _startingCountDownIgnoreInput = false;
        FadeTopBarVisualOnEnter(false);
        TweenAlpha.Begin(Background.gameObject, TransitionTime / 2, 0.0f);
        HOTween.To(gameObject.transform, TransitionTime, new TweenParms().Prop("localScale", Vector3.zero)
                                                                         .Ease(TransitionEaseClose)
                                                                         .OnComplete(() => { OnCompleteClose(); })
            );
    }
    #endregion //Action

    #region On Complete
    /// <summary>
    /// Called when Open ends
    /// </summary>
    protected virtual void OnCompleteOpen()
    {
        IsOpened = true;
        _currentTimeToIgnoreInput = 0f;

        // In the tutorial IgnoreInputs stays true and Update releases it 0.3 seconds later;
        // outside the tutorial inputs are released at once.
        if (NFtueManager.Instance.InFtue) {
            _startingCountDownIgnoreInput = true;   ///ignore inputs during the ftue tips to avoid going to the shop or a map  See update()
            string[] tagIds = { "BreakJobsLock",
                                "FirstTimeInJobMenu",
                                "EnteringNewJobBuyClothing",
                                "BreakMyGolferLock",
                                "EnteringNewJobPlayVersus",
                                "BreakVersusLock",
                                "EnteringNewJobPlayDaily",
                                "BreakDailyLock"};

            NFtueManager.Instance.ExecuteTutorial(tagIds);
        } else {
            IgnoreInputs = false;
        }


        // Cleared last, so CloseMenu can reach Close only after the rest of this method has run.
        IsOpening = false;
    }
    /// <summary>
    /// Called when Close ends
    /// </summary>
    protected virtual void OnCompleteClose()
    {
        gameObject.SetActive(false);
        Background.gameObject.SetActive(false);
        IsOpened = false;
        IgnoreInputs = false;

        // In the tutorial, the first stored job decides which lock to break. A Customization,
        // Versus or Daily job breaks the matching lock, and only while that feature is not yet
        // allowed; later jobs in the list are not checked.
        if (NFtueManager.Instance.InFtue) {
            string[] tagIds = { 
                                "BreakJobsLock",
                                "FirstTimeInJobMenu",
                                "EnteringNewJobBuyClothing",
                                "BreakMyGolferLock",
                                "EnteringNewJobPlayVersus",
                                "BreakVersusLock",
                                "EnteringNewJobPlayDaily",
                                "BreakDailyLock"};

            NFtueManager.Instance.ExecuteTutorial(tagIds);

            // Checks for an empty list or a null first entry before reading its Id.
            if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList.Count > 0 &&
                UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList[0] != null) {
                if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList[0].Id == (int)JobType.Customization &&
                    NFtueManager.Instance.AllowMyGolfer == false) {
                    NFtueManager.Instance.BreakMyGolferLock();
                    NFtueManager.Instance.BreakMyGolferLockDelay();
                } else if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList[0].Id == (int)JobType.Versus &&
                    NFtueManager.Instance.AllowVersus == false) {
                    NFtueManager.Instance.BreakVersusLock();
                    NFtueManager.Instance.BreakVersusLockDelay();
                } else if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.BonusJobItemsList[0].Id == (int)JobType.Daily &&
                    NFtueManager.Instance.AllowDaily == false) {
                    NFtueManager.Instance.BreakDailyLock();
                    NFtueManager.Instance.BreakDailyLockDelay();
                }
            }
        }
    }
    #endregion //On Complete

    #region Visual
    /// <summary>
    /// With fade true, every UIWidget under FadeObjectOnEnter gets alpha 0.3, the value of
    /// _totalTimeToIgnoreInput; with fade false they go back to 1.
    /// </summary>
    void FadeTopBarVisualOnEnter(bool fade)
    {
        float value = 1.0f;
        if (fade)
            value = _totalTimeToIgnoreInput;

        foreach (GameObject go in FadeObjectOnEnter)
        {
            foreach (UIWidget gui in go.GetComponentsInChildren<UIWidget>())
            {
                gui.alpha = value;
            }
        }
    }
    #endregion //Visual
}
