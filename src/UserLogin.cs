using UnityEngine;

/// <summary>
/// Signs the player in on the game server: as a guest (the server finds or creates the device's
/// player), again with the cached account, or with Facebook. The account the server answers with
/// becomes the session (WWWCache) and the cached active account (LoginCache).
/// </summary>
public class UserLogin : UnityService<UserLogin>
{
    private const string kFacebookPermissions = "public_profile,email,user_friends";

    /// <summary>
    /// Why a login failed.
    /// </summary>
    public enum ErrorCode
    {
        None = 0,
        ServerLoginFailed,
        FacebookLoginFailed
    }

    public delegate void OnLoginCompletedHandler(bool succeeded, ErrorCode errorCode);

    /// <summary>
    /// Raised when a login has ended, with its outcome.
    /// </summary>
    public event OnLoginCompletedHandler OnLoginCompleted;

    private readonly CustomLoginFeedback _feedback = new CustomLoginFeedback();

    /// <summary>
    /// Signs in with the provider's account: for a guest, the account of this device's support id.
    /// </summary>
    public void Login(AccountProvider provider, LoginFeedbackMode feedbackMode)
    {
        _feedback.FeedbackMode = feedbackMode;
        _feedback.ShowProgress();
        SendLogin(provider, string.Empty, string.Empty);
    }

    /// <summary>
    /// Signs in again, quietly, as the cached active account.
    /// </summary>
    public void ReLogin()
    {
        _feedback.FeedbackMode = LoginFeedbackMode.Slient;
        SendLogin(LoginCache.ActiveAccountProvider, LoginCache.ActiveUserId, LoginCache.ActiveProviderUserId);
    }

    /// <summary>
    /// Logs in to Facebook, then signs in on the server with the Facebook account, linked to the
    /// player signed in now. A failure is told to the player unless silent.
    /// </summary>
    public void LoginToFacebook(bool isSilent)
    {
        _feedback.FeedbackMode = isSilent ? LoginFeedbackMode.Slient : LoginFeedbackMode.Verbose;
        _feedback.ShowProgress();

        FB.Login(kFacebookPermissions, (FBResult result) =>
        {
            if (!string.IsNullOrEmpty(result.Error) || !FB.IsLoggedIn)
            {
                Debug.Log("UserLogin - Facebook login failed: " + result.Error);
                Complete(false, ErrorCode.FacebookLoginFailed);
                return;
            }

            SendLogin(AccountProvider.Facebook, WWWCache.Instance.LoginUserId, FB.UserId);
        });
    }

    private void SendLogin(AccountProvider provider, string userId, string providerUserId)
    {
        string supportId = string.IsNullOrEmpty(LoginCache.GuestSupportId) ? AppSettingsBinding.GetSupportId() : LoginCache.GuestSupportId;

        LoginRequest request = new LoginRequest();
        request.SetupRequest(provider, supportId, userId, providerUserId);
        request.OnCompleted += (RequestResult result, LoginRequest completed) =>
        {
            if (result != RequestResult.Succeeded)
            {
                Complete(false, provider == AccountProvider.Facebook ? ErrorCode.FacebookLoginFailed : ErrorCode.ServerLoginFailed);
                return;
            }

            WWWCache.Instance.LoginUserId = completed.ResponseAccount.Id;
            WWWCache.Instance.LoginUserName = completed.ResponseAccount.Name;
            WWWCache.Instance.Cookie = completed.ResponseAccount.Cookie;
            if (provider == AccountProvider.Facebook)
            {
                WWWCache.Instance.FacebookLinkedId = providerUserId;
            }

            LoginCache.SetActiveAccountInfo(provider, completed.ResponseAccount.Id, completed.ResponseAccount.Name, completed.ResponseAccount.Name,
                providerUserId, string.Empty, completed.ResponseAccount.Cookie);
            if (provider == AccountProvider.Guest)
            {
                LoginCache.SaveGuestAccountInfo();
                LoginCache.GuestSupportId = supportId;
            }

            _feedback.ShowWelcome();
            Complete(true, ErrorCode.None);
        };
        UnityService<WWWManager>.Instance.Commit(request);
    }

    private void Complete(bool succeeded, ErrorCode errorCode)
    {
        _feedback.HideProgress();

        if (!succeeded && _feedback.FeedbackMode != LoginFeedbackMode.Slient)
        {
            MessagePopup.Instance.Show(Localization.instance.Get("id_login_error"), Localization.instance.Get("id_common_ok"), null);
        }

        if (OnLoginCompleted != null)
        {
            OnLoginCompleted(succeeded, errorCode);
        }
    }

    /// <summary>
    /// POST /login: the account to sign in with; the server answers the player's id, name and a
    /// session cookie.
    /// </summary>
    private class LoginRequest : WWWRequest<LoginRequest>
    {
        public class Account
        {
            public string Id;
            public string Name;
            public string Cookie;
        }

        public Account ResponseAccount { get; private set; }

        public void SetupRequest(AccountProvider provider, string supportId, string userId, string providerUserId)
        {
            Setup(RequestMode.POST, "/login", new { Provider = provider.ToString(), SupportId = supportId, Id = userId, ProviderUserId = providerUserId });
        }

        protected override void ReadResponse(string text)
        {
            ResponseAccount = WWWJson.DeserializeObject<Account>(text);
        }
    }
}
