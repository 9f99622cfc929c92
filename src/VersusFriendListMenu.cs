/*
 * Shows the player's friends as challenge slots for the versus menu and lets them invite friends
 * through Facebook. Init runs once and picks a path based on connectivity and login provider; if a
 * friends list can be fetched, GetFriendsList sends a request, and OnGetFriendsRequestComplete
 * either shows a status message or builds the slots from TurnBasedMatchManager's friends list.
 * Tapping a slot's challenge forwards the player id to the owning VersusBettingMenu. Invites put
 * up an input blocker until Facebook reports a result.
 */
using UnityEngine;
using System.Collections.Generic;

public class VersusFriendListMenu : MonoBehaviour
{
    public FriendSlot FriendSlotPrefab;
    public GameObject InviteFriendsButton;
    public GameObject InputBlocker;
    public UIGrid ListRoot;
    public UILabel AccessingLabel;
    public float MaxNamePixelWidth;
    
    /// <summary>
    /// Receives challenge requests from slots; it must be set before any slot's challenge fires, or
    /// OnChallengeSelected dereferences null.
    /// </summary>
    private VersusBettingMenu _owner;
    /// <summary>
    /// Slots created by FillFriendsList, kept so ClearFriendSlots can unhook their events and
    /// destroy them.
    /// </summary>
    private List<FriendSlot> _friendsSlot = new List<FriendSlot>();
    private bool _isInitiazed;

    public VersusBettingMenu Owner { get { return _owner; } set { _owner = value; } }

    public void Init()
    {
        // The flag is set before any work, so later calls do nothing even if this call ended in an
        // error message.
        if (!this._isInitiazed)
        {
            _isInitiazed = true;
            this.ClearFriendSlots();
            this.AccessingLabel.text = Localization.instance.Get("id_common_accessing");

            if (UnityService<InternetChecker>.Instance.IsInternetNotReachable)
            {
                this.AccessingLabel.text = Localization.instance.Get("id_versus_no_internet_connection");
            }
            else
            {            
                // The invite button and list layout depend only on a valid cookie plus a Facebook
                // login, separate from which provider fetches the friends below.
                if (WWWCache.Instance.IsCookieValid && FacebookManager.Instance.IsLoggedIn())
                {
                    this.InviteFriendsButton.SetActive(true);
                    this.ListRoot.enabled = true;
                    this.ListRoot.Reposition();
                }

                // GameCenter and Google Play fetch without further checks; Facebook also needs a
                // login and a valid cookie; any other case only shows the connection-check
                // message.
                if (LoginCache.ActiveAccountProvider == AccountProvider.GameCenter || LoginCache.ActiveAccountProvider == AccountProvider.GooglePlay)
                {
                    this.GetFriendsList();
                }
                else if (FacebookManager.Instance.IsLoggedIn() && WWWCache.Instance.IsCookieValid && LoginCache.ActiveAccountProvider == AccountProvider.Facebook)
                {
                    this.GetFriendsList();
                }
                else
                {
                    this.AccessingLabel.text = Localization.instance.Get("id_versus_connection_check_failed_friendly_android");
                }
            }
        }
    }

    void GetFriendsList()
    {
        // The completion handler is attached before Commit, so a result reported during Commit is
        // not missed.
        GetFriendsRequest request = new GetFriendsRequest();
        request.SetupRequest(ProfileName.PlayerStats);
        request.OnCompleted += this.OnGetFriendsRequestComplete;
        UnityService<WWWManager>.Instance.Commit(request);
    }

