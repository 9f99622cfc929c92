/*
 * Shows one bonus job in a list slot: Init hides its widgets, SetInfo fills them from a
 * BonusJobInfo and BonusJobsManager and then shows them, and EnableSlotObject hides or shows the
 * whole object.
 */
using UnityEngine;

public class BonusJobDisplayItem : MonoBehaviour {

    public UILabel Title;
    public UILabel Reward;
    public UILabel Description;
    public UILabel Progression;
    public UISprite TitleRibbon;
    public UISprite SeparationLine;
    public GameObject RewardIcon;

    public void Init()
    {
        EnableSlot(false);
    }

    public void SetInfo(BonusJobInfo jobInfo)
    {
        var bonusMgr = UnityService<BonusJobsManager>.Instance;
        Title.text = Localization.instance.Get(jobInfo.Title);
        Description.text = Localization.instance.Get(jobInfo.Description);
        Reward.text = jobInfo.Reward.ToString();
        // Progress reads as saved value over base value from the manager; for example, 3 saved of
        // 10 gives "3/10".
        Progression.text = bonusMgr.GetSaveProgressionData(jobInfo).ToString()
                            + "/" + bonusMgr.GetBaseProgressionData(jobInfo).ToString();

        EnableSlot(true);
    }

    public void EnableSlot(bool enable)
    {
        Title.enabled = enable;
        Description.enabled = enable;
        Reward.enabled = enable;
        Progression.enabled = enable;
        TitleRibbon.enabled = enable;
        SeparationLine.enabled = enable;
        RewardIcon.SetActive(enable);
    }

    /// <summary>
    /// Unlike EnableSlot, which toggles each widget and keeps the object active, this activates or
    /// deactivates the entire GameObject.
    /// </summary>
    public void EnableSlotObject(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void OnDestroy()
    {
        RewardIcon = null;
    }

}
