/*
 * Tracks a count per badge category, a running Total, and raises an event when a count changes.
 * BadgeCountsData stores the counts as two parallel lists matched by index, and BadgeCountSet
 * keeps Total in step as counts are set, reset, incremented or decremented. SetData swaps in
 * stored data and recomputes Total from it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keys and Values stay aligned by index; Add and Remove are the only methods that change their
/// length.
/// </summary>
public class BadgeCountsData
{
	/// <summary>
	/// Not updated by this class's own methods; BadgeCountSet maintains it.
	/// </summary>
	public int Total = 0;

	public string Version = "1.0.1";

	List<BadgeCategory> _keys = new List<BadgeCategory>();

	List<int> _values = new List<int>();

	public List<BadgeCategory> Keys
	{
		get { return _keys; }
	}

	public List<int> Values
	{
		get { return _values; }
	}

	public int this[BadgeCategory category]
	{
		get{ return Get(category);}

		set{ Set(category, value);}
	}

	public BadgeCountsData()
	{
		Version = "1.0.1";
		_keys = new List<BadgeCategory>();
		_values = new List<int>();
		Total = 0;
	}

	/// <summary>
	/// A category already present is left untouched, so Add never overwrites an existing value.
	/// </summary>
	public void Add(BadgeCategory category, int value)
	{
		int index = IndexOf(category);
		
		if(index == -1)
		{
			index = _keys.Count;
			_keys.Add(category);
			_values.Add(value);
		}
	}
	
	public void Remove(BadgeCategory category)
	{
		int index = IndexOf(category);
		
		if( index != -1)
		{
			_keys.RemoveAt(index);
			_values.RemoveAt(index);
		}
	}

	/// <summary>
	/// A missing category is ignored rather than added.
	/// </summary>
	public void Set(BadgeCategory category, int value)
	{
		int index = IndexOf(category);

		if (index != -1)
		{
			_values[index] = value;
		}
	}
	
	/// <summary>
	/// Returns -1 for a missing category, so callers can tell absent from zero.
	/// </summary>
	public int Get(BadgeCategory category)
	{
		int index = IndexOf(category);

		if (index != -1)
		{
			return _values[index];
		}

		return -1;
	}

	public int IndexOf(BadgeCategory category)
	{
		return _keys.IndexOf(category);
	}

	public bool ContainsKey(BadgeCategory category)
	{
		return !(_keys.IndexOf(category) == -1);
	}
}

public class BadgeCountSet
{
	private BadgeCountsData _data = new BadgeCountsData();

	public event OnBadgeCountChangedEventHandler OnBadgeCountChanged;

	public delegate void OnBadgeCountChangedEventHandler(BadgeCategory category, int value);

	private BadgeCountsData BadgesCount
	{
		get{ return _data;}
	}

	public int Total
	{
		get{ return _data.Total;}
		private set{ _data.Total = value;}
	}

	public bool IsDataChanging
	{
		get;
		private set;
	}

	public int this[BadgeCategory category]
	{
		get{ return BadgesCount[category]; } 
	}

	/// <summary>
	/// Every enum value starts with a count of 0, so later indexer reads find each category.
	/// </summary>
	public BadgeCountSet()
	{
		Total = 0;

		foreach (BadgeCategory name in Enum.GetValues(typeof(BadgeCategory)))
		{
			BadgesCount.Add(name, 0);
		}
	}

	/// <summary>
	/// Total drops by the old count, and the event fires only when the count was non-zero.
	/// </summary>
	public void ResetBadgeCount(BadgeCategory category)
	{
		bool wasChanged = (BadgesCount[category] != 0);

		Total -= BadgesCount[category];
		BadgesCount[category] = 0;

		if (wasChanged)
		{
			NotifyBadgeCountChanged(category);
		}
	}

	/// <summary>
	/// A category missing from loaded data reads as 0 here instead of the -1 given by Get.
	/// </summary>
	public int GetBadgeCount(BadgeCategory category)
	{
		// if not initialized
		if (BadgesCount.ContainsKey(category))
		{
			return BadgesCount[category];
		}

		return 0;
	}

	public void SetBadgeCount(BadgeCategory category, int value)
	{
		bool wasChanged = false;

		// Example: with a count of 3 and Total 10, setting 5 makes Total 12. A negative value is
		// treated as a reset to 0.
		if (value >= 0)
		{
			wasChanged = (BadgesCount[category] != value);
			Total += value - BadgesCount[category];
			BadgesCount[category] = value;
		}
		else
		{
			wasChanged = (BadgesCount[category] != 0);
			Total -= BadgesCount[category];
			BadgesCount[category] = 0;
		}

		if (wasChanged)
		{
			NotifyBadgeCountChanged(category);
		}
	}

	/// <summary>
	/// Always notifies, since the count always changes.
	/// </summary>
	public void IncrementBadgeCount(BadgeCategory category)
	{
		BadgesCount[category]++;
		Total += 1;
		NotifyBadgeCountChanged(category);
	}

	/// <summary>
	/// The count never goes below zero, but the event fires even when nothing changed.
	/// </summary>
	public void DecrementBadgeCount(BadgeCategory category)
	{
		if (BadgesCount[category] > 0)
		{
			BadgesCount[category]--;
			Total -= 1;
		}

		NotifyBadgeCountChanged(category);
	}

	private void NotifyBadgeCountChanged(BadgeCategory category)
	{
		if (OnBadgeCountChanged != null)
		{
			OnBadgeCountChanged(category, BadgesCount[category]);
		}
	}

	/// <summary>
	/// Null data is ignored. IsDataChanging is true while the event is raised for each key, so
	/// handlers can tell a bulk load apart from single changes.
	/// </summary>
	public void SetData(BadgeCountsData data)
	{
		if (data == null)
		{
			return;
		}

		IsDataChanging = true;
		
		_data = data;

		// Total is recomputed from the values; stored values 2, 0 and 3 with Total 7 give 5.
		int currentTotal = 0;
		foreach(int value in _data.Values)
		{
			currentTotal += value;
		}
		
		if (_data.Total != currentTotal)
		{
			_data.Total = currentTotal;
		}

		foreach (BadgeCategory key in _data.Keys)
		{
			NotifyBadgeCountChanged(key);
		}

		IsDataChanging = false;
	}
	
	private int GetStoredBadgeCount(BadgeCategory category)
	{
		return _data.Get(category);
	}
}
