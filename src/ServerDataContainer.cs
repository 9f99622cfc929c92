/*
 * Fetches a turn-based match's data from the server, matches it to a match the
 * TurnBasedMatchManager already holds, and turns the logged-in player's turn results into a
 * ResponseData summary for TickerController. GetMatchData commits the request. On completion,
 * OnGetMatchDataCompleted chooses the match id, and OnMatchDataReceived looks that match up, reads
 * or sums the player's points and par offsets, and, for single-level matches, names the result
 * through GetFinalScore. The manager's match list is re-read on every completion and kept in
 * _turnBasedMatches.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ServerDataContainer
{
    /// <summary>
    /// Created on first access through Instance, with no locking.
    /// </summary>
    private static ServerDataContainer instance;

    #region Requests

    private List<WWWPlayer.TurnBasedMatch> _turnBasedMatches;

    #endregion

    public static ServerDataContainer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ServerDataContainer();
            }
            return instance;
        }
    }

    /// <summary>
    /// The optional callback runs after OnGetMatchDataCompleted whatever the request result, so
    /// callers are notified on failure too.
    /// </summary>
    public void GetMatchData(string id,Action callback = null)
    {
        var req = new OVOGetMatchDataRequest();
        req.SetupRequest(id);
        req.OnCompleted += (result, request) =>
        {
            OnGetMatchDataCompleted(result, request);
            if(callback != null)
            {
                callback();
            }
        };

        UnityService<WWWManager>.Instance.Commit(req);
    }

    /// <summary>
    /// Returns the index of the first match in the manager's list whose Id equals matchId, or -1
    /// when none does.
    /// </summary>
    private int GetSlotNumFromMatchId(string matchId)
    {
        for (int i = 0; i < UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Count; ++i)
            if (UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches[i].Id == matchId)
                return i;
        return -1;
    }

    private void OnGetMatchDataCompleted(RequestResult result, OVOGetMatchDataRequest request)
    {
        if (result == RequestResult.Succeeded)
        {
            int match = GetSlotNumFromMatchId(request.RequestedMatchId);
            var turnBasedMatchGameDataContainer = request.RequestTurnBasedMatchDataContainer;


            // Read fresh on each completion. When the list is empty, nothing is reported for this
            // response.
            _turnBasedMatches = UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches;
            if (_turnBasedMatches.Count > 0)
            {
                // A match id carried in the container takes precedence. Failing that, friendly
                // matches are keyed by the requested id.
                if (match != -1 && !string.IsNullOrEmpty(request.RequestTurnBasedMatchDataContainer.IdMatch))
                {
                    OnMatchDataReceived(request.RequestTurnBasedMatchDataContainer, turnBasedMatchGameDataContainer.IdMatch);
                }
                else
                if (match != -1 && _turnBasedMatches.Count > match && _turnBasedMatches[match].IsFriendlyMatch())
                    OnMatchDataReceived(turnBasedMatchGameDataContainer, request.RequestedMatchId);
                else
                    OnMatchDataReceived(request.RequestTurnBasedMatchDataContainer, turnBasedMatchGameDataContainer.IdMatch);
            }
        }

    }

    /// <summary>
    /// Returns silently when no held match has this id. The number of levels configured for the
    /// match's game type chooses the single-hole or multi-hole path.
    /// </summary>
    private void OnMatchDataReceived(WWWPlayer.TurnBasedMatchGameDataContainer _requestTurnBasedMatchDataContainer, string matchID)
    {
        var item = UnityService<TurnBasedMatchManager>.Instance.TurnBasedMatches.Find(t => t.Id == matchID);
        if (item == null)
            return;
        List<int> levelsForMatch = UnityService<TurnBasedMatchManager>.Instance.GetLevelsForMatch(ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetHoleSettingsForGameType(item.GameTypeId));

        ResponseData responseData = new ResponseData();
        responseData.matchID = matchID;
        // Empty when the logged-in user is not among the match's players. Then no turn data
        // matches, and the summary is still sent carrying only matchID.
        string ownerID = GetMatchOwnerPlayerId(item.PlayersStatus);
        // With no turn data at all, SetMatchData is not called.
        if (_requestTurnBasedMatchDataContainer.Data.TurnData.Count > 0)
        {
            

            // Uses only the owner's first turn entry.
            if (levelsForMatch.Count == 1)
            {
                WWWPlayer.TurnBasedMatchTurnResultData turnDataResults = _requestTurnBasedMatchDataContainer.Data.TurnData.FirstOrDefault(t => t.PlayerId.Equals(ownerID));
                if (turnDataResults != null)
                {

                    responseData.points = turnDataResults.Points;
                    responseData.isMultipleHoles = false;
                    // A positive value gets a '+' prefix and zero or negative values print as they
                    // are: 2 gives "+2", 0 gives "0", -1 gives "-1".
                    int count = UnityService<ScoreManager>.Instance.GetGolfScore(turnDataResults.LevelNumber, turnDataResults.Strokes);
                    if (count > 0)
                        responseData.fromParForLevel = "+" + count.ToString();
                    else
                        responseData.fromParForLevel = count.ToString();
                    responseData.score = GetFinalScore(turnDataResults, count);
                }
            }
            if (levelsForMatch.Count > 1)
            {

                // Multi-hole matches add up points and per-level GetGolfScore values over every
                // owner turn. For example, levels scoring +1 and -2 total -1, giving "-1".
                var turnDataResults = _requestTurnBasedMatchDataContainer.Data.TurnData.Where(t => t.PlayerId.Equals(ownerID)); 
                if (turnDataResults.Count() > 0)
                {
                    responseData.points = turnDataResults.Select(t => t.Points).Sum();

                    responseData.isMultipleHoles = true;
                    int count = 0;
                    int totalNosLevels = _requestTurnBasedMatchDataContainer.Data.TurnData.Count;
                    foreach (var data in turnDataResults)
                        count += UnityService<ScoreManager>.Instance.GetGolfScore(data.LevelNumber, data.Strokes);
                    if (count > 0)
                        responseData.fromParForLevel = "+" + count.ToString();
                    else
                        responseData.fromParForLevel = count.ToString();
                    // Multi-hole games get no named title, because score repeats the signed total.
                    responseData.score = responseData.fromParForLevel;
                }
            }
            TickerController.Instance.SetMatchData(responseData);
            
        }
    }

    /// <summary>
    /// Scans the players for the id equal to WWWCache.Instance.LoginUserId and returns that id, or
    /// string.Empty when it is absent.
    /// </summary>
    public string GetMatchOwnerPlayerId(IEnumerable<WWWPlayer.TurnBasedPlayerStatus> PlayersStatus)
    {
        foreach (WWWPlayer.TurnBasedPlayerStatus playerStatus in PlayersStatus)
        {
            if (playerStatus.IdPlayer.Equals(WWWCache.Instance.LoginUserId))
            {
                return playerStatus.IdPlayer;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Strokes == 1 is checked first, so a hole-in-one overrides any par-based name.
    /// </summary>
    private string GetFinalScore(WWWPlayer.TurnBasedMatchTurnResultData turnData ,int count)
    {
        //1 Hole Game Only
        string title = string.Empty;
        if (turnData.Strokes == 1)
        {
            title = "HoleInOne";
        }
        else
        {
            // Offsets from -3 to 3 map to named titles. Anything outside that range falls to a
            // signed number, so 5 gives "+5" and -4 gives "-4".
            switch (count)
            {
                case -3:
                    title = "Albatross";
                    break;

                case -2:
                    title = "Eagle";
                    break;

                case -1:
                    title = "Birdie";
                    break;

                case 0:
                    title = "Par";
                    break;

                case 1:
                    title = "Bogey";
                    break;

                case 2:
                    title = "DoubleBogey";
                    break;

                case 3:
                    title = "TripleBogey";
                    break;

                default:
                    if (count > 0)
                        title = "+" + count.ToString();
                    else
                        title = count.ToString();
                    break;
            }
        }
        Debug.Log("<color=cyan>Title_ : " + title + "</color>");
        return title;
    }
}


/// <summary>
/// Summary passed to TickerController.SetMatchData. Fields not reached by OnMatchDataReceived keep
/// their defaults.
/// </summary>
public class ResponseData
{
    public string score;
    public int points;
    public bool isMultipleHoles;
    public string fromParForLevel;
    public string matchID;
}
