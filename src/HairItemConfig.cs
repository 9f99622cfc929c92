/*
 * Downloadable config exposing the hair item list, which is null until a config is loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class HairItemConfig : DownloadableConfig<HairItemConfig, UnityHairItemConfig>
{
	public List<HairItemInfo> HairItemList
	{
		get { return _config != null ? _config.HairItemList : null; }
	}
}
