/*
 * Defines league rows, each with a rank range, a league type, a localization key, and top-three
 * rewards for daily and versus play. LeagueConfig stores the rows. LeagueDataConfig answers
 * queries by scanning them in list order, first match wins, and reads _config directly, so the
 * config must be loaded before any query.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LeagueInfo
{
	/// <summary>
	/// RankMin is the numerically larger bound: a row matches when RankMax &lt;= rank &lt;=
	/// RankMin. For example, RankMin 100 with RankMax 51 covers rank 75.
	/// </summary>
	public int RankMin;
	public int RankMax;
	public LeagueType LeagueType;
	public string LocalizeLeagueName;
	public int DailyFirstPositionReward;
	public int DailySecondPositionReward;
	public int DailyThirdPositionReward;
	public int VersusFirstPositionReward;
	public int VersusSecondPositionReward;
	public int VersusThirdPositionReward;
}

public class LeagueConfig : ScriptableObject
{
	public List<LeagueInfo> LeagueInfo;
}

public class LeagueDataConfig : DownloadableConfig<LeagueDataConfig, LeagueConfig>
{
	#region Data
	public List<LeagueInfo> LeagueInfoList {
		get {
			return _config ? _config.LeagueInfo : null;
		}
	}
	#endregion

	#region Interface
	public LeagueType GetCurrentLeagueType(int rank) {
		for (int list = 0; list < _config.LeagueInfo.Count; list++) {
			// If ranges overlap, the earlier row decides. A rank no row covers gives
			// LeagueType.None.
			if (rank <= _config.LeagueInfo[list].RankMin && rank >= _config.LeagueInfo[list].RankMax) {
				return _config.LeagueInfo[list].LeagueType;
			}
		}
		return LeagueType.None;
	}
	
	public LeagueInfo GetCurrentLeague(int rank) {
		for (int list = 0; list < _config.LeagueInfo.Count; list++) {
			if (rank <= _config.LeagueInfo[list].RankMin && rank >= _config.LeagueInfo[list].RankMax) {
				return _config.LeagueInfo[list];
			}
		}
		return null;
	}

	public LeagueInfo GetCurrentLeagueWithType(LeagueType type) {
		for (int list = 0; list < _config.LeagueInfo.Count; list++) {
			if (_config.LeagueInfo[list].LeagueType == type) {
				return _config.LeagueInfo[list];
			}
		}
		return null;
	}

	public int GetDailyLeagueReward(int league, int worldRank) {
		for (int info = 0; info < _config.LeagueInfo.Count; info++) {
			// The league is compared with the row's LeagueType cast to int. A worldRank outside
			// 1–3 takes no reward from the row, the loop continues, and the result ends as 0.
			if (league  ==  (int)_config.LeagueInfo[info].LeagueType) {

				if(worldRank == 1) {
					return _config.LeagueInfo[info].DailyFirstPositionReward;
				}
				else if(worldRank == 2) {
					return _config.LeagueInfo[info].DailySecondPositionReward;
				}
				else if(worldRank == 3) {
					return _config.LeagueInfo[info].DailyThirdPositionReward;
				}
			}
		}
		return 0;
	}

	public int GetVersusLeagueReward(int league, int worldRank) {
		for (int info = 0; info < _config.LeagueInfo.Count; info++) {
			if (league  ==  (int)_config.LeagueInfo[info].LeagueType) {
				
				if(worldRank == 1) {
					return _config.LeagueInfo[info].VersusFirstPositionReward;
				}
				else if(worldRank == 2) {
					return _config.LeagueInfo[info].VersusSecondPositionReward;
				}
				else if(worldRank == 3) {
					return _config.LeagueInfo[info].VersusThirdPositionReward;
				}
			}
		}
		return 0;
	}

	public string GetLeagueName(int type) {
		for (int info = 0; info < _config.LeagueInfo.Count; info++) {
			if ((int)_config.LeagueInfo[info].LeagueType  ==  type) {
				// Returns the localized text for the row's key. A type with no row gives an empty
				// string.
				return Localization.instance.Get(_config.LeagueInfo[info].LocalizeLeagueName);
			}
		}
		return string.Empty;
	}
	#endregion
}
