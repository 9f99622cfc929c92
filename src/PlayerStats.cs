using System;
using System.Collections.Generic;


/// <summary>
/// Player stats. Contains all the persistent data relating to the player's profile.
/// </summary>
public class PlayerStats : BaseProfileData
{
	/// <summary>
	/// The player's current Golfer level.
	/// </summary>
	public int GolferLevel;

	
	/// <summary>
	/// The currently equipped club.
	/// </summary>
	public string EquippedClubName;


	/// <summary>
	/// The currently equipped club level.
	/// </summary>
	public int EquippedClubLevel;


	/// <summary>
	/// The currently equipped ball.
	/// </summary>
	public string EquippedBallName;

	/// <summary>
	/// The currently equipped ball level.
	/// </summary>
	public int EquippedBallLevel;


	/// <summary>
	/// The list of club levels. Index positions correspond to the order of data in the ClubStats config.
	/// </summary>
	public List<int> ClubLevels;


	/// <summary>
	/// The list of ball levels. Index positions correspond to the order of data in the BallStats config.
	/// </summary>
	public List<int> BallLevels;


	/// <summary>
	/// The last level that the player played.
	/// </summary>
	public int LastMapPosition;


	/// <summary>
	/// Has the player completed the FTUE?
	/// </summary>
	public bool HasCompletedFtue;


	/// <summary>
	/// Has the player seen the Gear Up menu at least once?
	/// </summary>
	public bool HasSeenGearUpMenu;


	/// <summary>
	/// Has the player seen the Gender selection menu at least once?
	/// </summary>
	public bool HasSeenGenderSelectionMenu;

	/// <summary>
	/// Status variable if there is any versus match being played at the moment
	/// </summary>
	public string VersusMatchInProgressId;


	/// <summary>
	/// List to store the turn count of an opened versus match
	/// </summary>
	public List<VersusMatchTurnInfo> VersusMatchTurnInfoList;


	/// <summary>
	/// This is set when the player starts a new ranked match. (0 => Non Ranked) (1 => Clean) (2 => Advanced)
	/// </summary>
	public int CreatingRankedMatchTypeId;


	/// <summary>
	/// The last league the player was in.
	/// </summary>
	public int CurrentLeague;


	/// <summary>
	/// The weekly match number.
	/// </summary>
	public int WeekNumber;


	/// <summary>
	/// The list of dailies currently playing in a given week.
	/// </summary>
	public List<WWWPlayer.Daily> CurrentDailies;


	/// <summary>
	/// Is the week date valid?
	/// </summary>
	public bool isLastWeekDateValid;

	/// <summary>
	/// When the player was last in a week time period.
	/// </summary>
	public DateTime LastWeekDate;


	/// <summary>
	/// The amount of weekly versus coins received this week.
	/// </summary>
	public int CurrentWeeklyVersusReward;


	/// <summary>
	/// The amount of weekly versus matches this week.
	/// </summary>
	public int CurrentWeeklyVersusGamesPlayed;


	/// <summary>
	/// The player's current ranking.
	/// </summary>
	public int RankLevel;


	/// <summary>
	/// The balls collected in a submiss.
	/// </summary>
	public int RankBallsCollected;


	/// <summary>
	/// The flag to determine if this player has played a ranked game AFTER the 1.9.0 update
	/// </summary>
	public bool HasPlayedRankedMode;


	/// <summary>
	/// The flag to determine if this player has VIP membership.
	/// </summary>
	public bool HasVipMembership;

	/// <summary>
	/// Flag to determine if all legacy versus matches have been removed
	/// </summary>
	public bool IsLegacyMatchesRemoved;

	public bool HasClearedMatchesV2;

	/// <summary>
	/// The most recent time a ranked match victory was awarded soft currency.
	/// </summary>
	public DateTime LastRankedSoftCurrencyRewardDate;


	/// <summary>
	/// The amount of soft currency earned from ranked matches today.
	/// </summary>
	public int CurrentRankedSoftCurrencyRewardTotal;


	/// <summary>
	/// The last selected course index.
	/// </summary>
	public int LastCourseIndexSelected;

	/// <summary>
	/// The list of booleans flagging whether or not the Unlock Popup has been displayed to the player yet, keyed off the courseIndex.
	/// index positions correspond to the order of data in <see cref="GameProgressionCourseSettings"/> "Courses" array in the Config
	/// </summary>
	public List<bool> HaveDisplayCourseUnlockPopup;

	/// <summary>
	/// The list of bonus job items.
	/// </summary>
	public List<BonusJobItem> BonusJobItemsList;

	/// <summary>
	/// The current FTUE job index.
	/// </summary>
	public int CurrentFTUEJobIndex;

	/// <summary>
	/// Is the CurrentFTUEJobIndex migrationf from 202 done?
	/// </summary>
	public bool CurrentFTUEJobIndexMigrationDone;

	/// <summary>
	/// The last job DateTime.
	/// </summary>
	public DateTime LastGivenJobDateTime;

	/// <summary>
	/// Has the CheckJobFrom201To202 migration been completed.
	/// </summary>
	public bool CheckJobFrom201To202Done;

	/// <summary>
	/// The player's power ups used or purchased.
	/// </summary>
	public PowerUpStatistics PowerUpStat;


	/// <summary>
	/// The player's IAP purchases.
	/// </summary>
	public IAPStatistics IAPStat;


	/// <summary>
	/// Number of challenges sent.
	/// </summary>
	public int ChallengesSent;


	/// <summary>
	/// Number of achievements earned.
	/// </summary>
	public int AchievementEarned;


	/// <summary>
	/// Number of stars collected.
	/// </summary>
	public int StarsCollected;


	/// <summary>
	/// Number of failed games
	/// </summary>
	public int FailedGames;


	/// <summary>
	/// Number of single player games the player has played
	/// </summary>
	public int SinglePlayerGame;


	/// <summary>
	/// Number of dailies played
	/// </summary>
	public int DailiesPlayed;


	/// <summary>
	/// How many ranked games played
	/// </summary>
	public int RankdedGamesPlayed;


	/// <summary>
	/// How many ranked games aborted
	/// </summary>
	public int RankedGamesAborted;


	/// <summary>
	/// How many ranked games won by the other player aborting
	/// </summary>
	public int RankedGamesWonByCancellation;


	/// <summary>
	/// How many holes played in versus games
	/// </summary>
	public int FriendlyHolesPlayed;


	/// <summary>
	/// How many friendly games played
	/// </summary>
	public int FriendlyGamesPlayed;


	/// <summary>
	/// How many friendly games won
	/// </summary>
	public int FriendlyGamesWon;


	/// <summary>
	/// Versus games aborted (all game types)
	/// </summary>
	public int VersusGamesAborted;


	/// <summary>
	/// Ranked games started (Calculate percentage of Ranked Games won)
	/// </summary>
	public int RankedGamesStarted;


	/// <summary>
	/// Friendly games started (Calculate percentage of Friendly Games won)
	/// </summary>
	public int FriendlyGamesStarted;


	/// <summary>
	/// The number of Facebook invites to friendly games sent.
	/// </summary>
	public int FriendlyInvitesSent;


