/*
 * Tracks bonus jobs, which are goals defined in a config list (BonusJobsInfo) whose per-player
 * progress is kept as BonusJobItem entries in the persisted player stats. Jobs come from two
 * sources. The first is a four-step tutorial chain driven by CurrentFTUEJobIndex, where completing
 * one step starts the next. Once that chain is done, random jobs are picked from the remaining
 * definitions on each new day, with at most three active at once. After a game,
 * CheckEndOfGameResult and CheckForcingVersusGameResult test each active job, bump its counters
 * and queue it into BonusJobsInfoToGiveReward or BonusJobsInfoToUpdateProgression.
 * CheckForBonusJobsPopupGameResult then drains those queues through a chain of popups ending in
 * OnPopupSequenceCompleted.
 */
using System;
using System.Collections.Generic;

public class BonusJobsManager : UnityService<BonusJobsManager>
{
    // consts
    public static int FtueJobCount = 4;
    /// <summary>
    /// Caps the save list in AddNewBonusJob; CheckForNewJob computes how many jobs to add against a
    /// literal 3, so the two agree only while this stays 3.
    /// </summary>
    public static int MaxJobAtTheSameTime = 3;

    // actions
    public event Action OnPopupSequenceCompleted;

    // enum
    public enum FTUEJobType : int
    {
        /// <summary>
        /// Values 1 to 4 are matched against BonusJobInfo.FTUEOrder and stored in
        /// CurrentFTUEJobIndex; COUNT (5) is written to that index after the last step, which makes
        /// IsAllFTUEJobsCompleted true because 5 &gt; FtueJobCount.
        /// </summary>
        None = 0,
        CompleteHoles,      // 1
        BuyCustoItem,       // 2     buy item in custo
        CompleteVersusGame, // 3     finish a versus game
        CompleteOneDailyDay,// 4     finish a daily
        COUNT,
    }

    // attribute
    public List<BonusJobInfo> BonusJobsInfo;
    /// <summary>
    /// Set once Update has copied the config definitions, so they are appended a single time.
    /// </summary>
    private bool _initialBundleLoaded = false;
    /// <summary>
    /// Set by Reset and cleared by CheckForNewJob, which uses it during the tutorial phase to
    /// return true once per Reset.
    /// </summary>
    private bool _displayJobsAtStartup = false;

    // to display popup result
    public List<BonusJobInfo> BonusJobsInfoToUpdateProgression;
    /// <summary>
    /// Reward queue consumed head first, one popup per entry, by BonusJobRewardPopupCallback; the
    /// progression list is instead shown whole in one popup and cleared afterwards.
    /// </summary>
    public List<BonusJobInfo> BonusJobsInfoToGiveReward;


    /// <summary>
    /// BonusJobsInfo stays empty until Update sees the config loaded.
    /// </summary>
    public BonusJobsManager() 
    {
        BonusJobsInfo = new List<BonusJobInfo>();
        BonusJobsInfoToUpdateProgression = new List<BonusJobInfo>();
        BonusJobsInfoToGiveReward = new List<BonusJobInfo>();
    }


    // accessor
    public bool DisplayJobsAtStartup
    {
        get
        {
            return _displayJobsAtStartup;
        }
        set
        {
            _displayJobsAtStartup = value;
        }
    }
    

    /// <summary>
    /// Rearms the startup display so the next tutorial-phase CheckForNewJob can return true again.
    /// </summary>
    public void Reset()
    {
        _displayJobsAtStartup = true;
    }

    /// <summary>
    /// Polls every frame until the bonus job config reports loaded, then appends its definitions
    /// once; before that every lookup by id or FTUE order returns null.
    /// </summary>
    public override void Update()
    {
        if (_initialBundleLoaded == false)
        {
            if (ConfigPattern<BonusJobsDataConfig, BonusJobsConfig>.Instance.IsLoaded() == true)
            {
                _initialBundleLoaded = true;
                BonusJobsInfo.AddRange(ConfigPattern<BonusJobsDataConfig, BonusJobsConfig>.Instance.BonusJobInfoList);
            }
        }
    }


    /// <summary>
    /// Maps each saved item to its definition in save order; an item whose id has no definition is
    /// skipped, so the result can be shorter than the save list.
    /// </summary>
    public List<BonusJobInfo> GetSaveBonusJobInfo()
    {
        List<BonusJobInfo> jobInfoList = new List<BonusJobInfo>();
        for (int i = 0; i < PersistentManager.Instance.ProfilePlayerStats.BonusJobItemsList.Count; ++i)
        {
            BonusJobItem jobSaveData = PersistentManager.Instance.ProfilePlayerStats.BonusJobItemsList[i];
            for (int j = 0; j < BonusJobsInfo.Count; ++j)
            {
                if (jobSaveData.Id == BonusJobsInfo[j].Id)
                {
                    jobInfoList.Add(BonusJobsInfo[j]);
                    break;
                }
            }
        }
        return jobInfoList;
    }


    /// <summary>
    /// Null when no definition has that id, including before the config has loaded.
    /// </summary>
    public BonusJobInfo GetBonusJobInfoById(int id)
    {
        return BonusJobsInfo.Find(x => x.Id == id);
    }


