/*
 * Passes achievement string lookups straight to the shared Localization instance.
 */
using UnityEngine;

public class AchievementLocalization : IAchievementLocalization 
{
	public AchievementLocalization()
	{
	}
	
	public string GetLocalizedStringForId(string id)
	{
		return Localization.instance.Get(id);
	}
}
