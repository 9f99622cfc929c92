/*
 * Exposes the downloaded config's bonus data, or null while no config is loaded.
 */
using UnityEngine;

public class ScoreBonusDataSettings : DownloadableConfig<ScoreBonusDataSettings, ScoreBonusSettings> {
	public ScoreBonusData ScoreBonus {
		get { return _config != null ? _config.ScoreBonus : null; }
	}
}
