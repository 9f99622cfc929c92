/*
 * Serializable ball definition holding its type, menu order and list of per-level data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BallStats
{
	public string Name = string.Empty;
	public string LocalizeId = string.Empty;
	public BallType Type;
	public int MenuDisplayOrder;

	public List<BallLevel> BallLevels;

	public string LocalizeName
	{
		get
		{
			// A null or empty LocalizeId is returned as is instead of being looked up.
			return (!string.IsNullOrEmpty(this.LocalizeId) ? Localization.instance.Get(this.LocalizeId) : this.LocalizeId);
		}
	}
}