	/// <summary>
	/// The number of Facebook invites to friendly games answered.
	/// </summary>
	public int FriendlyInvitesAccepted;


	/// <summary>
	/// How many times the game has been loaded.
	/// </summary>
	public int GameSession;


	/// <summary>
	/// Flag that is set when the 1st purchase
	/// </summary>
	public bool FirstPurchaseDone;


	/// <summary>
	/// The year pulled in from Facebook.
	/// </summary>
	public int FacebookBirthdayYear;


	/// <summary>
	/// Flags the first Facebook connection.
	/// </summary>
	public bool FacebookFirstConnectionFlag;


	/// <summary>
	/// The Gender pulled in from Facebook.
	/// </summary>
	public string FacebookGender = string.Empty;


	/// <summary>
	/// The amount of friends the player has that are currently playing.
	/// </summary>
	public int FacebookFriendsPlaying = -1;


	/// <summary>
	/// The total amount of friends pulled in from Facebook.
	/// </summary>
	public int FacebookFriends = -1;


	/// <summary>
	/// Flag to see if player logged into GameCenter
	/// </summary>
	public bool GameCenterLoginAlready;


	/// <summary>
	/// The persisted value of the FTUE funnel step flags.
	/// </summary>
	public uint FtueFunnelStepValue;


	/// <summary>
	/// When the player created the profile.
	/// </summary>
	public DateTime DateJoined;


	/// <summary>
	/// How many times the player's progression has regressed.
	/// </summary>
	public int ProgressRegressionCount;


	/// <summary>
	/// The ids of the deep link rewards already claimed.
	/// </summary>
	public List<string> DeepLinkRewardClaimed;


	// Whether or not this is the first time the player views the map screen
	public bool FirstTimeViewingMapMenu = true;


	// Whether or not this is the first time the player starts the first hole of the first level
	public bool FirstTimeStartingFirstLevel = true;


	// Whether or not this is the first time the player finishs the first hole of the first level
	public bool FirstTimeSinkingBallFirstLevel = true;


	// Whether or not is it the first time the player clicks on the next button
	public bool FirstTimeNextButton = true;


	/// <summary>
	/// Enum of the different "stops" in the FTUE funnel.
	/// </summary>
	public enum FTUEFunnelStep
	{
		/// <summary>
		/// The numeric value of each member is used as a bit index into _ftueFunnelStep and is
		/// saved in FtueFunnelStepValue. Reordering or inserting members would change what saved
		/// profiles mean, and CompleteFtueStepsUntil depends on this order.
		/// </summary>
		ViewMainMenu,
		ClickLevel1InMap,             // click level 1 in Map to bring up level info
		ClickPlayInLevelInfo,         // click Play in Level Info to start level 1 in Single Player
		StartLevel1,                  // press the swing stick, which actually counts as a shot!
		AtTeePositionInLevel1,        // reached the tee position
		ReachGreenInLevel1,           // more than 3 meters from the tee, on the green!
		SunkInLevel1,                 // is sunk in the first hole of the first level (tutorial reward choice appears)
		ViewTally,                    // complete the review scores screen
		ClickNextInTally,             // got the reward, complete the extra stuff (unlocking club houses, boatman job, etc)
		ReachFirstClubHouse,	      // reach the first club house
		UnlockFirstClubHouse	      // unlock the first club house
	}


	/// <summary>
	/// FTUE funnel step achieves as bitwise flags.
	/// </summary>
	private Flags _ftueFunnelStep = new Flags();


	/// <summary>
	/// Constructor. Initialises some stuff.
	/// </summary>
	public PlayerStats()
	{
		// Both Init methods size the level lists from the club and ball configs, so those configs
		// must be loaded before a PlayerStats is built.
		InitEquippedClub();
		InitEquippedBall();
		HasCompletedFtue = false;
		HasSeenGearUpMenu = false;
		HasSeenGenderSelectionMenu = false;
		VersusMatchInProgressId = string.Empty;
		CreatingRankedMatchTypeId = 0;

		// Field initialisers have not set these lists, so the checks always pass here. They still
		// give a non-null list when the object is deserialised with nothing saved for that field.
		if (VersusMatchTurnInfoList == null)
			VersusMatchTurnInfoList = new List<VersusMatchTurnInfo>();

		CurrentLeague = 0;
		WeekNumber = 0;
		
		if (CurrentDailies == null)
			CurrentDailies = new List<WWWPlayer.Daily>();

		isLastWeekDateValid = false;
		LastWeekDate = DateTime.Now;
		CurrentWeeklyVersusReward = 0;
		CurrentWeeklyVersusGamesPlayed = 0;
		CurrentFTUEJobIndex = 0;
		LastGivenJobDateTime = DateTime.MinValue;

		PowerUpStat = new PowerUpStatistics();
		IAPStat = new IAPStatistics();
		DateJoined = DateTime.Now;
		// Rank runs from 25 (lowest, the starting rank) down to 1 (highest). IncrementRankLevel
		// lowers the number and DecrementRankLevel raises it.
		RankLevel = 25;
		RankBallsCollected = 1;
		HasPlayedRankedMode = false;
		HasVipMembership = false;
		IsLegacyMatchesRemoved = false;
		HasClearedMatchesV2 = false;
		
		LastRankedSoftCurrencyRewardDate = DateTime.Now;
		CurrentRankedSoftCurrencyRewardTotal = 0;

		LastCourseIndexSelected = 0;

		if (HaveDisplayCourseUnlockPopup == null)
		{
			HaveDisplayCourseUnlockPopup = new List<bool>();
			// One "popup not yet shown" entry per configured course, using the same index as the
			// config Courses array.
			for (int i = 0; i < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length; i++)
			{
				HaveDisplayCourseUnlockPopup.Add(false);
			}
		}
		if (BonusJobItemsList == null)
		{
			BonusJobItemsList = new List<BonusJobItem>();
		}
		// Unlike the lists above, this is replaced without a null check. The deep-link methods
		// still handle null in case deserialisation leaves it unset.
		DeepLinkRewardClaimed = new List<string>();
	}


	/// <summary>
	/// Initialise equipped club stuff.
	/// </summary>
	public void InitEquippedClub()
	{
		EquippedClubName = ClubType.club_01.ToString();				// default to first club in library
		EquippedClubLevel = 0;

		// Set levels for first club, all others to -1 (not bought yet)
		ClubLevels = new List<int>();
		// Index 0 (the first club) starts at level 0 as owned; every other club is -1, meaning not
		// bought. The list length matches ClubStatList.Count.
		ClubLevels.Add(0);
		while (ClubLevels.Count < ConfigPattern<ClubConfig, UnityClubConfig>.Instance.Config.ClubStatList.Count)
		{
			ClubLevels.Add(-1);
		}
	}


	/// <summary>
	/// Initialise equipped ball stuff.
	/// </summary>
	public void InitEquippedBall()
	{
		EquippedBallName = BallType.ball_01.ToString();				// default to first ball in library
		EquippedBallLevel = 0;

		// Set levels for first ball, all others to -1 (not bought yet)
		BallLevels = new List<int>();
		// Same layout as ClubLevels: the first ball is owned at level 0 and the rest are -1 until
		// bought.
		BallLevels.Add(0);
		while (BallLevels.Count < ConfigPattern<BallConfig, UnityBallConfig>.Instance.Config.BallStatList.Count)
		{
			BallLevels.Add(-1);
		}
	}

