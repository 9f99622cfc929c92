/*
 * Defines smart tips and the star ranges that select tip types. GetSmartTipsData(starCount,
 * course) gathers the types whose range holds the star count and collects every tip of those
 * types. It then drops tips restricted to later courses and returns one at random. Other lookups
 * find a tip by menu display order or by list index, or compare type lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SmartTipsData
{
	public string Id;

	[TextureStringAttribute(
		"Resources/GUI/SmartTips/Textures",
		"_Bundles/SmartTips/Textures")]
	public string TextureName;
	public Vector3 IllustrationSize;
	public SmartTipType Type;
	public int DisplayOrderInMenu;
	public int CourseDownloadRestrictionIndex;
	public bool IsBundle;
}

[Serializable]
public class LevelStarRange
{
	public SmartTipType Type;
	public int MinStars;
	public int MaxStars;
}

public class SmartTipsSettings : ScriptableObject
{
	public List<LevelStarRange> LevelStarRanges;

	public List<SmartTipsData> SmartTipsDataList;
}

public class SmartTipsDataSettings : DownloadableConfig<SmartTipsDataSettings, SmartTipsSettings>
{
	#region Data
	public List<SmartTipsData> SmartTipsList {
		get {
			return _config ? _config.SmartTipsDataList : null;
		}
	}
	#endregion

	#region Member
	/// <summary>
	/// This buffer is reused and refilled on each random lookup, so its contents reflect only the
	/// latest query.
	/// </summary>
	List<SmartTipsData> _currentTipsToDisplay = new List<SmartTipsData>();
	#endregion

	#region Interface

	/// <summary>
	/// Collects the tip types whose star range holds starCount, then picks one matching tip at
	/// random. An empty result returns null.
	/// </summary>
	public SmartTipsData GetSmartTipsData(int starCount, int currentCourseIndex)
	{
		List<SmartTipType> tipTypes = new List<SmartTipType>();
		
		// A star count can fall in several ranges. A type listed by two matching ranges is added
		// twice, which doubles its tips and their chance of being picked.
		foreach (var starRange in Config.LevelStarRanges)
		{
			if (starRange.MinStars <= starCount && starCount <= starRange.MaxStars)
				tipTypes.Add(starRange.Type);
		}
		
		_currentTipsToDisplay.Clear();
		foreach (var tipType in tipTypes)
		{
			_currentTipsToDisplay.AddRange(Config.SmartTipsDataList.FindAll(x => x.Type == tipType));
		}
					
		for(int i = 0; i < _currentTipsToDisplay.Count; i++)
		{
			// A restriction of 0 means the tip is never restricted. Otherwise it is compared with
			// the 1-based course number: with restriction 3, course index 1 (course 2) drops the
			// tip and course index 2 keeps it.
			if(_currentTipsToDisplay[i].CourseDownloadRestrictionIndex != 0 && currentCourseIndex+1 < _currentTipsToDisplay[i].CourseDownloadRestrictionIndex)
			{	
				_currentTipsToDisplay.RemoveAt(i);
				// Stepping back makes the element that shifted into slot i get checked too.
				i--;
			}
		}

		if (_currentTipsToDisplay.Count == 0)
			return null;

		// The integer Range excludes its upper bound, so the index runs from 0 to Count-1.
		int randomIndex = UnityEngine.Random.Range(0, _currentTipsToDisplay.Count);
		
		//  Returns a random tip among the matching ones
		return _currentTipsToDisplay[randomIndex];
	}
	public SmartTipsData GetSmartTipsDataFromDisplayOrder(int index)
	{
		for (int i= 0; i < SmartTipsList.Count; i ++)
		{
			// Display order is 1-based, so index 0 finds the tip with DisplayOrderInMenu 1.
			if(SmartTipsList[i].DisplayOrderInMenu == index+1)
				return SmartTipsList[i];
		}
	
		return null;
	}
	public SmartTipsData GetSmartTipsData(int index)
	{
		
		// An index at or past the list end returns null instead of throwing.
		if(index < SmartTipsList.Count)
		return SmartTipsList[index];
		
		
		
		else return null;
	}

	bool DoListsMatch(List<SmartTipType> tipList1, List<SmartTipType> tipList2)
	{
		// This tests set equality, ignoring order and repeats: {A,B} matches {B,A,A}.
		return tipList1.TrueForAll(tipList2.Contains) && tipList2.TrueForAll(tipList1.Contains);
	}
	#endregion
}
