/*
 * Shows a completed bonus job and its reward. SetInfo fills the labels with a fixed completion
 * title and also grants the reward through BonusJobsManager, so calling it pays out as well as
 * displays.
 */
using UnityEngine;

public class BonusJobRewardItem : MonoBehaviour {

    public UILabel Title;
    public UILabel Description;
    public UILabel Reward;
    public GameObject RewardIcon;
    public GameObject BettingRewardFX;

    public void Init()
    {
        EnableSlot(false);
    }

    public void OnDestroy()
    {
        RewardIcon = null;
        BettingRewardFX = null;
    }

    public void SetInfo(BonusJobInfo jobInfo)
    {
       Title.text = Localization.instance.Get("id_bonusjob_completed");
       Description.text = Localization.instance.Get(jobInfo.Description);
       Reward.text = jobInfo.Reward.ToString();
       UnityService<BonusJobsManager>.Instance.GiveJobReward(jobInfo);
       EnableSlot(true);
    }

    public void StartRewardFX()
    {
        // The effect is optional; if none is assigned, neither the effect nor the coin sound
        // plays.
        if (BettingRewardFX != null)
        {
            BettingRewardFX.SetActive(true);
            MenuSoundHelper.PlayCoinEffectSFX();
        }
    }

    public void EnableSlot(bool enable)
    {
        Title.enabled = enable;
        Description.enabled = enable;
        Reward.enabled = enable;
        RewardIcon.SetActive(enable);
    }

}
