/*
 * Runs game audio as one persistent object. Sound groups are looked up by name in a configured
 * sound bank, built from a prefab or loaded from a bundle, kept in a pool, and listed as playing
 * while their SoundScript is active. Every public play call goes through the private PlaySound. It
 * reuses a pooled group or creates one, then StartPlay activates the script and adds the group to
 * the playing list. Stop and pause both end in StopSoundByIndex, which can first start a queued
 * follow-up group. Two volume modifiers, indexed by AudioType, scale each activation; the music
 * one tracks device music and the profile setting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    #region Members
    /// <summary>
    /// Singleton reference, assigned in Awake and cleared in OnDestroy; the Instance getter creates
    /// a controller lazily when it is null.
    /// </summary>
    protected static SoundController _instance = null;
    private Transform _cachedTransform;
    /// <summary>
    /// Every instantiated sound group with its SoundScript; lookups by name or instance id return
    /// the first match.
    /// </summary>
    private List<SoundGroupData> _soundPool = new List<SoundGroupData>();
    /// <summary>
    /// Pooled groups that are currently active; AddToPlayList keeps at most one entry per group
    /// name.
    /// </summary>
    private List<SoundGroupData> _playingList = new List<SoundGroupData>();
    /// <summary>
    /// Snapshot of the playing list taken by PauseAllSounds and replayed by ResumeAllSounds, which
    /// then sets it back to null.
    /// </summary>
    private SoundGroupData[] _pauseList = null;
    /// <summary>
    /// One multiplier per audio type index 0 and 1. SetVolumeModifier keeps each within 0..1, and
    /// Awake starts both at 1.
    /// </summary>
    private float[] _volumeModifier = new float[2];
    /// <summary>
    /// Group names whose play requests are dropped at the start of the private PlaySound.
    /// </summary>
    private HashSet<string> _mutedGroupSet = new HashSet<string>();
    /// <summary>
    /// Last observed device-music state, so Update changes the music modifier only when that state
    /// flips.
    /// </summary>
    private bool DeviceMusicWasPlaying;
    #endregion

    #region Properties
    /// <summary>
    /// When no instance exists, NewInstance builds a GameObject and adds the component. The
    /// component's Awake assigns _instance, so the following return already sees the new
    /// controller.
    /// </summary>
    public static SoundController Instance {
        get {
            if(null == _instance) {
                NewInstance<SoundController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Creates a GameObject named after T and adds T to it; registering the new component as the
    /// singleton is left to T's Awake.
    /// </summary>
    protected static void NewInstance<T>() where T : Component {
        string name = typeof(T).ToString();
        GameObject go = new GameObject(name);
        T component = go.AddComponent<T>();
        if(component == null) {
            return;
        }
        go.name = name;
    }

    public Transform CachedTransform {
        get {
            return _cachedTransform;
        }
    }

    /// <summary>
    /// Holds the last value passed to OnApplicationPause.
    /// </summary>
    public bool Paused
    {
        get;private set;
    }
    #endregion

    #region MonoBehaviour Methods
    /// <summary>
    /// Claims the singleton, keeps this object across scene loads, adds an AudioListener to it, and
    /// then applies the starting music modifier.
    /// </summary>
    void Awake() {
        _instance = this;
        DontDestroyOnLoad(this);

        // Both type multipliers start at full volume; CheckForDeviceMusic may then lower the music
        // one.
        for(int i = 0; i < 2; ++i) {
            _volumeModifier[i] = 1.0f;
        }

        _cachedTransform = transform;
        // store an audio listener
        gameObject.AddComponent<AudioListener>();

        CheckForDeviceMusic();
    }

    /// <summary>
    /// Pausing snapshots and pauses everything. Resuming re-checks device music before replaying,
    /// so resumed music picks up the current modifier.
    /// </summary>
    void OnApplicationPause( bool pause)
    {
        Paused = pause;
        if (pause)
        {
            PauseAllSounds();
        }
        else
        {
            CheckForDeviceMusic();
            ResumeAllSounds();
        }
    }

    /// <summary>
    /// Sets the music modifier to 0 while device music plays. Otherwise it uses 1 minus the profile
    /// MusicVolume, e.g. MusicVolume 0.25 gives 0.75, or 1 when no profile is available.
    /// SetVolumeModifier clamps the result.
    /// </summary>
    void CheckForDeviceMusic()
    {
        if(MediaDetectorBindings.IsDeviceMusicPlaying())
        {
            DeviceMusicWasPlaying = true;  
            SetVolumeModifier(AudioType.Music, 0.0f);
        }
        else
        {
            DeviceMusicWasPlaying = false;
            if (UnityService<PersistentManager>.Instance != null && UnityService<PersistentManager>.Instance.ProfileSetting != null)
            {
                SetVolumeModifier(AudioType.Music, 1f - UnityService<PersistentManager>.Instance.ProfileSetting.MusicVolume);
            }
            else
            {
                SetVolumeModifier(AudioType.Music, 1.0f);
            }
        }
    }

    /// <summary>
    /// Polls every frame but acts only on transitions: it mutes music when device music starts and
    /// restores the profile-based value when device music stops.
    /// </summary>
    void Update()
    {
        if (MediaDetectorBindings.IsDeviceMusicPlaying())
        {
            if (!DeviceMusicWasPlaying)
            {
                DeviceMusicWasPlaying = true;  
                SetVolumeModifier(AudioType.Music, 0.0f);
            }
        }
        else if (DeviceMusicWasPlaying)
        {
            if (UnityService<PersistentManager>.Instance != null && UnityService<PersistentManager>.Instance.ProfileSetting != null)
            {
                SetVolumeModifier(AudioType.Music, 1f - UnityService<PersistentManager>.Instance.ProfileSetting.MusicVolume);
            }
            else
            {
                SetVolumeModifier(AudioType.Music, 1.0f);
            }
            DeviceMusicWasPlaying = false;
        }
    }

    /// <summary>
    /// Destroys the pooled GameObjects and empties both lists. Clearing _instance lets the next
    /// Instance access build a new controller.
    /// </summary>
    void OnDestroy() {
        foreach(SoundGroupData soundGroupData in _soundPool) {
            Destroy(soundGroupData.GO);
        }
        _soundPool.Clear();
        _playingList.Clear();

        _instance = null;
    }
    #endregion

    /// <summary>
    /// Load sounds into cache
    /// </summary>
    public void PreloadSound(string groupName, string clipName, SoundScript.LoadCompletedHandler loadCompletedCallback) {
        // Preloading uses resume = true and preload = true and forwards the callback; StartPlay
        // hands the preload flag to the script.
        PlaySound(groupName, clipName, null, true, 1.0f, false, true, loadCompletedCallback);
    }

    /// <summary>
    /// Play preloaded sounds
    /// </summary>
    public void PlayPreloadedSound(string groupName) {
        // Only groups already in the pool can be started here; an unknown name plays nothing and
        // is only logged.
        SoundGroupData soundGroupData = FindInSoundPool(groupName);
        if(soundGroupData != null) {
            StartPlay(soundGroupData);
        }
        SoundDebug.LogPlay("PlayPreloadedSound " + groupName + ", soundGroupData = " + (soundGroupData != null));
    }

    /// <summary>
    /// Play a sound with a group and clip name.  Sounds playing under one group share the same volume modifier.
    /// eg.  All sfx share one volume modifier, and all bgm share another.
    /// </summary>
    public void ResumeSound(string groupName, string clipName) {
        // Passes resume = true to the script's Activate, with no parent, a per-call volume of 1
        // and no delay.
        PlaySound(groupName, clipName, null, true, 1.0f, false, false, null);
        SoundDebug.LogPlay("ResumeSound groupName = " + groupName);
    }

    public void PlaySound(string groupName, string clipName, float volumeModifier = 1.0f, bool delayToPlay = false) {
        // Non-resumed play without a parent transform.
        PlaySound(groupName, clipName, null, false, volumeModifier, delayToPlay, false, null);
    }

    /// <summary>
    /// Play a sound with a specified sound group name and clip name. (Resumable)
    /// </summary>
    /// <param name="parentTransform">If set, sound effect will be attached on the transform that specified.</param>
    public void ResumeSound(string groupName, string clipName, Transform parentTransform) {
        // Resumed play that follows parentTransform, with a per-call volume of 1.
        PlaySound(groupName, clipName, parentTransform, true, 1.0f, false, false, null);
    }

    /// <summary>
    /// Plays a sound.
    /// The same sound can be played in more than once.
    /// Playing a new clip in the same sound group will override the other clip.
    /// Playing the same sound more than once will not be allowed if the sound is a looping sound.
    /// </summary>
    public void PlaySound(string groupName, string clipName, Transform parentTransform, float volumeModifier = 1.0f, bool delayToPlay = false) {
        PlaySound(groupName, clipName, parentTransform, false, volumeModifier, delayToPlay, false, null);
    }

    /// <summary>
    /// Shared path for every public play call. volumeModifie is the per-call multiplier, applied on
    /// top of the type modifier in StartPlay.
    /// </summary>
    private void PlaySound(string groupName, string clipName, Transform parentTransform, bool resume, float volumeModifie, bool delayToPlay, bool preload, SoundScript.LoadCompletedHandler loadCompletedCallback)
    {
        // Muted groups are rejected before any lookup, so no pooled object is created for them.
        if (_mutedGroupSet.Contains(groupName))
            return;

        // see if it's already in the sound pool
        SoundGroup group = null;
        SoundGroupData data = null;
        bool foundInSoundBank = false;
        // If the group is already pooled, group stays null and the sound-bank branch below is
        // skipped.
        data = FindInSoundPool(groupName);
        if(data == null) {
            // creates a new one because not already in sound pool
            group = FindInSoundBank(groupName);
            // Silently ends the request when the group is unknown or has neither a prefab nor a
            // bundle name.
            if(null == group|| ((null == group.Prefab) && string.IsNullOrEmpty(group.BundleName))) {
                return;
            }
            data = new SoundGroupData();
            data.GroupName = groupName;
            data.Parent = parentTransform;
            foundInSoundBank = true;
        }

        // These fields are overwritten on every call, so a reused pooled group takes the latest
        // clip, parent, volume and flags.
        data.ClipName = clipName;
        data.Parent = parentTransform;
        data.VolumeModifier = volumeModifie;
        data.DelayToPlay = delayToPlay;
        data.Resume = resume;
        data.Preload = preload;
        // For a group found in the pool, group is null here, so BundleName is reset to empty.
        data.BundleName = null!=group?group.BundleName:string.Empty;
        data.LoadCompletedCallback = loadCompletedCallback;
        if(foundInSoundBank) {
            // newly created sound obj, add to sound pool
            if(group.Prefab != null) {
                data.GO = Instantiate(group.Prefab) as GameObject;
                data = AddToSoundPool(ref data);
            }
            else {
                // Bundle path is asynchronous; GO stays null, so playing starts later from
                // OnLoadSoundGroupSucceeded instead of below.
                data.UpdateIfAvailable = true;	// always force to update sound group from bundle for latest patch.
                LoadPrefabFromBundle(data);
            }
        }
        // GO is null at this point only while a bundle load is pending.
        if(data.GO != null) {
            StartPlay(data);
        }
    }

    /// <summary>
    /// Returns null without pooling when GO is missing or lacks a SoundScript. Otherwise it links
    /// the script to this controller, copies DelayToPlay, and adds the entry to the pool.
    /// </summary>
    private SoundGroupData AddToSoundPool(ref SoundGroupData soundGroupData)
    {
        if(soundGroupData.GO == null) {
            return null;
        }
        SoundScript soundScript = soundGroupData.GO.GetComponent<SoundScript>();
        if(soundScript == null) {
            return null;
        }

        soundGroupData.Script = soundScript;
        soundGroupData.Script.SetSoundController(this);
        soundGroupData.Script.DelayToPlay = soundGroupData.DelayToPlay;

        _soundPool.Add(soundGroupData);
        return soundGroupData;
    }

    /// <summary>
    /// Looks the group up by GameObject instance id; an unknown id yields null, which the overload
    /// ignores.
    /// </summary>
    public void AddToPlayList(int instanceID) {
        SoundGroupData soundGroupData = FindInSoundPool(instanceID);
        AddToPlayList(soundGroupData);
    }

    /// <summary>
    /// Adds nothing if the group name is already playing, which keeps one playing entry per group.
    /// </summary>
    public void AddToPlayList(SoundGroupData soundGroupData) {
        if(soundGroupData != null) {
            if(!IsPlaying(soundGroupData.GroupName)) {
                _playingList.Add(soundGroupData);
                SoundDebug.LogPlay("AddToPlayList " + soundGroupData.GroupName);
            }
        }
    }

    /// <summary>
    /// Refuses to restart a looping group that is already playing; a non-looping group may be
    /// activated again. The volume passed is the type modifier times the per-call modifier, e.g.
    /// 0.5 × 0.8 = 0.4.
    /// </summary>
    public void StartPlay(SoundGroupData soundGroupData) {
        if(IsPlaying(soundGroupData.GroupName) && soundGroupData.Script.IsLooping()) {
            SoundDebug.LogWarning("Play sound of looping type " + soundGroupData.GroupName + " already playing...will not play");
            return;
        }

        // With a parent, the sound moves to the parent's position and follows it; otherwise it
        // sits under the controller's transform.
        if(soundGroupData.Parent != null) {
            soundGroupData.GO.transform.position = soundGroupData.Parent.position;
            soundGroupData.GO.transform.parent = soundGroupData.Parent;
        }
        else {
            soundGroupData.GO.transform.parent = _cachedTransform;
        }

        soundGroupData.Script.FlagForPreload = soundGroupData.Preload;
        if(null != soundGroupData.LoadCompletedCallback) {
            // Every StartPlay that carries a callback adds another subscription to
            // OnLoadCompleted.
            soundGroupData.Script.OnLoadCompleted += soundGroupData.LoadCompletedCallback;
        }

        bool activated = soundGroupData.Script.Activate(soundGroupData.ClipName, GetVolumeModifier(soundGroupData.Script.Type)*soundGroupData.VolumeModifier, soundGroupData.Resume);
        // The group is listed as playing only when Activate reports success.
        if(activated) {
            AddToPlayList(soundGroupData);
        }
    }

    /// <summary>
    /// The data object travels as custom data, so both callbacks can recover which group was
    /// requested.
    /// </summary>
    private void LoadPrefabFromBundle(SoundGroupData soundGroupData) {
        UnityService<BundleDownloadManager>.Instance.LoadBundle(soundGroupData.BundleName, soundGroupData.UpdateIfAvailable, OnLoadSoundGroupSucceeded, OnLoadSoundGroupFailed, soundGroupData);
    }

    /// <summary>
    /// On success the asset is instantiated, pooled and started, finishing the deferred part of
    /// PlaySound.
    /// </summary>
    private void OnLoadSoundGroupSucceeded(BundleInfo bundleInfo, object customData) {
        if(bundleInfo != null && bundleInfo.Asset != null) {
            SoundGroupData soundGroupData = customData as SoundGroupData;
            if(soundGroupData != null) {
                soundGroupData.GO = Instantiate(bundleInfo.Asset as GameObject) as GameObject;
                soundGroupData = AddToSoundPool(ref soundGroupData);
                StartPlay(soundGroupData);
            }
            else {
                SoundDebug.LogWarning("Load sound group failed, custom data invalid!");
            }
        }
        else {
            SoundDebug.LogWarning("Load sound group failed, could not found sound group prefab.");
        }
    }

    /// <summary>
    /// The first attempt forces an update. On failure, a single retry runs with UpdateIfAvailable
    /// false; a second failure stops there because the flag is already false.
    /// </summary>
    private void OnLoadSoundGroupFailed(BundleInfo bundleInfo, BundleInfo.ErrorCode errorCode, string errorMsg, object customData) {
        SoundDebug.LogWarning("Load sound group failed for bundle: [" + bundleInfo.Name + "] - " + errorCode.ToString() + " - " + errorMsg);

        SoundGroupData soundGroupData = customData as SoundGroupData;
        if(soundGroupData != null) {
            // tries one more time with non-forcing update
            if(soundGroupData.UpdateIfAvailable) {
                soundGroupData.UpdateIfAvailable = false;
                LoadPrefabFromBundle(soundGroupData);
            }
        }
        else {
            SoundDebug.LogWarning("Load sound group failed, could not found custom data that contains valid sound group information");
        }
    }

    public bool PauseSound(string groupName) {
        return StopSound(groupName, true);
    }

    public bool StopSound(string groupName) {
        return StopSound(groupName, false);
    }

    /// <summary>
    /// When the group is not playing but is pooled and still loading, it is flagged to deactivate
    /// once loaded. Either way the method returns false.
    /// </summary>
    private bool StopSound(string groupName, bool pause) {
        int index = GetPlayingIndex(groupName);
        if(index < 0) {
            SoundGroupData data = FindInSoundPool(groupName);
            // pending load, flag for deactivate once it's loaded
            if(data != null && data.Script != null && data.Script.IsLoading) {
                data.Script.FlagForDeactivateOnceLoaded = true;
                SoundDebug.LogWarning("Cannot stop the sound when loading imcomplete, attempt to queue for pending load-deactivate", groupName);
            }
            else
            	SoundDebug.LogWarning("Play sound not found in playing list, name = " + groupName + ". Probably not playing or fadeout already started.");
            return false;
        }
        return StopSoundByIndex(index, pause);
    }

    public bool PauseSound(int instanceID) {
        return StopSound(instanceID, true);
    }

    public bool StopSound(int instanceID) {
        return StopSound(instanceID, false);
    }

    /// <summary>
    /// Same as the name-based overload but keyed by GameObject instance id, with no pending-load
    /// handling.
    /// </summary>
    private bool StopSound(int instanceID, bool pause) {
        int index = GetPlayingIndex(instanceID);
        if(index < 0) {
            SoundDebug.LogWarning("Play sound not found in playing list, instanceID = " + instanceID + ". Probably not playing or fadeout already started.");
            return false;
        }
        return StopSoundByIndex(index, pause);
    }

    /// <summary>
    /// Does not remove the entry from the playing list itself. A full stop on a script with a fade
    /// effect fades out; a pause, or a script without a fade effect, deactivates at once.
    /// </summary>
    private bool StopSoundByIndex(int index, bool pause) {
        SoundScript soundScript = _playingList[index].Script;
        if(soundScript == null) {
            SoundDebug.LogWarning("Sound script reference null, should not happen, index = " + index);
            return false;
        }

        // Starts a queued follow-up group before stopping this one, unless that group is already
        // playing.
        if(!string.IsNullOrEmpty(_playingList[index].QueueGroupName) && !string.IsNullOrEmpty(_playingList[index].QueueClipName) &&
            !IsPlaying(_playingList[index].QueueGroupName)) {
            PlaySound(_playingList[index].QueueGroupName, _playingList[index].QueueClipName, 1.0f, false);
        }
        if(!pause && soundScript.FadeEffect) {
            soundScript.FadeOut(pause);
        }
        else {
            soundScript.Deactivate(pause);
        }
        SoundDebug.LogPlay("StopSoundByIndex " + _playingList[index].GroupName);
        return true;
    }

    /// <summary>
    /// Takes a GameObject instance id; ids that are not playing are ignored.
    /// </summary>
    public void RemoveFromPlayingList(int soundInstanceID) {
        int index = GetPlayingIndex(soundInstanceID);
        if (index >= 0) {
            _playingList.RemoveAt(index);
        }
    }

    public void DestroyAllSoundsInPool() {
		DestroyAllSoundsInPoolExcept(null);
    }
    
    /// <summary>
    /// Iterates a copy because idle entries are removed from _soundPool inside the loop. Groups
    /// marked DontDestroy or named in the list are kept, and Resources.UnloadUnusedAssets runs at
    /// the end.
    /// </summary>
    public void DestroyAllSoundsInPoolExcept(List<string> dontDestroyGroupNames) {
        SoundGroupData[] soundPoolArray = new SoundGroupData[_soundPool.Count];
        _soundPool.CopyTo(soundPoolArray);
        foreach (SoundGroupData soundGroupData in soundPoolArray) {
            if(soundGroupData.Script.DontDestroy || (null != dontDestroyGroupNames && dontDestroyGroupNames.Contains(soundGroupData.GroupName))) {
                continue;
            }

            int playingListIndex = GetPlayingIndex(soundGroupData.GroupName);
            if(playingListIndex >= 0) {
                // Playing groups are only flagged for destruction. Looping ones are stopped now,
                // while non-looping ones are left to finish.
                soundGroupData.Script.FlagForDestroy = true;
                if(soundGroupData.Script.IsLooping()) {
                    StopSoundByIndex(playingListIndex, false);
                }
            }
            else if(soundGroupData.Script.IsLoading) {
                // Groups still loading are flagged both to deactivate once loaded and to be
                // destroyed.
                soundGroupData.Script.FlagForDeactivateOnceLoaded = true;
                soundGroupData.Script.FlagForDestroy = true;
            }
            else {
                // Idle groups with a bundle name have their bundle unloaded; after that they are
                // destroyed and removed from the pool at once.
                if (!string.IsNullOrEmpty(soundGroupData.BundleName))
                {
                    BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(soundGroupData.BundleName, false);
                    bundleInfo.UnloadBundle(true);
                }
                else
                {
                    SoundDebug.LogWarning("This sound group is not remote");
                }
                Destroy(soundGroupData.GO);
                _soundPool.Remove(soundGroupData);
            }
        }

        Resources.UnloadUnusedAssets();
    }
    
    /// <summary>
    /// Removes a pooled group by instance id and unloads its bundle when BundleName is set; the
    /// playing list is not touched.
    /// </summary>
    public void DestroySound(int instanceID) {
        SoundGroupData soundGroupData = FindInSoundPool(instanceID);
        if(soundGroupData != null) {
            if(!string.IsNullOrEmpty(soundGroupData.BundleName))
            {
                BundleInfo bundleInfo = UnityService<BundleLibrary>.Instance.GetBundleInfo(soundGroupData.BundleName, false);
                bundleInfo.UnloadBundle(true);
            }
            else
            {
                SoundDebug.LogWarning("This sound group is not remote");
            }
            _soundPool.Remove(soundGroupData);
            Destroy(soundGroupData.GO);
        }
    }

    public void PauseAllSounds() {
        // The snapshot is both what gets paused here and what ResumeAllSounds replays. A second
        // call before resuming replaces it.
        _pauseList = new SoundGroupData[_playingList.Count];
        _playingList.CopyTo(_pauseList);
        foreach(SoundGroupData soundGroupData in _pauseList) {
            PauseSound(soundGroupData.GroupName);
        }
    }

    public void ResumeAllSounds() {
        if(_pauseList != null && _pauseList.Length > 0) {
            foreach (SoundGroupData soundGroupData in _pauseList) {
                // Groups whose fade-out had already started when paused are destroyed rather than
                // resumed. Exceptions are logged and the loop continues.
                if(soundGroupData.Script.IsFadeOutStarted) {
                    try {
                        DestroySound(soundGroupData.GO.GetInstanceID());
                    } catch(Exception) {
                        SoundDebug.LogWarning("Failed to destroy skipped sound on resume: " + soundGroupData.GroupName);
                    }
                } else {
                    // Resumed with resume = true, and any queued follow-up is registered again on
                    // the resumed entry.
                    ResumeSound(soundGroupData.GroupName, soundGroupData.ClipName);
                    if(!string.IsNullOrEmpty(soundGroupData.QueueGroupName) && !string.IsNullOrEmpty(soundGroupData.QueueClipName)) {
                        QueueSoundToPlay(soundGroupData.GroupName, soundGroupData.QueueGroupName, soundGroupData.QueueClipName);
                    }
                }
            }
            _pauseList = null;
        }
    }

    /// <summary>
    /// Adds a sound group and clip name to be played after the specified playing group is finished.  If the specified playing group is not playing,
    /// then sound group and clip is simply played.
    /// </summary>
    public void QueueSoundToPlay(string playingGroupName, string queueGroupName, string queueClipName) {
        // Stores the follow-up on the playing entry and registers a play-time notification handled
        // by OnSoundAlmostFinish; if nothing is playing under that name, the queued sound plays at
        // once.
        int index = GetPlayingIndex(playingGroupName);
        if(index >= 0) {
            _playingList[index].QueueGroupName = queueGroupName;
            _playingList[index].QueueClipName = queueClipName;
            _playingList[index].Script.RegisterPlayTimeNotification(-1.0f, new SoundScript.PlayTimeNotification.OnPlayTimeAtHandler(OnSoundAlmostFinish));
        } else {
            PlaySound(queueGroupName, queueClipName);
        }
    }

    /// <summary>
    /// Starts the queued group with delayToPlay true, then stops this one. If the start succeeded,
    /// the queued group is already playing, so StopSoundByIndex does not start it a second time.
    /// </summary>
    private void OnSoundAlmostFinish(int instanceID, float currentPlayTime) {
        int index = GetPlayingIndex(instanceID);
        if(index >= 0) {
            PlaySound(_playingList[index].QueueGroupName, _playingList[index].QueueClipName, 1f, true);
            StopSoundByIndex(index, false);
        }
    }

    /// <summary>
    /// All sounds play under an audio type and share the same volume modifier.
    /// eg.  set bgm volume modifier to 0.5 will effectively make all enclosed bgm sound-bites play with their audio clip volume * 0.5.
    /// </summary>
    public float GetVolumeModifier(AudioType type) {
        // Types with index 0 or 1 map directly; any other value falls back to index 1.
        if((int)type < 2) {
            return _volumeModifier[(int)type];
        }
        return _volumeModifier[1];
    }

    /// <summary>
    /// All sounds play under an audio type and share the same volume modifier.
    /// eg.  set bgm volume modifier to 0.5 will effectively make all enclosed bgm sound-bites play with their audio clip volume * 0.5.
    /// </summary>
    public void SetVolumeModifier(AudioType type, float volumeModifier) {
        // Values are clamped, e.g. 1.3 becomes 1.0, then stored and pushed to every playing script
        // of that type. Other types are only logged, with nothing stored.
        if((int)type < 2) {
            volumeModifier = Mathf.Clamp(volumeModifier, 0.0f, 1.0f);
            _volumeModifier[(int)type] = volumeModifier;

            for(int i = 0; i < _playingList.Count; ++i) {
                if(_playingList[i].Script.Type == type) {
                    _playingList[i].Script.SetActiveVolume(volumeModifier);
                }
            }
            SoundDebug.Log("SetVolumeModifier " + type + " = " + volumeModifier);
        }
        else {
            SoundDebug.LogWarning("SetVolumeModifier param type invalid");
        }
    }

    public bool IsPlaying(string groupName) {
        int index = GetPlayingIndex(groupName);
        return index >= 0;
    }

    private bool IsPlaying(int soundInstanceID) {
        int index = GetPlayingIndex(soundInstanceID);
        return index >= 0;
    }

    /// <summary>
    /// Linear search by group name; returns -1 when absent.
    /// </summary>
    private int GetPlayingIndex(string groupName) {
        return _playingList.FindIndex(delegate(SoundGroupData d) {
            return d.GroupName == groupName;
        });
    }

    /// <summary>
    /// Linear search by GameObject instance id; returns -1 when absent.
    /// </summary>
    private int GetPlayingIndex(int soundInstanceID) {
        return _playingList.FindIndex(delegate(SoundGroupData d) {
            return d.GO.GetInstanceID() == soundInstanceID;
        });
    }

    private SoundGroupData FindInSoundPool(string groupName) {
        return _soundPool.Find(delegate(SoundGroupData d) {
            return d.GroupName == groupName;
        });
    }

    private SoundGroupData FindInSoundPool(int instanceID) {
        return _soundPool.Find(delegate(SoundGroupData d) {
            return d.GO.GetInstanceID() == instanceID;
        });
    }

    /// <summary>
    /// First sound-bank entry from the sound configuration whose Name matches; null when none does.
    /// </summary>
    private SoundGroup FindInSoundBank(string groupName) {
        return ConfigPattern<SoundConfig, UnitySoundConfig>.Instance.SoundBank.Find(delegate(SoundGroup s) {
            return s.Name == groupName;
        });
    }

    /// <summary>
    /// Blocks only new play requests; sounds already playing keep going. Adding a name twice has no
    /// further effect.
    /// </summary>
    public void MuteGroup(string groupName)
    {
        _mutedGroupSet.Add(groupName);
    }
    
    public void UnmuteGroup(string groupName)
    {
        // Allows the group to be played again; removing a name that was never muted does nothing.
        _mutedGroupSet.Remove(groupName);
    }

    #region SoundGroupData Class
    /// <summary>
    /// Per-group state; one instance is shared by the pool, the playing list and the pause
    /// snapshot.
    /// </summary>
    public class SoundGroupData {
        public string GroupName;
        public string ClipName;
        public GameObject GO;
        public SoundScript Script;
        public Transform Parent;
        public float VolumeModifier;
        public bool DelayToPlay;
        public bool Resume;
        public bool Preload;
        public bool UpdateIfAvailable;
        public string BundleName;
        public SoundScript.LoadCompletedHandler LoadCompletedCallback;

        /// <summary>
        /// Follow-up group and clip, started when this group is stopped or nears its end.
        /// </summary>
        public string QueueGroupName;
        public string QueueClipName;

        /// <summary>
        /// Finalizer that drops the object references when the garbage collector reclaims the
        /// instance.
        /// </summary>
        ~SoundGroupData() {
            GO = null;
            Script = null;
            Parent = null;
        }

        /// <summary>
        /// Used for log output.
        /// </summary>
        public override string ToString() {
            return "GroupName = " + GroupName + ", ClipName = " + ClipName;
        }
    }
    #endregion
}
