/*
 * Drives one friend entry in the challenge popup. Awake caches the label and sprite inside the
 * medal and star objects and hides both. The setters fill and reveal them, and pressing the slot
 * passes its PlayerId to whatever handler was assigned to OnChallengeSelected.
 */
using UnityEngine;
using System;

/// <summary>
/// Friend slot used in the challenge popup.
/// </summary>
public class FriendSlot : MonoBehaviour
{
    public UILabel NameLabel;

    public UILabel RecordLabel;

    public UILabel SlotLabel;

    public UILabel TitleLabel;

    public GameObject RankedMedalObject;

    public GameObject StarObject;

    public WebImageDisplay ImageDisplay;

    [HideInInspector]
    public string PlayerId;

    public Action<string> OnChallengeSelected;

    private UILabel _rankLabel;

    private UISprite _rankSprite;

    private UILabel _starLabel;

    public void Awake()
    {
        TitleLabel.text = Localization.instance.Get("id_versus_challenge");
        _rankLabel = RankedMedalObject.GetComponentInChildren<UILabel>();
        _rankSprite = RankedMedalObject.GetComponentInChildren<UISprite>();
        RankedMedalObject.SetActive(false);

        _starLabel = StarObject.GetComponentInChildren<UILabel>();
        _starLabel.text = "0";
        StarObject.SetActive(false);
    }

    public void ChallengeSelected()
    {
        // OnChallengeSelected is invoked without a null check, so it must be assigned before the
        // slot can be pressed.
        OnChallengeSelected(PlayerId);
    }

    /// <summary>
    /// A rank with no medal sprite in the ranked-play settings hides the medal instead of showing
    /// its number.
    /// </summary>
    public void SetRankedLevel(int rankLevel)
    {
        string spriteName = ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.GetMedalSpriteNameForRank(rankLevel);

        if (!string.IsNullOrEmpty(spriteName))
        {
            _rankSprite.spriteName = spriteName;
            _rankLabel.text = rankLevel.ToString();
            RankedMedalObject.SetActive(true);
        }
        else
        {
            RankedMedalObject.SetActive(false);
        }
    }

    /// <summary>
    /// Awake must already have cached the star label. The star count is shown even when it is zero.
    /// </summary>
    public void SetStarNumber(int star)
    {
        _starLabel.text = star.ToString();
        StarObject.SetActive(true);
    }

    public void DisableFriendInfo()
    {
        RankedMedalObject.SetActive(false);
        StarObject.SetActive(false);
    }
}
