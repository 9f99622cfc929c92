/*
 * Holds one daily challenge: its identity, hole list, per-hole wind and start settings, ball and
 * club restrictions, timing, and the player's current and best results. SetDailyData, or
 * SetNewDailyData when Data is already filled, builds the HoleToPlay list that the per-hole
 * getters read through CurrentHoleIndex. SetCurrentHoleInfoHasCompleted then marks holes done,
 * sums the stats and advances the index until every hole is complete, when it records a best.
 * ProcessDailyRewards pays soft currency for reward tiers reached by CurrentPlayerScore. Time
 * checks use server time when WWWCache reports it valid, else the device clock against
 * LocalEndTime.
 */
using System;
using System.Collections.Generic;

namespace WWWPlayer
{
    public class Daily
    {
        public const uint RestrictionCount = 2; //On compte le nombre de restrictions de type de balle et le nombre de restrictions de type de club

        public string Id;
        public string Name;
        public string Type;
        public DateTime StartTime;
        public DateTime EndTime;
        /// <summary>
        /// Null after the parameterless constructor; SetDailyData allocates it, and SetNewDailyData
        /// reads it without a null check.
        /// </summary>
        public DailyCustomData Data;
        public LeaderboardData Leaderboard;
        /// <summary>
        /// End time expressed on the device clock, so the countdown still works when server time is
        /// unavailable.
        /// </summary>
        public DateTime LocalEndTime;
        public bool IsLocalEndTimeValid;
        public int VisualId;

        public bool IsNew;
        public bool IsAlreadyCompleted;
        public bool IsPopupRewardAsBeenShowed;
        public State CurrentState = State.None;

        public int CurrentHoleIndex = 0;

        public int CurrentPlayerScore = 0;
        public int CurrentPlayerPoint = 0;
        /// <summary>
        /// Starts high because a lower score counts as better here: the first finished run with any
        /// score below 10000 becomes the best.
        /// </summary>
        public int BestPlayerScore = 10000;
        public int BestPlayerPoint = 0;

        public int CurrentPlayerHits = 0;
        public int BestPlayerHits = 0;

        /// <summary>
        /// Passed to the config to price the next retry; RetryDaily does not change it.
        /// </summary>
        public int NbAttempt = 0;
        public List<HoleToPlayInfo> HoleToPlay = new List<HoleToPlayInfo>();

        public DailyWeekTable.Day CurrentDay = (DailyWeekTable.Day)(-1); // no day until the week table gives one

        /// <summary>
        /// Indices into the day's reward list already paid out, kept to stop paying the same tier
        /// twice.
        /// </summary>
        public List<int> RewardsAcquiredtIndex = new List<int>();
        /// <summary>
        /// Gets the same indices as RewardsAcquiredtIndex when ProcessDailyRewards pays a tier.
        /// </summary>
        public List<int> NewRewardsIndex = new List<int>();

        public Daily()
        {
            Id = string.Empty;
            Name = string.Empty;
            Type = string.Empty;
            VisualId = 0;
            IsNew = true;
            IsAlreadyCompleted = false;
            IsPopupRewardAsBeenShowed = false;
        }

        public Daily(string id, int visualId, State state, int numberOfHoles, int courseIndex, LevelInfo.HoleDifficulty holeDifficulty, int cupPlacementIndex, LevelInfo.Size cupSize, int[] holeToPlayIndex, BallType[] ballRestriction, ClubType[] clubRestriction, LevelInfo.WindSpeed[] windSpeed, LevelInfo.WindOrientation[] windOrientation, LevelInfo.StartPosition[] startPosition)
        {
            SetDailyData(id, visualId, state, numberOfHoles, courseIndex, holeDifficulty, cupPlacementIndex, cupSize, holeToPlayIndex, ballRestriction, clubRestriction, windSpeed, windOrientation, startPosition);
        }

        /// <summary>
        /// True when the number of paid tiers equals the number of tiers configured for CurrentDay;
        /// it compares counts only.
        /// </summary>
        public bool HasAcquiredAllRewards
        {
            get { return RewardsAcquiredtIndex.Count == ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyDataListToUse(CurrentDay).Count; }
        }

