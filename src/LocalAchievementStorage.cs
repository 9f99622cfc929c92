using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The local storage unit of AchievementHandler: each achievement's steps and last report date,
/// kept in PlayerPrefs on this device, one "identifier, steps, date ticks" line per achievement.
/// </summary>
public class LocalAchievementStorage : IAchievementStorage
{
	private const string kPrefsKey = "AchievementProgress";

	private readonly Dictionary<string, KeyValuePair<int, DateTime>> _progress = new Dictionary<string, KeyValuePair<int, DateTime>>();
	private bool _loadCompleted;
	private bool _loadSucceeded;

	public event IAchievementStorageLoadProgressCallback AchievementProgressLoaded;

	/// <summary>
	/// Nothing runs over time: loads and saves are done at once.
	/// </summary>
	public void IASUpdate()
	{
	}

	/// <summary>
	/// Reads the saved progress and reports the load at once.
	/// </summary>
	public void LoadProgress()
	{
		_progress.Clear();
		foreach (string line in PlayerPrefs.GetString(kPrefsKey).Split('\n'))
		{
			string[] fields = line.Split('\t');
			if (fields.Length == 3)
			{
				_progress[fields[0]] = new KeyValuePair<int, DateTime>(int.Parse(fields[1], CultureInfo.InvariantCulture), new DateTime(long.Parse(fields[2], CultureInfo.InvariantCulture)));
			}
		}
		_loadCompleted = true;
		_loadSucceeded = true;
		if (AchievementProgressLoaded != null)
		{
			AchievementProgressLoaded(this, true);
		}
	}

	public bool IsLoadCompleted()
	{
		return _loadCompleted;
	}

	public bool DidLoadSucceed()
	{
		return _loadSucceeded;
	}

	/// <summary>
	/// Records the steps of one achievement and saves.
	/// </summary>
	public void SetProgress(string identifier, int steps, DateTime reportDate)
	{
		_progress[identifier] = new KeyValuePair<int, DateTime>(steps, reportDate);
		Save();
	}

	/// <summary>
	/// Stores every record that is further than the stored progress; true when something was stored.
	/// </summary>
	public bool MergeFromListToStorage(List<AchievementHandler.LocalAchievementRecord> handlerList)
	{
		bool changed = false;
		foreach (AchievementHandler.LocalAchievementRecord record in handlerList)
		{
			KeyValuePair<int, DateTime> stored;
			if (!_progress.TryGetValue(record.Identifier, out stored) || stored.Key < record.CurrentSteps)
			{
				_progress[record.Identifier] = new KeyValuePair<int, DateTime>(record.CurrentSteps, record.LastReportedDate);
				changed = true;
			}
		}
		if (changed)
		{
			Save();
		}
		return changed;
	}

	/// <summary>
	/// Moves every record that the stored progress is further than up to it (at most to completion);
	/// returns the identifiers of the records changed.
	/// </summary>
	public List<string> MergeFromStorageToList(List<AchievementHandler.LocalAchievementRecord> handlerList)
	{
		List<string> changed = new List<string>();
		foreach (AchievementHandler.LocalAchievementRecord record in handlerList)
		{
			KeyValuePair<int, DateTime> stored;
			if (_progress.TryGetValue(record.Identifier, out stored) && stored.Key > record.CurrentSteps)
			{
				record.CurrentSteps = Math.Min(stored.Key, record.StepsToCompletion);
				record.LastReportedDate = stored.Value;
				if (record.CurrentSteps == record.StepsToCompletion)
				{
					record.IsHidden = false;
					record.UnlockedDate = stored.Value;
				}
				changed.Add(record.Identifier);
			}
		}
		return changed;
	}

	/// <summary>
	/// Forgets what was loaded, so the next LoadProgress reads the saved progress again; the saved
	/// progress is kept.
	/// </summary>
	public void Clear()
	{
		_progress.Clear();
		_loadCompleted = false;
		_loadSucceeded = false;
	}

	private void Save()
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, KeyValuePair<int, DateTime>> entry in _progress)
		{
			lines.Add(entry.Key + "\t" + entry.Value.Key.ToString(CultureInfo.InvariantCulture) + "\t" + entry.Value.Value.Ticks.ToString(CultureInfo.InvariantCulture));
		}
		PlayerPrefs.SetString(kPrefsKey, string.Join("\n", lines));
		PlayerPrefs.Save();
	}
}
