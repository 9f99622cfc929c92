using System;
using UnityEngine;

/// <summary>
/// The app's own settings outside the profile, kept in PlayerPrefs: the support id shown to the
/// player and the Google Play connection choice.
/// </summary>
public static class AppSettingsBinding
{
    private const string kSupportIdKey = "AppSettings.SupportId";
    private const string kCanConnectToGooglePlayKey = "AppSettings.CanConnectToGooglePlay";
    private const string kCurrentUserGooglePlayAccountKey = "AppSettings.CurrentUserGooglePlayAccount";

    /// <summary>
    /// Stands for a missing int setting; stored values are 0 or 1.
    /// </summary>
    private const int kMissingInt = -1;

    /// <summary>
    /// The id the player gives to support: made on first use (8 upper-case hex digits) and kept.
    /// </summary>
    public static string GetSupportId()
    {
        string supportId = PlayerPrefs.GetString(kSupportIdKey, string.Empty);
        if (string.IsNullOrEmpty(supportId))
        {
            supportId = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            PlayerPrefs.SetString(kSupportIdKey, supportId);
        }
        return supportId;
    }

    #region Google Play
    /// <summary>
    /// 1 when the game may connect to Google Play on its own, 0 when the player turned it off.
    /// </summary>
    public static int GetCanConnectToGooglePlay()
    {
        return PlayerPrefs.GetInt(kCanConnectToGooglePlayKey, 0);
    }

    public static void SetCanConnectToGooglePlay(int canConnect)
    {
        PlayerPrefs.SetInt(kCanConnectToGooglePlayKey, canConnect);
    }

    public static bool IsCanConnectToGooglePlayKeyExist()
    {
        return PlayerPrefs.GetInt(kCanConnectToGooglePlayKey, kMissingInt) != kMissingInt;
    }

    /// <summary>
    /// The Google Play account chosen last; empty when none.
    /// </summary>
    public static string GetCurrentUserGooglePlayAccount()
    {
        return PlayerPrefs.GetString(kCurrentUserGooglePlayAccountKey, string.Empty);
    }

    public static void SetCurrentUserGooglePlayAccount(string account)
    {
        PlayerPrefs.SetString(kCurrentUserGooglePlayAccountKey, account);
    }

    public static void ResetCurrentUserGooglePlayAccount()
    {
        PlayerPrefs.DeleteKey(kCurrentUserGooglePlayAccountKey);
    }

    public static bool IsCurrentUserGooglePlayAccountKeyExist()
    {
        return PlayerPrefs.GetString(kCurrentUserGooglePlayAccountKey, null) != null;
    }
    #endregion
}
