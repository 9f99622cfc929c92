/*
 * Turns push notification payloads, given as dictionaries, into menu badge updates and on-screen
 * feedback. Parse sends local payloads straight to a badge-count refresh plus feedback, and remote
 * ones through NotifyFromPayload, which adds a badge before showing feedback. ShowFeedback picks a
 * feedback kind from the "event" and "action" entries. Invite and friendly-finish feedback first
 * fetch the friends list, and next-turn and ranked-finish feedback fetch the opponent's player
 * info. Each builds a DeferredAction.Action that the request's OnCompleted handler executes with
 * the finished request, so feedback appears only after the network call returns.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiviDex.Game.PushNotifications;

public class PNPayloadParserV100 : MenuBadgeManager.PayloadParser
{
    /// <summary>
    /// Reads the "event" entry, which serves both as the badge category in ParsePayload and as the
    /// outer switch key in ShowFeedback.
    /// </summary>
    protected DictionarySelector _categoryPayloadSelector = new DictionarySelector("event");

    public void Parse(IDictionary data, bool isLocal)
    {
        if (isLocal)
        {
            // Local payloads add no badge; they only report the category's current count from
            // BadgeCounts to the badge manager.
            var category = ParsePayload(data);
            UnityService<MenuBadgeManager>.Instance.NotifyBadgeCountChanged(ParsePayload(data), UnityService<MenuBadgeManager>.Instance.BadgeCounts[category]);
            ShowFeedback(data);
        }
        else
        {
            // Remote payloads go through the virtual NotifyFromPayload, so a subclass can change
            // how badges are added.
            NotifyFromPayload(data);
        }
    }

    protected void ShowFeedback(IDictionary data)
    {
        // Feedback is dropped with an error log while the badge manager is not ready; nothing here
        // queues it for later.
        if (!UnityService<MenuBadgeManager>.Instance.IsReady)
        {
            PNLogger.Out.Error("MenuBadgeManager is not ready yet!");
            return;
        }

        if (data == null) return;

        string category = _categoryPayloadSelector.Get(data) as string;
        var action = GetAction(data);

        // A payload lacking a string "event" or "action" gets no feedback at all, not even the
        // generic alert text.
        if ((category == null) || (action == null)) return;

        // For example, event "ovo" with action "nextTurn" shows next-turn feedback, event "rank"
        // with "invite" falls to generic feedback, and any other event shows generic feedback.
        switch (category)
        {
            case "ovo":
                switch (action)
                {
                    case "invite":
                        ShowInviteFeedback(data);
                        break;
                    case "nextTurn":
                        ShowMatchNextTurnFeedback(data);
                        break;
                    case "finishRanked":
                        ShowRankedFinishFeedback(data);
                        break;
                    case "finishFriendly":
                        ShowFriendlyFinishFeedback(data);
                        break;
                    default:
                        ShowGenericFeedback(data);
                        break;
                }
                break;
            case "rank":
                switch (action)
                {
                    case "finishRanked":
                        ShowRankedFinishFeedback(data);
                        break;
                    default:
                        ShowGenericFeedback(data);
                        break;
                }
                break;
            default:
                ShowGenericFeedback(data);
                break;
        }
    }

    protected string GetVersion(IDictionary data)
    {
        return new DictionarySelector("version").Get(data) as string;
    }

    protected string GetAction(IDictionary data)
    {
        return new DictionarySelector("action").Get(data) as string;
    }

    protected string GetMessageFromPayload(IDictionary data)
    {
        object message = null;
        // When the top-level "alert" key exists it wins even if its value is not a string, and the
        // result is then empty rather than the nested value.
        if (data.Contains("alert"))
        {
            message = data["alert"] as string;
        }
        else
        {
            var messageSelector = new DictionarySelector("data", "alert");
            message = messageSelector.Get(data);
        }
        // Never returns null, so callers only need to test for an empty string.
        return message == null ? string.Empty : message.ToString();
    }

    protected void ShowGenericFeedback(IDictionary data)
    {
        string message = GetMessageFromPayload(data);
        // An empty alert means nothing is shown.
        if (message != null && message.Length > 0)
        {
            UnityService<FeedbackManager>.Instance.AddPushNotificationFeedback(message);
        }
    }

    protected void ShowInviteFeedback(IDictionary data)
    {
        // Runs when the friends-list request completes and expects prev_results[0].Value to be the
        // object array built in RetrieveFriendList, whose first item is the request.
        DeferredAction.Action daction = new DeferredAction.Action((prev_results, result) =>
        {
            var query_results = prev_results[0].Value as object[];
            var request = query_results[0] as GetFriendsRequest;
            var list = request.RequestFriendsList;
            var opponent = GetOpponent(data, list);
            // An opponent who is neither the active player nor in the friends list gets no
            // feedback; without an alert the overload taking only the opponent is used.
            if (opponent != null)
            {
                string message = GetMessageFromPayload(data);
                if (string.IsNullOrEmpty(message))
                {
                    UnityService<FeedbackManager>.Instance.AddVersusGameRequestedFeedback(opponent);
                }
                else
                {
                    UnityService<FeedbackManager>.Instance.AddVersusGameRequestedFeedback(opponent, message);
                }
            }
            // Finish is called whether or not feedback was added.
            result.Finish();
        });

        RetrieveFriendList(daction);
    }

    protected void ShowMatchNextTurnFeedback(IDictionary data)
    {
        // Without an "opponentID" no player request is sent and no feedback is shown.
        var opponentId = DictionaryExtensions.GetIDictionaryString(data, "opponentID", string.Empty);
        {
            if (!string.IsNullOrEmpty(opponentId))
            {
                // RetrievePlayerInfo runs this only on a Succeeded result, so a failed lookup
                // produces no feedback.
                DeferredAction.Action daction = new DeferredAction.Action((prev_results, result) =>
                {
                    var query_results = prev_results[0].Value as object[];
                    var request = query_results[0] as FetchPlayerInfoRequest;
                    var opponent = request.ResponsePlayer;
                    if (opponent != null)
                    {
                        string message = GetMessageFromPayload(data);
                        if (string.IsNullOrEmpty(message))
                        {
                            UnityService<FeedbackManager>.Instance.AddVersusGameYourTurnFeedback(opponent);
                        }
                        else
                        {
                            UnityService<FeedbackManager>.Instance.AddVersusGameYourTurnFeedback(opponent, message);
                        }
                    }
                    result.Finish();
                });

                RetrievePlayerInfo(daction, opponentId);
            }
        }
    }

    /// <summary>
    /// Follows the same request-then-feedback flow as next-turn feedback but adds ranked match
    /// feedback.
    /// </summary>
    public void ShowRankedFinishFeedback(IDictionary data)
    {
        var opponentId = DictionaryExtensions.GetIDictionaryString(data, "opponentID", string.Empty);
        {
            if (!string.IsNullOrEmpty(opponentId))
            {
                DeferredAction.Action daction = new DeferredAction.Action((prev_results, result) =>
                {
                    var query_results = prev_results[0].Value as object[];
                    var request = query_results[0] as FetchPlayerInfoRequest;
                    var opponent = request.ResponsePlayer;
                    if (opponent != null)
                    {
                        string message = GetMessageFromPayload(data);
                        if (string.IsNullOrEmpty(message))
                        {
                            UnityService<FeedbackManager>.Instance.AddRankedMatchCompleteFeedback(opponent);
                        }
                        else
                        {
                            UnityService<FeedbackManager>.Instance.AddRankedMatchCompleteFeedback(opponent, message);
                        }
                    }
                    result.Finish();
                });

                RetrievePlayerInfo(daction, opponentId);
            }
        }
    }

    /// <summary>
    /// Feedback needs both an opponent found via GetOpponent and a numeric "score" entry.
    /// </summary>
    public void ShowFriendlyFinishFeedback(IDictionary data)
    {
        DeferredAction.Action daction = new DeferredAction.Action((prev_results, result) =>
        {
            var query_results = prev_results[0].Value as object[];
            var request = query_results[0] as GetFriendsRequest;
            var list = request.RequestFriendsList;
            var opponent = GetOpponent(data, list);
            var score = GetScore(data);
            if ((opponent != null) && score != null)
            {
                string message = GetMessageFromPayload(data);
                if (string.IsNullOrEmpty(message))
                {
                    UnityService<FeedbackManager>.Instance.AddFriendlyMatchCompleteFeedback(opponent, score.Value);
                }
                else
                {
                    UnityService<FeedbackManager>.Instance.AddRankedMatchCompleteFeedback(opponent, message);
                }
            }
        });

        RetrieveFriendList(daction);
    }

    protected int? GetScore(IDictionary data)
    {
        var selector = new DictionarySelector("score");
        // The score must be a string; Convert.ToInt32 parses it, so "42" gives 42, while "4x" or
        // text beyond int range throws and is turned into null.
        var score = selector.Get(data) as string;
        if (score == null)
        {
            return null;
        }

        try
        {
            return System.Convert.ToInt32(score);
        }
        catch (Exception)
        {
            return null;
        }
    }

    protected WWWPlayer.Player GetOpponent(IDictionary data, WWWPlayer.FriendsList list)
    {
        var selector = new DictionarySelector("opponentID");
        var opponentID = selector.Get(data) as string;

        // The active player is checked first, so a payload naming the local player resolves
        // without using the friends list.
        WWWPlayer.Player player = UnityService<PersistentManager>.Instance.Players.ActivePlayer;
        if (opponentID == player.Id)
        {
            return player;
        }

        if ((list.Result == null) || (list.Result.Count == 0))
        {
            return null;
        }

        // A match is returned as a new Player carrying only the friend's Id, Name and
        // AvatarImageUrl.
        var found = list.Result.Find(friend => friend.Id == opponentID);
        if (found == null)
        {
            return null;
        }

        var opponent = new WWWPlayer.Player()
        {
            Id = found.Id,
            Name = found.Name,
            AvatarImageUrl = found.AvatarImageUrl
        };

        return opponent;
    }

    /// <summary>
    /// The deferred action runs whatever the request result is, unlike RetrievePlayerInfo, which
    /// runs it only on Succeeded.
    /// </summary>
    protected void RetrieveFriendList(DeferredAction.Action daction)
    {
        var request = new GetFriendsRequest();
        request.SetupRequest(ProfileName.PlayerScore);
        // The completed request is wrapped as the first item of an object array, the shape the
        // deferred actions read back.
        request.OnCompleted += (result, request2) =>
        {
            daction.Execute(new object[] { request2 });
        };
        // Commit hands the request to WWWManager; the result arrives only through OnCompleted.
        UnityService<WWWManager>.Instance.Commit(request);
    }

    protected void RetrievePlayerInfo(DeferredAction.Action daction, string opponentId)
    {
        var request = new FetchPlayerInfoRequest();
        request.SetupRequest(opponentId);
        request.OnCompleted += (result, request2) =>
        {
            if(result == RequestResult.Succeeded)
                daction.Execute(new object[] { request2 });
        };
        UnityService<WWWManager>.Instance.Commit(request);
    }

    protected string GetPlayerName(WWWPlayer.Player player)
    {
        return player.Name;
    }

    /// <summary>
    /// A missing "event" yields BadgeCategory.None; a non-string value passes null to
    /// StringToCategory.
    /// </summary>
    protected BadgeCategory ParsePayload(IDictionary data)
    {
        var category = _categoryPayloadSelector.Get(data);
        if (null != category)
        {
            var stringCategory = category as string;
            return MenuBadgeManager.StringToCategory(stringCategory);
        }
        return BadgeCategory.None;
    }

    /// <summary>
    /// Badge first, then feedback; the version-aware subclass overrides this to reroute some
    /// badges.
    /// </summary>
    public virtual void NotifyFromPayload(IDictionary data)
    {
        var category = ParsePayload(data);

        UnityService<MenuBadgeManager>.Instance.AddNewBadge(category, data);

        ShowFeedback(data);
    }
}
