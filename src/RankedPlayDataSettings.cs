using System;
using UnityEngine;

public class RankedPlayDataSettings : DownloadableConfig<RankedPlayDataSettings, RankedPlaySettings>
{
	#region Data
	public int RewardForVictory { get {
			return ( _config != null ) ? _config.VictorySoftCurrencyReward : 0;
	} }
	public int DailyRewardCap { get {
			// With no config loaded the cap is Int32.MaxValue, meaning no limit rather than zero.
			return ( _config != null ) ? _config.DailySoftCurrencyRewardCap : Int32.MaxValue;
	} }
	#endregion

	#region Interface
	/// <summary>
	/// Given a player win/defeat ranked play game, computes the new rank and updates the player profile.
	/// </summary>
	/// <param name="victory">If set to <c>true</c> victory.</param>
	/// <param name="oldRankLevel">The player old rank level.</param>
	/// <param name="oldBallCount">Old ball count.</param>
	/// <param name="newRankLevel">The player new rank level.</param>
	/// <param name="newBallCount">New ball count.</param>
	public bool UpdateRankAndBalls(bool victory, out int oldRankLevel, out int oldBallCount, out int newRankLevel, out int newBallCount)
	{
		bool hasChanged = false;
		
		oldRankLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankLevel();
		oldBallCount = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankBallsCollected();
		RankedPlayerType oldRankType = GetRankedPlayerTypeForRank(oldRankLevel);

		// save the max level, we dont care about balls.
		if( oldRankType != RankedPlayerType.Ultimate ) {

			if( victory ) {
				// A win with a full collection moves up one level and restarts the count at 1; the
				// step after the reads below then drops it to 0.
				if( oldBallCount == GetBallCollectionSizeForRank(oldRankLevel) ) {
					
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetRankBallsCollected(1);
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.IncrementRankLevel();

					UnityService<MarketingServices>.Instance.LogRankLevelChanged();

				}
				else {
					
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetRankBallsCollected(oldBallCount+1);
				}
			}
			else if( oldRankType != RankedPlayerType.Entry ) {
				
				// A defeat with no balls moves back one level and starts with a full collection of
				// the level being left, oldRankLevel+1.
				if( oldBallCount == 0 ) {
					
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetRankBallsCollected( GetBallCollectionSizeForRank(oldRankLevel+1) );
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.DecrementRankLevel();

					UnityService<MarketingServices>.Instance.LogRankLevelChanged();

				}
				else {
					
					UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetRankBallsCollected(oldBallCount-1);
				}
			}
		}
		
		newRankLevel = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankLevel();
		newBallCount = UnityService<PersistentManager>.Instance.ProfilePlayerStats.GetRankBallsCollected();
		
		// After a level-up the stored count is lowered by one, so a promotion leaves 0 balls at
		// the new level.
		if (newRankLevel != oldRankLevel && newRankLevel > oldRankLevel) { // only remove one ball when rank is upped
			newBallCount -= 1;
			UnityService<PersistentManager>.Instance.ProfilePlayerStats.SetRankBallsCollected(newBallCount);
		}
		
		UnityService<PersistentManager>.Instance.Profile.FlagForSave(ProfileName.PlayerStats);
		
		// Update UI.
		Utilities.SetTopUIDirty();
		
		// Always false; callers cannot use the return value to tell whether anything changed.
		return hasChanged;
	}
	
	/// <summary>
	/// Applies rank changes as a result from ranked game defeat.
	/// </summary>
	public void ApplyDefeat()
	{
		int oldRankLevel, oldBallCount, newRankLevel, newBallCount;
		ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.UpdateRankAndBalls(false, out oldRankLevel, out oldBallCount, out newRankLevel, out newBallCount);
	}
	
	/// <summary>
	/// Applies rank changes as a result from ranked game victory.
	/// </summary>
	public void ApplyVictory()
	{
		int oldRankLevel, oldBallCount, newRankLevel, newBallCount;
		ConfigPattern<RankedPlayDataSettings, RankedPlaySettings>.Instance.UpdateRankAndBalls(true, out oldRankLevel, out oldBallCount, out newRankLevel, out newBallCount);
	}

	/// <summary>
	/// Gets the type of the ranked player for given rank level.
	/// </summary>
	/// <returns>the type of the ranked player</returns>
	/// <param name="rankLevel">the rank level</param>
	public RankedPlayerType GetRankedPlayerTypeForRank(int rankLevel)
	{
		if( this.IsValidRank(rankLevel) ) {
			// Find returns the first row covering the rank; a valid rank with no covering row
			// makes Find return null and this line throw.
			return Config.RankedPlayDataList.Find(x => x.MaxRankLevel <= rankLevel && rankLevel <= x.MinRankLevel).Type;
		}
		return RankedPlayerType.None;
	}

	/// <summary>
	/// Gets the ball collection size for given rank level.
	/// </summary>
	/// <returns>the ball collection size for rank.</returns>
	/// <param name="rankLevel">the rank level</param>
	public int GetBallCollectionSizeForRank(int rankLevel)
	{
		if( this.IsValidRank(rankLevel) ) {
			return Config.RankedPlayDataList.Find(x => x.MaxRankLevel <= rankLevel && rankLevel <= x.MinRankLevel).BallCollectionSize;
		}
		return 0;
	}

	/// <summary>
	/// Gets the medal sprite name for given rank level.
	/// </summary>
	/// <returns>The medal sprite name.</returns>
	/// <param name="rankLevel">the rank level</param>
	public string GetMedalSpriteNameForRank(int rankLevel)
	{
		if( this.IsValidRank(rankLevel) ) {
			return Config.RankedPlayDataList.Find(x => x.MaxRankLevel <= rankLevel && rankLevel <= x.MinRankLevel).MedalSpriteName;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Gets the big medal material for given rank level.
	/// </summary>
	/// <returns>The big medal material name.</returns>
	/// <param name="rankLevel">the rank level</param>
	public string GetBigMedalMaterialNameForRank(int rankLevel)
	{
		if( this.IsValidRank(rankLevel) ) {
			return Config.RankedPlayDataList.Find(x => x.MaxRankLevel <= rankLevel && rankLevel <= x.MinRankLevel).BigMedalMaterialName;
		}
		return string.Empty;
	}

	/// <summary>
	/// Gets the hole settings for for given rank level.
	/// </summary>
	/// <returns>the hole settings.</returns>
	/// <param name="rankLevel">the rank level</param>
	public RankedPlayHoleSettings GetHoleSettingsForRank(int rankLevel)
	{
		if( this.IsValidRank(rankLevel) ) {
			return Config.RankedPlayDataList.Find(x => x.MaxRankLevel <= rankLevel && rankLevel <= x.MinRankLevel).HoleSettings;
		}
		return null;
	}

	/// <summary>
	/// Checks if a rank is valid for this config.
	/// </summary>
	/// <returns><c>true</c>, if rank is valid, <c>false</c> otherwise.</returns>
	/// <param name="rankLevel">the rank level</param>
	public bool IsValidRank(int rankLevel)
	{
		// Valid ranks are 1 to 25 inclusive, independent of the rows in the config.
		return (1 <= rankLevel && rankLevel <= 25);
	}
	#endregion
}
