using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Facebook;

/// <summary>
/// The game's side of Facebook: the login state, the publish permission, the player's name, gender
/// and friends playing, the friend selector for invites, and logout, all through the Facebook SDK.
/// </summary>
public class FacebookManager : UnityService<FacebookManager>
{
    private const string kPublishPermission = "publish_actions";

    private bool _canPublish = false;

    /// <summary>
    /// Called with the result of the friend selector.
    /// </summary>
    public event FacebookDelegate OnResultCallback;

    /// <summary>
    /// Called once the player has logged out of Facebook.
    /// </summary>
    public event Action OnLogoutCompleted;

    /// <summary>
    /// Called once the permissions list came back: true when it could be read.
    /// </summary>
    public event Action<bool> OnPermissionsReceived;

    #region Friend selector

    /// <summary>
    /// The friend selector's title.
    /// </summary>
    public string FriendSelectorTitle { get; set; }

    /// <summary>
    /// The message sent with the request.
    /// </summary>
    public string FriendSelectorMessage { get; set; }

    /// <summary>
    /// The selector's filters, as a JSON list (for example ["app_non_users"]).
    /// </summary>
    public string FriendSelectorFilters { get; set; }

    /// <summary>
    /// The data sent with the request.
    /// </summary>
    public string FriendSelectorData { get; set; }

    /// <summary>
    /// Comma-separated ids of friends left out of the selector; empty for none.
    /// </summary>
    public string FriendSelectorExcludeIds { get; set; }

    /// <summary>
    /// The most friends that may be picked; empty for no limit.
    /// </summary>
    public string FriendSelectorMax { get; set; }

    #endregion

    /// <summary>
    /// True once the permissions list showed the publish permission.
    /// </summary>
    public bool CanPublish
    {
        get { return _canPublish; }
    }

    /// <summary>
    /// True while a player is logged in to Facebook.
    /// </summary>
    public bool IsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    /// <summary>
    /// The logged-in player's Facebook id.
    /// </summary>
    public string GetUserID()
    {
        return FB.UserId;
    }

    /// <summary>
    /// Logs the player out of Facebook; the publish permission goes with the session.
    /// </summary>
    public void CallFBLogout()
    {
        FB.Logout();
        _canPublish = false;

        if (OnLogoutCompleted != null)
        {
            OnLogoutCompleted();
        }
    }

    /// <summary>
    /// Reads the player's granted permissions to learn whether the game may publish.
    /// </summary>
    public void RequestPermissionsList()
    {
        FB.API("/me/permissions", HttpMethod.GET, OnPermissionsListReceived, (Dictionary<string, string>)null);
    }

    private void OnPermissionsListReceived(FBResult result)
    {
        bool succeeded = string.IsNullOrEmpty(result.Error);
        if (succeeded)
        {
            _canPublish = false;
            foreach (Dictionary<string, object> permission in GetDataList(result.Text))
            {
                if ((permission["permission"] as string) == kPublishPermission && (permission["status"] as string) == "granted")
                {
                    _canPublish = true;
                }
            }
        }
        else
        {
            Debug.Log("FacebookManager - permissions list failed: " + result.Error);
        }

        if (OnPermissionsReceived != null)
        {
            OnPermissionsReceived(succeeded);
        }
    }

    /// <summary>
    /// Reads the player's name and hands it to the callback; on failure the callback is not called.
    /// </summary>
    public void GetFBUsername(Action<string> callback)
    {
        FB.API("/me?fields=name", HttpMethod.GET, (FBResult result) =>
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("FacebookManager - name failed: " + result.Error);
                return;
            }

            Dictionary<string, object> me = Json.Deserialize(result.Text) as Dictionary<string, object>;
            if (me != null && me.ContainsKey("name") && callback != null)
            {
                callback(me["name"] as string);
            }
        }, (Dictionary<string, string>)null);
    }

    /// <summary>
    /// Reads the player's gender into the player stats.
    /// </summary>
    public void GetFBGender()
    {
        FB.API("/me?fields=gender", HttpMethod.GET, (FBResult result) =>
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("FacebookManager - gender failed: " + result.Error);
                return;
            }

            Dictionary<string, object> me = Json.Deserialize(result.Text) as Dictionary<string, object>;
            if (me != null && me.ContainsKey("gender"))
            {
                UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterGender(me["gender"] as string);
            }
        }, (Dictionary<string, string>)null);
    }

    /// <summary>
    /// Counts the player's friends who play the game, and all the player's friends, into the
    /// player stats.
    /// </summary>
    public void GetFriendPlaying()
    {
        FB.API("/me/friends", HttpMethod.GET, (FBResult result) =>
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("FacebookManager - friends failed: " + result.Error);
                return;
            }

            PlayerStats playerStats = UnityService<PersistentManager>.Instance.ProfilePlayerStats;
            playerStats.RegisterFriendsPlaying(GetDataList(result.Text).Count);

            Dictionary<string, object> friends = Json.Deserialize(result.Text) as Dictionary<string, object>;
            Dictionary<string, object> summary = friends != null && friends.ContainsKey("summary") ? friends["summary"] as Dictionary<string, object> : null;
            if (summary != null && summary.ContainsKey("total_count"))
            {
                playerStats.RegisterFBFriendsCount(Convert.ToInt32(summary["total_count"]));
            }
        }, (Dictionary<string, string>)null);
    }

    /// <summary>
    /// Opens the friend selector with the FriendSelector settings; its result goes to
    /// OnResultCallback.
    /// </summary>
    public void CallAppRequestAsFriendSelector()
    {
        List<object> filters = null;
        if (!string.IsNullOrEmpty(FriendSelectorFilters))
        {
            filters = Json.Deserialize(FriendSelectorFilters) as List<object>;
        }

        string[] excludeIds = string.IsNullOrEmpty(FriendSelectorExcludeIds) ? null : FriendSelectorExcludeIds.Split(',');

        int? maxRecipients = null;
        int max;
        if (int.TryParse(FriendSelectorMax, out max))
        {
            maxRecipients = max;
        }

        FB.AppRequest(FriendSelectorMessage, null, filters, excludeIds, maxRecipients, FriendSelectorData, FriendSelectorTitle, OnAppRequestResult);
    }

    private void OnAppRequestResult(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("FacebookManager - friend selector failed: " + result.Error);
        }

        if (OnResultCallback != null)
        {
            OnResultCallback(result);
        }
    }

    /// <summary>
    /// The "data" list of a Graph API answer; empty when it has none.
    /// </summary>
    private static List<Dictionary<string, object>> GetDataList(string text)
    {
        List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
        Dictionary<string, object> body = Json.Deserialize(text) as Dictionary<string, object>;
        if (body != null && body.ContainsKey("data"))
        {
            List<object> data = body["data"] as List<object>;
            if (data != null)
            {
                foreach (object entry in data)
                {
                    Dictionary<string, object> item = entry as Dictionary<string, object>;
                    if (item != null)
                    {
                        list.Add(item);
                    }
                }
            }
        }
        return list;
    }
}
