using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one match's per-hole and total scores and the actions allowed in its current state.
/// </summary>
public class VersusGameDetailsMenu : MonoBehaviour
{
    private static VersusGameDetailsMenu _instance = null;

    public VersusStrokesLevelResultLine ResultSlot;
    public Color LeadingColor;
    public VersusStrokesLevelResultLine TotalResultSlot;
    public VersusGameDataSlot VersusGameData;
    public UIDraggablePanel HolesResultPanel;
    public UIGrid HolesResultGrid;
    public UILabel P1NameLabel;
    public UILabel P2NameLabel;
    public GameObject CancelButton;
    public GameObject DeclineButton;
    public GameObject PlayButton;
    public GameObject AcceptButton;
    public GameObject DoneButton;
    public GameObject GiveUpButton;

    private VersusBettingMenu _owner;
    WWWPlayer.TurnBasedMatch _currentMatch = null;
    VersusStrokesLevelResultLine _totalHolesResult;
    List<VersusStrokesLevelResultLine> _holesResult = new List<VersusStrokesLevelResultLine>();

    public static VersusGameDetailsMenu Instance { get { return _instance; } }
    public VersusBettingMenu Owner { get { return _owner; } set { _owner = value; } }
    public WWWPlayer.TurnBasedMatch CurrentMatch { get { return _currentMatch; } set { _currentMatch = value; } }
    

    public void Init(string matchId)
    {
        // Instance points to the most recently initialised details menu.
        _instance = this;
        _currentMatch = UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId);
        WWWPlayer.TurnBasedMatchFullGameTurnDataSorted turnData = _currentMatch.Data.Data.GetSortedTurnData();
        TurnBasedMatchManager.MatchState matchState = UnityService<TurnBasedMatchManager>.Instance.GetMatchState(matchId);
        bool hasReceivedVersusReward = UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasReceivedVersusReward(matchId);

        this.VersusGameData.Init(ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(_currentMatch.GameTypeId), _currentMatch);
        this.AcceptButton.SetActive(matchState == TurnBasedMatchManager.MatchState.IAmInvited);
        this.DeclineButton.SetActive(matchState == TurnBasedMatchManager.MatchState.IAmInvited);
        // Done appears for a finished match only after its versus reward was received; before
        // that, Play is shown so the reward can be collected.
        this.DoneButton.SetActive((matchState == TurnBasedMatchManager.MatchState.GameComplete && hasReceivedVersusReward) || matchState == TurnBasedMatchManager.MatchState.OpponentTimedOut || matchState == TurnBasedMatchManager.MatchState.OpponentLeft || matchState == TurnBasedMatchManager.MatchState.ITimedOut);
        this.PlayButton.SetActive(matchState == TurnBasedMatchManager.MatchState.MyTurn || (matchState == TurnBasedMatchManager.MatchState.GameComplete && !hasReceivedVersusReward));
        this.GiveUpButton.SetActive(matchState == TurnBasedMatchManager.MatchState.MyTurn || matchState == TurnBasedMatchManager.MatchState.NotMyTurn);
        // Depends on the two lines above having already set GiveUp and Done, so this line must
        // stay after them; Cancel shows only when neither is active and the player isn't invited.
        this.CancelButton.SetActive(matchState != TurnBasedMatchManager.MatchState.IAmInvited && !GiveUpButton.activeInHierarchy && !DoneButton.activeInHierarchy);

        string playerId = _currentMatch.GetPlayer1Id();
        string opponentId = _currentMatch.GetPlayer2Id();
        
        int level = 1;

        int? playerStroke = null;
        int playerPoints = 0;

        int? opponentStroke = null;
        int opponentPoints = 0;

        this.ClearHolesResult();
        foreach (int hole in _currentMatch.CustomData.LevelsToPlay)
        {
            VersusStrokesLevelResultLine result = Instantiate(this.ResultSlot) as VersusStrokesLevelResultLine;
            // Per-hole values are reset so a hole with no turn data doesn't inherit the previous
            // hole's strokes or points.
            playerStroke = null;
            playerPoints = 0;
            opponentStroke = null;
            opponentPoints = 0;

            Transform transf = result.transform;
            transf.parent = this.HolesResultGrid.transform;
            transf.localScale = Vector3.one;
            transf.localPosition = Vector3.zero;

            // Any key other than player 1's id is treated as the opponent.
            foreach (string key in turnData.FullGameTurnDataDict.Keys)
            {
                WWWPlayer.TurnBasedMatchTurnResultData data = turnData.FullGameTurnDataDict[key].Find(item => item.LevelNumber == hole);

                if (data != null)
                {
                    if (key == playerId)
                    {
                        playerStroke = UnityService<ScoreManager>.Instance.GetGolfScore(data.LevelNumber, data.Strokes);
                        playerPoints = data.Points;
                        result.P1ScoreLabel.text = UnityService<ScoreManager>.Instance.GetGolfScoreStr(data.LevelNumber, data.Strokes);
                        result.P1PointsLabel.text = data.Points.ToString();
                    }
                    else
                    {
                        opponentStroke = UnityService<ScoreManager>.Instance.GetGolfScore(data.LevelNumber, data.Strokes);
                        opponentPoints = data.Points;
                        result.P2ScoreLabel.text = UnityService<ScoreManager>.Instance.GetGolfScoreStr(data.LevelNumber, data.Strokes);
                        result.P2PointsLabel.text = data.Points.ToString();
                    }
                }
            }

            if (playerStroke.HasValue && opponentStroke.HasValue)
            {
                // A lower stroke score leads; on equal strokes, more points leads. Equal strokes
                // and points highlight neither side.
                if (playerStroke.Value < opponentStroke.Value || (playerStroke.Value == opponentStroke.Value && playerPoints > opponentPoints))
                {
                    result.P1ScoreLabel.color = this.LeadingColor;
                    result.P1PointsLabel.color = this.LeadingColor;
                }
                else if (opponentStroke.Value < playerStroke.Value || (opponentStroke.Value == playerStroke.Value && opponentPoints > playerPoints))
                {
                    result.P2ScoreLabel.color = this.LeadingColor;
                    result.P2PointsLabel.color = this.LeadingColor;
                }
            }

            // The label is the display order (1, 2, 3), not the hole number from LevelsToPlay.
            result.LevelNumLabel.text = level.ToString();
            level++;
            _holesResult.Add(result);
        }