	/// <summary>
	/// Record the last selected course index.
	/// </summary>
	/// <param name="courseNumber">The last selected course index.</param>
	public void SetLastCourseIndexSelected(int courseNumber)
	{
		LastCourseIndexSelected = courseNumber;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}
	
	/// <summary>
	/// Record the last map position, which is effectively the last level played.
	/// We can query this to determine if the player can access the next level.
	/// </summary>
	/// <param name="levelNumber">The last level played.</param>
	public void SetLastMapPosition(int levelNumber)
	{
		LastMapPosition = levelNumber;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Register that the player has completed the tutorial on Single Player level 1.
	/// </summary>
	public void SetHasCompletedFtue()
	{
		HasCompletedFtue = true;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Register that the player has seen the Gear Up menu at least once.
	/// </summary>
	public void SetHasSeenGearUpMenu()
	{
		HasSeenGearUpMenu = true;
		// Saves only locally, while FlagForSave is used for most other changes in this class.
		UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Register that the player has seen the gender selection menu at least once.
	/// </summary>
	public void SetHasSeenGenderSelectionMenu()
	{
		HasSeenGenderSelectionMenu = true;
		UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Register that player has played at least one ranked game, after 1.9.0 is released
	/// </summary>
	public void SetHasPlayedRankedMode()
	{
		HasPlayedRankedMode = true;
		UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PlayerStats);
	}
	
	public void SetHasVipMembership()
	{
		HasVipMembership = true;
		UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PlayerStats);
		UnityService<MarketingServices>.Instance.LogVipMemebership();
	}

	public void SetRemovedAllLegacyMatches()
	{
		IsLegacyMatchesRemoved = true;
		UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PlayerStats);
	}

	public void SetHasClearedMatchesV2()
	{
		HasClearedMatchesV2 = true;
		UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PlayerStats);
	}
	public void CreateMatchTurnInfo(string matchId)
	{
		// Does nothing for a null or empty id, an unknown match, or a match that already has an
		// entry, so calling it more than once never resets a match's retries.
		if (!string.IsNullOrEmpty(matchId))
		{
			WWWPlayer.TurnBasedMatch match = UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId);
			if (match != null)
			{
				VersusMatchTurnInfo info = VersusMatchTurnInfoList.Find(x => x.MatchId == matchId);
				if (info == null)
				{
					int gameTypeId = match.GameTypeId;
					// The starting retries come from the versus config for this match's game type.
					int retries = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetRetriesForGameType(gameTypeId);
					
					VersusMatchTurnInfoList.Add(new VersusMatchTurnInfo(matchId, retries));
					UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
				}
			}
		}
	}
	/// <summary>
	/// Set the ongoing versus match id and flag to persist
	/// </summary>
	public void SetVersusMatchInProgressId(string matchId)
	{
		// Create a new Versus match turn info and add to list, in case we are joining into the game
		CreateMatchTurnInfo(matchId);

		VersusMatchInProgressId = matchId;
		// Clears any pending in-progress id and the ranked type being created, since a match is
		// now set or has been cleared.
		UnityService<TransientDataManager>.Instance.MatchIdToSetInProgress = string.Empty;
		SetCreatingRankedMatchTypeId(0);
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		
		// An empty id means no versus match is active, so online saving is turned back on here.
		if (string.IsNullOrEmpty(matchId))
		{
			// a player isn't in a versus match so lets save now to commit any changes made
			UnityService<PersistentManager>.Instance.Profile.EnableSaveOnline(true);
		}
	}

	/// <summary>
	/// Returns the ongoing versus match id
	/// </summary>
	public string GetVersusMatchInProgressId()
	{
		return VersusMatchInProgressId;
	}

	/// <summary>
	/// Store the ranked match type we're starting. This isn't the gameTypeId, that is 5 or 6, this is the type
	/// which is [1-2]
	/// </summary>
	public void SetCreatingRankedMatchTypeId(int typeId)
	{
		CreatingRankedMatchTypeId = typeId;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}

	/// <summary>
	/// Get the match ranked match type being created. (0 => Non Ranked) (1 => Clean) (2 => Advanced)
	/// </summary>
	public int GetCreatingRankedMatchTypeId()
	{
		return CreatingRankedMatchTypeId;
	}

	/// <summary>
	/// Decrement number of turn based match retries left
	/// </summary>
	public int DecrementVersusTurnRetriesLeft(string matchId)
	{
		// Returns -1 when the match has no entry. There is no floor on the count, so repeated
		// calls can take RetriesLeft below zero.
		VersusMatchTurnInfo retryInfo = VersusMatchTurnInfoList.Find(x => x.MatchId == matchId);
		if (retryInfo != null)
		{
			retryInfo.RetriesLeft--;
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);

			return retryInfo.RetriesLeft;
		}

		return -1;
	}

	/// <summary>
	/// Called when the player has won a game based on conditions (only call it once per game barring debug).
	/// Also called on game loss to mark the match as rewarded.
	/// Returns the amount of soft currency rewarded, 0 if nothing was given.
	/// </summary>
	public int GiveVersusReward(string matchId, TurnBasedMatchManager.TurnBasedMatchWinning gameResult, bool bonusFriendlyReward = false)
	{
		int rewardReceived = 0;

		// A match joined midway has no entry yet, so one is made with zero retries; that lets the
		// reward guard below still record it.
		VersusMatchTurnInfo info = VersusMatchTurnInfoList.Find(x => x.MatchId == matchId);
		if (info == null)
		{
			// Create a new Versus match turn info and add to list, handles the case where player joins versus match midway
			info = new VersusMatchTurnInfo(matchId, 0);
			VersusMatchTurnInfoList.Add(info);
		}

		// Each match pays out at most once. The flag and the weekly games counter are set even on
		// a loss, so a loss also marks the match as rewarded.
		if (!info.HasReceivedReward)
		{
			WWWPlayer.TurnBasedMatch match = UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId);

			if (match == null && (gameResult == TurnBasedMatchManager.TurnBasedMatchWinning.Tied || gameResult == TurnBasedMatchManager.TurnBasedMatchWinning.Winning))
			{
				return rewardReceived;
			}

			bool giveReward = false;
			bool isTie = false;

			info.HasReceivedReward = true;
			CurrentWeeklyVersusGamesPlayed++;

			switch (gameResult)
			{
				case TurnBasedMatchManager.TurnBasedMatchWinning.Tied:
					giveReward = true;
					isTie = true;
					break;

				case TurnBasedMatchManager.TurnBasedMatchWinning.Winning:
					giveReward = true;
					break;

				case TurnBasedMatchManager.TurnBasedMatchWinning.Losing:
				default:
					break;
			}

			if (giveReward)
			{
				// A missing match returns earlier, before the reward is marked. A tie pays
				// half using integer division, for example 75 becomes 37.
				rewardReceived = match.GetReward(bonusFriendlyReward);

				if (isTie)
				{
					rewardReceived /= 2;
				}

				UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, rewardReceived, "Versus Betting - Reward");
				CurrentWeeklyVersusReward += rewardReceived;

				// A loss changes HasReceivedReward and the weekly count but does not call
				// FlagForSave here.
				UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
			}
		}
		return rewardReceived;
	}

	/// <summary>
	/// Just calculates what the given reward is for the current match id and the winning condition. No side-effects.
	/// </summary>
	public int CalculateVsReward(string matchId, TurnBasedMatchManager.TurnBasedMatchWinning gameResult, bool bonusFriendlyReward = false)
	{
		// Uses the same tie and win rules as GiveVersusReward but never touches the wallet or the
		// list, so the two methods must be changed together.
		int rewardReceived = 0;

		WWWPlayer.TurnBasedMatch match = UnityService<TurnBasedMatchManager>.Instance.GetMatch(matchId);

		bool giveReward = false;
		bool isTie = false;

		switch (gameResult)
		{
			case TurnBasedMatchManager.TurnBasedMatchWinning.Tied:
				giveReward = true;
				isTie = true;
				break;

			case TurnBasedMatchManager.TurnBasedMatchWinning.Winning:
				giveReward = true;
				break;

			case TurnBasedMatchManager.TurnBasedMatchWinning.Losing:
			default:
				break;
		}

		if (giveReward)
		{
			rewardReceived = match.GetReward(bonusFriendlyReward);

			if (isTie)
			{
				rewardReceived /= 2;
			}
		}

		return rewardReceived;
	}

	/// <summary>
	/// Returns TRUE if the match in VersusMatchTurnInfoList has received its reward, FALSE if not.
	/// </summary>
	public bool HasReceivedVersusReward(string matchId)
	{
		bool hasReceivedReward = false;
		VersusMatchTurnInfo info = VersusMatchTurnInfoList.Find(x => x.MatchId == matchId);
		if (info != null)
		{
			hasReceivedReward = info.HasReceivedReward;
		}
		return hasReceivedReward;
	}

	/// <summary>
	/// Remove retries from info from retries list when appropriate
	/// </summary>
	public void ClearStaleVersusTurnRetries()
	{
		// Entries are gathered first and then removed, because removing while enumerating the list
		// would throw. A slot number of -1 means the manager no longer holds that match.
		List<VersusMatchTurnInfo> toDelete = new List<VersusMatchTurnInfo>();
		foreach (VersusMatchTurnInfo info in VersusMatchTurnInfoList)
		{
			if (UnityService<TurnBasedMatchManager>.Instance.GetSlotNumFromMatchId(info.MatchId) == -1)
			{
				toDelete.Add(info);
			}
		}

		if (VersusMatchTurnInfoList.RemoveAll(x => toDelete.Contains(x)) > 0)
		{
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		}
	}


	/// <summary>
	/// Find out if this player has upgraded one of their clubs or balls.
	/// </summary>
	public bool HasPlayerUpgradedAClubOrBall()
	{
		// Counts only levels above 0. Owned level 0 and not-bought -1 both count as "not
		// upgraded".
		for (int i = 0; i < ClubLevels.Count; i++)
		{
			if (ClubLevels[i] > 0)
				return true;
		}

		for (int i = 0; i < BallLevels.Count; i++)
		{
			if (BallLevels[i] > 0)
				return true;
		}

		return false;
	}


	/// <summary>
	/// Gets the total number of ball and club levels.
	/// </summary>
	public int GetTotalBallAndClubLevels()
	{
		// Not-bought entries are -1 and reduce the total. Example: club levels [2, -1] and ball
		// levels [0, -1] give 0.
		int total = 0;
		for (int i = 0; i < ClubLevels.Count; i++)
		{
			total += ClubLevels[i];
		}

		for (int i = 0; i < BallLevels.Count; i++)
		{
			total += BallLevels[i];
		}
		return total;
	}


	/// <summary>
	/// Set the name of the club we've equipped.
	/// </summary>
	public void SetEquippedClubName(string name)
	{
		EquippedClubName = name;
		// The name must exist in the club config, because the returned index goes straight into
		// ClubLevels. An equipped item that is not bought gets level -1.
		while (ClubLevels.Count < ConfigPattern<ClubConfig, UnityClubConfig>.Instance.Config.ClubStatList.Count)
		{
			ClubLevels.Add(-1);
		}
		EquippedClubLevel = ClubLevels[ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetClubStatsIndex(name)];
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Increment the level of the club at the given index.
	/// </summary>
	/// <param name="clubIndex">Index of the club in the ClubStatList of the Config.</param>
	protected void IncrementClubLevel(int clubIndex)
	{
		// Pads the list first so a club added to the config after the profile was saved can be
		// indexed.
		while (ClubLevels.Count < ConfigPattern<ClubConfig, UnityClubConfig>.Instance.Config.ClubStatList.Count)
		{
			ClubLevels.Add(-1);
		}

		// Only raises the level while it is below the last level defined in config. Example: with
		// 4 config levels the cap is 3, and a -1 entry goes to 0, which means bought.
		if (ConfigPattern<ClubConfig, UnityClubConfig>.Instance.Config.ClubStatList[clubIndex].ClubLevels.Count - 1 > ClubLevels[clubIndex])
		{
			ClubLevels[clubIndex]++;
			
			// Keeps the cached equipped level in step when the upgraded club is the one in use.
			// This method does not flag a save; that is left to the caller.
			if (ConfigPattern<ClubConfig, UnityClubConfig>.Instance.Config.ClubStatList[clubIndex].Name == EquippedClubName)
			{
				EquippedClubLevel = ClubLevels[clubIndex];
			}
		}
	}


	/// <summary>
	/// Increment the level of the currently equipped club.
	/// </summary>
	public void IncrementCurrentClubLevel()
	{
		IncrementClubLevel(ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetClubStatsIndex(EquippedClubName));
	}


	/// <summary>
	/// Set the name of the ball we've equipped.
	/// </summary>
	public void SetEquippedBallName(string name)
	{
		EquippedBallName = name;
		while (BallLevels.Count < ConfigPattern<BallConfig, UnityBallConfig>.Instance.Config.BallStatList.Count)
		{
			BallLevels.Add(-1);
		}
		EquippedBallLevel = BallLevels[ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetBallStatsIndex(name)];
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Increment the level of the ball at the given index.
	/// </summary>
	/// <param name="ballIndex">Index of the ball in the BallStatList of the Config.</param>
	protected void IncrementBallLevel(int ballIndex)
	{
		// Same padding as the clubs, so newly added config balls get a -1 entry.
		while (BallLevels.Count < ConfigPattern<BallConfig, UnityBallConfig>.Instance.Config.BallStatList.Count)
		{
			BallLevels.Add(-1);
		}

		// The cap is the ball's config level count minus one; the equipped level follows as it
		// does for clubs.
		if (ConfigPattern<BallConfig, UnityBallConfig>.Instance.Config.BallStatList[ballIndex].BallLevels.Count - 1 > BallLevels[ballIndex])
		{
			BallLevels[ballIndex]++;

			if (ConfigPattern<BallConfig, UnityBallConfig>.Instance.Config.BallStatList[ballIndex].Name == EquippedBallName)
			{
				EquippedBallLevel = BallLevels[ballIndex];
			}
		}
	}


	/// <summary>
	/// Increment the level of the currently equipped ball.
	/// </summary>
	public void IncrementCurrentBallLevel()
	{
		IncrementBallLevel(ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetBallStatsIndex(EquippedBallName));
	}


	/// <summary>
	/// Gets the currently equipped club's data.
	/// </summary>
	public ClubLevel CurrentClub()
	{
		return ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetClubLevel(EquippedClubName, EquippedClubLevel, true);
	}


	/// <summary>
	/// Gets the next level of the currently equipped club.
	/// </summary>
	public ClubLevel NextClubLevel()
	{
		// Asks for one level past the current one with false as the last argument, while
		// CurrentClub passes true.
		ClubLevel clubLevel = ConfigPattern<ClubConfig, UnityClubConfig>.Instance.GetClubLevel(EquippedClubName, EquippedClubLevel + 1, false);
 		return clubLevel;
	}
	

	/// <summary>
	/// Gets the currently equipped ball's data.
	/// </summary>
	public BallLevel CurrentBall()
	{
		return ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetBallLevel(EquippedBallName, EquippedBallLevel, true);
	}


	/// <summary>
	/// Gets the next level of the currently equipped ball.
	/// </summary>
	public BallLevel NextBallLevel()
	{
		BallLevel ballLevel = ConfigPattern<BallConfig, UnityBallConfig>.Instance.GetBallLevel(EquippedBallName, EquippedBallLevel + 1, false);
		return ballLevel;
	}


	/// <summary>
	/// Find out if we've equipped a club yet.
	/// </summary>
	public bool HasEquippedClub()
	{
		return !string.IsNullOrEmpty(EquippedClubName);
	}


	/// <summary>
	/// Find out if we've equipped a ball yet.
	/// </summary>
	public bool HasEquippedBall()
	{
		return !string.IsNullOrEmpty(EquippedBallName);
	}


	/// <summary>
	/// Gets the combined level of the currently equipped club and ball.
	/// </summary>
	public static float GetCombineLevel(float clubLevel, float ballLevel)
	{
		// Plain average. Example: club 3 and ball 4 give 3.5.
		return (clubLevel + ballLevel) / 2f;
	}


	/// <summary>
	/// Gets the ranked level.
	/// </summary>
	public int GetRankLevel() { return RankLevel; }

	/// <summary>
	/// Gets the rank balls collected.
	/// </summary>
	public int GetRankBallsCollected() { return RankBallsCollected; }


	/// <summary>
	/// Sets the rank balls collected.
	/// </summary>
	public void SetRankBallsCollected(int balls)
	{
		RankBallsCollected = balls;
		
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Increments the Rank level.
	/// </summary>
	public void IncrementRankLevel()
	{
		// "Increment" means moving up the ranking, so the number falls toward 1 and stops there.
		if (RankLevel > 1)
		{
			RankLevel--;
			CheckForRankAchievement();

			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		}
	}


	/// <summary>
	/// Decrements the Rank level.
	/// </summary>
	public void DecrementRankLevel()
	{
		// Moving down the ranking raises the number, capped at the starting value of 25.
		if (RankLevel < 25)
		{
			RankLevel++;
			CheckForRankAchievement();
			
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		}
	}


	/// <summary>
	/// Checks the rank level and set the Achievement for Rank if player achieved a new Rank.
	/// </summary>
	public void CheckForRankAchievement()
	{
		// Both thresholds are checked each time rank changes, so at rank 5 or better both
		// achievements are set.
		if (RankLevel <= 5)
			UnityService<AchievementHandler>.Instance.SetAchievementSteps(AchievementIdentifier.ReachRank5.ToString(), 1);

		if (RankLevel <= 20)
			UnityService<AchievementHandler>.Instance.SetAchievementSteps(AchievementIdentifier.ReachRank20.ToString(), 1);
	}

	/// <summary>
	/// Retrieve the total amount of soft currency earned from ranked matches today.
	/// </summary>
	public int GetRankedSoftCurrencyRewardEarnedToday()
	{
		// Server time is used when it is available, with device time as the fallback. The total
		// resets once the calendar date moves past the last reward date. The reset itself is not
		// flagged for save.
		var currentDate = WWWCache.Instance.IsServerTimeValid ? WWWCache.Instance.GetServerTime() : DateTime.Now;
		if (LastRankedSoftCurrencyRewardDate.Date < currentDate.Date)
		{
			CurrentRankedSoftCurrencyRewardTotal = 0;
		}
		return CurrentRankedSoftCurrencyRewardTotal;
	}

	/// <summary>
	/// Add to the player's total soft currency earned from ranked match victories.
	/// </summary>
	/// <param name="amount">The amount to add.</param>
	/// <param name="maxDailyAmount">The maximum total that can be earned in a day.</param>
	/// <returns>Whether or not any soft currency was added to the player's balance.</returns>
	public bool AddRankedSoftCurrencyReward(int amount, int maxDailyAmount)
	{
		bool addCurrency = false;
		// The cap is only checked before adding, so the last reward of the day can go over it.
		// Example: cap 100, 90 earned today, a reward of 30 brings it to 120.
		if (GetRankedSoftCurrencyRewardEarnedToday() < maxDailyAmount)
		{
			CurrentRankedSoftCurrencyRewardTotal += amount;
			UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, amount, "RankedVictory");
			// The timestamp is taken from the same clock as the reset check, so the daily reset
			// stays consistent.
			LastRankedSoftCurrencyRewardDate = WWWCache.Instance.IsServerTimeValid ? WWWCache.Instance.GetServerTime() : DateTime.Now;
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
			addCurrency = true;
		}
		return addCurrency;
	}


	/// <summary>
	/// Registers the power up used.
	/// </summary>
	public void RegisterPowerUpUsed(PowerUpType type)
	{
		PowerUpStat.IncrementUsedCount(type);
		UnityService<MarketingServices>.Instance.LogPowerUpUsed(type);
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Registers the power up purchased.
	/// </summary>
	public void RegisterPowerUpPurchased(PowerUpType type, int qty, bool isIAP)
	{
		PowerUpStat.UpdatePurchasedCount(type, qty, isIAP);
		UnityService<MarketingServices>.Instance.LogPowerUpPurchased(type, isIAP);
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}

	
	/// <summary>
	/// Registers the first spent after SC purchased
	/// </summary>
	public void RegisterFirstSpentAfterSCPurchased(string source)
	{
		// Runs once per soft-currency purchase: the flag is set in RegisterIAPSucceeded and
		// cleared here after logging.
		if (IAPStat.LogFirstSpentAfterSCPurchased == true)
		{
			UnityService<MarketingServices>.Instance.LogFirstSpentAfterSCPurchased(source);

			IAPStat.LogFirstSpentAfterSCPurchased = false;
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);

		}
	}
	

	/// <summary>
	/// Gets number of challenges sent.
	/// </summary>
	public int GetChallengesSent() { return ChallengesSent; }


	/// <summary>
	/// Gets number of acheivements earned.
	/// </summary>
	public int GetAchievementEarned() { return AchievementEarned; }


	/// <summary>
	/// Registers the achievement earned.
	/// </summary>
	public void RegisterAchievementEarned(AchievementIdentifier target)
	{
		AchievementEarned++;
		UnityService<MarketingServices>.Instance.LogAchievementEarned(target);
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	} 


	/// <summary>
	/// Registers the earned star.
	/// </summary>
	public void RegisterEarnedStar(int levelNumber, int starIndex)
	{
		StarsCollected++;
		UnityService<MarketingServices>.Instance.LogCollectedStars(levelNumber, (starIndex + 1));
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Gets Collected stars.
	/// </summary>
	public int GetCollectedStars() { return StarsCollected; }
    
    /// <summary>
	/// Register IAP Suceeded
	/// </summary>
	public void RegisterIAPSucceeded(PurchaseProduct.PurchaseInfo purchaseInfo, string storeData1, string storeData2, string status)
	{
		// A purchase with no product is ignored entirely, with no stats, analytics or save.
		if (purchaseInfo == null || purchaseInfo.Product == null)
			return;

		IAPStat.UpdatePurchasedCount(purchaseInfo.Type, purchaseInfo.Product.ProductIdentifier, purchaseInfo.Quantity, purchaseInfo.Location);

		if (purchaseInfo.Type == PurchaseProductType.PowerUp)
		{
			PurchaseCatalogProduct product = null;
			// Only Menu and Swrve locations resolve a catalog product; for any other location no
			// power-up is recorded.
			switch (purchaseInfo.Location)
			{
				case PurchaseLocation.Menu:
					product = PurchaseCatalog.Instance.GetMenuCatalogProduct(purchaseInfo.Product.ProductIdentifier);
					break;

				case PurchaseLocation.Swrve:
					product = PurchaseCatalog.Instance.GetSwrveCatalogProduct(purchaseInfo.Product.ProductIdentifier);
					break;
			}

			if (product != null && product.Argument.PowerUpsToGive != null)
			{
				for (int i = 0; i < product.Argument.PowerUpsToGive.Count; i++)
				{
					PackData.PowerUpDetail powerUpDetail = product.Argument.PowerUpsToGive[i];
					// Each power-up in the pack is recorded as an IAP purchase, which also logs it
					// and flags a save.
					RegisterPowerUpPurchased(powerUpDetail.Type, powerUpDetail.Quantity, true);
				}
			}
		}

		UnityService<MarketingServices>.Instance.LogIAPItemCompleted(purchaseInfo.Type, purchaseInfo.Product.ProductIdentifier);
		UnityService<MarketingServices>.Instance.LogIAPCompleted(purchaseInfo.Product.CurrencyCode, purchaseInfo.Product.Price, purchaseInfo.Product.ProductIdentifier, purchaseInfo.Quantity, storeData1, storeData2, status);
		UnityService<MarketingServices>.Instance.LogIAPPackPurchasedCount(purchaseInfo.Type, purchaseInfo.Product.ProductIdentifier, purchaseInfo.Product.Title, purchaseInfo.Location);

		// The first-purchase event is logged only while the flag is unset, and
		// RegisterFirstPurchase sets it.
		if (GetFirstPurchaseFlag() == false)
		{
			RegisterFirstPurchase();
			UnityService<MarketingServices>.Instance.LogFirstIAPCompleted(purchaseInfo.Product.ProductIdentifier);
		}

		if (purchaseInfo.Type == PurchaseProductType.SoftCurrency)
		{
			IAPStat.LogFirstSpentAfterSCPurchased = true;
		}

		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);					
	}


	/// <summary>
	/// Registers the friendly invite sent.
	/// </summary>
	public void RegisterFriendlyInviteSent()
	{
		FriendlyInvitesSent++;

		// Equal to 1 right after the increment, so the "first" event fires only on the very first
		// invite.
		if (FriendlyInvitesSent == 1)
		{
			UnityService<MarketingServices>.Instance.LogFirstFriendlyGameInviteSent();
		}

		UnityService<MarketingServices>.Instance.LogFriendlyGameInviteSent();
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Registers the friendly invite accepted.
	/// </summary>
	public void RegisterFriendlyInviteAccepted()
	{
		FriendlyInvitesAccepted++;
		
		if (FriendlyInvitesAccepted == 1)
		{
			UnityService<MarketingServices>.Instance.LogFirstFriendlyGameInviteAccepted();
		}
		
		UnityService<MarketingServices>.Instance.LogFriendlyGameInviteAccepted();
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Registers the ranked game started.
	/// </summary>
	public void RegisterRankedGameStarted()
	{
		RankedGamesStarted++;
		
		if (RankedGamesStarted == 1)
		{
			UnityService<MarketingServices>.Instance.LogFirstRankedGame();
		}
		
		UnityService<MarketingServices>.Instance.LogRankedGameStarted();
		// Notifications-enabled and in-FTUE state are logged again at every game start.
		UnityService<MarketingServices>.Instance.LogNotificationsEnabled();
		UnityService<MarketingServices>.Instance.LogInFtue();
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Registers the friendly game started.
	/// </summary>
	public void RegisterFriendlyGameStarted()
	{
		FriendlyGamesStarted++;
		
		if (FriendlyGamesStarted == 1)
		{
			UnityService<MarketingServices>.Instance.LogFirstFriendlyGame();
		}
		
		UnityService<MarketingServices>.Instance.LogFriendlyGameStarted();
		UnityService<MarketingServices>.Instance.LogNotificationsEnabled();
		UnityService<MarketingServices>.Instance.LogInFtue();
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Registers the total game when game  is completed
	/// </summary>
	public void RegisterTotalGamePlayed()
	{		
		UnityService<MarketingServices>.Instance.LogGamePlayed();
	}


	/// <summary>
	/// Registers the failed game.
	/// </summary>
	public void RegisterFailedGame(int levelNumber)
	{
		// Failed games are counted but not flagged for save here; they persist only with a later
		// save.
		FailedGames++;
		UnityService<MarketingServices>.Instance.LogFailedGame(levelNumber);
	}


	/// <summary>
	/// Registers the single player game played.
	/// </summary>
	public void RegisterSinglePlayerGamePlayed()
	{
		// Each game type counter feeds GetTotalGamePlayed, and every one of them also logs a total
		// game played.
		SinglePlayerGame ++;
		
		UnityService<MarketingServices>.Instance.LogSinglePayerGamePlayed();
		UnityService<MarketingServices>.Instance.LogLastGameTypePlayed("Single Player");
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		
		RegisterTotalGamePlayed();
	}


	/// <summary>
	/// Registers the daily played.
	/// </summary>
	public void RegisterDailyPlayed()
	{
		DailiesPlayed ++;
		
		UnityService<MarketingServices>.Instance.LogDailyCompleted();
		UnityService<MarketingServices>.Instance.LogLastGameTypePlayed("Daily");
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		
		RegisterTotalGamePlayed();
	}


	/// <summary>
	/// Registers the rankded games played.
	/// </summary>
	public void RegisterRankdedGamesPlayed()
	{
		RankdedGamesPlayed ++;
		
		UnityService<MarketingServices>.Instance.LogRankedGamePlayed();
		UnityService<MarketingServices>.Instance.LogLastGameTypePlayed("Ranked");
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		
		// All three ranked achievements get a step each game; the thresholds are handled by the
		// achievement handler.
		UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.PlayRanked1.ToString(), 1);
		UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.PlayRanked20.ToString(), 1);
		UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.PlayRanked100.ToString(), 1);

		RegisterTotalGamePlayed();
	}


	/// <summary>
	/// Registers the rankded games aborted.
	/// </summary>
	public void RegisterRankedGamesAborted()
	{
		RankedGamesAborted ++;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Registers the rankded game wonby cancellation.
	/// </summary>
	public void RegisterRankedGameWonbyCancellation()
	{
		RankedGamesWonByCancellation ++;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}

	/// <summary>
	/// Registers the versus games aborted.
	/// </summary>
	public void RegisterVersusGamesAborted()
	{
		VersusGamesAborted ++;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Registers the friendly holes played.
	/// </summary>
	public void RegisterFriendlyHolesPlayed()
	{
		FriendlyHolesPlayed ++;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Registers the friendly games played.
	/// </summary>
	public void RegisterFriendlyGamesPlayed()
	{
		FriendlyGamesPlayed ++;
		
		UnityService<MarketingServices>.Instance.LogFriendlyGamePlayed();
		UnityService<MarketingServices>.Instance.LogLastGameTypePlayed("Friendly");
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		
		UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.PlayFriendly1.ToString(), 1);

		RegisterTotalGamePlayed();
	}


	/// <summary>
	/// Registers the friendly games won.
	/// </summary>
	public void RegisterFriendlyGamesWon()
	{
		FriendlyGamesWon ++;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		
		UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.WinFriendly5.ToString(), 1);
		UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.WinFriendly25.ToString(), 1);
	}


	/// <summary>
	/// Gets the total game played.
	/// </summary>
	public int GetTotalGamePlayed() { return SinglePlayerGame + DailiesPlayed + RankdedGamesPlayed + FriendlyGamesPlayed; }


	/// <summary>
	/// Gets the failed games.
	/// </summary>
	public int GetFailedGames() { return FailedGames; }


	/// <summary>
	/// Gets the daily played.
	/// </summary>
	public int GetDailyPlayed() { return DailiesPlayed; }


	/// <summary>
	/// Gets the single player game played.
	/// </summary>
	public int GetSinglePlayerGamePlayed() { return SinglePlayerGame; }


	/// <summary>
	/// Registers when the game is played.
	/// </summary>
	public void RegisterGameSession()
	{
		GameSession ++;

		UnityService<MarketingServices>.Instance.LogGameSession();
		UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Returns how many times the player has opened the game.
	/// </summary>
	public int GetGameSessions() { return GameSession; }


	/// <summary>
	/// Registers the first time player makes an IAP.
	/// </summary>
	public void RegisterFirstPurchase()
	{
		FirstPurchaseDone = true;
		
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Gets the first purchase whether the first purchase was done or not.
	/// </summary>
	public bool GetFirstPurchaseFlag() { return FirstPurchaseDone; }
	

	/// <summary>
	/// Increment the progression regression count.
	/// </summary>
	public void IncrementProgressRegressionCount()
	{
		ProgressRegressionCount ++;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Days since player created his account (helps to configure marketing messages,etc)
	/// </summary>
	public int DaysSinceJoined()
	{
		TimeSpan span = DateTime.Now - DateJoined;
		// The cast truncates, so 6.9 days gives 6. Device local time is used, as it was for
		// DateJoined.
		return (int)span.TotalDays;
	}


	/// <summary>
	/// Weeks since player created his account (helps to configure marketing messages,etc)
	/// </summary>
	public int WeeksSinceJoined()
	{
		TimeSpan span = DateTime.Now - DateJoined;
		// The cast applies before the division, so this is whole days divided by 7 in integers.
		// Example: 13.5 days gives 13 / 7 = 1.
		return (int)span.TotalDays / 7;
	}
	

	/// <summary>
	/// Registers the friends playing.
	/// </summary>
	public void RegisterFriendsPlaying(int amount)
	{
		// FacebookFriendsPlaying starts at -1, which marks it as not fetched yet. The count itself
		// is saved only when the first-connection branch flags a save.
		FacebookFriendsPlaying = amount;
		UnityService<MarketingServices>.Instance.LogFriendsPlaying(amount);
		// The first-connection event is logged once, because setting the flag makes
		// IsFacebookFirstLogin false from then on.
		if (IsFacebookFirstLogin() == true)
		{
			FacebookFirstConnectionFlag = true;

			UnityService<MarketingServices>.Instance.LogFirstFacebookConnection();
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		}
	}


	/// <summary>
	/// Registers the FB friends.
	/// </summary>
	public void RegisterFBFriendsCount(int amount)
	{
		// Not flagged for save; it starts at -1 until a count is registered.
		FacebookFriends = amount;
		UnityService<MarketingServices>.Instance.LogFriendsAmount(amount);
	}
 

	/// <summary>
	/// Registers the gender.
	/// </summary>
	public void RegisterGender(string gender)
	{
		// Null or empty values are ignored, so an earlier gender is never cleared.
		if (string.IsNullOrEmpty(gender) == false)
		{
			FacebookGender = gender;
			UnityService<MarketingServices>.Instance.LogFBGender(gender);
		}
	}


	/// <summary>
	/// Registers the birthday year.
	/// </summary>
	public void RegisterBirthdayYear(int year)
	{
		// Zero or negative years are ignored, so a missing year never overwrites a saved one.
		if (year > 0)
		{
			FacebookBirthdayYear = year;
			UnityService<MarketingServices>.Instance.LogFBBirthday(year);
		}
	}


	/// <summary>
	/// Returns the number of friends the player has currently playing Submiss.
	/// </summary>
	public int GetFriendsPlaying() { return FacebookFriendsPlaying; }


	/// <summary>
	/// Gets the FB friends count.
	/// </summary>
	public int GetFBFriendsCount() { return FacebookFriends; }


	/// <summary>
	/// Returns the gender of the player.
	/// </summary>
	public string GetGender() { return FacebookGender; }


	/// <summary>
	/// Gets the birthday year.
	/// </summary>
	public int GetBirthdayYear() { return FacebookBirthdayYear; }


	/// <summary>
	/// Flags if this is the first Facebook login.
	/// </summary>
	public void FlagFirstFacebookLogin()
	{
		if (IsFacebookFirstLogin() == true)
		{
			// These requests only happen before the first connection is recorded, which happens in
			// RegisterFriendsPlaying.
			FacebookManager.Instance.GetFBGender();
			FacebookManager.Instance.GetFriendPlaying();
		}
	}


	/// <summary>
	/// Determines whether Facebook is first login.
	/// </summary>
	public bool IsFacebookFirstLogin() { return !FacebookFirstConnectionFlag; }


	/// <summary>
	/// Flags if the player has previously logged into GameCenter.
	/// </summary>
	public void FlagGameCenterLoginAlready()
	{
		GameCenterLoginAlready = true;

		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Determines whether GameCenter is first login.
	/// </summary>
	public bool IsGameCenterFirstLogin() { return !GameCenterLoginAlready; }


	/// <summary>
	/// Reset the player's FTUE state.		
	/// </summary>
	public void ResetFTUE()
	{
		HasCompletedFtue = false;
		HasSeenGearUpMenu = false;
		HasSeenGenderSelectionMenu = false;
		FirstTimeViewingMapMenu = true;
		FirstTimeStartingFirstLevel = true;
		FirstTimeSinkingBallFirstLevel = true;
		FirstTimeNextButton = true;
		_ftueFunnelStep.ClearAllFlags();
		// The persisted value is kept in step with the cleared flags so the reset survives a
		// reload.
		FtueFunnelStepValue = _ftueFunnelStep.FlagValue;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Whether or not the player is currently playing level 1 in single player mode.
	/// </summary>
	public bool IsPlayingLevel1InSinglePlayerMode()
	{
		// Also requires the FTUE to be complete, so the tutorial run itself returns false.
		return HasCompletedFtue &&
			UnityService<TransientDataManager>.Instance.CurrentLevelInfo != null &&
			UnityService<TransientDataManager>.Instance.CurrentLevelInfo.LevelNumber == 1 &&
			UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.SinglePlayer;
	}


	/// <summary>
	/// Completes an ftue step.
	/// </summary>
	/// <param name="step">the step to complete</param>
	public void CompleteFtueStep(FTUEFunnelStep step)
	{
		_ftueFunnelStep.SetFlag((int)step);
		FtueFunnelStepValue = _ftueFunnelStep.FlagValue;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}


	/// <summary>
	/// Determines whether the player has completed a given ftue step.
	/// </summary>
	/// <param name="step">the step to complete</param>
	/// <returns>true if completed otherwise false</returns>
	public bool HasCompletedFtueStep(FTUEFunnelStep step)
	{
		return _ftueFunnelStep.GetFlag((int)step);
	}


	/// <summary>
	/// Whether or not the player's current ftue step is at a given one.
	/// </summary>
	public bool IsFtueStepAt(FTUEFunnelStep step, bool onlyTrueIfPlayingLevel1)
	{
		// True while the step's flag is not set. When the bool is true, it also requires level 1
		// in single player mode.
		bool shouldStepAt = !_ftueFunnelStep.GetFlag((int)step);
		return shouldStepAt && (!onlyTrueIfPlayingLevel1 || IsPlayingLevel1InSinglePlayerMode());
	}


	/// <summary>
	/// Mark all ftue steps as completed up until the specified one, so these steps aren't done again.
	/// </summary>
	private void CompleteFtueStepsUntil(FTUEFunnelStep step)
	{
		// Walks from the given step down to ViewMainMenu (value 0) and sets each flag. Example:
		// SunkInLevel1 (6) sets flags 6, 5, 4, 3, 2, 1 and 0. The loop stops once the value goes
		// below zero.
		for (FTUEFunnelStep stepToComplete = step; stepToComplete >= 0; stepToComplete--)
		{
			_ftueFunnelStep.SetFlag((int)stepToComplete);
		}
		// Copies the flags back into the serialised field, because only FtueFunnelStepValue is
		// persisted and _ftueFunnelStep is rebuilt from it on load.
		FtueFunnelStepValue = _ftueFunnelStep.FlagValue;
	}

	/// <summary>
	/// Determines whether this instance has link reward claimed the specified uid.
	/// </summary>
	/// <returns><c>true</c> if this instance has link reward claimed the specified uid; otherwise, <c>false</c>.</returns>
	public bool HasDeepLinkRewardClaimed(string uid)
	{
		if(!String.IsNullOrEmpty(uid))
		{
			// Without an entry for the id, or with a null list, this returns false, and it always
			// does for an empty id.
			return (DeepLinkRewardClaimed != null) ? DeepLinkRewardClaimed.Contains(uid) : false;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Claims the link reward.
	/// </summary>
	/// <param name="uid">Uid.</param>
	public void ClaimDeepLinkReward(string uid)
	{
		if(DeepLinkRewardClaimed == null) 
		{
			DeepLinkRewardClaimed = new List<string>();
		}

		// Duplicates are not filtered and this method does not flag a save, so callers should
		// check HasDeepLinkRewardClaimed first.
		if(string.IsNullOrEmpty(uid) == false)
		{
			DeepLinkRewardClaimed.Add(uid);
		}
	}

	public void ResetDeepLinkRewardClaimed()
	{
		if(DeepLinkRewardClaimed != null)
		{
			DeepLinkRewardClaimed.Clear();
			UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		}
	}
	/// <summary>
	/// This function should handle everything that needs to happen after the save data is loaded.
	/// </summary>
	public override void OnLoad()
	{
		// Restores the in-memory flag set from the persisted value first; the legacy FirstTime*
		// booleans below then back-fill earlier steps, so a profile saved before funnel flags
		// existed still counts its finished steps as done.
		_ftueFunnelStep.SetFlags(FtueFunnelStepValue);
		if (!FirstTimeNextButton)
		{
			// The branches go from the latest legacy flag to the earliest, so only the furthest
			// step reached is applied; CompleteFtueStepsUntil also marks every step before it.
			CompleteFtueStepsUntil(FTUEFunnelStep.ClickNextInTally);
		}
		else if (!FirstTimeSinkingBallFirstLevel)
		{
			CompleteFtueStepsUntil(FTUEFunnelStep.SunkInLevel1);
		}
		else if (!FirstTimeStartingFirstLevel)
		{
			CompleteFtueStepsUntil(FTUEFunnelStep.StartLevel1);
		}
		else if (!FirstTimeViewingMapMenu)
		{
			CompleteFtueStepsUntil(FTUEFunnelStep.ViewMainMenu);
		}

		// Each load counts as one game session and is logged to analytics.
		RegisterGameSession();
		UnityService<MarketingServices>.Instance.LogDaysSinceJoined();

		// Profiles saved without these sub-objects come back null; they are created fresh here,
		// otherwise their own OnLoad runs.
		if (PowerUpStat == null)
		{
			PowerUpStat = new PowerUpStatistics();
		}
		else
		{
			PowerUpStat.OnLoad();
		}

		if (IAPStat == null)
		{
			IAPStat = new IAPStatistics();
		}
		else
		{
			IAPStat.OnLoad();
		}

		// Pads the popup list when the config has more courses than the saved profile. A list
		// longer than the config is left as it is, though it is still flagged for a local save.
		if (HaveDisplayCourseUnlockPopup.Count != ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length)
		{
			while (HaveDisplayCourseUnlockPopup.Count < ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.Courses.Length)
			{
				HaveDisplayCourseUnlockPopup.Add(false);
			}
			UnityService<PersistentManager>.Instance.Profile.FlagForSaveLocally(ProfileName.PlayerStats);
		}
	}	

	/// <summary>
	/// Sets the league and resets the weekly versus data for a new week.
	/// </summary>
	public void SetNewWeekData(LeagueType currentLeagueType)
	{
		CurrentLeague = (int)currentLeagueType;
		CurrentWeeklyVersusReward = 0;
		CurrentWeeklyVersusGamesPlayed = 0;
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
	}

	/// <summary>
	/// This function should handle everything that needs to happen after the save data is saved.
	/// </summary>
	public override void OnSave()
	{
		// LastSaveTime is stamped with the device's local time before the base save runs.
		LastSaveTime = DateTime.Now;
		base.OnSave();
	}
}
