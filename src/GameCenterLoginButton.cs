/*
 * Opens the platform achievements screen when clicked, but only while the parent menu accepts
 * input and the player is signed in to the platform game services. Each such click is also logged
 * to marketing.
 */
using UnityEngine;

public class GameCenterLoginButton : MonoBehaviour
{
    private BaseMenu _baseMenu;

    // Use this for initialization
    void Start()
    {
        _baseMenu = gameObject.GetComponentInParents<BaseMenu>();
        if (_baseMenu == null)
        {
            return;
        }
    }

    void OnClick()
    {
        if (_baseMenu.InputAvailable && GamePlatformServicesManager.Instance.IsPlayerAuthenticated)
        {
            GamePlatformServicesManager.Instance.ShowAchievementsScreen();
            UnityService<MarketingServices>.Instance.LogGooglePlayButtonClick();
        }
    }
}
