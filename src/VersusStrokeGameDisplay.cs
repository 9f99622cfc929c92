using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The score card of one stroke match in the versus main menu: the two players, a line per hole
/// with each player's golf score and points, the totals, the match status, and the buttons the
/// match's state allows (join, decline, play, leave, finish), which call back the menu.
/// </summary>
public class VersusStrokeGameDisplay : MonoBehaviour
{
	public UILabel Player1NameLabel;
	public UILabel Player2NameLabel;
	public UILabel StatusLabel;
	public UIGrid ResultGrid;
	public VersusStrokesLevelResultLine ResultLinePrefab;
	public VersusStrokesLevelResultLine TotalLine;

	public GameObject JoinButton;
	public GameObject DeclineButton;
	public GameObject PlayButton;
	public GameObject LeaveButton;
	public GameObject FinishButton;

	private readonly List<VersusStrokesLevelResultLine> _resultLines = new List<VersusStrokesLevelResultLine>();
	private string _matchId = string.Empty;
	private Transform _cachedTransform;

	public Transform CachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	/// <summary>
	/// Empties the card and hides its buttons.
	/// </summary>
	public void ClearDisplay()
	{
		foreach (VersusStrokesLevelResultLine line in _resultLines)
		{
			Destroy(line.gameObject);
		}
		_resultLines.Clear();
		_matchId = string.Empty;
		Player1NameLabel.text = string.Empty;
		Player2NameLabel.text = string.Empty;
		StatusLabel.text = string.Empty;
		ClearLine(TotalLine, string.Empty);
		ResetButtons();
	}

	public void ResetButtons()
	{
		JoinButton.SetActive(false);
		DeclineButton.SetActive(false);
		PlayButton.SetActive(false);
		LeaveButton.SetActive(false);
		FinishButton.SetActive(false);
	}

	/// <summary>
	/// Fills the card from the match: a line per hole of the round, the leader of each played hole
	/// coloured (lower golf score, then more points), and the totals.
	/// </summary>
	public void UpdateGameData(WWWPlayer.TurnBasedMatch match, bool afterGameplay, bool updateButtons = true)
	{
		ClearDisplay();
		_matchId = match.Id;
		string player1Id = match.GetPlayer1Id();
		string player2Id = match.GetPlayer2Id();
		Player1NameLabel.text = match.GetPlayer1Name();
		Player2NameLabel.text = match.GetPlayer2Name();
		StatusLabel.text = UnityService<TurnBasedMatchManager>.Instance.GetMatchStatusString(match.Id);

		WWWPlayer.TurnBasedMatchFullGameData data = match.Data.Data;
		for (int i = 0; i < match.CustomData.LevelsToPlay.Count; i++)
		{
			int level = match.CustomData.LevelsToPlay[i];
			VersusStrokesLevelResultLine line = Instantiate(ResultLinePrefab) as VersusStrokesLevelResultLine;
			line.transform.parent = ResultGrid.transform;
			line.transform.localScale = Vector3.one;
			line.transform.localPosition = Vector3.zero;
			ClearLine(line, (i + 1).ToString());
			WWWPlayer.TurnBasedMatchTurnResultData p1 = data.TurnData.Find(x => x.PlayerId == player1Id && x.LevelNumber == level);
			WWWPlayer.TurnBasedMatchTurnResultData p2 = data.TurnData.Find(x => x.PlayerId == player2Id && x.LevelNumber == level);
			if (p1 != null)
			{
				line.P1ScoreLabel.text = UnityService<ScoreManager>.Instance.GetGolfScoreStr(level, p1.Strokes);
				line.P1PointsLabel.text = p1.Points.ToString();
			}
			if (p2 != null)
			{
				line.P2ScoreLabel.text = UnityService<ScoreManager>.Instance.GetGolfScoreStr(level, p2.Strokes);
				line.P2PointsLabel.text = p2.Points.ToString();
			}
			if (p1 != null && p2 != null && (p1.Strokes != p2.Strokes || p1.Points != p2.Points))
			{
				line.UpdateLeadingInformations(p1.Strokes < p2.Strokes || (p1.Strokes == p2.Strokes && p1.Points > p2.Points));
			}
			_resultLines.Add(line);
		}
		ResultGrid.repositionNow = true;

		TotalLine.P1ScoreLabel.text = data.GetGolfScoreStringForPlayerId(player1Id);
		TotalLine.P1PointsLabel.text = data.GetGolfPointsStringForPlayerId(player1Id);
		TotalLine.P2ScoreLabel.text = data.GetGolfScoreStringForPlayerId(player2Id);
		TotalLine.P2PointsLabel.text = data.GetGolfPointsStringForPlayerId(player2Id);

		if (updateButtons)
		{
			UpdateButtons(match, afterGameplay);
		}
	}

	/// <summary>
	/// Shows the buttons of the match's state: join and decline an invitation, play on the
	/// player's turn (not right after the turn was played), leave a running match, finish an
	/// ended one.
	/// </summary>
	public void UpdateButtons(WWWPlayer.TurnBasedMatch match, bool afterGameplay)
	{
		ResetButtons();
		switch (UnityService<TurnBasedMatchManager>.Instance.GetMatchState(match.Id))
		{
			case TurnBasedMatchManager.MatchState.IAmInvited:
				JoinButton.SetActive(true);
				DeclineButton.SetActive(true);
				break;

			case TurnBasedMatchManager.MatchState.MyTurn:
				PlayButton.SetActive(!afterGameplay);
				LeaveButton.SetActive(true);
				break;

			case TurnBasedMatchManager.MatchState.NotMyTurn:
			case TurnBasedMatchManager.MatchState.WaitingForJoin:
			case TurnBasedMatchManager.MatchState.AllJoinedNotStarted:
				LeaveButton.SetActive(true);
				break;

			case TurnBasedMatchManager.MatchState.GameComplete:
			case TurnBasedMatchManager.MatchState.OpponentDeclined:
			case TurnBasedMatchManager.MatchState.OpponentLeft:
			case TurnBasedMatchManager.MatchState.OpponentTimedOut:
			case TurnBasedMatchManager.MatchState.ITimedOut:
				FinishButton.SetActive(true);
				break;
		}
	}

	private static void ClearLine(VersusStrokesLevelResultLine line, string levelText)
	{
		line.LevelNumLabel.text = levelText;
		line.P1ScoreLabel.text = "-";
		line.P1PointsLabel.text = "-";
		line.P2ScoreLabel.text = "-";
		line.P2PointsLabel.text = "-";
	}

	#region Buttons
	private void OnJoinClicked()
	{
		FindObjectOfType<VersusMainMenu>().OnJoinGameSelected(UnityService<TurnBasedMatchManager>.Instance.GetSlotNumFromMatchId(_matchId));
	}

	private void OnDeclineClicked()
	{
		FindObjectOfType<VersusMainMenu>().OnDeclineGameSelected();
	}

	private void OnPlayClicked()
	{
		FindObjectOfType<VersusMainMenu>().OnPlayGameSelected();
	}

	private void OnLeaveClicked()
	{
		FindObjectOfType<VersusMainMenu>().OnLeaveGameSelected();
	}

	private void OnFinishClicked()
	{
		FindObjectOfType<VersusMainMenu>().OnFinishGameSelected();
	}
	#endregion
}
