/*
 * Fills a reward panel once, in Awake, for the player's current league. It reads the league from
 * the saved player stats and looks it up in the league config. It then shows the first-, second-
 * and third-place rewards for either the daily or the versus mode, the localized league name, and
 * a sprite chosen per league. Nothing updates the panel after Awake.
 */
using UnityEngine;

public class LeagueRewardInfoSlot : MonoBehaviour
{
    public TransientDataManager.GameMode RewardMode;
    public UILabel RewardText1;
    public UILabel RewardText2;
    public UILabel RewardText3;
    public UILabel LeagueText;
    public UISprite LeagueSprite;

    protected void Awake()
    {
        LeagueType currentLeagueWithType = (LeagueType)UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentLeague;
        LeagueInfo leagueInfo = ConfigPattern<LeagueDataConfig, LeagueConfig>.Instance.GetCurrentLeagueWithType(currentLeagueWithType);
        // When the config has no entry for this league, the text labels keep their inspector
        // values. The sprite below is still set either way.
        if (leagueInfo != null)
        {
            // RewardMode picks the reward set. Any mode other than Daily shows the versus rewards.
            if (RewardMode == TransientDataManager.GameMode.Daily)
            {
                RewardText1.text = leagueInfo.DailyFirstPositionReward.GetThousandValueText();
                RewardText2.text = leagueInfo.DailySecondPositionReward.GetThousandValueText();
                RewardText3.text = leagueInfo.DailyThirdPositionReward.GetThousandValueText();
            }
            else
            {
                RewardText1.text = leagueInfo.VersusFirstPositionReward.GetThousandValueText();
                RewardText2.text = leagueInfo.VersusSecondPositionReward.GetThousandValueText();
                RewardText3.text = leagueInfo.VersusThirdPositionReward.GetThousandValueText();
            }
            LeagueText.text = Localization.instance.Get(leagueInfo.LocalizeLeagueName);
        }

        // A league value outside these five cases leaves the sprite unchanged. MakePixelPerfect
        // resizes the widget to match the newly chosen sprite.
        if (LeagueSprite != null)
        {
            switch (currentLeagueWithType)
            {
                case LeagueType.Wood:
                    LeagueSprite.spriteName = "League_Wood";
                    LeagueSprite.MakePixelPerfect();
                    break;
                case LeagueType.Carbon:
                    LeagueSprite.spriteName = "League_Carbon";
                    LeagueSprite.MakePixelPerfect();
                    break;
                case LeagueType.Bronze:
                    LeagueSprite.spriteName = "League_Bronze";
                    LeagueSprite.MakePixelPerfect();
                    break;
                case LeagueType.Silver:
                    LeagueSprite.spriteName = "League_Silver";
                    LeagueSprite.MakePixelPerfect();
                    break;
                case LeagueType.Gold:
                    LeagueSprite.spriteName = "League_Gold";
                    LeagueSprite.MakePixelPerfect();
                    break;
            }
        }
    }

    protected void OnDestroy()
    {
        RewardText1 = null;
        RewardText2 = null;
        RewardText3 = null;
        LeagueText = null;
        LeagueSprite = null;
    }
}