	/// <summary>
	/// Matches FTUEOrder against the enum value, e.g. BuyCustoItem (2) finds the definition with
	/// FTUEOrder 2; null if none matches.
	/// </summary>
	public BonusJobInfo GetBonusJobInfoByFTUEIndex(FTUEJobType ftueJobType)
    {
        return BonusJobsInfo.Find(x => x.FTUEOrder == (int)ftueJobType);
    }


    /// <summary>
    /// True once the index passes FtueJobCount (4), which GoToNextFTUEJob arranges by writing COUNT
    /// (5) after the fourth step.
    /// </summary>
    public bool IsAllFTUEJobsCompleted()
    {
        return PersistentManager.Instance.ProfilePlayerStats.CurrentFTUEJobIndex > FtueJobCount;
    }


    /// <summary>
    /// Increments CurrentFTUEJobIndex and adds the given step's job, so the caller passes the step
    /// after the current index; GoToNextFTUEJob passes index + 1, keeping the index equal to the
    /// active step. The start date keeps its time of day, unlike the date-only value in
    /// CheckForNewJob, and falls back to the device clock when server time is invalid.
    /// </summary>
    public void StartNewFTUEJob(FTUEJobType ftueJobType)
    {
        PushNewJobsNotification();
        PlayerStats playerStats = PersistentManager.Instance.ProfilePlayerStats;
        playerStats.CurrentFTUEJobIndex++;

        DateTime today = WWWCache.Instance.IsServerTimeValid ? WWWCache.Instance.GetServerTime() : DateTime.Now;

        AddNewBonusJob(GetBonusJobInfoByFTUEIndex(ftueJobType), today);
        SaveBonusJobs();
    }


    /// <summary>
    /// Writes the index directly instead of incrementing, so any step can be jumped to;
    /// AddNewBonusJob still refuses the job if three are already active.
    /// </summary>
    public void ForceStartingNewFTUEJob(FTUEJobType ftueJobType)
    {
        PlayerStats playerStats = PersistentManager.Instance.ProfilePlayerStats;
        playerStats.CurrentFTUEJobIndex = (int)ftueJobType;
        DateTime today = WWWCache.Instance.IsServerTimeValid ? WWWCache.Instance.GetServerTime() : DateTime.Now;
        AddNewBonusJob(GetBonusJobInfoByFTUEIndex(ftueJobType), today);
        SaveBonusJobs();
    }


    /// <summary>
    /// Marks the step's save item completed, queues its definition for the reward popup, removes
    /// the item from the save list and moves the tutorial on. The requested popup shows the head of
    /// the reward queue, which is this job only if the queue was empty before. The final save comes
    /// after GoToNextFTUEJob, which may already have added and saved the next step.
    /// </summary>
    public void CompleteFTUEBonusJob(FTUEJobType ftueJobType, bool showRewardPopup = false)
    {
        PlayerStats playerStats = PersistentManager.Instance.ProfilePlayerStats;
        BonusJobInfo bonusJobInfo = GetBonusJobInfoByFTUEIndex(ftueJobType);
        BonusJobItem bonusJobSaveInfo = GetBonusJobSaveData(bonusJobInfo.Id);
        bonusJobSaveInfo.SetStatus(BonusJobItem.JobStatus.Completed);

        BonusJobsInfoToGiveReward.Add(bonusJobInfo);

        // remove job
        playerStats.BonusJobItemsList.Remove(bonusJobSaveInfo);

        if (showRewardPopup)
        {
            MessagePopup.OnButtonClickHandler message = new MessagePopup.OnButtonClickHandler(BonusJobRewardPopupCallback);
            MessagePopup.Instance.ShowBonusJobsResultPopup(message, null, 
                UnityService<BonusJobsManager>.Instance.BonusJobsInfoToGiveReward[0], true);    
        }

        GoToNextFTUEJob();
        SaveBonusJobs();
    }


    /// <summary>
    /// At the fourth step the index jumps to COUNT and random jobs are requested at once; otherwise
    /// StartNewFTUEJob receives index + 1 and increments the index itself, e.g. finishing step 2
    /// starts step 3 and leaves the index at 3.
    /// </summary>
    private void GoToNextFTUEJob()
    {
        PlayerStats playerStats = PersistentManager.Instance.ProfilePlayerStats;
        if (playerStats.CurrentFTUEJobIndex == FtueJobCount)
        {
            playerStats.CurrentFTUEJobIndex = (int)FTUEJobType.COUNT;
            PushNewJobsNotification();
            CheckForNewJob();
        }
        else
        {
            StartNewFTUEJob((FTUEJobType)((int)playerStats.CurrentFTUEJobIndex + 1));
        }
    }


