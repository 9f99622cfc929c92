/*
 * Runs the results screen shown after a hole of a turn-based versus golf match, and steps the
 * player through the screens that follow it. Awake shows only the results panel and calls
 * ProcessVersusTally. That method settles the match state for this turn, submits or queues the
 * turn, and picks a ContinueMode. It then calls InitResultsCard, which fills both players' labels,
 * marks the hole and match leader, grants the versus reward when the match is over, posts
 * leaderboard scores and resolves ranked progress. Each tap on continue goes through
 * OnContinueSelected, which branches on _continueMode. The reward and medal steps fade panels with
 * HOTween, and their callbacks set the next mode and re-enable the continue button. _continueMode,
 * _bettingReward, _timedOutDuringTurn and the rank and ball fields are written during the tally
 * and read by these later steps.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class EndOfHoleResultMenu : MonoBehaviour
{
	/// <summary>
	/// The integer value of each member is used as an index into the two-element position arrays
	/// below, so Small reads index 0 and Large reads index 1.
	/// </summary>
	private enum BackgroundDisplay
	{
		Small,
		Large
	}

	/// <summary>
	/// Chooses what OnContinueSelected does on the next tap. ProcessVersusTally sets it first, and
	/// the reward and medal callbacks move it on to the next step.
	/// </summary>
	private enum ContinueMode
	{
		ReturnToMenu,
		ProceedToPlayTurn,
		ProceedToPresentReward,
		ProceedToResolveRank
	}

	/// <summary>
	/// OldRank (0) and NewRank (1) match the slots of _rankMedalMaterials filled in
	/// ProcessEndOfRankedMatch, and COUNT equals that array's length of 2.
	/// </summary>
	public enum RankedMedalState
	{
		OldRank,
		NewRank,
		COUNT
	}

	/// <summary>
	/// Applied to the score and points labels of whoever leads the current hole, and to the total
	/// labels of whoever leads the whole match.
	/// </summary>
	public Color LeadingColor;

	public UILabel VersusTitleLabel;

	public UILabel VSLabel;

	public UIPanel GameResultsPanel;

	public UIPanel GameBettingRewardPanel;

	public UIPanel GameMedalPanel;

	public UILabel P1NameLabel;

	public UILabel P1PointsLabel;

	public UILabel P1ScoreLabel;

	public UILabel P1TotalPointsLabel;

	public UILabel P1TotalScoreLabel;

	public UILabel P1RankLabel;

	public UILabel P2NameLabel;

	public UILabel P2PointsLabel;

	public UILabel P2ScoreLabel;

	public UILabel P2TotalPointsLabel;

	public UILabel P2TotalScoreLabel;

	public UILabel P2RankLabel;

	public UILabel HoleNumberLabel;

	public UISprite P1MedalSprite;

	public UISprite P1WinHightlight;

	public UISprite P2MedalSprite;

	public UISprite P2WinHighlight;

	public WebImageDisplay P1Avatar;

	public WebImageDisplay P2Avatar;

	/// <summary>
	/// Passed to BindNameLabel for both avatars, so both name labels share the same width limit.
	/// </summary>
	public float MaxNamePixelWidth = 230f;

	public ParticleSystem P1AvatarGlowFX;

	public ParticleSystem P2AvatarGlowFX;

	public GameObject P1LeadingObject;

	public GameObject P2LeadingObject;

	public GameObject GameWinWidget;

	public GameObject GameLoseWidget;

	public GameObject GameTiedWidget;

	public UIButtonMessage ContinueButtonMessage;

	public UILabel RankedProgressionMessage;

	public UILabel BettingMessageLabel;

	public UILabel BettingRewardLabel;

	public GameObject BettingRewardFX;

	public GameObject SmallWindowsBackground;

	public GameObject LargeWindowsBackground;

	public GameObject TapToContinue;

	public GameObject TitleTab;

	public GameObject PlayersHeader;

	public GameObject CurrentHoleRow;

	public GameObject ScoreCard;

	public GameObject TotalRow;

	public VersusStrokesLevelResultLine ResultSlot;

	public UIGrid HolesResultGrid;

	public FacebookShareButton FbButton;

	/// <summary>
	/// Added to the TapToContinue position to place FbSharedButtons[0] each time the layout
	/// changes.
	/// </summary>
	public Vector3 FbBtnOffset;

	/// <summary>
	/// Indexed at 0 and 1 in ProcessVersusTally and at 0 in ChangeBackgroundDisplay, so at least
	/// two buttons must be assigned.
	/// </summary>
	public FacebookShareButton[] FbSharedButtons;

	/// <summary>
	/// This array and the Y arrays below each hold two entries, [Small, Large], indexed by
	/// BackgroundDisplay. For example, Large puts TapToContinue at y = -325. Removing an entry
	/// would throw when that layout is applied.
	/// </summary>
	public int[] TapToContinueY = new int[2] { -185, -325 };

	public int[] TitleTabY = new int[2] { 267, 427 };

	public int[] PlayersHeaderY = new int[2] { 125, 275 };

	public int[] CurrentHoleRowY = new int[2] { -35, 110 };

	public int[] ScoreCardY = new int[2] { 0, -50 };

	public int[] TotalRowY = new int[2] { -80, -200 };

	public int[] FBShareY = new int[2] { -155, -295 };

	/// <summary>
	/// Filled together with the three fields below through the out parameters of
	/// UpdateRankAndBalls. In SetRankedProgressionMessage a smaller rank number counts as a higher
	/// rank, and rank 1 counts as the top.
	/// </summary>
	private int _oldRankLevel;

	private int _newRankLevel;

	private int _oldBallCount;

	private int _newBallCount;

	/// <summary>
	/// Set only in the live-match branch of ProcessVersusTally. It then makes InitResultsCard
	/// ignore the live score and adds a timeout line to the ranked message.
	/// </summary>
	private bool _timedOutDuringTurn;

	/// <summary>
	/// Stays 0 unless InitResultsCard finds the match finished. A value of 0 or less skips the
	/// betting reward panel in OnHideResultsComplete.
	/// </summary>
	private int _bettingReward;

	private ContinueMode _continueMode;

	/// <summary>
	/// Lets OnReturnToMenu run only once, so repeated taps do not start the bonus jobs check again.
	/// Only Awake sets it back to true.
	/// </summary>
	private bool _enableInput = true;

	/// <summary>
	/// Collects the score card rows that DisplayScoreCard creates, one for each hole in the match.
	/// </summary>
	private List<VersusStrokesLevelResultLine> _holesResult = new List<VersusStrokesLevelResultLine>();

	/// <summary>
	/// Slot 0 holds the old rank medal and slot 1 the new one. A slot stays null, or keeps its
	/// earlier material, when the settings return an empty material name.
	/// </summary>
	private Material[] _rankMedalMaterials = new Material[2];

	public int OldRankLevel
	{
		get
		{
			return _oldRankLevel;
		}
	}

	public int NewRankLevel
	{
		get
		{
			return _newRankLevel;
		}
	}

	public int OldBallCount
	{
		get
		{
			return _oldBallCount;
		}
	}

	public int NewBallCount
	{
		get
		{
			return _newBallCount;
		}
	}

	/// <summary>
	/// Recomputed from the ranked settings on each read, so it follows the current value of
	/// _oldRankLevel.
	/// </summary>
	public int OldBallCollectionSize
	{
		get
		{
			return ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.GetBallCollectionSizeForRank(_oldRankLevel);
		}
	}

	/// <summary>
	/// SetRankedProgressionMessage compares this with _newBallCount to tell when a won ball fills
	/// the collection.
	/// </summary>
	public int NewBallCollectionSize
	{
		get
		{
			return ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.GetBallCollectionSizeForRank(_newRankLevel);
		}
	}

	public Material[] RankMedalMaterials
	{
		get
		{
			return _rankMedalMaterials;
		}
	}

	/// <summary>
	/// Starts with an empty delegate, so StartTurnOrLoadNextLevel can raise it without a null check
	/// even when nobody has subscribed.
	/// </summary>
	public event Action OnRestartHole = delegate
	{
	};

	/// <summary>
	/// The popup subscription is made before the tally runs and removed in OnDestroy. Only the
	/// results panel starts visible; the betting and medal panels are shown later by the fade
	/// callbacks.
	/// </summary>
	private void Awake()
	{
		_enableInput = true;
		UnityService<BonusJobsManager>.Instance.OnPopupSequenceCompleted += OnPopupSequenceCompleted;
		GameResultsPanel.gameObject.SetActive(true);
		GameBettingRewardPanel.gameObject.SetActive(false);
		GameMedalPanel.gameObject.SetActive(false);
		ProcessVersusTally();
	}

	private void OnDestroy()
	{
		// Without this the BonusJobsManager would keep a reference to this destroyed component
		// through the event.
		UnityService<BonusJobsManager>.Instance.OnPopupSequenceCompleted -= OnPopupSequenceCompleted;
	}

	/// <summary>
	/// Handles three cases: a replay of an earlier hole, a match with no Id yet (a ranked match not
	/// yet created on the server), and an existing live match.
	/// </summary>
	public void ProcessVersusTally()
	{
		// Both values are reset first, so calling this again does not carry over a timeout or mode
		// from an earlier run.
		_timedOutDuringTurn = false;
		_continueMode = ContinueMode.ReturnToMenu;
		int levelNumber = UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber;
		if (UnityService<TransientDataManager>.Instance.IsReplay())
		{
			// In a replay, if this player already has a result for the level and
			// GetNextLevelToPlay returns -1 (no level left), the reward is presented. Otherwise
			// another turn is played.
			if (UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.ContainsTurnResult(WWWCache.Instance.LoginUserId, levelNumber))
			{
				if (UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(WWWCache.Instance.LoginUserId) == -1)
				{
					_continueMode = ContinueMode.ProceedToPresentReward;
				}
				else
				{
					_continueMode = ContinueMode.ProceedToPlayTurn;
				}
			}
			else
			{
				_continueMode = ContinueMode.ProceedToPlayTurn;
			}
		}
		else if (string.IsNullOrEmpty(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.Id))
		{
			// With no match Id, a sunk ball packs this player's rank, compressed replay and turn
			// result into the match data. It then queues a pending create-ranked request and sends
			// it right away, and the screen returns to the menu.
			if (ManagerSingleton<SimulationStats>.Instance.BallIsSunk)
			{
				WWWPlayer.TurnBasedMatchFullGameData data = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.Data.Data;
				data.PlayerRankLevels.Add(UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankLevel);
				data.LastLevelReplayDeflatedInBase64 = ReplayDataUtils.GetDeflatedBase64(UnityService<TransientDataManager>.Instance.CurrentLevelReplay);
				data.AddTurnResult(WWWCache.Instance.LoginUserId, UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber, UnityService<ScoreManager>.Instance.ShotsForLevel, UnityService<ScoreManager>.Instance.PointsForLevel, UnityService<ScoreManager>.Instance.CurrentPointActions);
				WWWPlayer.TurnBasedMatchCreationData customData = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.CustomData;
				// Stamped with local time just before the request is queued.
				customData.CreationTimeStamp = DateTime.Now;
				UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.AddPendingCreateRankedRequest(WWWCache.Instance.LoginUserId, customData, data);
				UnityService<PersistentManager>.Instance.ProfilePendingNetworkRequests.SendCreateRankedRequest();
				_continueMode = ContinueMode.ReturnToMenu;
			}
			else
			{
				// A ball that was not sunk in a match without an Id goes straight to the reward
				// path. InitResultsCard then treats this as a ranked loss, because there are no
				// strokes and no opponent.
				_continueMode = ContinueMode.ProceedToPresentReward;
			}
		}
		else
		{
			// Remaining time of exactly zero ticks also counts as a timeout.
			_timedOutDuringTurn = UnityService<TurnBasedMatchManager>.Instance.GetTurnTimeRemaining(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.Id).Ticks <= 0;
			// A sunk ball within the time limit submits the turn and its replay. The match is over
			// only when both this player and the opponent have no next level (-1); otherwise the
			// screen returns to the menu to wait for the opponent.
			if (ManagerSingleton<SimulationStats>.Instance.BallIsSunk && !_timedOutDuringTurn)
			{
				UnityService<TurnBasedMatchManager>.Instance.AddAndSendTurnData(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.Id, UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber, UnityService<ScoreManager>.Instance.ShotsForLevel, UnityService<ScoreManager>.Instance.PointsForLevel, UnityService<ScoreManager>.Instance.CurrentPointActions, true, UnityService<TransientDataManager>.Instance.CurrentLevelReplay);
				if (UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(WWWCache.Instance.LoginUserId) == -1 && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.GetOpponentPlayerId()) == -1)
				{
					_continueMode = ContinueMode.ProceedToPresentReward;
				}
				else
				{
					_continueMode = ContinueMode.ReturnToMenu;
				}
			}
			else
			{
				// A ball that was not sunk, or a timeout, leaves the match and moves to the reward
				// path.
				UnityService<TurnBasedMatchManager>.Instance.LeaveMatch(UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.Id);
				_continueMode = ContinueMode.ProceedToPresentReward;
			}
		}
		// Must run after the branches above, because InitResultsCard reads _continueMode and
		// _timedOutDuringTurn to choose labels and ranked results.
		InitResultsCard();
		UnityService<BonusJobsManager>.Instance.CheckEndOfGameResult();
		FbSharedButtons[0].ActivateSharedButtonOnTallyForVersus(false);
		FbSharedButtons[1].ActivateSharedButtonOnTallyForVersus(true);
	}

	public void InitResultsCard()
	{
		WWWPlayer.TurnBasedMatch currentTurnBasedMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
		string player1Id = currentTurnBasedMatch.GetPlayer1Id();
		string player2Id = currentTurnBasedMatch.GetPlayer2Id();
		string opponentPlayerId = currentTurnBasedMatch.GetOpponentPlayerId();
		// The local player can be either player 1 or player 2. Every label, highlight and effect
		// below is picked through isPlayer1, so "own" and "opponent" always refer to the logged-in
		// user.
		bool isPlayer1 = player1Id == WWWCache.Instance.LoginUserId;
		// showMatchLeader controls whether the running leader is shown. It turns false when the opponent is
		// unknown, or when this player has no recorded turn at all.
		bool showMatchLeader = true;
		if (NFtueManager.Instance.InFtue)
		{
			NFtueManager.Instance.IsVsPlayer1 = isPlayer1;
		}
		P1LeadingObject.SetActive(false);
		P2LeadingObject.SetActive(false);
		UILabel pointsLabel = (isPlayer1 ? P1PointsLabel : P2PointsLabel);
		UILabel scoreLabel = (isPlayer1 ? P1ScoreLabel : P2ScoreLabel);
		UILabel scoreCardScoreLabel = (isPlayer1 ? P1TotalScoreLabel : P2TotalScoreLabel);
		UILabel scoreCardPointsLabel = (isPlayer1 ? P1TotalPointsLabel : P2TotalPointsLabel);
		GameObject leadingGO = (isPlayer1 ? P1LeadingObject : P2LeadingObject);
		ParticleSystem avatarGlowFx = (isPlayer1 ? P1AvatarGlowFX : P2AvatarGlowFX);
		UILabel opponentPointsLabel = ((!isPlayer1) ? P1PointsLabel : P2PointsLabel);
		UILabel opponentScoreLabel = ((!isPlayer1) ? P1ScoreLabel : P2ScoreLabel);
		UILabel opponentScoreCardScoreLabel = ((!isPlayer1) ? P1TotalScoreLabel : P2TotalScoreLabel);
		UILabel opponentScoreCardPointsLabel = ((!isPlayer1) ? P1TotalPointsLabel : P2TotalPointsLabel);
		GameObject opponentLeadingGO = ((!isPlayer1) ? P1LeadingObject : P2LeadingObject);
		ParticleSystem opponentAvatarGlowFx = ((!isPlayer1) ? P1AvatarGlowFX : P2AvatarGlowFX);
		P1Avatar.BindNameLabel(P1NameLabel, MaxNamePixelWidth);
		P1Avatar.LoadFriendPicture(player1Id);
		P2Avatar.BindNameLabel(P2NameLabel, MaxNamePixelWidth);
		P2Avatar.LoadFriendPicture(player2Id);
		Utilities.DisplayCharacterRank(currentTurnBasedMatch.GetPlayer1Rank(), P1RankLabel, P1MedalSprite);
		Utilities.DisplayCharacterRank(currentTurnBasedMatch.GetPlayer2Rank(), P2RankLabel, P2MedalSprite);
		int points;
		int strokes;
		int? ownGolfScore = null;
		// Sets strokes and points for this hole. A stored turn result for the level comes first,
		// then the live score when the ball was sunk in time; otherwise both are 0.
		WWWPlayer.TurnBasedMatchTurnResultData ownTurnResult = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.TurnData.Find((WWWPlayer.TurnBasedMatchTurnResultData x) => x.PlayerId == WWWCache.Instance.LoginUserId && x.LevelNumber == UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
		if (ownTurnResult != null)
		{
			points = ownTurnResult.Points;
			strokes = ownTurnResult.Strokes;
		}
		else if (ManagerSingleton<SimulationStats>.Instance.BallIsSunk && !_timedOutDuringTurn)
		{
			points = UnityService<ScoreManager>.Instance.PointsForLevel;
			strokes = UnityService<ScoreManager>.Instance.ShotsForLevel;
		}
		else
		{
			points = 0;
			strokes = 0;
			showMatchLeader = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.TurnData.Find((WWWPlayer.TurnBasedMatchTurnResultData x) => x.PlayerId == WWWCache.Instance.LoginUserId) != null;
		}
		// Zero strokes mean there is no result for this hole. ownGolfScore then stays null, and the
		// comparison with the opponent is skipped.
		if (strokes > 0)
		{
			// Per-hole values come from the live or stored result, while the two total labels come
			// from the match data across all holes.
			ownGolfScore = UnityService<ScoreManager>.Instance.GetGolfScore(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber, strokes);
			pointsLabel.text = points.ToString();
			scoreLabel.text = UnityService<ScoreManager>.Instance.GetGolfScoreStr(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber, strokes);
			scoreCardScoreLabel.text = currentTurnBasedMatch.Data.Data.GetGolfScoreStringForPlayerId(WWWCache.Instance.LoginUserId);
			scoreCardPointsLabel.text = currentTurnBasedMatch.Data.Data.GetGolfPointsStringForPlayerId(WWWCache.Instance.LoginUserId);
		}
		else if (_continueMode == ContinueMode.ProceedToPlayTurn)
		{
			pointsLabel.text = "-";
			scoreLabel.text = "-";
			scoreCardScoreLabel.text = currentTurnBasedMatch.Data.Data.GetGolfScoreStringForPlayerId(WWWCache.Instance.LoginUserId);
			scoreCardPointsLabel.text = currentTurnBasedMatch.Data.Data.GetGolfPointsStringForPlayerId(WWWCache.Instance.LoginUserId);
		}
		else
		{
			// Any other case with no strokes, such as a missed or timed-out hole, shows the
			// did-not-finish text in all four of this player's labels.
			pointsLabel.text = Localization.instance.Get("id_versus_did_not_finish");
			scoreLabel.text = Localization.instance.Get("id_versus_did_not_finish");
			scoreCardScoreLabel.text = Localization.instance.Get("id_versus_did_not_finish");
			scoreCardPointsLabel.text = Localization.instance.Get("id_versus_did_not_finish");
		}
		if (!string.IsNullOrEmpty(opponentPlayerId))
		{
			// Looks up the opponent's result for this same level number in the match turn data.
			WWWPlayer.TurnBasedMatchTurnResultData opponentTurnResult = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatchFullGameData.TurnData.Find((WWWPlayer.TurnBasedMatchTurnResultData x) => x.PlayerId == opponentPlayerId && x.LevelNumber == UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
			if (opponentTurnResult != null)
			{
				if (opponentTurnResult.Strokes > 0)
				{
					int golfScore = UnityService<ScoreManager>.Instance.GetGolfScore(opponentTurnResult.LevelNumber, opponentTurnResult.Strokes);
					opponentScoreLabel.text = UnityService<ScoreManager>.Instance.GetGolfScoreStr(opponentTurnResult.LevelNumber, opponentTurnResult.Strokes);
					opponentPointsLabel.text = opponentTurnResult.Points.ToString();
					opponentScoreCardScoreLabel.text = currentTurnBasedMatch.Data.Data.GetGolfScoreStringForPlayerId(opponentTurnResult.PlayerId);
					opponentScoreCardPointsLabel.text = currentTurnBasedMatch.Data.Data.GetGolfPointsStringForPlayerId(opponentTurnResult.PlayerId);
					// Lower golf score leads the hole; points decide only on equal scores. For
					// example, own score 0 against opponent 1 colours this player's labels. Equal
					// scores with 150 against 150 points colour nobody.
					if (ownGolfScore.HasValue)
					{
						if (ownGolfScore.Value == golfScore)
						{
							if (points != opponentTurnResult.Points)
							{
								if (points > opponentTurnResult.Points)
								{
									scoreLabel.color = LeadingColor;
									pointsLabel.color = LeadingColor;
								}
								else if (points < opponentTurnResult.Points)
								{
									opponentScoreLabel.color = LeadingColor;
									opponentPointsLabel.color = LeadingColor;
								}
							}
						}
						else if (ownGolfScore.Value < golfScore)
						{
							scoreLabel.color = LeadingColor;
							pointsLabel.color = LeadingColor;
						}
						else
						{
							opponentScoreLabel.color = LeadingColor;
							opponentPointsLabel.color = LeadingColor;
						}
					}
				}
				else
				{
					// An opponent result with zero strokes means the hole was not finished. Only
					// the hole labels change; the opponent's total labels keep whatever they
					// already held.
					opponentScoreLabel.text = Localization.instance.Get("id_versus_did_not_finish");
					opponentPointsLabel.text = Localization.instance.Get("id_versus_did_not_finish");
				}
			}
			else
			{
				// The opponent has not played this hole yet, so every opponent label shows a dash.
				opponentPointsLabel.text = "-";
				opponentScoreLabel.text = "-";
				opponentScoreCardPointsLabel.text = "-";
				opponentScoreCardScoreLabel.text = "-";
				InGameSound.Instance.PlayEndingMusic();
			}
		}
		else
		{
			// With no opponent the leader display is turned off. A ranked game going to the reward
			// path with no strokes ends as a loss; otherwise only the ending music plays.
			opponentPointsLabel.text = "-";
			opponentScoreLabel.text = "-";
			opponentScoreCardPointsLabel.text = "-";
			opponentScoreCardScoreLabel.text = "-";
			showMatchLeader = false;
			if (strokes <= 0 && _continueMode == ContinueMode.ProceedToPresentReward && UnityService<TransientDataManager>.Instance.IsRankedGame())
			{
				ProcessEndOfRankedMatch(false);
			}
			else
			{
				InGameSound.Instance.PlayEndingMusic();
			}
		}
		// Clears the stored in-progress match id unless another turn follows right away.
		if (_continueMode != ContinueMode.ProceedToPlayTurn)
		{
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetVersusMatchInProgressId(string.Empty);
		}
		// Shows the hole's position within the match, not its level number.
		HoleNumberLabel.text = Localization.instance.Get("id_daily_hole") + " " + UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch.GetLevelOrderInMatch(UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber);
		if (showMatchLeader)
		{
			// Only Winning and Losing mark a leader; any other result leaves both leader objects
			// hidden.
			TurnBasedMatchManager.TurnBasedMatchWinning winningOrLosing = UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(currentTurnBasedMatch.Id);
			if (winningOrLosing == TurnBasedMatchManager.TurnBasedMatchWinning.Winning)
			{
				leadingGO.SetActive(true);
				scoreCardScoreLabel.color = LeadingColor;
				scoreCardPointsLabel.color = LeadingColor;
			}
			else if (winningOrLosing == TurnBasedMatchManager.TurnBasedMatchWinning.Losing)
			{
				opponentLeadingGO.SetActive(true);
				opponentScoreCardScoreLabel.color = LeadingColor;
				opponentScoreCardPointsLabel.color = LeadingColor;
			}
		}
		// The match is over when neither player has a next level (-1). It then shows the win, lose
		// or tie widget and glow, grants the reward, posts the leaderboard scores, and hides the
		// leader markers.
		if (!string.IsNullOrEmpty(currentTurnBasedMatch.Id) && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(currentTurnBasedMatch.Id, WWWCache.Instance.LoginUserId) == -1 && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(currentTurnBasedMatch.Id, currentTurnBasedMatch.GetOpponentPlayerId()) == -1)
		{
			TurnBasedMatchManager.TurnBasedMatchWinning matchResult = UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(currentTurnBasedMatch.Id);
			VSLabel.gameObject.SetActive(false);
			switch (matchResult)
			{
			case TurnBasedMatchManager.TurnBasedMatchWinning.Winning:
				GameWinWidget.SetActive(true);
				avatarGlowFx.Play();
				break;
			case TurnBasedMatchManager.TurnBasedMatchWinning.Losing:
				GameLoseWidget.SetActive(true);
				opponentAvatarGlowFx.Play();
				break;
			case TurnBasedMatchManager.TurnBasedMatchWinning.Tied:
				GameTiedWidget.SetActive(true);
				avatarGlowFx.Play();
				opponentAvatarGlowFx.Play();
				break;
			}
			// The granted amount is also stored on TransientDataManager, and OnHideResultsComplete
			// later uses this field to decide whether to show the betting panel.
			_bettingReward = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GiveVersusReward(currentTurnBasedMatch.Id, matchResult, true);
			UnityService<TransientDataManager>.Instance.CurrentBettingReward = _bettingReward;
			PostVersusLeaderboard();
			if (_continueMode == ContinueMode.ProceedToPresentReward && UnityService<TransientDataManager>.Instance.IsRankedGame())
			{
				// For ranked progress a tie counts as a victory, the same as a win.
				ProcessEndOfRankedMatch(matchResult == TurnBasedMatchManager.TurnBasedMatchWinning.Winning || matchResult == TurnBasedMatchManager.TurnBasedMatchWinning.Tied);
			}
			leadingGO.SetActive(false);
			opponentLeadingGO.SetActive(false);
			FacebookShareButton.EndOfHole = true;
		}
		else if (_continueMode == ContinueMode.ProceedToPresentReward && strokes == 0 && !string.IsNullOrEmpty(opponentPlayerId) && UnityService<TransientDataManager>.Instance.IsRankedGame())
		{
			// A ranked match that is not over yet, with a known opponent and no strokes from this
			// player, going to the reward path is resolved as a ranked loss.
			ProcessEndOfRankedMatch(false);
			leadingGO.SetActive(false);
			opponentLeadingGO.SetActive(false);
		}
		// A one-hole match uses the small layout with no score card; longer matches use the large
		// layout with one row per hole.
		if (currentTurnBasedMatch.CustomData.LevelsToPlay.Count == 1)
		{
			ChangeBackgroundDisplay(BackgroundDisplay.Small);
		}
		else
		{
			ChangeBackgroundDisplay(BackgroundDisplay.Large);
			DisplayScoreCard();
		}
	}

	/// <summary>
	/// Creates one row per level in LevelsToPlay, numbered from 1 in match order. Here P1 and P2
	/// columns mean the match's player 1 and the other player, not this user and the opponent.
	/// </summary>
	private void DisplayScoreCard()
	{
		WWWPlayer.TurnBasedMatch currentTurnBasedMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
		WWWPlayer.TurnBasedMatchFullGameTurnDataSorted sortedTurnData = currentTurnBasedMatch.Data.Data.GetSortedTurnData();
		string player1Id = currentTurnBasedMatch.GetPlayer1Id();
		ScoreCard.SetActive(true);
		int rowNumber = 1;
		int shotsP = 0;
		int pointsP = 0;
		int shotsOpp = 0;
		int pointsOpp = 0;
		bool anyPerformanceKnownP = false;
		bool anyPerformanceKnownOpp = false;
		foreach (int levelToPlay in currentTurnBasedMatch.CustomData.LevelsToPlay)
		{
			int hole = levelToPlay;
			VersusStrokesLevelResultLine component = UnityEngine.Object.Instantiate(ResultSlot) as VersusStrokesLevelResultLine;
			Transform transform = component.transform;
			// The totals are reset for each row, so they hold only this hole's values and are not
			// a running sum.
			shotsP = 0;
			pointsP = 0;
			shotsOpp = 0;
			pointsOpp = 0;
			anyPerformanceKnownP = false;
			anyPerformanceKnownOpp = false;
			// After reparenting under the grid, local scale and position are reset so the row does
			// not keep values from the prefab or the world.
			transform.parent = HolesResultGrid.transform;
			transform.localScale = Vector3.one;
			transform.localPosition = Vector3.zero;
			foreach (string key in sortedTurnData.FullGameTurnDataDict.Keys)
			{
				// Each player's sorted turn list is searched for this hole. A key equal to player
				// 1's id fills the P1 columns, and any other key fills the P2 columns.
				WWWPlayer.TurnBasedMatchTurnResultData turnBasedMatchTurnResultData = sortedTurnData.FullGameTurnDataDict[key].Find((WWWPlayer.TurnBasedMatchTurnResultData item) => item.LevelNumber == hole);
				if (turnBasedMatchTurnResultData != null)
				{
					if (key == player1Id)
					{
						shotsP = UnityService<ScoreManager>.Instance.GetGolfScore(turnBasedMatchTurnResultData.LevelNumber, turnBasedMatchTurnResultData.Strokes);
						pointsP = turnBasedMatchTurnResultData.Points;
						anyPerformanceKnownP = true;
						component.P1ScoreLabel.text = UnityService<ScoreManager>.Instance.GetGolfScoreStr(turnBasedMatchTurnResultData.LevelNumber, turnBasedMatchTurnResultData.Strokes);
						component.P1PointsLabel.text = turnBasedMatchTurnResultData.Points.ToString();
					}
					else
					{
						shotsOpp = UnityService<ScoreManager>.Instance.GetGolfScore(turnBasedMatchTurnResultData.LevelNumber, turnBasedMatchTurnResultData.Strokes);
						pointsOpp = turnBasedMatchTurnResultData.Points;
						anyPerformanceKnownOpp = true;
						component.P2ScoreLabel.text = UnityService<ScoreManager>.Instance.GetGolfScoreStr(turnBasedMatchTurnResultData.LevelNumber, turnBasedMatchTurnResultData.Strokes);
						component.P2PointsLabel.text = turnBasedMatchTurnResultData.Points.ToString();
					}
				}
			}
			component.LevelNumLabel.text = rowNumber.ToString();
			rowNumber++;
			// A leader is marked only when both players have a result for this hole.
			if (anyPerformanceKnownP && anyPerformanceKnownOpp)
			{
				bool? player1Leads = null;
				// Lower golf score wins the hole, so a negative difference means player 1 leads;
				// only when the scores are equal do points decide. For example, shots 3 against 4
				// gives -1, so player 1 leads; 4 against 4 with points 120 against 90 also gives
				// player 1 the lead. Equal score and equal points leave player1Leads null and mark no
				// leader.
				int scoreDifference = shotsP - shotsOpp;
				if (scoreDifference == 0)
				{
					int pointsDifference = pointsP - pointsOpp;
					if (pointsDifference != 0)
					{
						player1Leads = pointsDifference > 0;
					}
				}
				else
				{
					player1Leads = scoreDifference < 0;
				}
				if (player1Leads.HasValue)
				{
					component.UpdateLeadingInformations(player1Leads.Value);
				}
			}
			// The row is kept even when no result is known, so every hole keeps its numbered line.
			_holesResult.Add(component);
		}
	}

	/// <summary>
	/// Switches to versus mode, loads the level the player must play next, and applies the match
	/// slot settings before leaving the scene.
	/// </summary>
	private void StartTurnOrLoadNextLevel()
	{
		int nextLevelToPlay = UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(WWWCache.Instance.LoginUserId);
		UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Versus;
		UnityService<TransientDataManager>.Instance.CurrentLevelInfo = new LevelInfo(ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(nextLevelToPlay));
		UnityService<TurnBasedMatchManager>.Instance.ConfigureLevelWithCurrentSlotSettings(UnityService<TransientDataManager>.Instance.CurrentLevelInfo);
		// If the level being replayed is the next level to play, the restart mode is set to Replay
		// and OnRestartHole is raised before the fade starts.
		if (UnityService<TransientDataManager>.Instance.ReplayedLevelNumber == UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(WWWCache.Instance.LoginUserId))
		{
			UnityService<TransientDataManager>.Instance.CurrentRestartMode = TransientDataManager.RestartMode.Replay;
			this.OnRestartHole();
		}
		// The transition is requested only after the one-second fade out finishes.
		Fader.FadeOut(1f, delegate
		{
			UnityService<GameFlowService>.Instance.RequestTransition(0u, 5u);
		});
	}

	/// <summary>
	/// OnReturnToMenu does not change scenes itself; the move back to the versus screens happens
	/// here when BonusJobsManager raises its popup-sequence event.
	/// </summary>
	private void OnPopupSequenceCompleted()
	{
		UnityService<TransientDataManager>.Instance.CurrentGameMode = TransientDataManager.GameMode.Versus;
		UnityService<GameFlowService>.Instance.ClearNavigationStack(0u);
		Fader.FadeOut(1f, delegate
		{
			UnityService<GameFlowService>.Instance.RequestTransition(0u, 20u);
		});
	}

	/// <summary>
	/// Sets the flag that sends the player back to the active versus games, then hands over to the
	/// bonus jobs popup check.
	/// </summary>
	private void OnReturnToMenu()
	{
		if (_enableInput)
		{
			_enableInput = false;
			UnityService<TransientDataManager>.Instance.ReturnToVersusActiveGames = true;
			UnityService<BonusJobsManager>.Instance.CheckForBonusJobsPopupGameResult();
		}
	}

	/// <summary>
	/// Any value outside the enum falls through to the menu path.
	/// </summary>
	private void OnContinueSelected()
	{
		switch (_continueMode)
		{
		default:
		case ContinueMode.ReturnToMenu:
			OnReturnToMenu();
			break;
		case ContinueMode.ProceedToPlayTurn:
			StartTurnOrLoadNextLevel();
			break;
		case ContinueMode.ProceedToPresentReward:
			OnContinueToRewardSelected();
			break;
		case ContinueMode.ProceedToResolveRank:
			OnContinueToMedalSelected();
			break;
		}
	}

	/// <summary>
	/// UpdateRankAndBalls supplies both the old and new rank and ball counts through out
	/// parameters. The medal materials for both ranks are then loaded from Resources, and a slot is
	/// skipped when its name is empty.
	/// </summary>
	private void ProcessEndOfRankedMatch(bool isVictory)
	{
		InGameSound.Instance.PlayEndingMusic(isVictory);
		ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.UpdateRankAndBalls(isVictory, out _oldRankLevel, out _oldBallCount, out _newRankLevel, out _newBallCount);
		string oldRankMaterialName = ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.GetBigMedalMaterialNameForRank(_oldRankLevel);
		string newRankMaterialName = ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.GetBigMedalMaterialNameForRank(_newRankLevel);
		if (!string.IsNullOrEmpty(oldRankMaterialName))
		{
			_rankMedalMaterials[0] = Resources.Load(oldRankMaterialName, typeof(Material)) as Material;
		}
		if (!string.IsNullOrEmpty(newRankMaterialName))
		{
			_rankMedalMaterials[1] = Resources.Load(newRankMaterialName, typeof(Material)) as Material;
		}
		SetRankedProgressionMessage(isVictory);
	}

	/// <summary>
	/// Chooses the ranked message from the change in rank and ball count. For example, same rank
	/// with balls going from 2 to 3 and a collection size of 3 gives the "ball full" text. A new
	/// rank number lower than the old one is a rank up, and reaching rank 1 uses the top-rank text.
	/// </summary>
	private void SetRankedProgressionMessage(bool isVictory)
	{
		if (_newRankLevel == _oldRankLevel)
		{
			if (_newBallCount > _oldBallCount)
			{
				if (NewBallCollectionSize == _newBallCount)
				{
					RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_won_ball_full");
				}
				else
				{
					RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_won_ball");
				}
			}
			else if (_newBallCount < _oldBallCount)
			{
				RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_lost_ball");
			}
			else if (!isVictory)
			{
				RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_no_ball_lost");
			}
			else
			{
				RankedProgressionMessage.text = string.Empty;
			}
		}
		else if (_newRankLevel < _oldRankLevel)
		{
			if (_newRankLevel > 1)
			{
				RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_rank_up");
			}
			else
			{
				RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_rank_up_top");
			}
		}
		else
		{
			RankedProgressionMessage.text = Localization.instance.Get("id_versus_ranked_rank_down");
		}
		// A timeout adds its own line above whichever message was chosen.
		if (_timedOutDuringTurn)
		{
			RankedProgressionMessage.text = Localization.instance.Get("id_versus_timeoutInGame") + "\n" + RankedProgressionMessage.text;
		}
	}

	/// <summary>
	/// The continue button is disabled while the results panel fades out over half a second;
	/// OnHideResultsComplete then decides the next step.
	/// </summary>
	private void OnContinueToRewardSelected()
	{
		ContinueButtonMessage.enabled = false;
		HOTween.To(GameResultsPanel, 0.5f, new TweenParms().Prop("alpha", 0f).OnComplete(OnHideResultsComplete));
	}

	/// <summary>
	/// The alpha of the results panel is tweened here as well, and OnHideRewardComplete then hides
	/// the betting panel and fades the medal panel in.
	/// </summary>
	private void OnContinueToMedalSelected()
	{
		ContinueButtonMessage.enabled = false;
		HOTween.To(GameResultsPanel, 0.5f, new TweenParms().Prop("alpha", 0f).OnComplete(OnHideRewardComplete));
	}

	private void OnScoreInformationSelected()
	{
		MessagePopup.Instance.ShowScoreInformationPopup();
	}

	/// <summary>
	/// With a positive reward the betting panel fades in over 0.2 seconds, and its callback sets
	/// the next mode. With no reward the mode is set at once and OnContinueSelected is called
	/// directly, so a ranked game goes on to the medal step without a tap.
	/// </summary>
	private void OnHideResultsComplete()
	{
		ChangeBackgroundDisplay(BackgroundDisplay.Small);
		GameResultsPanel.gameObject.SetActive(false);
		if (_bettingReward > 0)
		{
			BettingMessageLabel.text = Localization.instance.Get("id_versus_you_won");
			BettingRewardLabel.text = _bettingReward.AddCommaBetweenThousand();
			BettingRewardFX.SetActive(true);
			MenuSoundHelper.PlayCoinEffectSFX();
			GameBettingRewardPanel.gameObject.SetActive(true);
			GameBettingRewardPanel.alpha = 0f;
			HOTween.To(GameBettingRewardPanel, 0.2f, new TweenParms().Prop("alpha", 1f).OnComplete(OnBettingRewardAnimationComplete));
		}
		else
		{
			OnBettingRewardAnimationComplete();
			OnContinueSelected();
		}
	}

	/// <summary>
	/// This fade has no completion callback, so the mode stays ProceedToResolveRank and the
	/// continue button stays disabled until OnRankedMedalAnimationComplete is called.
	/// </summary>
	private void OnHideRewardComplete()
	{
		GameBettingRewardPanel.gameObject.SetActive(false);
		GameMedalPanel.gameObject.SetActive(true);
		GameMedalPanel.alpha = 0f;
		HOTween.To(GameMedalPanel, 0.2f, new TweenParms().Prop("alpha", 1f));
	}

	/// <summary>
	/// A ranked game goes on to the medal step; any other game returns to the menu on the next tap.
	/// </summary>
	public void OnBettingRewardAnimationComplete()
	{
		if (UnityService<TransientDataManager>.Instance.IsRankedGame())
		{
			_continueMode = ContinueMode.ProceedToResolveRank;
		}
		else
		{
			_continueMode = ContinueMode.ReturnToMenu;
		}
		ContinueButtonMessage.enabled = true;
	}

	/// <summary>
	/// Last step of the ranked sequence; re-enables the continue button so the next tap returns to
	/// the menu.
	/// </summary>
	public void OnRankedMedalAnimationComplete()
	{
		_continueMode = ContinueMode.ReturnToMenu;
		ContinueButtonMessage.enabled = true;
	}

	/// <summary>
	/// Only the y coordinate of each element changes, while x and z are kept. For example, Small
	/// moves TitleTab to y = 267 and Large to y = 427. FbSharedButtons[0] follows TapToContinue,
	/// offset by FbBtnOffset.
	/// </summary>
	private void ChangeBackgroundDisplay(BackgroundDisplay backgroundDisplay)
	{
		TapToContinue.transform.localPosition = new Vector3(TapToContinue.transform.localPosition.x, TapToContinueY[(int)backgroundDisplay], TapToContinue.transform.localPosition.z);
		FbSharedButtons[0].transform.localPosition = TapToContinue.transform.localPosition + FbBtnOffset;
		TitleTab.transform.localPosition = new Vector3(TitleTab.transform.localPosition.x, TitleTabY[(int)backgroundDisplay], TitleTab.transform.localPosition.z);
		PlayersHeader.transform.localPosition = new Vector3(PlayersHeader.transform.localPosition.x, PlayersHeaderY[(int)backgroundDisplay], PlayersHeader.transform.localPosition.z);
		CurrentHoleRow.transform.localPosition = new Vector3(CurrentHoleRow.transform.localPosition.x, CurrentHoleRowY[(int)backgroundDisplay], CurrentHoleRow.transform.localPosition.z);
		ScoreCard.transform.localPosition = new Vector3(ScoreCard.transform.localPosition.x, ScoreCardY[(int)backgroundDisplay], ScoreCard.transform.localPosition.z);
		TotalRow.transform.localPosition = new Vector3(TotalRow.transform.localPosition.x, TotalRowY[(int)backgroundDisplay], TotalRow.transform.localPosition.z);
		switch (backgroundDisplay)
		{
		case BackgroundDisplay.Small:
			SmallWindowsBackground.SetActive(true);
			LargeWindowsBackground.SetActive(false);
			break;
		case BackgroundDisplay.Large:
			SmallWindowsBackground.SetActive(false);
			LargeWindowsBackground.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Posts the same weekly versus reward to two leaderboard ids, the one generated with false (no league) and the one
	/// generated with true. If the server has already failed to connect, both are stored as pending
	/// and the profile is flagged for save instead.
	/// </summary>
	public void PostVersusLeaderboard()
	{
		PlayerScore.LeaderboardScoreToPost noLeagueScore = new PlayerScore.LeaderboardScoreToPost();
		noLeagueScore.Value1 = UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentWeeklyVersusReward;
		noLeagueScore.LeaderboardId = LeaderboardConvertor.GenerateCurrentVersusLeaderboardId(false);
		PlayerScore.LeaderboardScoreToPost leagueScore = new PlayerScore.LeaderboardScoreToPost();
		leagueScore.Value1 = UnityService<PersistentManager>.Instance.ProfilePlayerStats.CurrentWeeklyVersusReward;
		leagueScore.LeaderboardId = LeaderboardConvertor.GenerateCurrentVersusLeaderboardId(true);
		if (WWWStashboard.HasFailedToConnectServer)
		{
			ShowCanNotPostScorePopup(UnityService<InternetChecker>.Instance.IsInternetNotReachable);
			UnityService<PersistentManager>.Instance.ProfilePlayerScore.AddToPendingVersusLeaderboardScore(noLeagueScore);
			UnityService<PersistentManager>.Instance.ProfilePlayerScore.AddToPendingVersusLeaderboardScore(leagueScore);
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
			return;
		}
		// Each request stores its score through SaveScoreInfo, so that on failure the completion
		// handler can queue request.ScoreToPost as pending.
		PostScoreRequest postScoreRequest = new PostScoreRequest();
		postScoreRequest.SetupRequest(LeaderboardName.COUNT, noLeagueScore.Value1, noLeagueScore.LeaderboardId);
		postScoreRequest.SaveScoreInfo(noLeagueScore);
		postScoreRequest.OnCompleted += OnPostScoreToLeaderboardRequestComplete;
		UnityService<WWWManager>.Instance.Commit(postScoreRequest);
		postScoreRequest = new PostScoreRequest();
		postScoreRequest.SetupRequest(LeaderboardName.COUNT, leagueScore.Value1, leagueScore.LeaderboardId);
		postScoreRequest.SaveScoreInfo(leagueScore);
		postScoreRequest.OnCompleted += OnPostScoreToLeaderboardRequestComplete;
		UnityService<WWWManager>.Instance.Commit(postScoreRequest);
	}

	/// <summary>
	/// Any non-zero result is treated as a failure. That single score is kept as pending, and the
	/// player score profile is flagged for saving.
	/// </summary>
	private void OnPostScoreToLeaderboardRequestComplete(RequestResult result, PostScoreRequest request)
	{
		if (result != 0)
		{
			ShowCanNotPostScorePopup(false);
			UnityService<PersistentManager>.Instance.ProfilePlayerScore.AddToPendingVersusLeaderboardScore(request.ScoreToPost);
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerScore);
		}
	}

	/// <summary>
	/// The offline flag only selects between the offline and the server-down description texts.
	/// </summary>
	public void ShowCanNotPostScorePopup(bool offline)
	{
		string message = string.Empty;
		if (offline)
		{
			message = Localization.instance.Get("id_offline_posting_score_description");
		}
		else
		{
			message = Localization.instance.Get("id_serverdown_posting_score_description");
		}
		MessagePopup.OnButtonClickHandler onButtonClick = CanNotPostScorePopupCallback;
		MessagePopup.Instance.Show(message, Localization.instance.Get("id_common_ok"), onButtonClick, Localization.instance.Get("id_warning_title"));
	}

	/// <summary>
	/// The popup's button press takes no further action here; both the index and the text are
	/// ignored.
	/// </summary>
	private void CanNotPostScorePopupCallback(int buttonIndex, string buttonText)
	{
	}
}
