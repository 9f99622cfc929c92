/*
 * Shows a bonus job's progress as a "saved/base" count; Init hides it, and SetInfo fills the
 * labels from BonusJobInfo and BonusJobsManager and then shows them.
 */
using UnityEngine;

public class BonusJobUpdateItem : MonoBehaviour {

    public UILabel Title;
    public UILabel Description;
    public UILabel Progression;
    public GameObject Background;

    public void Init()
    {
        EnableSlot(false);
    }

    public void OnDestroy()
    {
        Background = null;
    }

    public void SetInfo(BonusJobInfo jobInfo)
    {
        var bonusMgr = UnityService<BonusJobsManager>.Instance;
        Title.text = Localization.instance.Get(jobInfo.Title);
        Description.text = Localization.instance.Get(jobInfo.Description);
        Progression.text = bonusMgr.GetSaveProgressionData(jobInfo).ToString()
                            + "/" + bonusMgr.GetBaseProgressionData(jobInfo).ToString();

        EnableSlot(true);
    }

    public void EnableSlot(bool enable)
    {
        // Title is not toggled here, so it stays enabled while the rest of the slot is hidden.
        Description.enabled = enable;
        Progression.enabled = enable;
        Background.SetActive(enable);
    }

}
