// Stand-in for Stan's Assets Android Native (GooglePlayManager, GooglePlayResult, GP_GamesResult, GooglePlayerTemplate, GPAchievement): no Google account is on this machine and no player is signed in.
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The outcome of a Google Play request.
/// </summary>
public class GooglePlayResult
{
    /// <summary>Whether the request succeeded.</summary>
    public bool isSuccess;
}

/// <summary>
/// The outcome of an achievement request.
/// </summary>
public class GP_GamesResult : GooglePlayResult
{
    /// <summary>The achievement concerned.</summary>
    public string achievementId;
    /// <summary>The status code of the games service.</summary>
    public int response;
}

/// <summary>
/// The signed-in player.
/// </summary>
public class GooglePlayerTemplate
{
    /// <summary>The player's id.</summary>
    public string playerId;
    /// <summary>The player's display name.</summary>
    public string name;
}

/// <summary>
/// An achievement as loaded from the games service.
/// </summary>
public class GPAchievement
{
    /// <summary>The type: 0 standard, 1 incremental (GPAchievementType).</summary>
    public int type;
    /// <summary>Steps done, for an incremental achievement.</summary>
    public int currentSteps;
    /// <summary>Steps needed, for an incremental achievement.</summary>
    public int totalSteps;
}

/// <summary>
/// The Google Play Games services. The device has no Google account and nobody is signed in:
/// the account list comes back empty (on the next frame), there is no player, and the requests
/// that need a connection are not answered.
/// </summary>
public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
    /// <summary>Fired with the names of the device's Google accounts.</summary>
    public static event Action<List<string>> ActionAvailableDeviceAccountsLoaded;
    /// <summary>Fired when an achievement was updated on the service.</summary>
    public static event Action<GP_GamesResult> ActionAchievementUpdated;
    /// <summary>Fired with the player's OAuth token.</summary>
    public static event Action<string> ActionOAuthTokenLoaded;
    /// <summary>Fired when the friends list was loaded.</summary>
    public static event Action<GooglePlayResult> ActionFriendsListLoaded;

    /// <summary>
    /// The signed-in player: none.
    /// </summary>
    public GooglePlayerTemplate player
    {
        get { return null; }
    }

    /// <summary>
    /// The ids of the player's friends: none.
    /// </summary>
    public List<string> friendsList
    {
        get { return new List<string>(); }
    }

    /// <summary>
    /// Lists the device's Google accounts: none, reported on the next frame.
    /// </summary>
    public void RetrieveDeviceGoogleAccounts()
    {
        StartCoroutine(ReportNoAccounts());
    }

    /// <summary>
    /// The loaded achievement with that id: none is loaded.
    /// </summary>
    public GPAchievement GetAchievement(string achievementId)
    {
        return null;
    }

    /// <summary>Needs a connection: not answered.</summary>
    public void LoadAchievements()
    {
    }

    /// <summary>Needs a connection: not answered.</summary>
    public void LoadFriends()
    {
    }

    /// <summary>Needs a connection: not answered.</summary>
    public void LoadToken()
    {
    }

    /// <summary>Needs a connection: not answered.</summary>
    public void InvalidateToken(string token)
    {
    }

    /// <summary>Needs a connection: not answered.</summary>
    public void UnlockAchievementById(string achievementId)
    {
    }

    /// <summary>Needs a connection: not answered.</summary>
    public void IncrementAchievementById(string achievementId, int numsteps)
    {
    }

    /// <summary>Needs a connection: not answered.</summary>
    public void ResetAllAchievements()
    {
    }

    /// <summary>Needs a connection: nothing is shown.</summary>
    public void showAchievementsUI()
    {
    }

    private IEnumerator ReportNoAccounts()
    {
        yield return null;

        if (ActionAvailableDeviceAccountsLoaded != null)
        {
            ActionAvailableDeviceAccountsLoaded(new List<string>());
        }
    }
}
