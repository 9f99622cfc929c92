/*
 * Keeps one list of achievement records in step with a local storage unit, zero or more backup
 * storage units and the online platform service. Initialize finds the platform data. Update,
 * called each frame, then drives startup in order: it requests online progress once, loads local
 * storage, builds records from the platform data, merges them with storage, loads the backup
 * units, fills in titles and descriptions, and initializes the platform service. After that,
 * IncrementAchievement and SetAchievementSteps write each change to every storage unit and report
 * it, and Update sends the queued reports one second after the last change. Completion and step
 * changes are announced through events.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class AchievementHandler : UnityService<AchievementHandler> {
	
	/// <summary>
	/// Each event starts with an empty delegate, so the private raisers can invoke it when nothing
	/// has subscribed without a null check.
	/// </summary>
	public event AchievementCompletedHandler AchievementCompleted = delegate { };
	public event AchievementStepsChangedHandler AchievementStepsChanged = delegate { };
	public event StorageLoadCompletedHandler StorageLoadCompleted = delegate { };
	
	public bool AreAchievementPlatformDataReady
	{ 
		get 
		{ 
			return _achievementPlatformDataReady; 
		} 
	}
	
	public bool AreAchievementDescriptionsReady
	{ 
		get 
		{ 
			return _achievementDescriptionsReady; 
		} 
	}
	
	/// <summary>
	/// True once every backup unit has reported a load since the last LoadProgressFromStorageUnits.
	/// With no backup units it is true at once, because 0 equals 0.
	/// </summary>
	public bool AreOtherStorageUnitsDoneLoading
	{
		get
		{
			return _storageUnitsLoaded == _otherAchievementStorageUnits.Count;
		}
	}
	
	public bool IsLocalStorageReady
	{
		get
		{
			return _localStorageReady;
		}
	}
	
	/// <summary>
	/// Returns the live list, not a copy, so callers that edit it edit the handler's own records.
	/// </summary>
	public List<LocalAchievementRecord> AchievementList
	{
		get
		{
			return _achievementList;
		}
	}
	
	private void OnAchievementCompleted(string identifier)
	{
		AchievementCompleted(identifier);
	}
	
	private void OnAchievementStepsChanged(string identifier)
	{
		AchievementStepsChanged(identifier);
	}
	
	private void OnStorageLoadCompleted(IAchievementStorage unit, bool success)
	{
		StorageLoadCompleted(unit, success);
	}
	
	/// <summary>
	/// Tries the Resources folder first and falls back to an asset bundle download. Only success on
	/// one of these paths sets the ready flag that every step in Update waits on. A failed download
	/// only logs an error, so Update then stays idle.
	/// </summary>
	public void Initialize()
	{
		_achievementPlatformData = Resources.Load("AchievementPlatformData") as AchievementPlatformData;
		if(_achievementPlatformData != null)
			_achievementPlatformDataReady = true;
		else
			UnityService<BundleDownloadManager>.Instance.LoadBundle("AchievementPlatformData",
				true, OnLoadBundleSucceeded, OnLoadBundleInfoFailed);
	}
	
	/// <summary>
	/// Matches the exact runtime type, not base types or interfaces. It checks the local unit
	/// before the backup units, returns the first match, and returns false when no unit has that
	/// type.
	/// </summary>
	public bool IsStorageLoadCompleted(Type inType)
	{
		if(_localAchievementStorageUnit.GetType().Equals(inType))
			return _localAchievementStorageUnit.IsLoadCompleted();

		foreach(var au in _otherAchievementStorageUnits)
		{
			if(au.GetType().Equals(inType))
				return au.IsLoadCompleted();
		}
		return false;
	}
	
	/// <summary>
	/// Uses the same matching as IsStorageLoadCompleted, but reports whether that unit's load
	/// succeeded.
	/// </summary>
	public bool DidStorageLoadSucceed(Type inType)
	{
		if(_localAchievementStorageUnit.GetType().Equals(inType))
			return _localAchievementStorageUnit.DidLoadSucceed();
		
		foreach(var au in _otherAchievementStorageUnits)
		{
			if(au.GetType().Equals(inType))
				return au.DidLoadSucceed();
		}
		return false;
	}
	
	/// <summary>
	/// Only the first local unit is kept; later calls return without subscribing.
	/// </summary>
	public void AddLocalAchievementStorageUnit(IAchievementStorage newUnit)
	{
		if(_localAchievementStorageUnit != null)
			return;
		
		_localAchievementStorageUnit = newUnit;
		newUnit.AchievementProgressLoaded += LocalStorageUnitLoaded;
	}
	
	/// <summary>
	/// A unit added after Update has built the record list is not loaded until the list is built
	/// again, because LoadProgressFromStorageUnits runs only then.
	/// </summary>
	public void AddAchievementStorageUnit(IAchievementStorage newUnit)
	{
		_otherAchievementStorageUnits.Add(newUnit);
		newUnit.AchievementProgressLoaded += StorageUnitLoaded;
	}
	
	/// <summary>
	/// The first source wins and later ones are ignored. Update uses it only when the platform data
	/// turns online localizations off.
	/// </summary>
	public void AddLocalizationSource(IAchievementLocalization newSource)
	{
		if(_achievementLocalization == null)
			_achievementLocalization = newSource;
	}
	
	/// <summary>
	/// Returns an empty string until descriptions are ready, or when the identifier has no record.
	/// </summary>
	public string GetAchievementTitle(string identifier)
	{
		if(_achievementDescriptionsReady)
		{
			LocalAchievementRecord record = GetAchievementByIdentifier(identifier);
			if(record != null)
				return record.Title;
		}
		return string.Empty;
	}
	
	public string GetAchievementDescription(string identifier)
	{
		if(_achievementDescriptionsReady)
		{
			LocalAchievementRecord record = GetAchievementByIdentifier(identifier);
			// Picks the achieved text once the record's steps equal its target, and the unachieved
			// text otherwise.
			if(record != null && IsAchievementComplete(identifier))
				return record.AchievedDescription;
			else if(record != null)
				return record.UnachievedDescription;
		}
		return string.Empty;
	}
	
	public LocalAchievementRecord GetAchievementByIdentifier(string identifier)
	{
		if(_achievementList != null)
		{
			// A linear search by exact identifier; the first match wins, and null comes back when
			// nothing matches.
			return _achievementList.Find(x => x.Identifier == identifier);
		}
		else
			return null;
	}
	
	public bool IsAchievementComplete(string identifier)
	{
		LocalAchievementRecord record = GetAchievementByIdentifier(identifier);
		// Uses equality, which holds for progress set through SetAchievementSteps because that
		// method caps any overshoot at StepsToCompletion.
		if(record != null && record.CurrentSteps == record.StepsToCompletion)
			return true;
		
		return false;
	}
	
	public void IncrementAchievement(string identifier, int stepsToIncrement = 1)
	{
		LocalAchievementRecord record = GetAchievementByIdentifier(identifier);
		if(record == null)
			return;
		
		// Completed records are left alone, so increments after completion do nothing.
		if(record.CurrentSteps == record.StepsToCompletion)
			return;
		
		// Example: at 3 of 5, an increment of 4 asks for 7, which SetAchievementSteps caps at 5.
		SetAchievementSteps(identifier, record.CurrentSteps + stepsToIncrement);
	}
	
	public void SetAchievementSteps(string identifier, int steps)
	{
		LocalAchievementRecord record = GetAchievementByIdentifier(identifier);
		if(record == null)
			return;
		
		if(record.CurrentSteps == record.StepsToCompletion)
			return;
		
		// Progress only moves forward: a value equal to or below the current steps is dropped, so
		// this call cannot lower or reset progress.
		if(steps <= record.CurrentSteps)
			return;
		
		record.CurrentSteps = steps;
		record.LastReportedDate = DateTime.Now;

		// With a target of 5 and steps set to 7, the completed event fires first. The record is
		// then capped at 5, unhidden and stamped with the unlock time, so handlers of the
		// completed event still see 7 in CurrentSteps.
		if(record.CurrentSteps >= record.StepsToCompletion)
		{
			OnAchievementCompleted(record.Identifier);
			
			record.CurrentSteps = record.StepsToCompletion;
			record.IsHidden = false;
			record.UnlockedDate = record.LastReportedDate;
		}
		
		// The local unit is written first; the platform counter and every backup unit then get the
		// same capped value.
		_localAchievementStorageUnit.SetProgress(identifier, record.CurrentSteps, record.LastReportedDate);
		
		GamePlatformServicesManager.Instance.ReportAchievementCounter(identifier, record.CurrentSteps);
		foreach(var s in _otherAchievementStorageUnits)
		{
			s.SetProgress(identifier, record.CurrentSteps, record.LastReportedDate);
		}
		OnAchievementStepsChanged(record.Identifier);	
		// Restarting the timer on each change batches reports: Update calls SendAchievements only
		// after a full second passes with no further change.
		_uploadToServicesTimer = _uploadToServicesDelay;
	}
	
	/// <summary>
	/// Returns null until Initialize or the bundle callback has set the ready flag.
	/// </summary>
	public AchievementPlatformData GetAchievementPlatformData()
	{
		if(!_achievementPlatformDataReady)
			return null;
		else
			return _achievementPlatformData;
	}
	
	/// <summary>
	/// Clears every flag so that Update repeats the whole startup. It also drops the platform data,
	/// so Initialize must run again before Update does anything. Storage units and the localization
	/// source stay registered, and only their contents are cleared.
	/// </summary>
	public void Reset()
	{
		_localStorageReady = false;
		_localStorageLoading = false;
		_sentRequestForServiceProgress = false;
		_achievementPlatformDataReady = false;
		_achievementDescriptionsReady = false;
		_storageUnitsLoaded = 0;
		_achievementList.Clear();
		_achievementPlatformData = null;
		
		_localAchievementStorageUnit.Clear();
		foreach(var s in _otherAchievementStorageUnits)
		{
			s.Clear();
		}
	}

    /// <summary>
    /// Resets only achievement descriptions so that they will be reloaded
    /// </summary>
    public void ResetLocalizedDescriptions()
    {
        // On its next pass, Update refills the strings from the local localization source when
        // online localizations are off.
        _achievementDescriptionsReady = false;
    }
	
	private void LoadProgressFromStorageUnits()
	{
		// The counter restarts here so that StorageUnitLoaded can tell when this round of loads
		// has fully reported back.
		_storageUnitsLoaded = 0;
		foreach(var s in _otherAchievementStorageUnits)
		{
			s.LoadProgress();
		}
	}
	
	/// <summary>
	/// On failure the loading flag is cleared but the ready flag stays false, so Update calls
	/// LoadProgress again on the next frame.
	/// </summary>
	private void LocalStorageUnitLoaded(IAchievementStorage sender, bool success)
	{
		if(success)
			_localStorageReady = true;
		
		_localStorageLoading = false;
		OnStorageLoadCompleted(sender, success);
	}
	
	private void StorageUnitLoaded(IAchievementStorage sender, bool success)
	{
		_storageUnitsLoaded++;
		// The sync runs when the count reaches the number of units, so it waits for every backup
		// unit whether its load succeeded or not.
		if(_storageUnitsLoaded == _otherAchievementStorageUnits.Count)
			SyncProgressFromStorageUnits();
		
		OnStorageLoadCompleted(sender, success);
	}

    /// <summary>
    /// A loaded bundle whose asset is not AchievementPlatformData is logged and leaves the ready
    /// flag false.
    /// </summary>
    private void OnLoadBundleSucceeded(BundleInfo bundleInfo, object customData)
    {
        if (bundleInfo != null && bundleInfo.Asset != null)
        {
            _achievementPlatformData = bundleInfo.Asset as AchievementPlatformData;
            if (_achievementPlatformData == null)
            {
                ConsoleUtil.EditorLogError("AchievementPlatform data Bundle not correct: " + typeof(AchievementPlatformData).ToString());
                return;
            }
            else
            {
                _achievementPlatformDataReady = true;
            }
        }
        else
        {
            ConsoleUtil.EditorLogError("AchievementPlatform data Bundle not loaded");
        }
    }

    private void OnLoadBundleInfoFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData)
    {
        ConsoleUtil.EditorLogError("AchievementPlatform data Load Bundle failed: " + errorCode + " : " + errorMsg + " : " + (customData != null ? customData.ToString() : "null"));
    }

    
    public override void Update()
    {
        // Backup units get their per-frame tick before any other step.
        foreach(var s in _otherAchievementStorageUnits)
        {
            s.IASUpdate();
        }
              
        // Counts down the delay set by SetAchievementSteps; reaching zero sends the queued reports
        // once.
        if(_uploadToServicesTimer > 0)
        {
            _uploadToServicesTimer -= Time.deltaTime;
            if(_uploadToServicesTimer <= 0)
            {
                _uploadToServicesTimer = 0;
                GamePlatformServicesManager.Instance.SendAchievements();
            }
        }
        
        // Runs once per startup, after the platform data is ready. The progress handler is
        // subscribed after the request has been sent.
        if(!_sentRequestForServiceProgress)
        {
            if(_achievementPlatformDataReady)
            {
                _sentRequestForServiceProgress = true;
                GamePlatformServicesManager.Instance.RetrieveAchievementProgression();
                GamePlatformServicesManager.Instance.OnAchievementProgressLoaded += AchievementProgressLoadedFromOnlineService;
            }
        }
        
        // The loading flag allows only one LoadProgress call at a time; LocalStorageUnitLoaded
        // clears it.
        if(_achievementPlatformDataReady && !_localStorageReady && !_localStorageLoading && _localAchievementStorageUnit != null)
        {
            _localAchievementStorageUnit.LoadProgress();
            _localStorageLoading = true;
        }
        
        if(_achievementPlatformDataReady && _localStorageReady)
        {
            // Records are built only while the list is shorter than the platform data's
            // achievement array. After the first pass that means after Reset, or when the platform
            // data lists more achievements. Only missing identifiers get new records, so existing
            // progress is kept.
            if(_achievementList.Count < _achievementPlatformData.Achievements.Length)
            {
                foreach(var a in _achievementPlatformData.Achievements)
                {
                    LocalAchievementRecord record = GetAchievementByIdentifier(a.Identifier);
                    if(record == null)
                    {
                        record = new LocalAchievementRecord();
                        record.Identifier = a.Identifier;
                        record.StepsToCompletion = a.StepsToCompletion;
                        record.RewardAmount = a.RewardAmount;
                        record.PointValue = a.Points;
                        _achievementList.Add(record);
                    }
                }
                
                // Order matters here. Stored records are first corrected against the platform
                // data. Storage progress is then pulled into the list and the list is written
                // back. Only after that are the backup units loaded, so their later sync merges
                // into a list that already holds local progress.
                VerifySavedAchievementData();
                _localAchievementStorageUnit.MergeFromStorageToList(_achievementList);
                _localAchievementStorageUnit.MergeFromListToStorage(_achievementList);
                LoadProgressFromStorageUnits();
            }
            
            // Local strings are keyed by a prefix plus the identifier; for example, an identifier
            // of first_win gives ach_title_first_win.
            if(!_achievementDescriptionsReady && !_achievementPlatformData.UseOnlineLocalizations && _achievementLocalization != null)
            {
                foreach(var r in _achievementList)
                {
                    r.Title = _achievementLocalization.GetLocalizedStringForId("ach_title_" + r.Identifier);
                    r.UnachievedDescription = _achievementLocalization.GetLocalizedStringForId("ach_unachdesc_" + r.Identifier);
                    r.AchievedDescription = _achievementLocalization.GetLocalizedStringForId("ach_achdesc_" + r.Identifier);
                }
                _achievementDescriptionsReady = true;
            }
            
            // When online localizations are on, descriptions come from the service instead, and
            // they are requested only when the service is handed its platform data.
            if(!GamePlatformServicesManager.Instance.AchievementPlatformDataInitialized)
            {
                GamePlatformServicesManager.Instance.InitializeAchievementPlatformData(_achievementPlatformData);
                if(_achievementPlatformData.UseOnlineLocalizations)
                {
                    GamePlatformServicesManager.Instance.OnAchievementDescriptionsLoaded += AchievementDescriptionsLoadedFromOnlineService;
                    GamePlatformServicesManager.Instance.RetrieveAchievementDescriptions();
                }
            }
        }
    }
	
	/// <summary>
	/// The platform data decides targets, rewards and points. Any mismatch in a record is
	/// overwritten, and the list is then written back to local storage once.
	/// </summary>
	private void VerifySavedAchievementData()
	{
		bool needsSave = false;
		foreach(var a in _achievementPlatformData.Achievements)
		{
			LocalAchievementRecord record = GetAchievementByIdentifier(a.Identifier);
			if(record != null)
			{
				if(record.StepsToCompletion != a.StepsToCompletion)
				{
					record.StepsToCompletion = a.StepsToCompletion;
					needsSave = true;
				}
				if(record.RewardAmount != a.RewardAmount)
				{
					record.RewardAmount = a.RewardAmount;
					needsSave = true;
				}
				if(record.PointValue != a.Points)
				{
					record.PointValue = a.Points;
					needsSave = true;
				}
			}
		}
		
		if(needsSave)
		{
			_localAchievementStorageUnit.MergeFromListToStorage(_achievementList);
		}
	}
	
	/// <summary>
	/// Each backup unit merges into the list and returns the identifiers it changed. Duplicates
	/// across units are removed, so each changed achievement is reported once to the service and to
	/// local storage. The merged list is then pushed back to every backup unit.
	/// </summary>
	private void SyncProgressFromStorageUnits()
	{
		List<string> achievementsChanged = new List<string>();
		foreach(var s in _otherAchievementStorageUnits)
		{
			List<string> changedByOtherStorage = s.MergeFromStorageToList(_achievementList);
			if(changedByOtherStorage.Count > 0)
				achievementsChanged.AddRange(changedByOtherStorage);
		}
		
		achievementsChanged = achievementsChanged.Distinct().ToList();
		foreach(var i in achievementsChanged)
		{
			LocalAchievementRecord record = GetAchievementByIdentifier(i);
			GamePlatformServicesManager.Instance.ReportAchievementCounter(i, record.CurrentSteps);
			_localAchievementStorageUnit.SetProgress(i, record.CurrentSteps, record.LastReportedDate);
		}
		
		SyncProgressToStorageUnits();
	}
	
	private void SyncProgressToStorageUnits()
	{
		foreach(var s in _otherAchievementStorageUnits)
		{
			s.MergeFromListToStorage(_achievementList);
		}
	}
	
	/// <summary>
	/// Only records whose identifier appears in the dictionary get new text; the others keep their
	/// current strings. A null dictionary leaves descriptions not ready.
	/// </summary>
	private void AchievementDescriptionsLoadedFromOnlineService(Dictionary<string, GamePlatformServicesManager.GPSMAchievementText> _descriptions)
	{
		if(_descriptions != null)
		{
			foreach(var record in _achievementList)
			{
				if(_descriptions.ContainsKey(record.Identifier))
				{
					record.Title = _descriptions[record.Identifier].Title;
					record.AchievedDescription = _descriptions[record.Identifier].AchievedDescription;
					record.UnachievedDescription = _descriptions[record.Identifier].UnachievedDescription;
				}
			}
			_achievementDescriptionsReady = true;
		}
	}
	
	private void AchievementProgressLoadedFromOnlineService(Dictionary<string, GamePlatformServicesManager.GPSMAchievementProgress> serviceProgress)
	{
		if(serviceProgress != null)
		{
			MergeAchievements(serviceProgress);
		}
	}
	
	/// <summary>
	/// For each achievement the higher step count wins. Example: with 4 on the service and 2
	/// locally, local becomes 4; with 2 on the service and 5 locally, 5 is reported. An achievement
	/// the service lacks is reported only if local progress is above zero.
	/// </summary>
	private void MergeAchievements(Dictionary<string, GamePlatformServicesManager.GPSMAchievementProgress> serviceProgress)
	{
		bool serviceNeedsUpdate = false;
		bool localNeedsUpdate = false;
		foreach(var record in _achievementList)
		{
			if(serviceProgress.ContainsKey(record.Identifier))
			{
				GamePlatformServicesManager.GPSMAchievementProgress serviceItem = serviceProgress[record.Identifier];
				if(serviceItem.ProgressSteps > record.CurrentSteps)
				{
					record.CurrentSteps = serviceItem.ProgressSteps;
					localNeedsUpdate = true;
				}
				else if(serviceItem.ProgressSteps < record.CurrentSteps)
				{
					GamePlatformServicesManager.Instance.ReportAchievementCounter(record.Identifier, record.CurrentSteps);
					serviceNeedsUpdate = true;
				}
			}
			else if(record.CurrentSteps > 0)
			{
				GamePlatformServicesManager.Instance.ReportAchievementCounter(record.Identifier, record.CurrentSteps);
				serviceNeedsUpdate = true;
			}
		}
		
		// Raised local values go to local storage only; backup units receive the list only when
		// the service also needed an update.
		if(localNeedsUpdate)
		{
			_localAchievementStorageUnit.MergeFromListToStorage(_achievementList);
		}
		
		if(serviceNeedsUpdate)
		{
			GamePlatformServicesManager.Instance.SendAchievements();
			SyncProgressToStorageUnits();
		}
	}
	
	public class StorageLoadCompletedArgs : EventArgs
	{
		public IAchievementStorage StorageUnit {get; set;}
		public bool Success {get; set;}
	}
	
	public delegate void AchievementCompletedHandler(string identifier);
	public delegate void AchievementStepsChangedHandler(string identifier);
	public delegate void StorageLoadCompletedHandler(IAchievementStorage unit, bool success);
	
	/// <summary>
	/// Holds one entry per platform achievement. Steps and dates come from storage and play,
	/// targets, points and rewards come from the platform data, and text comes from localization.
	/// </summary>
	[System.Serializable]
	public class LocalAchievementRecord
	{
		public string Identifier;
		public string Title;
		public string AchievedDescription;
		public string UnachievedDescription;
		public int CurrentSteps;
		public int StepsToCompletion;
		public bool IsHidden;
		public DateTime LastReportedDate;
		public DateTime UnlockedDate;
		public int PointValue;
		public int RewardAmount;
	}
	
	/// <summary>
	/// Seconds with no step change before the queued reports go to the service.
	/// </summary>
	private const float _uploadToServicesDelay = 1.0f;
	
	
	List<LocalAchievementRecord> _achievementList = new List<LocalAchievementRecord>();
	
	private AchievementPlatformData _achievementPlatformData;
	private bool _localStorageReady;
	private bool _localStorageLoading;
	private bool _sentRequestForServiceProgress;
	private bool _achievementPlatformDataReady;
	private bool _achievementDescriptionsReady;
	private float _uploadToServicesTimer;
	
	private IAchievementStorage _localAchievementStorageUnit; // exactly one unit
	private List<IAchievementStorage> _otherAchievementStorageUnits = new List<IAchievementStorage>(); // zero or more backup
	private IAchievementLocalization _achievementLocalization;
	/// <summary>
	/// Counts load callbacks from backup units since the last LoadProgressFromStorageUnits.
	/// </summary>
	private int _storageUnitsLoaded;
}
