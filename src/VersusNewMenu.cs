/*
 * Versus menu that lists the player's friends. When the menu's intro tween ends, it commits a
 * friends request; on completion it either shows a no-friends message or builds one FriendSlot per
 * friend under the grid. It also opens a Facebook invite selector, with an input blocker held up
 * until the result callback, and moves on to round setup or the shop.
 */
using UnityEngine;

public class VersusNewMenu : BaseMenu
{
    #region PUBLIC VARIABLES
    public UIDraggablePanel DraggablePanel;
    public GameObject InviteFriendsButton;
    public GameObject InputBlocker;
    public FriendSlot FriendSlotPrefab;
    public UIGrid ListRoot;
    public UILabel AccessingLabel;
    public float MaxNamePixelWidth;
    #endregion

    private void Start()
    {
        // The invite button is only switched on for a valid cookie and a logged-in Facebook
        // session; otherwise it is left as the scene set it.
        if(WWWCache.Instance.IsCookieValid && FacebookManager.Instance.IsLoggedIn() )
        {
            InviteFriendsButton.SetActive(true);
            ListRoot.Reposition();
        }
    }

    #region PRIVATE METHODS
    private void FillFriendsList()
    {
        // Slot names are padded to two digits starting from 1: "Slot 01", "Slot 02", and so on.
        int slotIndex = 1;
        foreach (WWWPlayer.Friend friend in UnityService<TurnBasedMatchManager>.Instance.FriendsList)
        {
            FriendSlot friendSlot = (FriendSlot)Object.Instantiate(FriendSlotPrefab);
            if (!string.IsNullOrEmpty(friend.AvatarImageUrl))
            {
                friendSlot.ImageDisplay.LoadImageFromUrl(friend.Id, friend.AvatarImageUrl);
            }

            friendSlot.NameLabel.text = StringUtils.GetTruncatedString(MaxNamePixelWidth, friendSlot.NameLabel, friend.Name);
            friendSlot.PlayerId = friend.Id;

            // Reparenting keeps the world transform, so the local scale is reset to one to match
            // the grid. The layer is copied so that cameras culling by layer draw the slot along
            // with the list.
            friendSlot.transform.parent = ListRoot.transform;
            friendSlot.transform.localScale = Vector3.one;
            friendSlot.gameObject.layer = ListRoot.gameObject.layer;
            friendSlot.gameObject.name = "Slot " + slotIndex.ToString("00");

            // Without synced stats the slot's friend info is disabled; the rank is only shown once
            // the local player has played ranked mode.
            PlayerStats syncData = friend.PlayerState<PlayerStats>();
            if (syncData != null)
            {
                friendSlot.SetStarNumber(syncData.GetCollectedStars());
                if (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasPlayedRankedMode)
                {
                    friendSlot.SetRankedLevel(syncData.GetRankLevel());
                }
            }
            else
            {
                friendSlot.DisableFriendInfo();
            }

            ++slotIndex;
        }
        // Repositioned once, after all slots are added, so the grid lays them out together.
        ListRoot.Reposition();
    }

    private void OnBackSelected()
    {
        RequestBackTransition(0, true);
    }

    private void OnSocialInviteSelected()
    {
        FacebookManager.Instance.FriendSelectorTitle = Localization.instance.Get("id_versusNewMenu_inviteFriends_title");
        FacebookManager.Instance.FriendSelectorMessage = Localization.instance.Get("id_versusNewMenu_inviteFriends_message");
        // The app_non_users filter limits the selector to friends who do not use the app.
        FacebookManager.Instance.FriendSelectorFilters = "[\"app_non_users\"]";
        FacebookManager.Instance.FriendSelectorData = "{}";
        FacebookManager.Instance.FriendSelectorExcludeIds = string.Empty;
        FacebookManager.Instance.FriendSelectorMax = string.Empty;
        // Subscribed just before opening the selector. OnResultCallback removes the handler again
        // and drops the input blocker, so repeated invites do not stack handlers.
        FacebookManager.Instance.OnResultCallback += OnResultCallback;
        FacebookManager.Instance.CallAppRequestAsFriendSelector();
        InputBlocker.SetActive(true);
    }

    private void OnResultCallback(FBResult result)
    {
        InputBlocker.SetActive(false);
        FacebookManager.Instance.OnResultCallback -= OnResultCallback;
    }

    private void OnChallengeSelected()
    {
        RequestContextTransition(GameFlowContextGroup.ContextID.VersusRoundParameters, true);
    }

    private void OnCreateSelected()
    {
        RequestContextTransition(GameFlowContextGroup.ContextID.VersusRoundParameters, true);
    }
    #endregion

    #region PUBLIC METHODS
    public void OnFriendInviteSelected()
    {
    }

    public void OnFriendChallengeSelected(string playerId)
    {
        UnityService<TransientDataManager>.Instance.PlayerIdToChallenge = playerId;
        RequestContextTransition(GameFlowContextGroup.ContextID.VersusRoundParameters, true);
    }

    public void OnCurrencySelected()
    {
        RequestContextTransition(GameFlowContextGroup.ContextID.IAPShop, true);
    }

    #endregion

    #region BaseMenu Overrides
    protected override void OnAnimTweenInFinished()
    {
        ListRoot.enabled = true;
        base.OnAnimTweenInFinished();
        // The friends request is only committed once the intro tween has finished and the grid has
        // been enabled.
        GetFriendsRequest getFriendsRequest = new GetFriendsRequest();
        getFriendsRequest.SetupRequest(ProfileName.PlayerStats);
        getFriendsRequest.OnCompleted += OnGetFriendsRequestComplete;
        UnityService<WWWManager>.Instance.Commit(getFriendsRequest);
    }
    #endregion

    void OnGetFriendsRequestComplete(RequestResult result, GetFriendsRequest request)
    {
        // The count comes from the request's list, but FillFriendsList builds slots from
        // TurnBasedMatchManager's FriendsList. With friends, the accessing label is hidden;
        // otherwise it shows the no-friends text.
        if(request.RequestFriendsList.Result.Count == 0)
        {
            AccessingLabel.text = Localization.instance.Get("id_versusNewMenu_noFriends");
        }
        else
        {
            FillFriendsList();
            AccessingLabel.gameObject.SetActive(false);
        }
    }
}
