/*
 * Wraps one UnityCustomizeItemConfig and exposes its ItemInfo, which is null while no config is
 * set. LoadConfig does nothing.
 */
using UnityEngine;

public class CustomizeItemConfig : ConfigPattern<CustomizeItemConfig, UnityCustomizeItemConfig>
{
	public ItemInfo Item
	{
		get { return _config != null ? _config.Item : null; }
	}

	public override void LoadConfig()
	{
	}
}