        public int RetryCost
        {
            get { return ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetRetryCost(NbAttempt); }
        }

        /// <summary>
        /// Replaces Data and Leaderboard with fresh objects, then builds one HoleToPlayInfo per
        /// entry of holeToPlayIndex. The windSpeed, windOrientation and startPosition arrays are
        /// indexed by hole, so each needs at least as many entries as holeToPlayIndex.
        /// </summary>
        public void SetDailyData(string id, int visualId, State state, int numberOfHoles, int courseIndex, LevelInfo.HoleDifficulty holeDifficulty, int cupPlacementIndex, LevelInfo.Size cupSize, int[] holeToPlayIndex, BallType[] ballRestriction, ClubType[] clubRestriction, LevelInfo.WindSpeed[] windSpeed, LevelInfo.WindOrientation[] windOrientation, LevelInfo.StartPosition[] startPosition)
        {
            Id = id;
            VisualId = visualId;
            CurrentState = state;
            Data = new DailyCustomData();
            Data.NumberOfHoles = numberOfHoles;
            Data.HoleToPlayIndex.AddRange(holeToPlayIndex);
            Data.CourseIndex = courseIndex;
            Data.HoleDifficulty = holeDifficulty;
            Data.CupPlacementIndex = cupPlacementIndex;
            Data.CupSize = cupSize;
            Data.WindSpeed.AddRange(windSpeed);
            Data.WindOrientation.AddRange(windOrientation);
            Data.StartPosition.AddRange(startPosition);
            Leaderboard = new LeaderboardData();
            Leaderboard.Id = id;

            // The hole list is rebuilt from scratch, so earlier completion flags are dropped.
            HoleToPlay.Clear();

            // The loop count comes from HoleToPlayIndex.Count, not from NumberOfHoles.
            for (int ii = 0; ii < Data.HoleToPlayIndex.Count; ++ii)
            {
                HoleToPlay.Add(new HoleToPlayInfo());

                HoleToPlay[ii].HoleToPlayIndex = Data.HoleToPlayIndex[ii];

                // Level numbers are global and the course index starts at 1: with course 3, hole 4
                // and kLevelsInCourse 18, the lookup is (3-1)*18+4 = 40.
                LevelInfo levelInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber((Data.CourseIndex - 1) * GameConst.kLevelsInCourse + Data.HoleToPlayIndex[ii]);
                if (levelInfo != null)
                {
                    HoleToPlay[ii].IsMirror = levelInfo.IsMirror;
                }
                else
                {
                    // A hole with no matching level entry is played unmirrored.
                    HoleToPlay[ii].IsMirror = false;
                }
                HoleToPlay[ii].WindSpeed = Data.WindSpeed[ii];
                HoleToPlay[ii].WindOrientation = Data.WindOrientation[ii];
                HoleToPlay[ii].StartPosition = Data.StartPosition[ii];
                HoleToPlay[ii].isCompleted = false;
            }

            Data.BallRestrictionItems.AddRange(ballRestriction);
            Data.ClubRestrictionItems.AddRange(clubRestriction);
        }