    /// <summary>
    /// Returns true in the random phase when a batch was just added for a new day, and in the
    /// tutorial phase once per Reset while a step is active. Without a server connection and valid
    /// server time nothing happens, so jobs added here are always dated by server time.
    /// </summary>
    public bool CheckForNewJob()
    {
        if (WWWStashboard.HasFailedToConnectServer == true || WWWCache.Instance.IsServerTimeValid == false)
        {
            return false;
        }

        if (IsAllFTUEJobsCompleted() == true)
        {
            DateTime now = WWWCache.Instance.GetServerTime();
            // Drops the time of day so the stored date and the day difference count whole calendar
            // days.
            DateTime today = new DateTime(now.Year, now.Month, now.Day);

            // A batch is given on the first run or when the day of month differs from the stored
            // date's; the same day of month adds nothing and falls through to false.
            if (PersistentManager.Instance.ProfilePlayerStats.LastGivenJobDateTime == DateTime.MinValue ||
                            PersistentManager.Instance.ProfilePlayerStats.LastGivenJobDateTime.Day != today.Day)
            {
                int numOfJobsToCreate = 0;
                int currentSaveJobsCount = PersistentManager.Instance.ProfilePlayerStats.BonusJobItemsList.Count;
                if (PersistentManager.Instance.ProfilePlayerStats.LastGivenJobDateTime == DateTime.MinValue)
                {
                    numOfJobsToCreate = 1;
                }
                else
                {
                    // Both dates are midnight values, so Days is the whole number of days between
                    // them.
                    TimeSpan daySpanSinceLastTime = today - PersistentManager.Instance.ProfilePlayerStats.LastGivenJobDateTime;
                    int daysBetween = daySpanSinceLastTime.Days;
                    // One job per elapsed day, capped so the save list reaches at most 3: 1 saved
                    // and 2 days gives 1 + 2 = 3, not over 3, so 2 jobs; 2 saved and 3 days gives
                    // 5 > 3, so 1 job. With 3 or more saved nothing is added, yet the stored date
                    // still moves to today.
                    if (currentSaveJobsCount < 3)
                    {
                        if (daysBetween > 3)
                        {
                            numOfJobsToCreate = 3 - currentSaveJobsCount;
                        }
                        else
                        {
                            int test = currentSaveJobsCount + daysBetween; 
                            if (test > 3)
                            {
                                numOfJobsToCreate = 3 - currentSaveJobsCount;
                            }
                            else
                            {
                                numOfJobsToCreate = daysBetween;
                            }
                        }
                    }
                }

                // One flag per definition position; saved jobs are flagged at Id - 1, so this
                // relies on each definition's Id being its list position plus one, the same
                // positions GetRandomJob indexes.
                List<bool> jobTaken = new List<bool>();
                for (int i = 0; i < BonusJobsInfo.Count; ++i)
                {
                    jobTaken.Add(false);
                }
                for (int i = 0; i < currentSaveJobsCount; ++i)
                {
                    int jobId = PersistentManager.Instance.ProfilePlayerStats.BonusJobItemsList[i].Id;
                    jobTaken[jobId - 1] = true;
                }

                // Each pick flags its slot in jobTaken, so jobs within one batch never repeat.
                for (int i = 0; i < numOfJobsToCreate; ++i)
                {
                    AddNewBonusJob(GetRandomJob(ref jobTaken), today);
                }

                // Clearing the flag and storing today before saving keeps a second call on the
                // same day from adding another batch.
                _displayJobsAtStartup = false;
                PersistentManager.Instance.ProfilePlayerStats.LastGivenJobDateTime = today;
                SaveBonusJobs();

                return true;
            }
        }
        else
        {
            // Tutorial phase: true only if a step has started and the startup flag is still set;
            // both branches clear the flag, so later calls return false until Reset.
            if (PersistentManager.Instance.ProfilePlayerStats.CurrentFTUEJobIndex > (int)FTUEJobType.None && _displayJobsAtStartup)
            {
                _displayJobsAtStartup = false;
                return true;
            }
            else
            {
                _displayJobsAtStartup = false;
            }
        }
        return false;
    }


    /// <summary>
    /// A null definition or a save list already holding three items only logs; otherwise the new
    /// item starts in New status with the given date.
    /// </summary>
    public void AddNewBonusJob(BonusJobInfo bonusJobInfo, DateTime today)
    {
        if (bonusJobInfo != null)
        {
            PlayerStats playerStats = PersistentManager.Instance.ProfilePlayerStats;
            if (playerStats.BonusJobItemsList.Count < MaxJobAtTheSameTime)
            {
                playerStats.BonusJobItemsList.Add(new BonusJobItem(bonusJobInfo.Id, BonusJobItem.JobStatus.New, today));
            }
            else
            {
                DebugUtils.Log("Cannot add a new job since the limite of " + MaxJobAtTheSameTime +
                               " is already reached");
            }
        }
        else
        {
            DebugUtils.Log("Cannot find the next job to add");
        }
    }


    /// <summary>
    /// Adds one random job without CheckForNewJob's day rules; its taken flags start all false, so
    /// the pick does not look at the saved jobs.
    /// </summary>
    public void ForceAddingNewRandomBonusJob()
    {
        DateTime now = WWWCache.Instance.IsServerTimeValid ? WWWCache.Instance.GetServerTime() : DateTime.Now;
        DateTime today = new DateTime(now.Year, now.Month, now.Day);

        List<bool> jobTaken = new List<bool>();
        for (int i = 0; i < BonusJobsInfo.Count; ++i)
        {
            jobTaken.Add(false);
        }

        AddNewBonusJob(GetRandomJob(ref jobTaken), today);
    }


