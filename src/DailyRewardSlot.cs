/*
 * Fills one row of the current daily's reward list with the localized objective text and the
 * reward amount, which uses the same penalty, VIP and rank factors as DailyDaySlot. Completed rows
 * hide the amount and cash icon and show the completed sprite instead.
 */
using UnityEngine;

public class DailyRewardSlot : MonoBehaviour
{
    public UILabel ScoreLabel;
    public UILabel RewardLabel;

    public UISprite CashSprite;
    public UISprite CompletedSprite;
    public GameObject CoinAnim;

	public void Init(DailyData dailyData, bool hasCompleted)
    {
        ScoreLabel.text = Localization.instance.Get(dailyData.TextLabelID);

        float penaltyRatio = 1.0f;

        // The penalty depends on the current daily's time state, not on the row, so every row of a
        // past day is reduced by the same factor.
        if (UnityService<DailyManager>.Instance.CurrentDaily.GetTimeState() ==  WWWPlayer.Daily.TimeState.Past)
        {
            penaltyRatio = ConfigPattern<DailyDataSettings, DailySettings>.Instance.PenaltyNotTodayRatio;
        }

        float baseCreditReward = dailyData.Reward * penaltyRatio;

        float vipReward = baseCreditReward * (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership ? 1.0f + ConfigPattern<DailyDataSettings, DailySettings>.Instance.VIPBonusRewardRatio  : 1.0f);
        float bonusPerRank = vipReward * (1.0f + ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyBonusReward(UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankLevel));

        bonusPerRank = Mathf.Round(bonusPerRank);

        RewardLabel.text = bonusPerRank.ToString();

        RewardLabel.gameObject.SetActive(!hasCompleted);
        CashSprite.gameObject.SetActive(!hasCompleted);
        CompletedSprite.gameObject.SetActive(hasCompleted);
    }
}
