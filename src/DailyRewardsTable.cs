/*
 * Rebuilds the reward list for the current daily. Init places the VIP badge, destroys the earlier
 * rows and instantiates one DailyRewardSlot per configured reward, stacked downward. The created
 * rows are exposed through DailyRewardSlots, which each Init call replaces.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyRewardsTable : MonoBehaviour
{
    public DailyRewardSlot DailyRewardSlot;

    public GameObject VIPMembershipRoot;
    public UILabel RewardLabel;

    private const int kVIPXPadding = 30;

    private List<DailyRewardSlot> _dailyRewards = new List<DailyRewardSlot>();

    public List<DailyRewardSlot> DailyRewardSlots { get { return _dailyRewards; } }

    public void Init()
    {
        SetVIPMembershipIcon();

        ClearDailyRewardsSlot();

        int nbRewardSlot = 0;

        List<DailyData> dailyDataList = ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyDataListToUse(UnityService<DailyManager>.Instance.CurrentDaily.CurrentDay);

        foreach (var rewardData in dailyDataList)
        {
            var slot = Instantiate(DailyRewardSlot) as DailyRewardSlot;
            Transform slotTransform = slot.transform;
            slotTransform.parent = transform;
            slotTransform.localScale = Vector3.one;
            // Rows step down by 1.2 times the score label's vertical scale; with a scale of 30 the
            // rows sit at y 0, -36 and -72.
            slotTransform.localPosition = new Vector3(0, nbRewardSlot * (-slot.ScoreLabel.transform.localScale.y * 1.2f), 0);

            // The row index must match the indices the daily stores. An index listed as acquired
            // that is also in NewRewardsIndex still shows its amount, as not completed.
            bool hasCompleted = (UnityService<DailyManager>.Instance.CurrentDaily.RewardsAcquiredtIndex.Contains(nbRewardSlot) && !UnityService<DailyManager>.Instance.CurrentDaily.NewRewardsIndex.Contains(nbRewardSlot));
            slot.Init(rewardData, hasCompleted);

            _dailyRewards.Add(slot);

			nbRewardSlot++;
        }
    }

    private void ClearDailyRewardsSlot()
    {
        foreach (var rewardSlot in _dailyRewards)
        {
            Destroy(rewardSlot.gameObject);
        }

        _dailyRewards.Clear();
    }

    private void SetVIPMembershipIcon()
    {
        VIPMembershipRoot.SetActive(UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership);

        RewardLabel.text = Localization.instance.Get("id_common_reward");

        Vector3 localPos = RewardLabel.transform.localPosition;
        // Places the badge left of the label's centre by half the label width plus 30; for
        // example, label x 0 and width 120 give a badge x of -90, kept at the badge's own height.
        localPos.x -= StringUtils.GetLabelSizeX(RewardLabel) / 2 + kVIPXPadding;
        localPos.y = VIPMembershipRoot.transform.localPosition.y;

        VIPMembershipRoot.transform.localPosition = localPos;
    }
}