    /// <summary>
    /// Draws a list position from FtueJobCount up to, not including, the list size, since
    /// UnityEngine's integer Range excludes its maximum; with 10 definitions it draws 4 to 9, never
    /// a tutorial slot. A taken position is redrawn by recursion, and the chosen one is flagged in
    /// the shared list.
    /// </summary>
    public BonusJobInfo GetRandomJob(ref List<bool> jobTaken)
    {
        BonusJobInfo bonusJobInfoToReturn = null;

        int randomId = UnityEngine.Random.Range(FtueJobCount, BonusJobsInfo.Count);
        if (jobTaken[randomId] == false)
        {
            bonusJobInfoToReturn = BonusJobsInfo[randomId];
            jobTaken[randomId] = true;
            return bonusJobInfoToReturn;
        }
        else
        {
            return GetRandomJob(ref jobTaken);
        }
    }


    /// <summary>
    /// Credits Reward as soft currency and flags the wallet, then removes the job's save item and
    /// flags player stats.
    /// </summary>
    public void GiveJobReward(BonusJobInfo jobInfo)
    {
		// give the money here
        PersistentManager.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, jobInfo.Reward, "BonusJob");
        PersistentManager.Instance.Profile.FlagForSave(ProfileName.Wallet);

        // remove job
        PlayerStats playerStats = PersistentManager.Instance.ProfilePlayerStats;
		playerStats.BonusJobItemsList.Remove(GetBonusJobSaveData(jobInfo.Id));