        // With exactly three holes the total goes in an extra grid row, and the fixed
        // TotalResultSlot is hidden. Otherwise the fixed slot set by ClearHolesResult stays the
        // total row.
        if (_currentMatch.CustomData.LevelsToPlay.Count == 3)
        {
            VersusStrokesLevelResultLine result = Instantiate(this.ResultSlot) as VersusStrokesLevelResultLine;
            Transform transf = result.transform;
            transf.parent = this.HolesResultGrid.transform;
            transf.localScale = Vector3.one;
            transf.localPosition = Vector3.zero;
            result.LevelNumLabel.text = Localization.instance.Get("id_versus_total");
            this._totalHolesResult = result;
            this._holesResult.Add(result);
            this.TotalResultSlot.gameObject.SetActive(false);
        }

        // A single-hole match hides the total row.
        this._totalHolesResult.gameObject.SetActive(_currentMatch.CustomData.LevelsToPlay.Count > 1);
        this.HolesResultGrid.Reposition();
        this.HolesResultPanel.ResetPosition();

        this._totalHolesResult.P1ScoreLabel.text = _currentMatch.Data.Data.GetGolfScoreStringForPlayerId(playerId);
        this._totalHolesResult.P1PointsLabel.text = _currentMatch.Data.Data.GetGolfPointsStringForPlayerId(playerId);
        this._totalHolesResult.P2ScoreLabel.text = _currentMatch.Data.Data.GetGolfScoreStringForPlayerId(opponentId);
        this._totalHolesResult.P2PointsLabel.text = _currentMatch.Data.Data.GetGolfPointsStringForPlayerId(opponentId);

        // The winner is highlighted only once the opponent has turn data.
        if (_currentMatch.Data.Data.GetSortedTurnData().FullGameTurnDataDict.ContainsKey(opponentId))
        {
            TurnBasedMatchManager.TurnBasedMatchWinning winning = UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(_currentMatch.Id);

            bool IsPlayer1 = playerId == WWWCache.Instance.LoginUserId;
            // The winning state is relative to the logged-in user, so it is flipped when that user
            // is not player 1.
            if ((winning == TurnBasedMatchManager.TurnBasedMatchWinning.Winning && IsPlayer1) || (winning == TurnBasedMatchManager.TurnBasedMatchWinning.Losing && !IsPlayer1))
            {
                this._totalHolesResult.P1ScoreLabel.color = this.LeadingColor;
                this._totalHolesResult.P1PointsLabel.color = this.LeadingColor;
            }
            else if ((winning == TurnBasedMatchManager.TurnBasedMatchWinning.Losing && IsPlayer1) || (winning == TurnBasedMatchManager.TurnBasedMatchWinning.Winning && !IsPlayer1))
            {
                this._totalHolesResult.P2ScoreLabel.color = this.LeadingColor;
                this._totalHolesResult.P2PointsLabel.color = this.LeadingColor;
            }
        }
    }
    
    void ClearHolesResult()
    {
        foreach (VersusStrokesLevelResultLine item in _holesResult)
        {
            Destroy(item.gameObject);
        }

        _holesResult.Clear();
        // Resets the total row to the fixed slot; Init replaces it only for three-hole matches.
        _totalHolesResult = this.TotalResultSlot;
        this.HolesResultPanel.ResetPosition();
    }   

    void OnCancelSelected()
    {
        // A declined match is cancelled without asking; any other state asks for confirmation
        // first.
        if (UnityService<TurnBasedMatchManager>.Instance.GetMatchState(_currentMatch.Id) == TurnBasedMatchManager.MatchState.OpponentDeclined)
        {
            Owner.CancelMatch(_currentMatch.Id);
        }
        else
        {
            MessagePopup.Instance.Show(Localization.instance.Get("id_versus_cancel_game_question"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), this.CancelPopupCallback);
        }
    }

    void OnDeclineSelected()
    {
        Owner.DeclineMatch(_currentMatch.Id);
    }

    void OnPlaySelected()
    {
        Owner.PlayMatch(_currentMatch.Id);
    }

    void OnAcceptSelected()
    {
        Owner.AcceptMatch(_currentMatch.Id);
    }

    public void OnDoneSelected()
    {
        Owner.DoneMatch(_currentMatch.Id);
    }

    public void OnGiveUpSelected()
    {
        MessagePopup.Instance.Show(Localization.instance.Get("id_versus_cancel_game_question"), Localization.instance.Get("id_common_yes"), Localization.instance.Get("id_common_no"), this.GiveUpPopupCallback);
    }

    public void CancelPopupCallback(int buttonIndex, string buttonText)
    {
        // Index 0 is the "yes" button, given first in the Show call.
        if (buttonIndex == 0)
        {
            Owner.CancelMatch(_currentMatch.Id);
        }
    }

    public void GiveUpPopupCallback(int buttonIndex, string buttonText)
    {
        if (buttonIndex == 0)
        {
            Owner.GiveUpMatch(_currentMatch.Id);
        }
    }
}
