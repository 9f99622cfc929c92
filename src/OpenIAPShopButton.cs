using UnityEngine;

/// <summary>
/// Opens the coin shop through whichever menu owns the current context. Each case expects that menu
/// to be in the scene. Contexts not listed do nothing.
/// </summary>
public class OpenIAPShopButton : MonoBehaviour
{
    public void OnButtonClicked()
    {
		// When the transient flag is off, clicks are ignored.
		if (UnityService<TransientDataManager>.Instance.IAPShopMenuButtonAvailable)
		{
		    switch (UnityService<GameFlowService>.Instance.GetCurrentContextUid())
            {
                case ContextUid.Map:
                    FindObjectOfType<MapMenu>().OnCurrencySelected();
                    break;

                case ContextUid.Settings:
                    FindObjectOfType<SettingsMenu>().OnCurrencySelected();
                    break;

                case ContextUid.MyGolfer:
                    FindObjectOfType<MyGolferMenu>().OnCurrencySelected();
                    break;

                case ContextUid.VersusBettingMenu:
                    FindObjectOfType<VersusBettingMenu>().OnCurrencySelected();
                    break;

                case ContextUid.VersusMainMenu:
                    FindObjectOfType<VersusMainMenu>().OnCurrencySelected();
                    break;

                case ContextUid.VersusNewMenu:
                    FindObjectOfType<VersusNewMenu>().OnCurrencySelected();
                    break;

                case ContextUid.VersusRoundParametersMenu:
                    FindObjectOfType<VersusRoundParametersMenu>().OnCurrencySelected();
                    break;
                    
                case ContextUid.GTChallengeMenu:
                    FindObjectOfType<DailyMainMenu>().OnCurrencySelected();
                    break;

                case ContextUid.LevelInfo:
                    FindObjectOfType<LevelInfoMenu>().OnCurrencySelected();
                    break;

                case ContextUid.GearUp:
                    FindObjectOfType<GearUpMenu>().OnCurrencySelected();
                    break;

                case ContextUid.Clubhouse:
                    FindObjectOfType<ClubhouseMenu>().OnCurrencySelected();
                    break;

                case ContextUid.SmartTipsPopup:
                    FindObjectOfType<SmartTipsMenu>().OnCurrencySelected();
                    break;

                case ContextUid.MainMenu:
                    FindObjectOfType<MainMenu>().OnCurrencySelected();
                    break;

                default:
                    break;
            }
        }
	}
}
