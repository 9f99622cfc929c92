using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

/// <summary>
/// The player's progress through the first-time user experience: the state of each tutorial
/// stage (by FtueStage name), the main menu buttons already unlocked and the tutorial's choices.
/// NFtueManager drives it and flags it for saving.
/// </summary>
public class FtueProgress : BaseProfileData
{
	/// <summary>
	/// The tutorial stages, in the order they are played.
	/// </summary>
	public enum FtueStage
	{
		SelectGender,
		CompleteTutorialHole,
		BreakCareerLock,
		BuyClubHouse,
		FinishHole1,
		BreakJobsLock,
		FinishHole3,
		BreakMyGolferCustomizationLock,
		VisitMyGolfer,
		BuyItem,
		BreakVersusLock,
		PlayVersus,
		VersusNotifications,
		WaitForVersusComplete,
		BreakDailyLock,
		VisitDaily,
		CompleteDaily
	}

	/// <summary>
	/// The state of a stage. The order matters: a stage at or below PostActions is unfinished,
	/// None lies past Completed.
	/// </summary>
	public enum FtueStageState
	{
		NotStarted,
		Started,
		PostActions,
		Completed,
		None
	}

	/// <summary>
	/// The steps of the tutorial reported to analytics.
	/// </summary>
	public enum FunnelEvent
	{
		FTUELoading,
		FTUEGender,
		FTUESunk,
		FTUEHole1Start,
		FTUEGearUp,
		FTUEHole1Complete,
		FTUETapCareer,
		FTUETapTravel,
		FTUEPowerups,
		FTUEMyGolferCustomization,
		FTUEViewJobs,
		FTUEHole3Complete,
		FTUEVersusComplete,
		FTUEDailyComplete
	}

	/// <summary>
	/// Stage states (as int) by stage name.
	/// </summary>
	public class FtueStageStates : Dictionary<string, int>
	{
		/// <summary>
		/// The state of a stage; NotStarted when it has none.
		/// </summary>
		public FtueStageState GetStageStateValue(string stage)
		{
			int state;
			return TryGetValue(stage, out state) ? (FtueStageState)state : FtueStageState.NotStarted;
		}
	}

	private const int kMainMenuButtonCount = 5;

	public FtueStageStates FtueStages = new FtueStageStates();

	/// <summary>
	/// Which main menu buttons are unlocked, by NFtueManager's button index.
	/// </summary>
	public List<bool> AllowMainMenuButtons = new List<bool>();

	public bool AllowLevelBtn;
	public bool AllowStore;
	public bool AllowRanked;
	public bool IsVsPlayer1;

	/// <summary>
	/// The item picked in My Golfer during the tutorial.
	/// </summary>
	public string GolferItem = string.Empty;

	/// <summary>
	/// The state of the stage being played; not saved, NFtueManager sets it.
	/// </summary>
	[JsonIgnore]
	public FtueStageState StageState = FtueStageState.None;

	public FtueProgress()
	{
		CheckFtueData();
	}

	#region Stage queries
	public bool HasCompletedFtue
	{
		get { return IsStageCompleted(FtueStage.CompleteDaily); }
	}

	public bool IsFinishHole3Completed
	{
		get { return IsStageCompleted(FtueStage.FinishHole3); }
	}

	public bool IsVisitItemCompleted
	{
		get { return IsStageCompleted(FtueStage.VisitMyGolfer); }
	}

	public bool IsBuyItemCompleted
	{
		get { return IsStageCompleted(FtueStage.BuyItem); }
	}

	public bool IsVisitDailyCompleted
	{
		get { return IsStageCompleted(FtueStage.VisitDaily); }
	}

	public bool IsCompleteDailyCompleted
	{
		get { return IsStageCompleted(FtueStage.CompleteDaily); }
	}

	private bool IsStageCompleted(FtueStage stage)
	{
		return FtueStages.GetStageStateValue(stage.ToString()) == FtueStageState.Completed;
	}
	#endregion

	#region Updates
	/// <summary>
	/// Gives every stage a state and every main menu button an entry, also in progress saved by
	/// an older game.
	/// </summary>
	public void CheckFtueData()
	{
		if (FtueStages == null)
		{
			FtueStages = new FtueStageStates();
		}
		foreach (FtueStage stage in Enum.GetValues(typeof(FtueStage)))
		{
			if (!FtueStages.ContainsKey(stage.ToString()))
			{
				FtueStages[stage.ToString()] = (int)FtueStageState.NotStarted;
			}
		}

		if (AllowMainMenuButtons == null)
		{
			AllowMainMenuButtons = new List<bool>();
		}
		while (AllowMainMenuButtons.Count < kMainMenuButtonCount)
		{
			AllowMainMenuButtons.Add(false);
		}
	}

	/// <summary>
	/// Sets a stage's state; true when it changed.
	/// </summary>
	public bool UpdateFtueStageState(string stage, FtueStageState state)
	{
		if (FtueStages.GetStageStateValue(stage) == state && FtueStages.ContainsKey(stage))
		{
			return false;
		}

		FtueStages[stage] = (int)state;
		return true;
	}

	/// <summary>
	/// Completes the stages left in PostActions: their post actions are not played again.
	/// </summary>
	public void CompleteAnyPostActionTutorials()
	{
		foreach (string stage in new List<string>(FtueStages.Keys))
		{
			if (FtueStages[stage] == (int)FtueStageState.PostActions)
			{
				FtueStages[stage] = (int)FtueStageState.Completed;
			}
		}
	}
	#endregion
}
