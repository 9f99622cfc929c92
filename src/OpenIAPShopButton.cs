/*
 * Routes a currency-button click to the menu of the current screen. If the transient flag allows
 * the IAP shop button, it reads the current context of the main game-flow group and calls
 * OnCurrencySelected on that context's menu.
 */
using UnityEngine;

public class OpenIAPShopButton : MonoBehaviour
{
    public void OnButtonClicked()
    {
		// When the flag is false, the click is ignored entirely.
		if (UnityService<TransientDataManager>.Instance.IAPShopMenuButtonAvailable)
		{
		    // Each case finds its menu with FindObjectOfType, which searches on every click and
		    // returns null if no active instance exists, so the matching menu must be present
		    // while its context is current.
		    switch (UnityService<GameFlowService>.Instance.GetCurrentContextUid(GameFlowContextGroup.kContextGroupID))
            {
                case (uint)GameFlowContextGroup.ContextID.Map:
                    FindObjectOfType<MapMenu>().OnCurrencySelected();
                    break;

                case (uint)GameFlowContextGroup.ContextID.Settings:
                    FindObjectOfType<SettingsMenu>().OnCurrencySelected();
                    break;

                case (uint)GameFlowContextGroup.ContextID.MyGolfer:
                    FindObjectOfType<MyGolferMenu>().OnCurrencySelected();
                    break;

                case (uint)GameFlowContextGroup.ContextID.VersusBettingMain:
                    FindObjectOfType<VersusBettingMenu>().OnCurrencySelected();
                    break;

                case (uint)GameFlowContextGroup.ContextID.VersusMain:
                    FindObjectOfType<VersusMainMenu>().OnCurrencySelected();
                    break;

                case (uint)GameFlowContextGroup.ContextID.VersusNew:
                    FindObjectOfType<VersusNewMenu>().OnCurrencySelected();
                    break;

                case (uint)GameFlowContextGroup.ContextID.VersusRoundParameters:
                    FindObjectOfType<VersusRoundParametersMenu>().OnCurrencySelected();
                    break;
                    
                case (uint)GameFlowContextGroup.ContextID.DailyMain:
                    FindObjectOfType<DailyMainMenu>().OnCurrencySelected();
                    break;

                case (uint)GameFlowContextGroup.ContextID.LevelInfo:
                    FindObjectOfType<LevelInfoMenu>().OnCurrencySelected();
                    break;

                case (uint)GameFlowContextGroup.ContextID.GearUp:
                    FindObjectOfType<GearUpMenu>().OnCurrencySelected();
                    break;

                case (uint)GameFlowContextGroup.ContextID.Clubhouse:
                    FindObjectOfType<ClubhouseMenu>().OnCurrencySelected();
                    break;

                case (uint)GameFlowContextGroup.ContextID.SmartTips:
                    FindObjectOfType<SmartTipsMenu>().OnCurrencySelected();
                    break;

                case (uint)GameFlowContextGroup.ContextID.Main:
                    FindObjectOfType<MainMenu>().OnCurrencySelected();
                    break;

                // Contexts outside these thirteen cases leave the click unhandled.
                default:
                    break;
            }
        }
	}
}