        // update save
        SaveBonusJobs();
    }


    /// <summary>
    /// Queues every saved job already in Completed status, so completed jobs still in the save list
    /// get their reward popups at boot; the chain starts only when the reward queue is non-empty.
    /// </summary>
    public void CheckJobsAtBootTime()
    {
        List<BonusJobItem> bonusJobsItems = PersistentManager.Instance.ProfilePlayerStats.BonusJobItemsList;
        for (int i = 0; i < bonusJobsItems.Count; ++i)
        {
            if (bonusJobsItems[i].IsCompleted() == true)
            {
                BonusJobInfo bonusJobInfo = GetBonusJobInfoById(bonusJobsItems[i].Id);
                BonusJobsInfoToGiveReward.Add(bonusJobInfo);
            }
        }
        if (BonusJobsInfoToGiveReward.Count > 0)
        {
            CheckForBonusJobsPopupGameResult();
        }
    }


    /// <summary>
    /// Runs after a game against every active job: tutorial jobs (FTUEOrder above 0) take their own
    /// checks, the others only when CheckPlayingMode matches the current mode. The queues filled
    /// here are shown later by CheckForBonusJobsPopupGameResult.
    /// </summary>
    public void CheckEndOfGameResult()
    {
        List<BonusJobItem> bonusJobsItems = PersistentManager.Instance.ProfilePlayerStats.BonusJobItemsList;
        for (int i = 0; i < bonusJobsItems.Count; ++i)
        {
            BonusJobInfo bonusJobInfo = GetBonusJobInfoById(bonusJobsItems[i].Id);

            // classic conditions
            if (bonusJobInfo.FTUEOrder > 0)
            {
                CheckFTUECondition(bonusJobInfo);
            }
            else
            {
                if (CheckPlayingMode(bonusJobInfo) == true)
                {
                    // replay cannot count for hole score
                    if (TransientDataManager.Instance.IsReplay() == false)
                    {
                        CheckScoreCondition(bonusJobInfo);
                    }

                    // Versus jobs also reach here in Replay mode, so replays still count towards
                    // game progression and end conditions.
                    CheckGameProgressionCondition(bonusJobInfo);
                    CheckGameEndCondition(bonusJobInfo);
                }
            }
        }
    }


    /// <summary>
    /// Counts a versus game for each non-tutorial versus job while the mode is Versus, with the
    /// skip flag set so neither the finished-match check nor the winning check applies.
    /// </summary>
    public void CheckForcingVersusGameResult()
    {
        List<BonusJobItem> bonusJobsItems = PersistentManager.Instance.ProfilePlayerStats.BonusJobItemsList;
        for (int i = 0; i < bonusJobsItems.Count; ++i)
        {
            BonusJobInfo bonusJobInfo = GetBonusJobInfoById(bonusJobsItems[i].Id);
            if (bonusJobInfo.FTUEOrder == 0 &&
                bonusJobInfo.GameMode == JobGameMode.Versus &&
                TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus)
            {
                CheckGameProgressionCondition(bonusJobInfo, true);
            }
        }
    }


    private void CheckFTUECondition(BonusJobInfo jobInfo)
    {
        // The level index is NumberOfHoleToPlayPerGame - 1, e.g. 3 checks level 2; both a recorded
        // best shot count and at least one earned objective on it are required.
        if (jobInfo.FTUEOrder == (int)FTUEJobType.CompleteHoles)
        {
            // player has completed the required level
            if (PersistentManager.Instance.ProfilePlayerScore.GetBestLevelShots(jobInfo.NumberOfHoleToPlayPerGame - 1) > 0 &&
                    PersistentManager.Instance.ProfilePlayerScore.GetNbObjectivesEarnedPerLevel(jobInfo.NumberOfHoleToPlayPerGame - 1) > 0)
            {
                CompleteFTUEBonusJob(FTUEJobType.CompleteHoles, false);
            }
        }
        else if (jobInfo.FTUEOrder == (int)FTUEJobType.BuyCustoItem)
        {
            // we cannot force buy a custo item, so this is done in the custoshop manager
            return;
        }
        else if (jobInfo.FTUEOrder == (int)FTUEJobType.CompleteVersusGame)
        {
            WWWPlayer.TurnBasedMatch currentTurnBasedMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;
            // The match counts as finished when neither the logged-in user nor the opponent has a
            // next level to play (-1).
            if (string.IsNullOrEmpty(currentTurnBasedMatch.Id) == false
                && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(currentTurnBasedMatch.Id, WWWCache.Instance.LoginUserId) == -1
                && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(currentTurnBasedMatch.Id, currentTurnBasedMatch.GetOpponentPlayerId()) == -1)
            {
                CompleteFTUEBonusJob(FTUEJobType.CompleteVersusGame, false);
                if (NFtueManager.Instance.InFtue)
                {
                    NFtueManager.Instance.ForceEndCurrentTutorialStage(FtueProgress.FtueStage.WaitForVersusComplete.ToString());
                }
            }
            // PlayVersus is ended whenever this job is checked during the tutorial, finished match
            // or not.
            if (NFtueManager.Instance.InFtue)
            {
                NFtueManager.Instance.ForceEndCurrentTutorialStage(FtueProgress.FtueStage.PlayVersus.ToString());
            }
        }
        else if (jobInfo.FTUEOrder == (int)FTUEJobType.CompleteOneDailyDay)
        {
            WWWPlayer.Daily currentDaily = UnityService<DailyManager>.Instance.CurrentDaily;
            if (currentDaily != null)
            {
                if (currentDaily.IsLastLevelPlayed() == true)
                {
                    // The tutorial action group is forced only while the daily tutorial is not
                    // flagged complete; the job completes either way.
                    if (PersistentManager.Instance.ProfileFtue.IsCompleteDailyCompleted == false)
                    {
                        NFtueManager.Instance.ForceCompletingTutorialActionGroup(FtueProgress.FtueStage.CompleteDaily.ToString(), true);
                    }
                    CompleteFTUEBonusJob(FTUEJobType.CompleteOneDailyDay, false);
                }
            }
        }
    }


    /// <summary>
    /// Scores the hole just played as shots minus par: at or under par counts for par jobs, -1 or
    /// better for birdie jobs, -2 or better for eagle jobs; 3 shots on a par 4 gives -1. Only the
    /// first kind found in the order par, birdie, eagle is tested, so a job with a par count
    /// ignores its birdie and eagle counts.
    /// </summary>
    private void CheckScoreCondition(BonusJobInfo jobInfo)
    {
        BonusJobItem bonusJobSaveInfo = GetBonusJobSaveData(jobInfo.Id);

        // calculat the score of the current hole played
        int relativeScore = UnityService<ScoreManager>.Instance.ShotsForLevel - TransientDataManager.Instance.CurrentLevelInfo.Par;

        bool jobWithTimeProgression = false;
        if (IsHavingParProgressionData(jobInfo))
        {
            if (relativeScore <= 0)
            {
                bonusJobSaveInfo.IncrementResultProgression();
                // Completion needs exact equality with ParCount; completing queues the reward,
                // anything short queues a progress update.
                if (bonusJobSaveInfo.ResultProgression == jobInfo.ParCount)
                {
                    bonusJobSaveInfo.SetStatus(BonusJobItem.JobStatus.Completed);
                    BonusJobsInfoToGiveReward.Add(jobInfo);
                }
                else
                {
                    jobWithTimeProgression = true;
                    BonusJobsInfoToUpdateProgression.Add(jobInfo);                
                }
            }
        }
        else if (IsHavingBirdieProgressionData(jobInfo))
        {
            if (relativeScore <= -1)
            {
                bonusJobSaveInfo.IncrementResultProgression();
                if (bonusJobSaveInfo.ResultProgression == jobInfo.BirdieCount)
                {
                    bonusJobSaveInfo.SetStatus(BonusJobItem.JobStatus.Completed);
                    BonusJobsInfoToGiveReward.Add(jobInfo);
                }
                else
                {
                    jobWithTimeProgression = true;
                    BonusJobsInfoToUpdateProgression.Add(jobInfo);
                }
            }
        }
        else if (IsHavingEagleProgressionData(jobInfo))
        {
            if (relativeScore <= -2)
            {
                bonusJobSaveInfo.IncrementResultProgression();
                if (bonusJobSaveInfo.ResultProgression == jobInfo.EagleCount)
                {
                    bonusJobSaveInfo.SetStatus(BonusJobItem.JobStatus.Completed);
                    BonusJobsInfoToGiveReward.Add(jobInfo);
                }
                else
                {
                    jobWithTimeProgression = true;
                    BonusJobsInfoToUpdateProgression.Add(jobInfo);
                }
            }
        }
        else if (jobInfo.GameMode == JobGameMode.SinglePlayer)
        {

        }
        else if (jobInfo.GameMode == JobGameMode.Versus)
        {

        }
        else if (jobInfo.GameMode == JobGameMode.Daily && jobInfo.ScoreToReach != -1000)
        {
            // Daily score jobs are skipped when ScoreToReach is -1000; otherwise the job completes
            // after the last daily level if the best score is at or below the target.
            WWWPlayer.Daily currentDaily = UnityService<DailyManager>.Instance.CurrentDaily;
            if (currentDaily != null)
            {
                if (currentDaily.IsLastLevelPlayed() == true)
                {
                    if (currentDaily.BestPlayerScore <= jobInfo.ScoreToReach)
                    {
                        bonusJobSaveInfo.SetStatus(BonusJobItem.JobStatus.Completed);
                        BonusJobsInfoToGiveReward.Add(jobInfo);
                    }
                }
            }
        }

        // Only partial progress saves here; a completion only changes the item's status and is
        // left for a later SaveBonusJobs call to persist.
        if (jobWithTimeProgression)
        {
            SaveBonusJobs();
        }
    }


    /// <summary>
    /// Counts finished versus games for jobs with a NumberOfGame target; other modes are not
    /// counted here. Win jobs need a finished match the player is winning, Participate jobs only a
    /// finished match, and skippingEndConditionForVersus waives both checks.
    /// </summary>
    private void CheckGameProgressionCondition(BonusJobInfo jobInfo, bool skippingEndConditionForVersus = false)
    {
        if (IsHavingNumberOfGameProgressionData(jobInfo))
        {
            BonusJobItem bonusJobSaveInfo = GetBonusJobSaveData(jobInfo.Id);
            bool jobWithGameProgression = false;

            if (jobInfo.GameMode == JobGameMode.Versus)
            {
                WWWPlayer.TurnBasedMatch currentTurnBasedMatch = UnityService<TurnBasedMatchManager>.Instance.CurrentTurnBasedMatch;

                if (jobInfo.CompletionCondition == CompletionCondition.Win)
                {
                    // condition win game
                    if (skippingEndConditionForVersus ||
                        (string.IsNullOrEmpty(currentTurnBasedMatch.Id) == false
                        && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(currentTurnBasedMatch.Id, WWWCache.Instance.LoginUserId) == -1
                        && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(currentTurnBasedMatch.Id, currentTurnBasedMatch.GetOpponentPlayerId()) == -1))
                    {
                        TurnBasedMatchManager.TurnBasedMatchWinning currentClassement = 
                            UnityService<TurnBasedMatchManager>.Instance.GetWinningOrLosing(currentTurnBasedMatch.Id);

                        if (skippingEndConditionForVersus || currentClassement == TurnBasedMatchManager.TurnBasedMatchWinning.Winning)
                        {
                            bool countingGame = true;
                            PlayerStats playerStats = PersistentManager.Instance.ProfilePlayerStats;
                            // Restrictions compare the equipped names with the enum names; None
                            // accepts any equipment.
                            if (jobInfo.ClubTypeRestriction != ClubType.None &&
                                playerStats.EquippedClubName != jobInfo.ClubTypeRestriction.ToString())
                            {
                                countingGame = false;
                            }
                            if (jobInfo.BallTypeRestriction != BallType.None &&
                                playerStats.EquippedBallName != jobInfo.BallTypeRestriction.ToString())
                            {
                                countingGame = false;
                            }

                            // check number of holes to play            
                            if (jobInfo.NumberOfHoleToPlayPerGame > 0)
                            {
                                // Only a versus game type whose hole count equals
                                // NumberOfHoleToPlayPerGame counts; a value of 0 or less accepts
                                // any length.
                                VersusGameData currentVersusGameInfo = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(currentTurnBasedMatch.GameTypeId);
                                if (currentVersusGameInfo.NumberOfHoles != jobInfo.NumberOfHoleToPlayPerGame)
                                {
                                    countingGame = false;
                                }
                            }

                            if (countingGame)
                            {
                                bonusJobSaveInfo.IncrementGameCountProgression();
                                // Exact equality completes the job, e.g. a target of 3 completes
                                // on the third counted game.
                                if (bonusJobSaveInfo.GameCountProgression == jobInfo.NumberOfGame)
                                {
                                    bonusJobSaveInfo.SetStatus(BonusJobItem.JobStatus.Completed);
                                    BonusJobsInfoToGiveReward.Add(jobInfo);
                                }
                                else
                                {
                                    jobWithGameProgression = true;
                                    BonusJobsInfoToUpdateProgression.Add(jobInfo);
                                }
                            }
                        }
                    }
                }
                else if (jobInfo.CompletionCondition == CompletionCondition.Participate)
                {
                    // condition finish game
                    if (skippingEndConditionForVersus ||
                        (string.IsNullOrEmpty(currentTurnBasedMatch.Id) == false
                        && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(currentTurnBasedMatch.Id, WWWCache.Instance.LoginUserId) == -1
                        && UnityService<TurnBasedMatchManager>.Instance.GetNextLevelToPlay(currentTurnBasedMatch.Id, currentTurnBasedMatch.GetOpponentPlayerId()) == -1))
                    {
                        // Same counting as the Win branch, without the standing check.
                        bool countingGame = true;
                        PlayerStats playerStats = PersistentManager.Instance.ProfilePlayerStats;
                        if (jobInfo.ClubTypeRestriction != ClubType.None &&
                            playerStats.EquippedClubName != jobInfo.ClubTypeRestriction.ToString())
                        {
                            countingGame = false;
                        }
                        if (jobInfo.BallTypeRestriction != BallType.None &&
                            playerStats.EquippedBallName != jobInfo.BallTypeRestriction.ToString())
                        {
                            countingGame = false;
                        }

                        // check number of holes to play
                        if (jobInfo.NumberOfHoleToPlayPerGame > 0)
                        {
                            VersusGameData currentVersusGameInfo = ConfigPattern<VersusGameDataSettings, VersusGameSettings>.Instance.GetVersusGameData(currentTurnBasedMatch.GameTypeId);
                            if (currentVersusGameInfo.NumberOfHoles != jobInfo.NumberOfHoleToPlayPerGame)
                            {
                                countingGame = false;
                            }
                        }

                        if (countingGame)
                        {
                            bonusJobSaveInfo.IncrementGameCountProgression();
                            if (bonusJobSaveInfo.GameCountProgression == jobInfo.NumberOfGame)
                            {
                                bonusJobSaveInfo.SetStatus(BonusJobItem.JobStatus.Completed);
                                BonusJobsInfoToGiveReward.Add(jobInfo);
                            }
                            else
                            {
                                jobWithGameProgression = true;
                                BonusJobsInfoToUpdateProgression.Add(jobInfo);
                            }
                        }
                    }
                }
            }

            if (jobWithGameProgression)
            {
                SaveBonusJobs();
            }
        }
    }


    /// <summary>
    /// Completes Daily jobs flagged CompleteOneDailyDay once the current daily's last level has
    /// been played; no counter is involved.
    /// </summary>
    private void CheckGameEndCondition(BonusJobInfo jobInfo)
    {
        BonusJobItem bonusJobSaveInfo = GetBonusJobSaveData(jobInfo.Id);

        if (jobInfo.GameMode == JobGameMode.Daily)
        {
            if (jobInfo.CompleteOneDailyDay == true)
            {
                WWWPlayer.Daily currentDaily = UnityService<DailyManager>.Instance.CurrentDaily;
                if (currentDaily != null)
                {
                    if (currentDaily.IsLastLevelPlayed() == true)
                    {
                        bonusJobSaveInfo.SetStatus(BonusJobItem.JobStatus.Completed);
                        BonusJobsInfoToGiveReward.Add(jobInfo);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Versus jobs also accept Replay; any other pairing of job mode and current mode returns
    /// false.
    /// </summary>
    private bool CheckPlayingMode(BonusJobInfo jobInfo)
    {
        if (jobInfo.GameMode == JobGameMode.SinglePlayer &&
            TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.SinglePlayer)
        {
            // valide classic game mode job
            return true;
        }
        if (jobInfo.GameMode == JobGameMode.Versus &&
            (TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus ||
             TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay))
        {
            // valide versus game mode job
            return true;
        }
        if (jobInfo.GameMode == JobGameMode.Daily &&
            TransientDataManager.Instance.CurrentGameMode == TransientDataManager.GameMode.Daily)
        {
            // valide daily game mode job
            return true;
        }

        return false;
    }
    

    /// <summary>
    /// Does nothing when the id has no save item.
    /// </summary>
    public void UpdateBonusJobStatus(int id, BonusJobItem.JobStatus status)
    {
        BonusJobItem saveDataInfo = GetBonusJobSaveData(id);
        if (saveDataInfo != null)
        {
            saveDataInfo.SetStatus(status);
            SaveBonusJobs();
        }
    }


    /// <summary>
    /// False when the id has no save item.
    /// </summary>
    public bool IsBonusJobNew(int id)
    {
        BonusJobItem saveDataInfo = GetBonusJobSaveData(id);
        if (saveDataInfo != null)
        {
            return saveDataInfo.IsNew();
        }
        return false;
    }


    /// <summary>
    /// A positive target count marks the job's progression kind; callers test the kinds in the
    /// order par, birdie, eagle, games.
    /// </summary>
    public bool IsHavingParProgressionData(BonusJobInfo jobInfo)
    {
		if (jobInfo.ParCount > 0)
        {
            return true;
        }
        
        return false;
    }


    public bool IsHavingBirdieProgressionData(BonusJobInfo jobInfo)
    {
		if (jobInfo.BirdieCount > 0)
        {
            return true;
        }

        return false;
    }


	public bool IsHavingEagleProgressionData(BonusJobInfo jobInfo)
    {
		if (jobInfo.EagleCount > 0)
        {
            return true;
        }

        return false;
    }


    public bool IsHavingNumberOfGameProgressionData(BonusJobInfo jobInfo)
    {
        if (jobInfo.NumberOfGame > 0)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// True for jobs counted per hole score rather than per game.
    /// </summary>
    public bool IsJobHavingScoreProgression(BonusJobInfo jobInfo)
    {
        if (IsHavingParProgressionData(jobInfo) ||
            IsHavingBirdieProgressionData(jobInfo) ||
            IsHavingEagleProgressionData(jobInfo))
        {
            return true;
        }

        return false;
    }


    public bool IsJobHavingProgression(BonusJobInfo jobInfo)
    {
        if (IsHavingParProgressionData(jobInfo) ||
            IsHavingBirdieProgressionData(jobInfo) ||
            IsHavingEagleProgressionData(jobInfo) || 
            IsHavingNumberOfGameProgressionData(jobInfo))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Returns the saved counter for the job's kind, or 0 when the job is not saved or has no
    /// counter.
    /// </summary>
    public int GetSaveProgressionData(BonusJobInfo jobInfo)
    {
        BonusJobItem bonusJobSaveInfo = GetBonusJobSaveData(jobInfo.Id);
        if (bonusJobSaveInfo != null)
        {
            if (IsHavingParProgressionData(jobInfo) ||
                IsHavingBirdieProgressionData(jobInfo) ||
                IsHavingEagleProgressionData(jobInfo))
            {
                return bonusJobSaveInfo.ResultProgression;
            }
            else if(IsHavingNumberOfGameProgressionData(jobInfo))
            {
                return bonusJobSaveInfo.GameCountProgression;
            }
        }
        return 0;
    }


    /// <summary>
    /// Returns the target for the same kind GetSaveProgressionData reads; a job without a counter
    /// gets 1 while its saved value reads 0.
    /// </summary>
    public int GetBaseProgressionData(BonusJobInfo jobInfo)
    {
        if (IsHavingParProgressionData(jobInfo))
        {
            return jobInfo.ParCount;
        }
        else if (IsHavingBirdieProgressionData(jobInfo))
        {
            return jobInfo.BirdieCount;
        }
        else if (IsHavingEagleProgressionData(jobInfo))
        {
            return jobInfo.EagleCount;
        }
        else if (IsHavingNumberOfGameProgressionData(jobInfo))
        {
            return jobInfo.NumberOfGame;
        }
        return 1;
    }


	/// <summary>
	/// First save item with the id, or null.
	/// </summary>
	public BonusJobItem GetBonusJobSaveData(int id)
    {
        PlayerStats playerStats = PersistentManager.Instance.ProfilePlayerStats;
        return playerStats.BonusJobItemsList.Find(job => job.Id == id);
    }
    
    
    /// <summary>
    /// Flags the player stats profile for saving with online saving enabled.
    /// </summary>
    public void SaveBonusJobs()
    {
        PersistentManager.Instance.Profile.EnableSaveOnline(true);
        PersistentManager.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
    }


    /// <summary>
    /// Starts from the default argument and pushes the NewJobs notification in Internal notify
    /// mode.
    /// </summary>
    public void PushNewJobsNotification()
    {
        ScheduledNotification.PushArgument pushArgument = ScheduledNotification.PushArgument.DefaultValue;
        pushArgument.Id = ScheduledNotification.Identifier.NewJobs;
        pushArgument.Notify = ScheduledNotification.NotifyMode.Internal;
        UnityService<ScheduledNotification>.Instance.Push(pushArgument);
    }


    /// <summary>
    /// Starts the popup chain: rewards first, one per popup from the head of the queue, then one
    /// popup for all progress updates; with both queues empty it goes straight to the end callback,
    /// so OnPopupSequenceCompleted still fires.
    /// </summary>
    public void CheckForBonusJobsPopupGameResult()
    {
        if (BonusJobsInfoToGiveReward.Count > 0)
        {
            MessagePopup.OnButtonClickHandler message = new MessagePopup.OnButtonClickHandler(BonusJobRewardPopupCallback);
            MessagePopup.Instance.ShowBonusJobsResultPopup(message, null, 
                BonusJobsInfoToGiveReward[0], true);    
        }
        else if (BonusJobsInfoToUpdateProgression.Count > 0)
        {
            MessagePopup.OnButtonClickHandler message = new MessagePopup.OnButtonClickHandler(BonusJobUpdatePopupCallback);
            MessagePopup.Instance.ShowBonusJobsResultPopup(message, BonusJobsInfoToUpdateProgression, null, false);    
        }
        else
        {
            BonusJobUpdatePopupCallback(0, string.Empty);
        }
    }


    /// <summary>
    /// Ends the chain by clearing the progress queue and raising OnPopupSequenceCompleted if it has
    /// subscribers.
    /// </summary>
    private void BonusJobUpdatePopupCallback(int buttonIndex, string buttonText)
    {
        BonusJobsInfoToUpdateProgression.Clear();
        if (OnPopupSequenceCompleted != null)
        {
            OnPopupSequenceCompleted();
        }
    }
    

    /// <summary>
    /// Runs when a reward popup closes: shows the caddy message if the closed job is the
    /// BuyCustoItem step, drops the queue head, then shows the next reward, the progress popup, or
    /// ends the chain.
    /// </summary>
    private void BonusJobRewardPopupCallback(int buttonIndex, string buttonText)
    {
        if (BonusJobsInfoToGiveReward[0] != null && BonusJobsInfoToGiveReward[0].FTUEOrder == (int)FTUEJobType.BuyCustoItem)
        {
            CaddyPopup.Instance.ShowMessage("id_ftue_newjob", CaddyPopup.DisplayHeightPosition.MiddleTop, true, 0.3f);
        }

        BonusJobsInfoToGiveReward.RemoveAt(0);
        if (BonusJobsInfoToGiveReward.Count > 0)
        {
            MessagePopup.OnButtonClickHandler message = new MessagePopup.OnButtonClickHandler(BonusJobRewardPopupCallback);
            MessagePopup.Instance.ShowBonusJobsResultPopup(message, null, 
                BonusJobsInfoToGiveReward[0], true);    
        }
        else if (BonusJobsInfoToUpdateProgression.Count > 0)
        {
            MessagePopup.OnButtonClickHandler message = new MessagePopup.OnButtonClickHandler(BonusJobUpdatePopupCallback);
            MessagePopup.Instance.ShowBonusJobsResultPopup(message, BonusJobsInfoToUpdateProgression, null, false);    
        }
        else
        {
            BonusJobUpdatePopupCallback(0, string.Empty);
        }
    }
}