    void FillFriendsList()
    {
        // Counter for GameObject names, starting at 1 and zero-padded, so the third friend's slot
        // is named "Slot 03".
        int i = 1;
        foreach (WWWPlayer.Friend friend in UnityService<TurnBasedMatchManager>.Instance.FriendsList)
        {
            FriendSlot displaySlot = Instantiate(this.FriendSlotPrefab) as FriendSlot;

            // Friends without an avatar URL keep the prefab's default image.
            if (!string.IsNullOrEmpty(friend.AvatarImageUrl))
            {
                displaySlot.ImageDisplay.LoadImageFromUrl(friend.Id, friend.AvatarImageUrl);
            }            

            displaySlot.NameLabel.text = StringUtils.GetTruncatedString(this.MaxNamePixelWidth, displaySlot.NameLabel, friend.Name);
            displaySlot.PlayerId = friend.Id;
            // Parenting under the grid and copying its layer keeps the slot in the list's UI
            // layer; scale is reset to one after reparenting.
            displaySlot.transform.parent = this.ListRoot.transform;
            displaySlot.transform.localScale = Vector3.one;
            displaySlot.gameObject.layer = this.ListRoot.gameObject.layer;
            displaySlot.name = "Slot " + i.ToString("00");
            displaySlot.OnChallengeSelected += this.OnChallengeSelected;

            PlayerStats playerStats = friend.PlayerState<PlayerStats>();

            // With no PlayerStats state the slot hides its star and rank info; rank is shown only
            // if the local player has played ranked mode.
            if (playerStats != null)
            {
                displaySlot.SetStarNumber(playerStats.GetCollectedStars());

                if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasPlayedRankedMode)
                {
                    displaySlot.SetRankedLevel(playerStats.GetRankLevel());
                }
            }
            else
            {
                displaySlot.DisableFriendInfo();
            }

            i++;

            this._friendsSlot.Add(displaySlot);
        }

        // Lays the new children out in the grid once every slot has been added.
        this.ListRoot.Reposition();
    }

    void ClearFriendSlots()
    {
        foreach (FriendSlot slot in this._friendsSlot)
        {
            // Unhooking before Destroy keeps the slot from holding a delegate back to this menu.
            slot.OnChallengeSelected -= this.OnChallengeSelected;
            Destroy(slot.gameObject);
        }
        this._friendsSlot.Clear();
    }

    void OnGetFriendsRequestComplete(RequestResult result, GetFriendsRequest request)
    {
        if (result == RequestResult.Succeeded)
        {
            // On success, an empty result shows the no-friends message and leaves the label
            // visible; otherwise slots are built and the label is hidden.
            if (request.RequestFriendsList.Result.Count == 0)
            {
                this.AccessingLabel.text = Localization.instance.Get("id_versusNewMenu_noFriends");
            }
            else
            {
                this.FillFriendsList();
                this.AccessingLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            this.AccessingLabel.text = Localization.instance.Get("id_error_ConnectionFailed");
        }
    }

    void OnChallengeSelected(string playerId)
    {
        this.Owner.RequestFriendlyMatch(playerId);
    }

    void OnSocialInviteSelected()
    {
        FacebookManager.Instance.FriendSelectorTitle = Localization.instance.Get("id_versusNewMenu_inviteFriends_title");
        FacebookManager.Instance.FriendSelectorMessage = Localization.instance.Get("id_versusNewMenu_inviteFriends_message");
        // Limits the Facebook request dialog to friends who are not app users.
        FacebookManager.Instance.FriendSelectorFilters = "[\"app_non_users\"]";
        FacebookManager.Instance.FriendSelectorData = "{}";
        FacebookManager.Instance.FriendSelectorExcludeIds = string.Empty;
        FacebookManager.Instance.FriendSelectorMax = string.Empty;
        // Subscribed for one request only; OnResultCallback removes itself, so repeated invites do
        // not stack handlers.
        FacebookManager.Instance.OnResultCallback += this.OnResultCallback;
        FacebookManager.Instance.CallAppRequestAsFriendSelector();

        // Blocks other input until the Facebook dialog reports a result.
        this.InputBlocker.SetActive(true);
    }

    void OnResultCallback(FBResult result)
    {
        this.InputBlocker.SetActive(false);
        FacebookManager.Instance.OnResultCallback -= this.OnResultCallback;
    }
}
