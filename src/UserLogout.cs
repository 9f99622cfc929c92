using UnityEngine;

/// <summary>
/// Signs the player out of Facebook: the Facebook session is closed, the server session of the
/// Facebook account is ended and the game goes back to the saved guest account.
/// </summary>
public class UserLogout : UnityService<UserLogout>
{
    public delegate void OnLogoutCompletedHandler(bool succeeded);

    /// <summary>
    /// Raised when the logout has ended, with its outcome.
    /// </summary>
    public event OnLogoutCompletedHandler OnLogoutCompleted;

    /// <summary>
    /// Logs out of Facebook; when the game was signed in with the Facebook account, its server
    /// session ends and the guest account becomes the active one again.
    /// </summary>
    public void LogoutFacebook()
    {
        FacebookManager.Instance.CallFBLogout();

        if (LoginCache.ActiveAccountProvider != AccountProvider.Facebook)
        {
            Complete(true);
            return;
        }

        LogoutRequest request = new LogoutRequest();
        request.SetupRequest(WWWCache.Instance.Cookie);
        request.OnCompleted += (RequestResult result, LogoutRequest completed) =>
        {
            if (result == RequestResult.Succeeded)
            {
                LoginCache.ResetActiveAccountInfo();
                WWWCache.Instance.Cookie = string.Empty;
                WWWCache.Instance.ResetFacebookLinkedId();
                if (LoginCache.HasGuestAccount())
                {
                    LoginCache.RestoreGuestAccountInfo();
                    WWWCache.Instance.LoginUserId = LoginCache.ActiveUserId;
                    WWWCache.Instance.LoginUserName = LoginCache.ActiveUserName;
                    WWWCache.Instance.Cookie = LoginCache.ActiveCookie;
                }
            }
            else
            {
                Debug.Log("UserLogout - the server session could not be ended");
            }
            Complete(result == RequestResult.Succeeded);
        };
        UnityService<WWWManager>.Instance.Commit(request);
    }

    private void Complete(bool succeeded)
    {
        if (OnLogoutCompleted != null)
        {
            OnLogoutCompleted(succeeded);
        }
    }

    /// <summary>
    /// POST /logout: ends the session of the cookie.
    /// </summary>
    private class LogoutRequest : WWWRequest<LogoutRequest>
    {
        public void SetupRequest(string cookie)
        {
            Setup(RequestMode.POST, "/logout", new { Cookie = cookie });
        }
    }
}
