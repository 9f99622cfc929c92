/*
 * Drives a Facebook login and logout button. Awake sets visibility from UseButton, UseInMainMenu
 * and the login state, and Start sets the label and finds the owning BaseMenu. A click either
 * starts login through UserLogin or asks for logout confirmation through MessagePopup, disabling
 * menu input meanwhile, and each completion handler unsubscribes itself and restores input. A
 * successful login records the first login, refreshes map friends, fetches the user name and
 * picture and raises OnFacebookLoginSuccess; a successful logout clears friends and the cached
 * linked id and raises OnFacebookLogoutSuccess. In the main menu the button is hidden by zero
 * scale rather than by deactivation.
 */
using UnityEngine;

public class FacebookLoginButton : MonoBehaviour
{
    // True to show the button, false to hide it.
    // If hidden, the button is not clickable
    public bool UseButton = true;
    public GameObject ButtonRoot;
    public UILabel FacebookTextButton;
    public UILabel DescriptionFacebookTextButton;
    public string DescriptionFacebookTextId;
    public FacebookShareButton FacebookShareButton;
    public bool UseInMainMenu = false;

    // True to show the logout button, false to hide it.
    // If hidden, the button try to login, when click.
    public bool ShowLogoutButton = true;

    public BaseMenu OverrideBaseMenu;

    private BaseMenu _baseMenu;

    private bool _updateFacebookLoginText = true;

    public event OnFacebookLoginCompletedHandler OnFacebookLoginSuccess;
    public event OnFacebookLogoutCompletedHandler OnFacebookLogoutSuccess;
    public event OnFacebookFetchNameCompletedHandler OnFacebookFetchNameSuccess;

    public delegate void OnFacebookLoginCompletedHandler();
    public delegate void OnFacebookLogoutCompletedHandler();
    public delegate void OnFacebookFetchNameCompletedHandler();

    /// <summary>
    /// When false, UpdateButtonText leaves the label, description and root untouched outside the
    /// main menu.
    /// </summary>
    public bool UpdateFacebookLoginText
    {
        get {
            return _updateFacebookLoginText;
        }
        set {
            _updateFacebookLoginText = value;
        }
    }

    void Awake()
    {
        InitButton();
    }

    /// <summary>
    /// OverrideBaseMenu takes precedence over the nearest BaseMenu up the parent chain; with
    /// neither, clicks go ahead without any input gating.
    /// </summary>
    void Start()
    {
        UpdateButtonText(FacebookManager.Instance.IsLoggedIn());

        if (OverrideBaseMenu != null)
        {
            _baseMenu = OverrideBaseMenu;
        }
        else
        {
            _baseMenu = GameObjectExtension.GetComponentInParents<BaseMenu>(gameObject);
        }
    }

