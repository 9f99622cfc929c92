using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The script of a sound group's object: it picks a clip of the group by name, plays it on the
/// object's AudioSource at the asked volume, fades it out, and reports to its SoundController when
/// it has ended (then the group leaves the playing list, and is destroyed if flagged for it).
/// </summary>
public class SoundScript : MonoBehaviour
{
    public delegate void LoadCompletedHandler();

    /// <summary>
    /// A callback at a play time of the clip; a time below 0 means when the clip is almost over
    /// (kAlmostFinishedTime before its end).
    /// </summary>
    public class PlayTimeNotification
    {
        public delegate void OnPlayTimeAtHandler(int instanceID, float currentPlayTime);

        public float PlayTime;
        public OnPlayTimeAtHandler Handler;
    }

    private const float kAlmostFinishedTime = 0.5f;

    public event LoadCompletedHandler OnLoadCompleted;

    #region Attributes
    public AudioType Type = AudioType.Sound;
    public List<AudioClip> Clips = new List<AudioClip>();
    /// <summary>
    /// Play time of the group's clips, in seconds.
    /// </summary>
    public float ClipDuration = 1f;
    public bool Looping;
    public bool DontDestroy;
    public bool FadeEffect;
    public float FadeOutDuration = 1f;

    [HideInInspector] public bool FlagForDeactivateOnceLoaded;
    [HideInInspector] public bool FlagForDestroy;
    [HideInInspector] public bool FlagForPreload;
    [HideInInspector] public bool DelayToPlay;

    private SoundController _soundController;
    private AudioSource _audioSource;
    private List<PlayTimeNotification> _notifications = new List<PlayTimeNotification>();
    private bool _playing;
    private bool _fadingOut;
    private float _playTime;
    private float _activeVolume = 1f;
    #endregion Attributes

    /// <summary>
    /// Clips are part of the object, so nothing is ever left to load.
    /// </summary>
    public bool IsLoading
    {
        get { return false; }
    }

    public bool IsFadeOutStarted
    {
        get { return _fadingOut; }
    }

    public bool IsLooping()
    {
        return Looping;
    }

    public void SetSoundController(SoundController soundController)
    {
        _soundController = soundController;
    }

    /// <summary>
    /// Starts the clip clipName at volume, from where it was paused when resume is set. A preload
    /// only readies the clip and reports it loaded. Returns false for a clip the group lacks.
    /// </summary>
    public bool Activate(string clipName, float volume, bool resume)
    {
        AudioClip clip = Clips.Find(c => c != null && c.name == clipName);
        if (clip == null && Clips.Count > 0)
        {
            return false;
        }

        AudioSource source = GetAudioSource();
        source.clip = clip;
        _activeVolume = volume;
        source.volume = volume;
        _fadingOut = false;
        if (!resume)
        {
            _playTime = 0f;
        }

        if (OnLoadCompleted != null)
        {
            OnLoadCompleted();
        }
        if (FlagForPreload)
        {
            FlagForPreload = false;
            return false;
        }

        _playing = true;
        return true;
    }

    /// <summary>
    /// Stops the clip; a pause keeps the play time for a resume.
    /// </summary>
    public void Deactivate(bool pause)
    {
        _playing = false;
        _fadingOut = false;
        if (!pause)
        {
            _playTime = 0f;
            _notifications.Clear();
        }
        if (_soundController != null)
        {
            _soundController.RemoveFromPlayingList(gameObject.GetInstanceID());
            if (FlagForDestroy && !pause)
            {
                _soundController.DestroySound(gameObject.GetInstanceID());
            }
        }
    }

    /// <summary>
    /// Lowers the volume to nothing over FadeOutDuration, then deactivates.
    /// </summary>
    public void FadeOut(bool pause)
    {
        _fadingOut = true;
    }

    public void SetActiveVolume(float volume)
    {
        _activeVolume = volume;
        GetAudioSource().volume = volume;
    }

    public void RegisterPlayTimeNotification(float playTime, PlayTimeNotification.OnPlayTimeAtHandler handler)
    {
        PlayTimeNotification notification = new PlayTimeNotification();
        notification.PlayTime = playTime < 0f ? Mathf.Max(0f, ClipDuration - kAlmostFinishedTime) : playTime;
        notification.Handler = handler;
        _notifications.Add(notification);
    }

    private void Update()
    {
        if (!_playing)
        {
            return;
        }

        _playTime += Time.deltaTime;
        for (int i = _notifications.Count - 1; i >= 0; i--)
        {
            if (_playTime >= _notifications[i].PlayTime)
            {
                PlayTimeNotification notification = _notifications[i];
                _notifications.RemoveAt(i);
                notification.Handler(gameObject.GetInstanceID(), _playTime);
            }
        }

        if (_fadingOut)
        {
            AudioSource source = GetAudioSource();
            source.volume = Mathf.Max(0f, source.volume - _activeVolume * Time.deltaTime / FadeOutDuration);
            if (source.volume <= 0f)
            {
                Deactivate(false);
            }
        }
        else if (!Looping && _playTime >= ClipDuration)
        {
            Deactivate(false);
        }
    }

    private AudioSource GetAudioSource()
    {
        if (_audioSource == null)
        {
            _audioSource = GetComponent<AudioSource>();
            if (_audioSource == null)
            {
                _audioSource = gameObject.AddComponent<AudioSource>();
            }
        }
        return _audioSource;
    }
}