        /// <summary>
        /// Rebuilds HoleToPlay from the Data already held, using the same steps as SetDailyData,
        /// then resets the state to New and sets a one-day window from StartTime.
        /// </summary>
        public void SetNewDailyData(int visualId)
        {
            HoleToPlay.Clear();

            for (int ii = 0; ii < Data.HoleToPlayIndex.Count; ++ii)
            {
                HoleToPlay.Add(new HoleToPlayInfo());

                HoleToPlay[ii].HoleToPlayIndex = Data.HoleToPlayIndex[ii];

                LevelInfo levelInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber((Data.CourseIndex - 1) * GameConst.kLevelsInCourse + Data.HoleToPlayIndex[ii]);
                if (levelInfo != null)
                {
                    HoleToPlay[ii].IsMirror = levelInfo.IsMirror;
                }
                else
                {
                    HoleToPlay[ii].IsMirror = false;
                }
                HoleToPlay[ii].WindSpeed = Data.WindSpeed[ii];
                HoleToPlay[ii].WindOrientation = Data.WindOrientation[ii];
                HoleToPlay[ii].StartPosition = Data.StartPosition[ii];
                HoleToPlay[ii].isCompleted = false;
            }

            CurrentState = State.New;
            VisualId = visualId;
            EndTime = StartTime.AddDays(1.0d);

            // Moves the server end time onto the device clock: with server end 18:00, server now
            // 15:00 and device now 10:00, LocalEndTime becomes 13:00.
            if (WWWCache.Instance.IsServerTimeValid)
            {
                TimeSpan diffTime = EndTime - WWWCache.Instance.GetServerTime();
                LocalEndTime = DateTime.Now + diffTime;
                IsLocalEndTimeValid = true;
            }
            else
            {
                // Without server time the server end time is used as a device time, and the flag
                // records that it was not translated.
                LocalEndTime = EndTime;
                IsLocalEndTimeValid = false;
            }
        }

        /// <summary>
        /// Clears per-run progress and starts again at the first hole; best score, points, hits and
        /// paid rewards are kept.
        /// </summary>
        public void RetryDaily()
        {
            for (int i = 0; i < HoleToPlay.Count; ++i)
            {
                HoleToPlay[i].isCompleted = false;
            }

            CurrentHoleIndex = 0;

            CurrentPlayerScore = 0;
            CurrentPlayerPoint = 0;
            CurrentPlayerHits = 0;

            CurrentState = State.InProgress;

            UnityService<DailyManager>.Instance.SaveDaily();
        }

        /// <summary>
        /// Adds one hole's results to the running totals of the current attempt.
        /// </summary>
        public void SetCumulativePlayerStat(int playerScore, int playerPoint, int playerHits)
        {
            CurrentPlayerScore += playerScore;
            CurrentPlayerPoint += playerPoint;
            CurrentPlayerHits += playerHits;
        }

        public bool IsCurrentScoreGreaterThanBestScore()
        {
            // True when the current total is strictly lower than the best, which matches the
            // lower-is-better rule used by SetFinalPlayerStat.
            return CurrentPlayerScore < BestPlayerScore;
        }

