using UnityEngine;

/// <summary>
/// The account the game last signed in with, kept in PlayerPrefs so the next start signs in again
/// with it, and a saved copy of the guest account, put back when the player returns to playing as
/// a guest.
/// </summary>
public static class LoginCache
{
    private const string kActivePrefix = "LoginCache.Active.";
    private const string kGuestPrefix = "LoginCache.Guest.";

    private const string kProvider = "Provider";
    private const string kUserId = "UserId";
    private const string kUserName = "UserName";
    private const string kDisplayName = "DisplayName";
    private const string kProviderUserId = "ProviderUserId";
    private const string kProviderToken = "ProviderToken";
    private const string kCookie = "Cookie";
    private const string kSupportId = "SupportId";

    private static readonly string[] kAccountFields = { kProvider, kUserId, kUserName, kDisplayName, kProviderUserId, kProviderToken, kCookie };

    #region Active account

    /// <summary>
    /// The provider of the active account; None when nobody has signed in.
    /// </summary>
    public static AccountProvider ActiveAccountProvider
    {
        get { return (AccountProvider)PlayerPrefs.GetInt(kActivePrefix + kProvider, (int)AccountProvider.None); }
    }

    /// <summary>
    /// The game server's id of the active account.
    /// </summary>
    public static string ActiveUserId
    {
        get { return PlayerPrefs.GetString(kActivePrefix + kUserId, string.Empty); }
    }

    /// <summary>
    /// The game server's name of the active account.
    /// </summary>
    public static string ActiveUserName
    {
        get { return PlayerPrefs.GetString(kActivePrefix + kUserName, string.Empty); }
    }

    /// <summary>
    /// The provider's own id of the active account (empty for a guest).
    /// </summary>
    public static string ActiveProviderUserId
    {
        get { return PlayerPrefs.GetString(kActivePrefix + kProviderUserId, string.Empty); }
    }

    /// <summary>
    /// The session cookie the game server gave the active account.
    /// </summary>
    public static string ActiveCookie
    {
        get { return PlayerPrefs.GetString(kActivePrefix + kCookie, string.Empty); }
    }

    /// <summary>
    /// Stores the account the game is signed in with.
    /// </summary>
    public static void SetActiveAccountInfo(AccountProvider provider, string userId, string userName, string displayName,
        string providerUserId, string providerToken, string cookie)
    {
        PlayerPrefs.SetInt(kActivePrefix + kProvider, (int)provider);
        PlayerPrefs.SetString(kActivePrefix + kUserId, userId ?? string.Empty);
        PlayerPrefs.SetString(kActivePrefix + kUserName, userName ?? string.Empty);
        PlayerPrefs.SetString(kActivePrefix + kDisplayName, displayName ?? string.Empty);
        PlayerPrefs.SetString(kActivePrefix + kProviderUserId, providerUserId ?? string.Empty);
        PlayerPrefs.SetString(kActivePrefix + kProviderToken, providerToken ?? string.Empty);
        PlayerPrefs.SetString(kActivePrefix + kCookie, cookie ?? string.Empty);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Forgets the active account: the next start signs in from scratch.
    /// </summary>
    public static void ResetActiveAccountInfo()
    {
        DeleteAccount(kActivePrefix);
    }

    #endregion

    #region Guest account

    /// <summary>
    /// The support id the guest account was made with.
    /// </summary>
    public static string GuestSupportId
    {
        get { return PlayerPrefs.GetString(kGuestPrefix + kSupportId, string.Empty); }
        set
        {
            PlayerPrefs.SetString(kGuestPrefix + kSupportId, value ?? string.Empty);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// True when a guest account was saved.
    /// </summary>
    public static bool HasGuestAccount()
    {
        return (AccountProvider)PlayerPrefs.GetInt(kGuestPrefix + kProvider, (int)AccountProvider.None) == AccountProvider.Guest
            && !string.IsNullOrEmpty(PlayerPrefs.GetString(kGuestPrefix + kUserId, string.Empty));
    }

    /// <summary>
    /// Saves the active account as the guest account.
    /// </summary>
    public static void SaveGuestAccountInfo()
    {
        CopyAccount(kActivePrefix, kGuestPrefix);
    }

    /// <summary>
    /// Makes the saved guest account the active one.
    /// </summary>
    public static void RestoreGuestAccountInfo()
    {
        CopyAccount(kGuestPrefix, kActivePrefix);
    }

    /// <summary>
    /// Forgets the saved guest account and its support id.
    /// </summary>
    public static void ResetGuestAccountInfo()
    {
        DeleteAccount(kGuestPrefix);
        PlayerPrefs.DeleteKey(kGuestPrefix + kSupportId);
        PlayerPrefs.Save();
    }

    #endregion

    private static void CopyAccount(string fromPrefix, string toPrefix)
    {
        PlayerPrefs.SetInt(toPrefix + kProvider, PlayerPrefs.GetInt(fromPrefix + kProvider, (int)AccountProvider.None));
        for (int i = 1; i < kAccountFields.Length; ++i)
        {
            PlayerPrefs.SetString(toPrefix + kAccountFields[i], PlayerPrefs.GetString(fromPrefix + kAccountFields[i], string.Empty));
        }
        PlayerPrefs.Save();
    }

    private static void DeleteAccount(string prefix)
    {
        foreach (string field in kAccountFields)
        {
            PlayerPrefs.DeleteKey(prefix + field);
        }
        PlayerPrefs.Save();
    }
}
