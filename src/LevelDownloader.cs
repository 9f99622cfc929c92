/*
 * Downloads the asset bundles a course needs before one of its levels can be played, driven frame
 * by frame from Update through the base downloader's state machine. DownloadLevel gathers bundle
 * IDs in groups: the course scene bundles per non-initial level, lighting and skybox bundles per
 * non-built-in level, and one course-wide group of tips and map images. It checks them against the
 * bundle dictionary, refreshing it once if something is missing, and turns each group into a
 * DownloadInfo. Groups are sorted largest first and downloaded one at a time after a context
 * switch, with delays and memory cleanup between them. Errors and confirmations go through
 * _downloaderFeedback popups, and every final result unloads the bundles downloaded here except
 * the course map images.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class LevelDownloader : BaseDownloader<LevelDownloader>
{
    /// <summary>
    /// Running totals for the current course download. The -1 values set by Reset mean "not yet
    /// computed", so GetAllLevelsDownloadCount and GetAllLevelsDownloadSize fill them lazily on
    /// first read.
    /// </summary>
    private struct DownloadStatus
    {
        public string CourseName;
        public int CourseNumber;
        public int ToDownloadCount;
        public long ToDownloadSize;
        public long DownloadedSize;
        public float DownloadProgress;
 
        /// <summary>
        /// Reset leaves CourseNumber untouched; CollectDownloadBundles writes it only when a course
        /// is found for the requested level.
        /// </summary>
        public void Reset()
        {
            CourseName = String.Empty;
            ToDownloadCount = -1;
            ToDownloadSize = -1;
            DownloadedSize = 0;
            DownloadProgress = 0.0f;
        }
    }

    /// <summary>
    /// Summary flags over the groups checked by FetchBundleInfo. Reset sets both true and each
    /// check can only turn them false, so one missing or non-local bundle keeps its flag false
    /// until the next Reset.
    /// </summary>
    private struct BundleInfoStatus
    {
        public bool ExistInDictionary;
        public bool HasLocalBundles;
 
        public void Reset()
        {
            ExistInDictionary = true;
            HasLocalBundles = true;
        }
    }

    /// <summary>
    /// One inner list per download group. FetchDownloadInfo turns each list into one DownloadInfo,
    /// so a group is the unit that is downloaded, progress-checked and unloaded together.
    /// </summary>
    private List<List<string>> _allBundleIdList = new List<List<string>>();
    /// <summary>
    /// One DownloadInfo per group, sorted by download size descending at the end of
    /// FetchDownloadInfo; _activeDownloadIndex walks this sorted order.
    /// </summary>
    private List<DownloadInfo> _allDownloadInfo = new List<DownloadInfo>();
    /// <summary>
    /// Filled by AddMapTextureForCourse; UnloadDownloadedBundles leaves a bundle loaded when its
    /// Name matches one of these entries.
    /// </summary>
    private List<string> _bundleNameToNoUnload = new List<string>();
    private DownloadStatus _allDownloadStatus = new DownloadStatus();
    private BundleInfoStatus _allBundleInfoStatus = new BundleInfoStatus();
    /// <summary>
    /// Bundles reported by OnDownloadSucceeded; UnloadDownloadedBundles empties it after each
    /// finished group and on every result.
    /// </summary>
    private List<BundleInfo> _downloadedBundleInfo = new List<BundleInfo>();

    private LevelInfo _levelToDownload;
    /// <summary>
    /// Index into _allDownloadInfo of the group being downloaded; a value equal to Count means
    /// every group has finished.
    /// </summary>
    private int _activeDownloadIndex;
    private float _activeDownloadProgress;
    private bool _downloadFailedErrorShown;
    /// <summary>
    /// Counts down in seconds by Time.deltaTime from _downloadDelay. _downloadDelay keeps its
    /// default of 0 unless DownloadLevel runs on a low-end device and sets it to 2.
    /// </summary>
    private float _downloadDelayTimer;
    private float _downloadDelay;
    /// <summary>
    /// Frames left until the next UnloadUnusedAssets and GC pass during a delay. It starts at 0, so
    /// the first waiting frame runs a pass, then every tenth frame does.
    /// </summary>
    private int _cleanupDelayFrames;
    /// <summary>
    /// Set from outside by NotifyContextChangeDone and consumed by Update in WaitForContextChange.
    /// </summary>
    private bool _contextChangeDone;
    /// <summary>
    /// Set by CancelDownload and read only when a group finishes, so a cancel takes effect between
    /// groups.
    /// </summary>
    private bool _downloadCancelled;
    /// <summary>
    /// Maps a level scene name to the ID of the course bundle that contains it; built by
    /// InitLevelCourseBundleMap, read by CollectCourseBundlesForLevel.
    /// </summary>
    private Dictionary<string, string> _levelCourseBundleMap = new Dictionary<string, string>();
    /// <summary>
    /// Cleared by RefreshRemoteDictionary so the next DictionaryReady frame rebuilds the map from
    /// the new dictionary.
    /// </summary>
    private bool _levelCourseBundleMapInitialized = false;

    //------------------------------------------------------------------------------------
    public LevelDownloader()
        : base()
    {
        
    }

    //------------------------------------------------------------------------------------
    public override void Update()
    {
        base.Update();

        // The state read here is the one left after base.Update, so that call's changes decide
        // this frame's step.
        switch (_downloadState)
        {
            case DownloadState.WaitForDictionary:
                CheckDictionaryStatus();
                break;

            case DownloadState.DictionaryReady:
                // Called on every frame in this state, but after its first run it returns at once
                // until a refresh clears its flag.
                InitLevelCourseBundleMap();
                if (_refreshRemoteDictionary)
                {
                    // After a refresh triggered by CollectDownloadBundles(true), collection
                    // resumes with false, so a bundle that is still missing leads to the restart
                    // popup instead of another refresh.
                    if (IsDictionaryLoadSucceeeded())
                    {
                        CollectDownloadBundles(false);
                    }
                }
                break;

			case DownloadState.Downloading:
				CheckDownloadStatus();
				break;

            case DownloadState.DelayBetweenDownloads:
                // With a delay of 0 the timer is already at or below 0 on the first frame, so
                // downloading starts at once. With 2 s at 60 fps about 120 frames pass, giving
                // roughly twelve cleanup passes.
                _downloadDelayTimer -= Time.deltaTime;
                if (_downloadDelayTimer <= 0)
                {
                    // If the disk-space check in DownloadActiveBundles fails, ShowError switches
                    // to WaitForPopup; changing to Downloading first keeps that error state from
                    // being overwritten.
                    ChangeDownloadState(DownloadState.Downloading);
                    DownloadActiveBundles();
                }
                else
                {
                    _cleanupDelayFrames--;
                    if (_cleanupDelayFrames <= 0)
                    {
                        // At the end of each download (several frames before active downloading object is destroyed),
                        // release resource and memory as soon as possible to reduce memory when first course is finish downloading.
                        Resources.UnloadUnusedAssets();
                        GC.Collect();
                        _cleanupDelayFrames = 10;
                    }
                }
                break;

            case DownloadState.WaitForContextChange:
                if (_contextChangeDone)
                {
                    // Cleared before moving on, so a later context switch has to be signalled
                    // again through NotifyContextChangeDone.
                    _contextChangeDone = false;
                    // Every group, the first one included, waits one full delay before its
                    // download is requested.
                    _downloadDelayTimer = _downloadDelay;
                    ChangeDownloadState(DownloadState.DelayBetweenDownloads);
                }
                break;

            case DownloadState.CleanupAfterDownloads:
                // Final countdown after the last group, with the same periodic cleanup as between
                // groups. Screen sleep, disabled in DownloadAllImmediately, is turned back on
                // before reporting success.
                _downloadDelayTimer -= Time.deltaTime;
                if (_downloadDelayTimer <= 0)
                {
                    UnityService<ScreenSleepManager>.Instance.EnableScreenSleep();
                    SetDownloadResult(DownloadResult.Succeeded);
                }
                else
                {
                    _cleanupDelayFrames--;
                    if (_cleanupDelayFrames <= 0)
                    {
                        // At the end of all downloads (several frames after download is done and all downloading object is destroyed),
                        // release resource and memory as soon as possible to reduce memory when first course is finish downloading.
                        Resources.UnloadUnusedAssets();
                        GC.Collect();
                        _cleanupDelayFrames = 10;
                    }
                }
                break;

            case DownloadState.WaitForPopup:
                // Popup results other than the three handled here leave the state unchanged, so
                // the popup is polled again next frame.
                switch (_downloaderFeedback.PopupResult)
                {
                    case DownloaderFeedback.FeedbackPopupResult.DownloadAllConfirmed:
                        EnableCourseSelectMenuButton();
                        // Confirming starts the context switch and download; the cancel and
                        // failure results below end the run with the matching result.
                        DownloadAllImmediately();
                        break;

                    case DownloaderFeedback.FeedbackPopupResult.Cancelled:
                        EnableCourseSelectMenuButton();
                        SetDownloadResult(DownloadResult.Cancelled);
                        break;

                    case DownloaderFeedback.FeedbackPopupResult.Failed:
                        EnableCourseSelectMenuButton();
                        SetDownloadResult(DownloadResult.Failed);
                        break;
                }
                break;
        }
    }

    //------------------------------------------------------------------------------------
    private void EnableCourseSelectMenuButton()
    {
        // The map menu's course select popup takes precedence; the main menu's is used only when
        // the map menu or its popup is absent. If neither exists nothing is enabled.
        if (MapMenu.Instance != null && MapMenu.Instance.CourseSelectPopup != null)
        {
            MapMenu.Instance.CourseSelectPopup.EnableAllButtonsInMenu(true);
        }
        else if (MainMenu.Instance != null && MainMenu.Instance.CourseSelectPopup != null) // Course Select menu open from Main menu;
        {
            MainMenu.Instance.CourseSelectPopup.EnableAllButtonsInMenu(true);
        }
    }

    //------------------------------------------------------------------------------------
    public override void RefreshRemoteDictionary()
    {
        base.RefreshRemoteDictionary();
        _levelCourseBundleMapInitialized = false;
    }

    //------------------------------------------------------------------------------------
    protected override void OnLoadRemoteDictionaryFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string error, object customData)
    {

        base.OnLoadRemoteDictionaryFailed(bundleInfo, errorCode, error, customData);

        // A dictionary version mismatch shows the upgrade popup in place of any connectivity
        // error; the connectivity error appears only when the failed load came from a refresh.
        if (UnityService<BundleLibrary>.Instance.RemoteBundleDictionaryVersionMismatched)
        {
            _downloaderFeedback.ShowUpgradePopup();
        }
        else if (_refreshRemoteDictionary)
		{
			_downloaderFeedback.HideRefreshPopup();
			ShowError(Localization.instance.Get("id_bundle_failToReachServer"));
		}
    }

    //------------------------------------------------------------------------------------
    protected void InitLevelCourseBundleMap()
	{
        // One-shot guard; the flag is set before building, and RefreshRemoteDictionary is the only
        // place here that clears it.
        if (_levelCourseBundleMapInitialized)
            return;

        _levelCourseBundleMapInitialized = true;

        // Setup mapping table from level scene name to course dictionary key, so that level info can be queried faster.
        _levelCourseBundleMap.Clear();
        // Only scene bundles with nested objects contribute; each nested object is treated as a
        // level scene belonging to that course bundle.
        foreach (KeyValuePair<string, BundleLibrary.BundleDictionary> kvp in UnityService<BundleLibrary>.Instance.BundleInfos)
        {
            BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(kvp.Key, false);

            // Ignore bundle which are not a Scene and not level scene placeholders.
            if (bundleInfo == null || bundleInfo.BundleType != BundleInfo.BundleTypes.Scene)
                continue;

            if (bundleInfo.RemoteNestedObjects.Count > 0 ||
                bundleInfo.LocalNestedObjects.Count > 0)
            {

                // The remote list is used whenever it has entries; the local list is only a
                // fallback.
                List<string> nestedObjects = bundleInfo.RemoteNestedObjects.Count > 0 ? bundleInfo.RemoteNestedObjects : bundleInfo.LocalNestedObjects;

                foreach (string expandedNestedObject in nestedObjects)
                {
                    // The key is the GetBundleName result with every ".unity" removed, the form
                    // that CollectCourseBundlesForLevel looks up with names from
                    // GetRequiredScenes.
                    string nestedObject = expandedNestedObject.GetBundleName().Replace(".unity", String.Empty);
                    FileLogger fileLogger = null;
                    if (Game.Logic != null)
                    {
                        fileLogger = Game.Logic.GameLogFileLogger;
                    }

                    // The first course bundle to list a scene keeps the mapping. Later ones only
                    // produce an error entry, or a Unity warning when no game log file logger
                    // exists.
                    if (!_levelCourseBundleMap.ContainsKey(nestedObject))
                    {
                        _levelCourseBundleMap.Add(nestedObject, bundleInfo.ID);
                    }
                    else
                    {
                        string logMsg = "[Logic] Same level scene listed in 2 or more course bundles! " + nestedObject;
                        if (fileLogger != null)
                        {
                            fileLogger.AddEntry(logMsg, FileLogger.EntryType.Error);
                        }
                        else
                        {
                            Debug.LogWarning(logMsg);
                        }
                    }
                }
            }
        }
    }

    //------------------------------------------------------------------------------------
    public bool CollectCourseBundlesForLevel(LevelInfo levelInfo, bool showError, out List<string> courseBundles)
	{
        // courseBundles is always non-null, even on the early false return, so callers can read it
        // whatever the result.
        courseBundles = new List<string>();

        if (levelInfo == null)
        {
            return false;
        }

        // A missing scene makes the result false but collection goes on, so bundles for the mapped
        // scenes are still returned. Example: scenes A and B map to course bundle X and C is
        // unmapped, giving [X] and false.
        bool allScenesExisted = true;

        List<string> requiredScenes = levelInfo.GetRequiredScenes();
        foreach (string sceneName in requiredScenes)
        {
            if (_levelCourseBundleMap.ContainsKey(sceneName))
            {
                // Scenes in the same course bundle add its ID once.
                if (!courseBundles.Contains(_levelCourseBundleMap[sceneName]))
                {
                    courseBundles.Add(_levelCourseBundleMap[sceneName]);
                }
            }
            else
            {
                allScenesExisted = false;
            }
        }
        if (courseBundles.Count > 1)
        {
            // More than one bundle means the level's scenes span course bundles; this is only
            // logged.
            Logger.LogDeepLink("Level " + levelInfo.LevelNumber + " contained " + courseBundles.Count + " bundles.");
        }

        return allScenesExisted;
    }

    //------------------------------------------------------------------------------------
	public void DownloadLevel(LevelInfo levelInfo)
	{
        if (ConfigPattern<DeviceConfig, UnityDeviceConfig>.Instance.IsLowEndDevice())
        {
            _downloadDelay = 2f;
        }

        // The result is reset first because collection can set one before returning, for example
        // Succeeded when nothing needs downloading.
        ResetDownloadResult();
		_levelToDownload = levelInfo;
		// true allows one dictionary refresh when a scene or bundle is not found.
		CollectDownloadBundles(true);
	}

    //------------------------------------------------------------------------------------
    private void CollectDownloadBundles(bool refreshRemoteDictionaryIfNotFound)
    {
        // Clearing the groups and resetting the status forces the cached count and size to be
        // recomputed for this course.
        _allBundleIdList.Clear();
        _allDownloadStatus.Reset();

        CourseInfo courseInfo = null;
        if (_levelToDownload != null)
        {
            courseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByLevelNumber(_levelToDownload.LevelNumber);
        }
        bool allLevelsExisted = true;

        // With no course found, _allBundleIdList stays empty, so FetchDownloadInfo shows the
        // fetch-info error.
        if (courseInfo != null)
        {
            _allDownloadStatus.CourseName = Localization.instance.Get(courseInfo.CourseName);
            _allDownloadStatus.CourseNumber = courseInfo.CourseNumber;

            List<string> tempCourseBundles = new List<string>();
            // The whole course of the requested level is gathered, not just that level.
            for (int i = 0; i < courseInfo.Levels.Count; ++i)
            {
                if (!courseInfo.Levels[i].InitialLevel)
                {
                    List<string> courseBundles;
                    // &= keeps the flag false once any level has an unmapped scene.
                    allLevelsExisted &= (CollectCourseBundlesForLevel(courseInfo.Levels[i], !refreshRemoteDictionaryIfNotFound, out courseBundles));

                    // Dropping bundles already claimed by an earlier level keeps each course
                    // bundle in one group. Example: levels 1 and 2 both map to X, so level 2's
                    // list ends empty and is not added.
                    for (int j = courseBundles.Count - 1; j >= 0; --j)
                    {
                        if (tempCourseBundles.Contains(courseBundles[j]))
                        {
                            courseBundles.RemoveAt(j);
                        }
                    }

                    if (courseBundles.Count > 0)
                    {
                        _allBundleIdList.Add(courseBundles);
                        tempCourseBundles.AddRange(courseBundles);
                    }
                }

                List<string> _bundleList = new List<string>();

                // Skybox and render setting is placed in 1st level scenes of each course
                // We need to include it as one of the dependency when download 1st level other than downloading all courses
                if (!courseInfo.InitialCourse && i == 0)
                {
                    AddRenderSettingsBundleToDownload(courseInfo.Levels[0], ref _bundleList);
                    AddBaseSkyboxBundleToDownload(courseInfo.Levels[0], ref _bundleList);
                }

                // A built-in level gets no lighting group; anything put in _bundleList above for
                // it is dropped with the list.
                if (!IsBuiltInLevel(courseInfo.Levels[i]))
                {
                    AddLevelLightMapBundleToDownload(courseInfo.Levels[i], ref _bundleList);
                    AddOverrideSkyboxBundleToDownload(courseInfo.Levels[i], ref _bundleList);
                    _allBundleIdList.Add(_bundleList);
                }
            }

            List<string> _courseBundleList = new List<string>();
            // The course number from the first level's number is what AddSmartTipsForCourse
            // matches tips against.
            int courseIndex = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseNumber(courseInfo.Levels[0].LevelNumber);
            AddSmartTipsForCourse(courseIndex, ref _courseBundleList);
            AddMapTextureForCourse(courseInfo, _levelToDownload, ref _courseBundleList);
            // The course-wide group is added even when empty; its position in the list doesn't
            // matter once FetchDownloadInfo sorts by size.
            _allBundleIdList.Add(_courseBundleList);
        }

        // Only the first pass may refresh. RefreshRemoteDictionary is followed by a return, and
        // Update later re-enters with false once the dictionary is ready.
        if (refreshRemoteDictionaryIfNotFound)
        {
            if (!allLevelsExisted || !IsAllBundlesExistInDictionary())
            {
                RefreshRemoteDictionary();
                return;
            }
        }

        // With no refresh allowed, or after one, an unmapped scene asks the player to restart the
        // app.
        if (!allLevelsExisted)
        {
			Logger.LogDeepLink("Restart app 3.");
            ShowRestartAppConfimation();
        }
        else
        {
            FetchDownloadInfo();
        }
    }

    //------------------------------------------------------------------------------------
    private void AddLevelLightMapBundleToDownload(LevelInfo levelInfo, ref List<string> _bundleIdList, bool currentScene = false)
    {
        // Both IDs are prefixes; the "Far-" suffixes are appended below.
        string lightmapBundleId = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GenerateLevelLightmapBundleId(levelInfo);
        string lightmapTreeBundleId = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GenerateTreeLightmapBundleId(levelInfo);
        CourseInfo courseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByLevelNumber(levelInfo.LevelNumber);

        // Example: LightmapCountExcludingTree 2, separate tree lightmaps and not
        // InitialLightmapTree gives tree+"Far-0", level+"Far-0", level+"Far-1". With a count of 0
        // nothing is added here.
        for (int i = 0; i < levelInfo.LightmapCountExcludingTree; ++i)
        {
            // First tree lightmap doe not label like 'level-lightmap-far-tree-0', it has "far-0" as suffix in end of its bundle name.
            if (i == 0 && courseInfo.IsUsingSeperateLightmapForTree && !courseInfo.InitialLightmapTree)
            {
                _bundleIdList.Add(lightmapTreeBundleId + "Far-0");
            }

            _bundleIdList.Add(lightmapBundleId + "Far-" + i);
        }

        // currentScene is false at every call in this class; when true it appends the tree "Far-0"
        // ID after the loop.
        if (currentScene && courseInfo.IsUsingSeperateLightmapForTree && !courseInfo.InitialLightmapTree)
        {
            _bundleIdList.Add(lightmapTreeBundleId + "Far-0");
        }
    }

    //------------------------------------------------------------------------------------
    private void AddRenderSettingsBundleToDownload(LevelInfo levelInfo, ref List<string> _bundleIdList, bool currentScene = false)
    {
        string renderSettingsBundleID = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GenerateRenderSettingsBundleId(levelInfo);
        _bundleIdList.Add(renderSettingsBundleID);

    }
    
    //------------------------------------------------------------------------------------
    private void AddBaseSkyboxBundleToDownload(LevelInfo levelInfo, ref List<string> _bundleIdList, bool currentScene = false)
    {
		CourseInfo courseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByLevelNumber(levelInfo.LevelNumber);
        // The course's BaseSkyboxMaterial value is used directly as a bundle ID.
        string baseSkyboxID = courseInfo.BaseSkyboxMaterial;
        _bundleIdList.Add(baseSkyboxID);
    }

    //------------------------------------------------------------------------------------
    private void AddOverrideSkyboxBundleToDownload(LevelInfo levelInfo, ref List<string> _bundleIdList, bool currentScene = false)
    {
        string overrideSkyboxId = string.Empty; 
        // An empty value or the literal "None" means the level has no override skybox.
        if (!string.IsNullOrEmpty(levelInfo.OverrideSkyboxMaterial) && levelInfo.OverrideSkyboxMaterial != "None")
        {
            overrideSkyboxId = levelInfo.OverrideSkyboxMaterial;
            _bundleIdList.Add(overrideSkyboxId);
        }
    }

    //------------------------------------------------------------------------------------
    private void AddSmartTipsForCourse(int courseIndex, ref List<string> _bundleIdList)
    {
        List<SmartTipsData> smartTips = ConfigPattern<SmartTipsDataSettings, SmartTipsSettings>.Instance.SmartTipsList;
        for (int i = 0; i < smartTips.Count; ++i)
        {
            // Tips belong to a course when CourseDownloadRestrictionIndex equals its course
            // number; TextureName is used as the bundle ID.
            if (smartTips[i].CourseDownloadRestrictionIndex == courseIndex)
            {
                _bundleIdList.Add(smartTips[i].TextureName);
            }
        }
    }

    //------------------------------------------------------------------------------------
    // Map texture is the overview texture to show on map for a course loginfo can only be seen after level has been unlocked  previously players did not see the texture
    // so wanted by UI to load the textures together with the first level of the course.
    private void AddMapTextureForCourse(CourseInfo courseInfo, LevelInfo currentLevelInfo, ref List<string> _bundleIdList)
    {
        // currentLevelInfo is _levelToDownload, which is non-null here because the course was
        // looked up from it. Nothing is added when the requested level is an initial level.
        if (!currentLevelInfo.InitialLevel)
        {
            _bundleIdList.Add(courseInfo.LowerImageName);
            _bundleIdList.Add(courseInfo.UpperImageName);
            // Recording the image names keeps these bundles loaded when UnloadDownloadedBundles
            // runs after download.
            _bundleNameToNoUnload.Add(courseInfo.LowerImageName);
            _bundleNameToNoUnload.Add(courseInfo.UpperImageName);
        }
    }

    //------------------------------------------------------------------------------------
    private bool IsAllBundlesExistInDictionary()
    {
        // Starts true and ANDs each result, so this returns false as soon as any single bundle is
        // missing from the dictionary and true for an empty list.
        bool result = true;
        for (int level = 0; level < _allBundleIdList.Count; ++level)
        {
            for (int bundle = 0; bundle < _allBundleIdList[level].Count; ++bundle)
            {
                result &= IsExistInDictionary(_allBundleIdList[level][bundle]);
            }
        }
        return result;
    }

    //------------------------------------------------------------------------------------
    private void FetchDownloadInfo()
	{
        // An empty group list means no course was resolved for the requested level.
        if (_allBundleIdList == null || _allBundleIdList.Count == 0)
        {
            ShowError(Localization.instance.Get("id_bundle_failToFetchDownloadInfo"));
            return;
        }
        else if (!IsDictionaryReady())
        {
            ShowError(Localization.instance.Get("id_bundle_failToReachServer"));
            return;
        }

        // - Check Aseets are exist in server dictionary and fill in DownloadInfo
        // - Check server status of bundle that are going to download’
        // - Check whether local bundle exists and fill in DownloadInfo
        _allDownloadInfo.Clear();
        _allBundleInfoStatus.Reset();

        // One DownloadInfo per group, in the same order as _allBundleIdList until the sort below.
        // The first group with an unknown ID stops the whole fetch with the restart prompt.
        for (int level = 0; level < _allBundleIdList.Count; level += 1)
		{
            DownloadInfo levelDownloadInfo = new DownloadInfo();
            _allDownloadInfo.Add(levelDownloadInfo);

            FetchBundleInfo(_allBundleIdList[level], ref levelDownloadInfo, ref _allBundleInfoStatus);
            if (!_allBundleInfoStatus.ExistInDictionary)
            {
                Logger.LogDeepLink("Restart app 4.");
                ShowRestartAppConfimation();
                return;
            }
        }

        // Sort all info based on download size
        _allDownloadInfo = _allDownloadInfo.OrderByDescending(x => x.GetDownloadSize()).ToList();

        ChangeDownloadState(DownloadState.DownloadInfoReady);
        // StartDownload may switch state again straight away, to a popup, WaitForContextChange or
        // a result.
        StartDownload();
    }

    //------------------------------------------------------------------------------------
    private void FetchBundleInfo(List<string> levelScenes, ref DownloadInfo levelDownloadInfo, ref BundleInfoStatus bundleInfoStatus)
    {
        // The loop stops at the first unknown ID, so later IDs in that group are not added.
        for (int i = 0; i < levelScenes.Count; ++i)
        {
            BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(levelScenes[i], false);
            if (bundleInfo == null)
            {
                bundleInfoStatus.ExistInDictionary = false;
                break;
            }

            // Only bundles missing locally or older than the remote version are added; up-to-date
            // bundles add nothing to the count or size.
            if (!bundleInfo.HasLocalBundle || bundleInfo.LocalVersion < bundleInfo.RemoteVersion)
            {
                // Don't differentiate bundles which are downloaded and not downloaded, never mix and merge downloaded bundle into total download info at all.
                // There are case where a downloaded bundle version is lower than local bundle and bundle library will decide to
                // unload local bundle and use latest bundle from streaming assets instead when LoadBundle() is called.
                bundleInfoStatus.HasLocalBundles = bundleInfoStatus.HasLocalBundles && bundleInfo.HasLocalBundle; 

                levelDownloadInfo.Add(bundleInfo);
            }
        }
    }

    //------------------------------------------------------------------------------------
    private void StartDownload()
    {
        // Nothing to download ends with success, with no popup and no context switch.
        if (GetAllLevelsDownloadCount() == 0)
        {
            SetDownloadResult(DownloadResult.Succeeded);
        }
        else if (UnityService<InternetChecker>.Instance.IsInternetNotReachable)
		{
			ShowError(Localization.instance.Get("id_bundle_failToReachServer"));
        }  
		else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			DownloadAllImmediately();
		}  
        else
        {
            ShowDownloadAllConfirmation();
        }
    }

    //------------------------------------------------------------------------------------
    protected void DownloadAllImmediately()
    {
        // Skip download request if there is nothing to download
        if (GetAllLevelsDownloadCount() == 0)
        {
            SetDownloadResult(DownloadResult.Succeeded);
            return;
        }

        // Prevent screen sleep for long download with no user interaction (watching ad, changing context)
        UnityService<ScreenSleepManager>.Instance.DisableScreenSleep();

        // Request going to download course context first because all interactions and renderings are stopped and unmounted while context switching.
        // This will reduce memory consumption as well and avoid ugly viewport exceed catching in game when download size is huge.
		UnityService<GameFlowService>.Instance.RequestTransition(GameFlowContextGroup.kContextGroupID, (uint)GameFlowContextGroup.ContextID.DownloadCourse, 0, true);

        // Until context change is done, no download will be initiated.  
        ChangeDownloadState(DownloadState.WaitForContextChange);

        // These resets finish within this call, before any Update acts on WaitForContextChange.
        _activeDownloadIndex = 0;
        _activeDownloadProgress = 0f;
        _downloadCancelled = false;
        _downloadFailedErrorShown = false;
    }

    //------------------------------------------------------------------------------------
    protected void DownloadActiveBundles()
    {
        DownloadInfo activeDownloadInfo = GetActiveDownloadInfo();
        if (activeDownloadInfo != null)
        {
            // Space is checked before each group for that group's size only.
            if (CanSaveFileSize(activeDownloadInfo.GetDownloadSize()))
            {
                List<string> bundleIdList = activeDownloadInfo.GetDownloadIDs();
                // A group with no IDs requests nothing; CheckDownloadStatus then goes by the
                // progress that group reports.
                if (bundleIdList.Count > 0)
                {
                    UnityService<BundleDownloadManager>.Instance.LoadBundles(bundleIdList, true, OnDownloadSucceeded, OnDownloadFailed, null);
                }
            }
            else
            {
                _downloaderFeedback.HideRefreshPopup();
                ShowError(Localization.instance.Get("id_bundle_device_full_warning"));
            }
        }
    }

    //------------------------------------------------------------------------------------
    protected virtual void OnDownloadSucceeded(BundleInfo bundleInfo, object customData)
    {
        _downloadedBundleInfo.Add(bundleInfo);
        // RemoteSize adds up into DownloadedSize, which GetAllDownloadProgress divides by the
        // total size.
        _allDownloadStatus.DownloadedSize += bundleInfo.RemoteSize;
    }

    //------------------------------------------------------------------------------------
    protected virtual void OnDownloadFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData)
    {
        // A null bundleInfo is logged as "unknown". Each failing bundle calls
        // HandleDownloadFailed; the popup guards let only the first one show.
        string bundleId = bundleInfo != null ? bundleInfo.ID : "unknown";
        Logger.Log(String.Format("BundleInfo {0} download failed. {1}", bundleId, errorMsg), Logger.Level.Warning);

        HandleDownloadFailed();
    }
    
    //------------------------------------------------------------------------------------
    protected bool CanSaveFileSize(long size)
    {
        // The buffer is the requested size plus 100000 bytes of margin, e.g. 50,000,000 becomes
        // 50,100,000 bytes written.
        byte[] bytes = new byte[size + 100000L];

        // Try to save a file matching size of bundles to download, if save is successful this means there is enough space to download all the bundles
        string fileName = Application.persistentDataPath + "/testfile.bytes";
        try
        {
            // A test file left by an earlier check is removed before writing.
            if (BundleTools.Instance.CheckFileExist(fileName))
                BundleTools.Instance.DeleteFile(fileName);

            BundleTools.Instance.WriteBufferInFile(fileName, bytes);
        }
        catch (Exception)
        {
            BundleTools.Instance.DeleteFile(fileName);
            return false;
        }
        BundleTools.Instance.DeleteFile(fileName);

        return true;
    }

    //------------------------------------------------------------------------------------
    protected virtual void CheckDownloadStatus()
    {
        DownloadInfo activeDownloadInfo = GetActiveDownloadInfo();
        if (activeDownloadInfo != null)
        {
            _activeDownloadProgress = activeDownloadInfo.GetDownloadProgress();
            // A progress of 1 or more marks the active group as finished.
            if (_activeDownloadProgress >= 1f)
            {
                // The finished group's bundles are unloaded before the next group starts, keeping
                // memory down.
                UnloadDownloadedBundles();
                
                _activeDownloadIndex += 1;

                if (IsActiveDownloadIndexValid())
                {
                    if (_downloadCancelled)
                    {
                        // A pending cancel ends the run here; HandleDownloadFailed reports
                        // Cancelled because _downloadCancelled is set.
                        HandleDownloadFailed(); 
                    }
                    else
                    {
                        _downloadDelayTimer = _downloadDelay;
                        ChangeDownloadState(DownloadState.DelayBetweenDownloads);
                    }
                }
                else
                {
                    // After the last group, CleanupAfterDownloads waits one more delay before
                    // reporting success.
                    _downloadDelayTimer = _downloadDelay;
                    ChangeDownloadState(DownloadState.CleanupAfterDownloads);
                }
            }
        }
        else
        {
            // No active group, for example when _allDownloadInfo is empty, is handled as a failed
            // download.
            HandleDownloadFailed();
        }
    }

    //------------------------------------------------------------------------------------
    private void HandleDownloadFailed()
    {
        // Enable screen sleep when download fails or cancel.
        UnityService<ScreenSleepManager>.Instance.EnableScreenSleep();

        // Bundles are unloaded before the popup or result.
        UnloadDownloadedBundles();

        // A cancelled run ends with Cancelled and no popup; otherwise the failure popup decides
        // the result through WaitForPopup.
        if (!_downloadCancelled)
        {
            ShowDownloadFailedError();
        }
        else
        {
            SetDownloadResult(DownloadResult.Cancelled);
        }
    }

    //------------------------------------------------------------------------------------
	public void CancelDownload()
	{
		// Only sets the flag; no request in progress is stopped here.
		_downloadCancelled = true;
	}

    //------------------------------------------------------------------------------------
	public void NotifyContextChangeDone()
	{
		_contextChangeDone = true;
	}

    //------------------------------------------------------------------------------------
    protected override void SetDownloadResult(DownloadResult result)
    {
        base.SetDownloadResult(result);

        // Every result, success included, unloads the tracked bundles except those named in
        // _bundleNameToNoUnload.
        UnloadDownloadedBundles();
    }

    //------------------------------------------------------------------------------------
    public bool IsInitialCourse(int courseIndex)
	{
		// A course index with no course info counts as not initial.
		CourseInfo courseInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetCourseInfoByCourseIndex(courseIndex);
		if (courseInfo != null)
		{
			return courseInfo.InitialCourse;
		}
		return false;
	}

    //------------------------------------------------------------------------------------
    public bool IsInitialLevel(int levelNumber)
    {
        LevelInfo levelInfo = ConfigPattern<GameProgressionMapSettings, GameProgressionCourseSettings>.Instance.GetLevelInfoByLevelNumber(levelNumber);
        return IsInitialLevel(levelInfo);
    }

    //------------------------------------------------------------------------------------
    public bool IsInitialLevel(LevelInfo li)
    {
        if (li != null)
        {
            return li.InitialLevel;
        }
        return false;
    }

    //------------------------------------------------------------------------------------
    public bool IsBuiltInLevel(LevelInfo li)
    {
        if (li == null)
        {
            return false;
        }

        // The tutorial 1 level needs to be built when player plays on mirror mode.
        // While the next tutorial 2 level no need to be built.
        return (IsInitialLevel(li) && !li.IsMirror) || li.IsForceBuiltIn;
    }

    //------------------------------------------------------------------------------------
    public void UnloadDownloadedBundles()
    {
        // Walking backwards keeps RemoveAt from shifting entries still to visit. The list always
        // ends empty; protected bundles are only dropped from tracking, not unloaded.
        for (int i = _downloadedBundleInfo.Count - 1; i >= 0; --i)
        {
            bool addBundleName = true;
            for (int j = 0; j < _bundleNameToNoUnload.Count; ++j)
            {
                if (_bundleNameToNoUnload[j] == _downloadedBundleInfo[i].Name)
                {
                    addBundleName = false;
                    break;
                }
            }

            if (addBundleName)
            {
                _downloadedBundleInfo[i].UnloadBundle(true);
            }

            _downloadedBundleInfo[i] = null;
            _downloadedBundleInfo.RemoveAt(i);
        }
    }

    //------------------------------------------------------------------------------------
    private DownloadInfo GetActiveDownloadInfo()
    {
        if (IsActiveDownloadIndexValid())
        {
            return _allDownloadInfo[_activeDownloadIndex];
        }
        return null;
    }

    //------------------------------------------------------------------------------------
    private bool IsActiveDownloadIndexValid()
    {
        // _activeDownloadIndex only starts at 0 and increases, so just the upper bound is checked.
        return _activeDownloadIndex < _allDownloadInfo.Count;
    }

    //------------------------------------------------------------------------------------
    public int GetAllLevelsDownloadCount()
    {
        // Computed once per Reset, so the first read must come after FetchDownloadInfo has filled
        // _allDownloadInfo.
        if (_allDownloadStatus.ToDownloadCount < 0)
        {
            _allDownloadStatus.ToDownloadCount = 0;

            for (int level = 0; level < _allDownloadInfo.Count; ++level )
            {
                _allDownloadStatus.ToDownloadCount += _allDownloadInfo[level].GetDownloadCount();
            }
        }
        return _allDownloadStatus.ToDownloadCount;
    }

	//------------------------------------------------------------------------------------
	public long GetAllLevelsDownloadSize()
	{
		if (_allDownloadStatus.ToDownloadSize < 0)
        {
			_allDownloadStatus.ToDownloadSize = 0;

			for (int level = 0; level < _allDownloadInfo.Count; ++level)
			{
				_allDownloadStatus.ToDownloadSize += _allDownloadInfo[level].GetDownloadSize();
			}
		}
		return _allDownloadStatus.ToDownloadSize;
	}

    //------------------------------------------------------------------------------------
	public float GetAllDownloadProgress()
	{
		// Finished groups count by their RemoteSize, and the active group adds its share scaled by
		// its progress. Example: total 100 MB, 40 MB done, active 30 MB at 0.5 gives 0.4 + 0.3 ×
		// 0.5 = 0.55.
		float downloadedPercentage = _allDownloadStatus.DownloadedSize / (float)GetAllLevelsDownloadSize();

		if (IsActiveDownloadIndexValid())
		{
			DownloadInfo activeDownloadInfo = GetActiveDownloadInfo();
			if (activeDownloadInfo != null)
			{
				downloadedPercentage += (activeDownloadInfo.GetDownloadSize() / (float)GetAllLevelsDownloadSize()) * activeDownloadInfo.GetDownloadProgress();
			}
		}

        // Make sure sure progress is +ve progressing. 
        _allDownloadStatus.DownloadProgress = Mathf.Max(_allDownloadStatus.DownloadProgress, Mathf.Clamp01(downloadedPercentage));
        return _allDownloadStatus.DownloadProgress;
	}

    //------------------------------------------------------------------------------------
	public string GetDownloadCourseName()
	{
		return _allDownloadStatus.CourseName;
	}

    //------------------------------------------------------------------------------------
    public int GetDownloadCourseNumber()
    {
        return _allDownloadStatus.CourseNumber;
    }
    
    #region Popup

    //------------------------------------------------------------------------------------
    protected void ShowError(string errorMsg)
    {
        // While a popup is pending, later errors are ignored, so the first popup wins.
        if (_downloadState == DownloadState.WaitForPopup)
            return;

        ChangeDownloadState(DownloadState.WaitForPopup);
        _downloaderFeedback.ShowErrorPopup(errorMsg);
    }
    
    //------------------------------------------------------------------------------------
	protected void ShowDownloadFailedError()
	{
		// The flag is cleared in DownloadAllImmediately, so at most one failure popup appears per
		// download run.
		if (!_downloadFailedErrorShown)
		{
			ShowError(Localization.instance.Get("id_bundle_failToDownload"));
			_downloadFailedErrorShown = true;
		}
	}

	//------------------------------------------------------------------------------------
	protected void ShowRestartAppConfimation()
	{
        if (_downloadState == DownloadState.WaitForPopup)
            return;

		// When offline, the connectivity error is shown instead of the restart prompt.
		if (UnityService<InternetChecker>.Instance.IsInternetNotReachable)
        {
            ShowError(Localization.instance.Get("id_bundle_failToReachServer"));
        }
        else
        {
            ChangeDownloadState(DownloadState.WaitForPopup);
            _downloaderFeedback.ShowRestartAppConfimationPopup();
        }
	}

    //------------------------------------------------------------------------------------
    protected void ShowDownloadAllConfirmation()
    {
        if (_downloadState == DownloadState.WaitForPopup)
            return;

        ChangeDownloadState(DownloadState.WaitForPopup);
        // The popup shows the total size from GetAllLevelsDownloadSize, computed on first read
        // after FetchDownloadInfo.
        _downloaderFeedback.ShowDownloadAllConfirmationPopup(GetAllLevelsDownloadSize());
    }

    #endregion
}
