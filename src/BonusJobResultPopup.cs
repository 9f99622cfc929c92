/*
 * Fills and animates a popup that reports either progress on one to three bonus jobs or a single
 * job reward. Callers pick the mode with SetBonusJobUpdateInfo or SetBonusJobRewardInfo, which
 * switch between the two panels. In update mode, the list count selects a one, two or three slot
 * layout, and each entry goes to the matching slot. Opening scales the parent from zero to
 * ScaleFactor and, if the reward panel is showing, starts its reward effect.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine.UI;

public class BonusJobResultPopup : AbstractPopup
{
    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;

    public GameObject JobsUpdateGO;
    public GameObject JobsRewardGO;

    public GameObject JobsUpdateOneItemGO;
    public GameObject JobsUpdateTwoItemsGO;
    public GameObject JobsUpdateThreeItemsGO;

    public List<BonusJobUpdateItem> BonusJobUpdateOneItem;
    public List<BonusJobUpdateItem> BonusJobUpdateTwoItems;
    public List<BonusJobUpdateItem> BonusJobUpdateThreeItems;

    public BonusJobRewardItem BonusJobRewardItems;

    [HideInInspector]
    public List<BonusJobInfo> BonusJobUpdate;
    [HideInInspector]
    public BonusJobInfo BonusJobReward;

    [HideInInspector]
    public bool IsReward;

    private Vector3 _scaleFactor = Vector3.one;
    /// <summary>
    /// Target scale of the open tween; defaults to one.
    /// </summary>
    public Vector3 ScaleFactor
    {
        get { return this._scaleFactor; }
        set { this._scaleFactor = value; }
    }

    public override void Init()
    {
        // Starts hidden with both panels off before base initialisation runs.
        gameObject.SetActive(false);
        JobsUpdateGO.SetActive(false);
        JobsRewardGO.SetActive(false);

        base.Init();
    }

    public void OnDestroy()
    {
        // Every reference is dropped on destroy, with each list's slots cleared before the list
        // itself.
        JobsUpdateGO = null;
        JobsRewardGO = null;

        JobsUpdateOneItemGO = null;
        JobsUpdateTwoItemsGO = null;
        JobsUpdateThreeItemsGO = null;

        for (int i = 0; i < BonusJobUpdateOneItem.Count; i++)
        {
            BonusJobUpdateOneItem[i] = null;
        }
        BonusJobUpdateOneItem = null;

        for (int i = 0; i < BonusJobUpdateTwoItems.Count; i++)
        {
            BonusJobUpdateTwoItems[i] = null;
        }
        BonusJobUpdateTwoItems = null;

        for (int i = 0; i < BonusJobUpdateThreeItems.Count; i++)
        {
            BonusJobUpdateThreeItems[i] = null;
        }
        BonusJobUpdateThreeItems = null;

        for (int i = 0; i < BonusJobUpdate.Count; i++)
        {
            BonusJobUpdate[i] = null;
        }
        BonusJobUpdate = null;

        BonusJobRewardItems = null;
        BonusJobReward = null;
    }

    public void SetBonusJobUpdateInfo(List<BonusJobInfo> bonusJobInfo)
    {
        JobsUpdateGO.SetActive(true);
        JobsRewardGO.SetActive(false);

        // Any count other than one or two uses the three-slot layout; the chosen slot list must
        // hold at least as many entries as the count.
        if (bonusJobInfo.Count == 1)
        {
            SetupOneJobUpdate(bonusJobInfo);
        }
        else if(bonusJobInfo.Count == 2)
        {
            SetupTwoJobsUpdate(bonusJobInfo);
        }
        else
        {
            SetupThreeJobsUpdate(bonusJobInfo);
        }

    }

    private void SetupOneJobUpdate(List<BonusJobInfo> bonusJobInfo)
    {      
        // Only one layout container is active at a time.
        JobsUpdateOneItemGO.SetActive(true);
        JobsUpdateTwoItemsGO.SetActive(false);
        JobsUpdateThreeItemsGO.SetActive(false);

        for (int i = 0; i < bonusJobInfo.Count; i++)
        {
            BonusJobUpdateOneItem[i].SetInfo(bonusJobInfo[i]);
        }
    }

    private void SetupTwoJobsUpdate(List<BonusJobInfo> bonusJobInfo)
    {
        JobsUpdateOneItemGO.SetActive(false);
        JobsUpdateTwoItemsGO.SetActive(true);
        JobsUpdateThreeItemsGO.SetActive(false);

        for (int i = 0; i < bonusJobInfo.Count; i++)
        {
            BonusJobUpdateTwoItems[i].SetInfo(bonusJobInfo[i]);
        }
    }

    private void SetupThreeJobsUpdate(List<BonusJobInfo> bonusJobInfo)
    {
        JobsUpdateOneItemGO.SetActive(false);
        JobsUpdateTwoItemsGO.SetActive(false);
        JobsUpdateThreeItemsGO.SetActive(true);

        for (int i = 0; i < bonusJobInfo.Count; i++)
        {
            BonusJobUpdateThreeItems[i].SetInfo(bonusJobInfo[i]);
        }
    }

    public void SetBonusJobRewardInfo(BonusJobInfo bonusJobInfo)
    {
        JobsUpdateGO.SetActive(false);
        JobsRewardGO.SetActive(true);

        BonusJobRewardItems.SetInfo(bonusJobInfo);
    }

    protected override void OnOpen()
    {
        // The parent is scaled rather than this object, starting from zero.
        transform.parent.localScale = Vector3.zero;

        HOTween.To(transform.parent, TransitionTime, new TweenParms()
            .Prop("localScale", _scaleFactor)
            .Ease(TransitionEaseOpen)
            .OnComplete(() =>
        {
            // The reward effect starts only if the reward panel is active when the tween ends.
            if (JobsRewardGO.activeSelf)
            {
                BonusJobRewardItems.StartRewardFX();
            }

            OnCompleteOpen();
        }));
    }

    protected override void OnClose()
    {
        // Shrinks the parent back to zero before reporting the close as complete.
        HOTween.To(transform.parent, TransitionTime, new TweenParms()
            .Prop("localScale", Vector3.zero)
            .Ease(TransitionEaseClose)
            .OnComplete(() =>
        {
            OnCompleteClose();
        }));
    }
}