        /// <summary>
        /// Replaces all three best values together only on a strictly lower score, so a tie keeps
        /// the earlier run; returns whether a new best was stored.
        /// </summary>
        public bool SetFinalPlayerStat()
        {
            if (CurrentPlayerScore < BestPlayerScore)
            {
                BestPlayerScore = CurrentPlayerScore;
                BestPlayerPoint = CurrentPlayerPoint;
                BestPlayerHits = CurrentPlayerHits;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks the hole at CurrentHoleIndex as done and adds its stats. On the last hole it sets
        /// Completed and returns whether a new best was stored; otherwise it advances the index and
        /// returns false. The index is not advanced past the last hole, so the getters that read it
        /// stay in range.
        /// </summary>
        public bool SetCurrentHoleInfoHasCompleted(int score, int point, int hits)
        {
            HoleToPlay[CurrentHoleIndex].isCompleted = true;
            SetCumulativePlayerStat(score, point, hits);

            if (IsLastLevelPlayed())
            {
                CurrentState = State.Completed;
                return SetFinalPlayerStat();
            }
            else
            {
                IncrementCurrentHoleIndex();
            }

            return false;
        }

        /// <summary>
        /// Each hole receives the same score, point and hits, so the totals grow by that amount
        /// times the hole count: three holes with score 2 add 6.
        /// </summary>
        public void SetAllHoleHasCompleted(int score, int point, int hits)
        {
            for (int i = 0; i < HoleToPlay.Count; ++i)
            {
                HoleToPlay[i].isCompleted = true;
                SetCumulativePlayerStat(score, point, hits);
            }

            CurrentState = State.Completed;
            SetFinalPlayerStat();
        }

        /// <summary>
        /// Pays each tier the config returns for CurrentPlayerScore, with Sunday passed as a flag,
        /// that is not yet in RewardsAcquiredtIndex. The wallet save flag, the three achievement
        /// increments and RegisterDailyPlayed run even when no tier is paid.
        /// </summary>
        public void ProcessDailyRewards()
        {
            // Refers to the same list as RewardsAcquiredtIndex, so tiers added below are visible
            // to later checks.
            List<int> localDailyScoreRewards = RewardsAcquiredtIndex;
            List<int> currentDailyScoreRewards = ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetRewardsIndexForScore(CurrentPlayerScore, (CurrentDay == DailyWeekTable.Day.Sunday));

            foreach (int scoreIndex in currentDailyScoreRewards)
            {
                bool canReward = (!localDailyScoreRewards.Contains(scoreIndex)) && (currentDailyScoreRewards.Contains(scoreIndex));
                if (canReward)
                {
                    int rewardValue = (ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyDataListToUse(CurrentDay))[scoreIndex].Reward;
                    float penalty = 1.0f;
                    // Played after its end time, a daily pays a reduced share set by
                    // PenaltyNotTodayRatio.
                    if (GetTimeState() == TimeState.Past)
                    {
                        penalty = ConfigPattern<DailyDataSettings, DailySettings>.Instance.PenaltyNotTodayRatio;
                    }

                    // The multipliers are applied in order and rounded once at the end: with base
                    // 100, penalty 0.5, VIP ratio 0.2 and rank bonus 0.1, the payout is
                    // 100*0.5*1.2*1.1 = 66.
                    float rewardWithPenal = rewardValue * penalty;
                    float rewardWithVIPBonus = rewardWithPenal * (UnityService<PersistentManager>.Instance.ProfilePlayerStats.HasVipMembership ? (1.0f + ConfigPattern<DailyDataSettings, DailySettings>.Instance.VIPBonusRewardRatio) : 1.0f);
                    float rewardWithFinalBonus = rewardWithVIPBonus * (1.0f + ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyBonusReward(UnityService<PersistentManager>.Instance.ProfilePlayerStats.RankLevel));
                    rewardWithFinalBonus = (float)Math.Round(rewardWithFinalBonus);

                    UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, (int)rewardWithFinalBonus, "Daily");

                    RewardsAcquiredtIndex.Add(scoreIndex);
                    NewRewardsIndex.Add(scoreIndex);
                }
            }

            Utilities.SetTopUIDirty();
            UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);

            UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Daily1.ToString(), 1);
            UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Daily7.ToString(), 1);
            UnityService<AchievementHandler>.Instance.IncrementAchievement(AchievementIdentifier.Daily30.ToString(), 1);