    /// <summary>
    /// Nothing changes without a ButtonRoot. Outside the main menu, when logged in, the root is
    /// hidden only if a share button is set or logout is not offered; otherwise it keeps its
    /// current active state.
    /// </summary>
    public void InitButton()
    {
        if (ButtonRoot != null)
        {
            if (UseButton)
            {
                if (!UseInMainMenu)
                {
                    DescriptionFacebookTextButton.enabled = true;
                    DescriptionFacebookTextButton.text = Localization.instance.Get(DescriptionFacebookTextId);
                    if (!FacebookManager.Instance.IsLoggedIn())
                    {
                        ButtonRoot.SetActive(true);
                    }
                    else
                    {
                        DescriptionFacebookTextButton.enabled = false;
                        if (FacebookShareButton != null || (ShowLogoutButton == false))
                        {
                            ButtonRoot.SetActive(false);
                        }
                    }
                }
                else // Set the scale to 0.9 for main menu
                {
                    if (!FacebookManager.Instance.IsLoggedIn())
                    {
                        ShowMainMenuButton(true);
                    }
                    else
                    {
                        ShowMainMenuButton(false);
                    }
                }
            }
            else // Hide the button
            {
                ButtonRoot.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides by scaling to zero, so the object stays active.
    /// </summary>
    public void ShowMainMenuButton(bool show)
    {
        if (show)
        {
            ButtonRoot.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
        }
        else
        {
            ButtonRoot.transform.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Re-applies both visibility and text, for use after the login state changes elsewhere.
    /// </summary>
    public void RefreshButton()
    {
        InitButton();
        UpdateButtonText(FacebookManager.Instance.IsLoggedIn());
    }

    /// <summary>
    /// Input stays off after a click until a completion handler or a declined logout restores it,
    /// which also keeps a second click from subscribing the login handler twice while a menu
    /// exists. FacebookLoginPending is set on both paths but is cleared only by the login handler.
    /// </summary>
    public void OnClick()
    {
        if (_baseMenu == null ||  _baseMenu.InputAvailable)
        {
            UnityService<MarketingServices>.Instance.LogFacebookButtonClick();

            if (!FacebookManager.Instance.IsLoggedIn())
            {
                UserLogin.Instance.OnLoginCompleted += OnFacebookLoginCompleted;
                UserLogin.Instance.LoginToFacebook(false);
            }
            else // logout
            {
                MessagePopup.Instance.Show(Localization.instance.Get("id_login_facebookLogout"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), OnFacebookLogout, string.Empty, false);
            }

            if (_baseMenu != null)
            {
                _baseMenu.SetInputEnabled(false);
                _baseMenu.FacebookLoginPending = true;
            }
        }
    }

    public void RaiseFacebookLoginSuccessEvent()
    {
        if (OnFacebookLoginSuccess != null)
        {
            OnFacebookLoginSuccess();
        }
    }

    /// <summary>
    /// Index 0 is the first popup button, the yes text; any other index cancels and only restores
    /// input.
    /// </summary>
    public void OnFacebookLogout(int buttonIndex, string buttonText)
    {
        if (buttonIndex == 0)
        {
            UserLogout.Instance.OnLogoutCompleted += OnFacebookLogoutCompleted;
            UserLogout.Instance.LogoutFacebook();
        }
        else
        {
            if (_baseMenu != null)
            {
                _baseMenu.SetInputEnabled(true);
            }
        }
    }

    /// <summary>
    /// On failure the button keeps the logged-in text; the handler removes itself either way so
    /// later logouts do not reach this button.
    /// </summary>
    void OnFacebookLogoutCompleted(bool succeeded)
    {
        if (succeeded)
        {
            if (MapMenu.Instance != null)
            {
                MapMenu.Instance.ClearFriends();
                MapMenu.Instance.SetUIDirty();
            }

            WWWCache.Instance.ResetFacebookLinkedId();

            if (OnFacebookLogoutSuccess != null)
            {
                OnFacebookLogoutSuccess();
            }

            UpdateButtonText(false);
        }
        else
        {
            UpdateButtonText(true);
        }

        UserLogout.Instance.OnLogoutCompleted -= OnFacebookLogoutCompleted;

        if (_baseMenu != null)
        {
            _baseMenu.SetInputEnabled(true);
        }
    }

    /// <summary>
    /// A failed login changes no text; it only unsubscribes, clears FacebookLoginPending and
    /// restores input.
    /// </summary>
    void OnFacebookLoginCompleted(bool succeeded, UserLogin.ErrorCode errorCode)
    {
        if (succeeded)
        {
            UnityService<PersistentManager>.Instance.ProfilePlayerStats.FlagFirstFacebookLogin();
            UnityService<TransientDataManager>.Instance.IncrementFacebookAchievement = true;
            UnityService<MarketingServices>.Instance.LogFacebookLoginCompleted();

            if (MapMenu.Instance != null)
            {
                MapMenu.Instance.InitFriendProgression();
                MapMenu.Instance.SetUIDirty();
            }
            // The name is applied in GetFaceBookUsernameCompleted when the fetch calls back, not
            // here.
            FacebookManager.Instance.GetFBUsername(GetFaceBookUsernameCompleted);

            // The picture address is built from the Facebook user id and stored as the active
            // player's image.
            string imageUrl = "https://graph.facebook.com/v2.0/" + FacebookManager.Instance.GetUserID() + "/picture?type=normal";
            UnityService<PersistentManager>.Instance.Players.SetActivePlayerImageURL(imageUrl);

            RaiseFacebookLoginSuccessEvent();

            UpdateButtonText(true);
            
            if(FacebookShareButton != null)
            {
                FacebookShareButton.EnableFacebookSharedButton();
            }
        }

        UserLogin.Instance.OnLoginCompleted -= OnFacebookLoginCompleted;

        if (_baseMenu != null)
        {
            _baseMenu.FacebookLoginPending = false;
            _baseMenu.SetInputEnabled(true);
        }
    }

    /// <summary>
    /// The fetch-name event is raised even when the player store is missing and the name is
    /// dropped.
    /// </summary>
    void GetFaceBookUsernameCompleted(string facebookUserName)
    {
        if (UnityService<PersistentManager>.Instance != null && UnityService<PersistentManager>.Instance.Players != null)
        {
            UnityService<PersistentManager>.Instance.Players.SetActivePlayerName(facebookUserName);
        }

        if (OnFacebookFetchNameSuccess != null)
        {
            OnFacebookFetchNameSuccess();
        }
    }

    /// <summary>
    /// Outside the main menu a logged-in state shows the logout text and hides the root if logout
    /// is not offered, while a logged-out state shows the login text and its description. In the
    /// main menu only the logged-in state acts, shrinking the button; showing it again is left to
    /// InitButton.
    /// </summary>
    void UpdateButtonText(bool isLoggedIn)
    {
        if (!UseInMainMenu)
        {
            if (FacebookTextButton != null && _updateFacebookLoginText)
            {
                if (isLoggedIn)
                {
                    DescriptionFacebookTextButton.enabled = false;
                    FacebookTextButton.text = Localization.instance.Get("id_settings_logout");
                    if (ShowLogoutButton == false)
                    {
                        ButtonRoot.SetActive(false);
                    }
                }
                else
                {
                    DescriptionFacebookTextButton.enabled = true;
                    FacebookTextButton.text = Localization.instance.Get("id_settings_login");
                }
            }
        }
        else
        {
            if (isLoggedIn)
            {
                ShowMainMenuButton(false);
            }
        }
    }
}