            UnityService<PersistentManager>.Instance.ProfilePlayerStats.RegisterDailyPlayed();
        }

        /// <summary>
        /// Pays, for every tier already paid, the base reward times the VIP ratio, truncated to an
        /// int: 100 with ratio 0.25 adds 25. No late penalty or rank bonus is applied, and no tier
        /// is recorded, so each call pays again.
        /// </summary>
        public void GetVIPBonusOnCurrentRewards()
        {
            List<int> localDailyScoreRewards = RewardsAcquiredtIndex;
            foreach (int scoreIndex in localDailyScoreRewards)
            {
                int rewardValue = (ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyDataListToUse(CurrentDay))[scoreIndex].Reward;

                int rewardWithVIPBonus = (int)(rewardValue * (ConfigPattern<DailyDataSettings, DailySettings>.Instance.VIPBonusRewardRatio));
                UnityService<PersistentManager>.Instance.ProfileWallet.Deposit(WalletName.SoftCurrency, rewardWithVIPBonus, "RetroactiveDailyVIPBonus");
            }

            UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.Wallet);
        }

        /// <summary>
        /// True only when every hole is completed; an empty hole list also gives true.
        /// </summary>
        public bool IsLastLevelPlayed()
        {
            bool isLast = true;
            for (int i = 0; i < HoleToPlay.Count; ++i)
            {
                isLast &= HoleToPlay[i].isCompleted;
            }

            return isLast;
        }

        /// <summary>
        /// Either the stored flag or the live state is enough to count as completed.
        /// </summary>
        public bool IsCompleted()
        {
            return (IsAlreadyCompleted || CurrentState == State.Completed);
        }

        public void IncrementCurrentHoleIndex()
        {
            ++CurrentHoleIndex;
        }

        /// <summary>
        /// Turns the current hole into a global level number with the same formula SetDailyData
        /// uses for the mirror lookup.
        /// </summary>
        public int GetPlayableHoleIndex()
        {
            return HoleToPlay[CurrentHoleIndex].HoleToPlayIndex + (Data.CourseIndex - 1) * GameConst.kLevelsInCourse;
        }

        public LevelInfo.HoleDifficulty GetHoleDifficulty()
        {
            return Data.HoleDifficulty;
        }

        public int GetCupPlacementIndex()
        {
            return Data.CupPlacementIndex;
        }

        public LevelInfo.Size GetCuptsize()
        {
            return Data.CupSize;
        }

        public bool IsHoleMirror()
        {
            return HoleToPlay[CurrentHoleIndex].IsMirror;
        }

        public LevelInfo.WindSpeed GetWindSpeed()
        {
            return HoleToPlay[CurrentHoleIndex].WindSpeed;
        }

        public LevelInfo.WindOrientation GetWindOrientation()
        {
            return HoleToPlay[CurrentHoleIndex].WindOrientation;
        }

        public LevelInfo.StartPosition GetStartPosition()
        {
            return HoleToPlay[CurrentHoleIndex].StartPosition;
        }

        public int GetLevelPlayedCount()
        {
            int count = 0;

            for (int ii = 0; ii < HoleToPlay.Count; ++ii)
            {
                if (HoleToPlay[ii].isCompleted)
                {
                    ++count;
                }
            }

            return count;
        }

        /// <summary>
        /// Builds text such as "A or B" for the clubs and wraps it in the id_daily_Restriction
        /// format, then does the same for the balls. Either list, when not empty, must hold at
        /// least RestrictionCount entries, or the indexing throws.
        /// </summary>
        public string GetDailyRestrictionDescription()
        {
            string res = string.Empty;

            // we suppose here that DailyRestrictionCount is equal to 2 ...
            bool noClubRestriction = true;
            bool noBallRestriction = true;

            for (int i = 0; i < RestrictionCount; ++i)
            {
                if (Data.ClubRestrictionItems.Count > 0 && Data.ClubRestrictionItems[i] != ClubType.None)
                {
                    noClubRestriction = false;
                }

                if (Data.BallRestrictionItems.Count > 0 && Data.BallRestrictionItems[i] != BallType.None)
                {
                    noBallRestriction = false;
                }
            }

            if (!noClubRestriction)
            {
                for (int i = 0; i < RestrictionCount; ++i)
                {
                    // Invalid entries add no text, but an "or" is still placed before a valid
                    // entry that follows.
                    if (Data.ClubRestrictionItems[i].IsValid())
                    {
                        res += Data.ClubRestrictionItems[i].ToLocalizedString();
                    }

                    if ((i < (RestrictionCount - 1)) && (Data.ClubRestrictionItems[i + 1].IsValid()))
                    {
                        res += " " + Localization.instance.Get("id_daily_OrRestriction") + " ";
                    }
                    else if (i == (RestrictionCount - 1))
                    {
                        // If the format call throws, the text is kept unwrapped.
                        try
                        {
                            res = string.Format(Localization.instance.Get("id_daily_Restriction"), res);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }

            // Ball text is added after the wrapped club text, and its format call wraps the whole
            // string built so far, club part included.
            if (!noBallRestriction)
            {
                for (int i = 0; i < RestrictionCount; ++i)
                {
                    if (Data.BallRestrictionItems[i].IsValid())
                    {
                        res += Data.BallRestrictionItems[i].ToLocalizedString();
                    }

                    if ((i < (RestrictionCount - 1)) && (Data.BallRestrictionItems[i + 1].IsValid()))
                    {
                        res += " " + Localization.instance.Get("id_daily_OrRestriction") + " ";
                    }
                    else if (i == (RestrictionCount - 1))
                    {
                        try
                        {
                            res = string.Format(Localization.instance.Get("id_daily_Restriction"), res);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }

            // The no-restriction text is used only when neither list has a non-None entry in its
            // first RestrictionCount places.
            if (noClubRestriction && noBallRestriction)
            {
                res += Localization.instance.Get("id_daily_NoRestriction");
            }

            return res;
        }

        /// <summary>
        /// A remaining time of exactly zero already counts as expired.
        /// </summary>
        public bool IsExpired()
        {
            if (GetRemainingTime().Ticks <= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same clock for both sides: server end against server now, or LocalEndTime
        /// against the device clock.
        /// </summary>
        public TimeSpan GetRemainingTime()
        {
            if (WWWCache.Instance.IsServerTimeValid)
            {
                return EndTime - WWWCache.Instance.GetServerTime();
            }
            else
            {
                return LocalEndTime - DateTime.Now;
            }
        }

        /// <summary>
        /// Past after the end time; Current only strictly between StartTime and the end; Future
        /// otherwise, including a time equal to StartTime or to the end time. Without server time,
        /// StartTime is compared with the device clock.
        /// </summary>
        public TimeState GetTimeState()
        {
            TimeState state = TimeState.None;

            DateTime serverTime = WWWCache.Instance.IsServerTimeValid ? WWWCache.Instance.GetServerTime() : DateTime.Now;
            DateTime endTime = WWWCache.Instance.IsServerTimeValid ? EndTime : LocalEndTime;

            if (serverTime > endTime)
            {
                state = TimeState.Past;
            }
            else
            {
                if ((serverTime > StartTime) && (serverTime < endTime))
                {
                    state = TimeState.Current;
                }
                else
                {
                    state = TimeState.Future;
                }
            }

            return state;
        }

        /// <summary>
        /// Total of every tier's reward for CurrentDay, whether paid or not.
        /// </summary>
        public float GetSumOfAllRewards()
        {
            float res = 0.0f;

            for (int i = 0; i < (ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyDataListToUse(CurrentDay)).Count; ++i)
            {
                res += (ConfigPattern<DailyDataSettings, DailySettings>.Instance.GetDailyDataListToUse(CurrentDay))[i].Reward;
            }

            return res;
        }

        public enum State
        {
            None,
            New,
            InProgress,
            Completed
        }

        public enum TimeState
        {
            None,
            Past,
            Current,
            Future
        }

        public class DailyCustomData
        {
            public int CourseIndex = 0;
            public int NumberOfHoles = 0;
            public List<int> HoleToPlayIndex = new List<int>();
            public LevelInfo.HoleDifficulty HoleDifficulty;
            public int CupPlacementIndex = 0;
            public LevelInfo.Size CupSize;
            public List<bool> IsMirror = new List<bool>();
            public List<LevelInfo.WindSpeed> WindSpeed = new List<LevelInfo.WindSpeed>();
            public List<LevelInfo.WindOrientation> WindOrientation = new List<LevelInfo.WindOrientation>();
            public List<LevelInfo.StartPosition> StartPosition = new List<LevelInfo.StartPosition>();
            public List<BallType> BallRestrictionItems = new List<BallType>();
            public List<ClubType> ClubRestrictionItems = new List<ClubType>();

            public DailyCustomData()
            {

            }
        }

        public class LeaderboardData
        {
            public string Id;

            public LeaderboardData()
            {

            }
        }

        /// <summary>
        /// One hole of the daily, with its own wind, start position and mirror setting, so holes
        /// can differ within one challenge.
        /// </summary>
        public class HoleToPlayInfo
        {
            public int HoleToPlayIndex;
            public bool IsMirror;
            public LevelInfo.WindSpeed WindSpeed;
            public LevelInfo.WindOrientation WindOrientation;
            public LevelInfo.StartPosition StartPosition;
            public bool isCompleted;

            public HoleToPlayInfo()
            {

            }
        }
    }
}
