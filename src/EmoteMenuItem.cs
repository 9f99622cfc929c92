/*
 * Shows one emote entry as a scale tween and, once it is fully open, counts down a display time
 * before closing itself. Awake finds the scene's EmotesMenu, which owns the item.
 * DisplayWithDelay(true) scales the item from zero to one; when that tween completes it sets the
 * countdown flag and reads the display time from the emote config for the current game mode.
 * Update adds frame time until that limit and then calls DisplayWithDelay(false). That call scales
 * the item down, deactivates it and reports completion to the owner.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;


public class EmoteMenuItem : MonoBehaviour
{
    public float               TransitionTime = 0.3f;
    public UILabel Description;
    public EaseType TransitionEaseOpen;
    public EaseType TransitionEaseClose;

    /// <summary>
    /// Set only by the end of the open tween and cleared by every DisplayWithDelay call, so Update
    /// counts only while the item is fully open.
    /// </summary>
    private bool _displayOnDelay;
    private bool _completlyOpen;
    private float _timeToDisplayEmote;
    private float _timeToDisplay;
    private float _currentTimeToDisplay;
    private EmoteInfo _emoteInfo;
    private EmotesMenu _owner;

    private void Awake()
    {
        _owner = FindObjectOfType<EmotesMenu>();
    }
    
    private void OnDestroy()
    {
        _owner = null;
    }
    
    private void Update()
    {
        if (_displayOnDelay)
		{
			_currentTimeToDisplay += Time.deltaTime;
			// For example, a display time of 2 seconds at 60 frames per second runs out after
			// about 120 frames, and then the close tween starts.
			if (_currentTimeToDisplay >= _timeToDisplayEmote)
			{
				DisplayWithDelay(false);
			}
		}
    }

    public void Activate(bool activate)
    {
        gameObject.SetActive(activate);
    }

    public bool IsActivate()
    {
        return gameObject.activeSelf;
    }

    public bool IsCompletlyOpen()
    {
        return _completlyOpen;
    }

    public void DisplayWithDelay(bool display)
    {
        // Clearing the countdown and both flags first stops a countdown that is still running, so
        // a second call does not trigger another close from Update.
        _currentTimeToDisplay = 0f;
        _displayOnDelay = false;
        _completlyOpen = false;

        if (display)
        {
            transform.localScale = Vector3.zero;
            Activate(true);
            
            HOTween.To(transform, TransitionTime, new TweenParms().Prop("localScale", Vector3.one).Ease(TransitionEaseOpen).OnComplete(delegate()
            {
                _displayOnDelay = true;
                _completlyOpen = true;

                // The display time is only set for Replay and Versus. In any other mode it keeps
                // the value from an earlier open, which starts at 0, so Update closes the item on
                // the next frame.
                if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Replay)
                {
                    _timeToDisplayEmote = ConfigPattern<EmoteDataConfig, EmoteConfig>.Instance.GetTimeToDisplayCurrentEmoteInReplay();
                }
                else if (UnityService<TransientDataManager>.Instance.CurrentGameMode == TransientDataManager.GameMode.Versus)
                {
                    _timeToDisplayEmote = ConfigPattern<EmoteDataConfig, EmoteConfig>.Instance.GetTimeToDisplayCurrentEmoteDuringPlay();
                }
            }));
        }
        else
        {
            HOTween.To(transform, TransitionTime, new TweenParms().Prop("localScale", Vector3.zero).Ease(TransitionEaseClose).OnComplete(delegate()
            {
                Activate(false);
                // The owner deactivates the menu when it gets this call, so it must come after the
                // item has finished shrinking.
                _owner.CurrentEmoteCompleted();
            }));
        }
    }

    
    public void SetEmoteInfo(EmoteInfo emoteInfo)
    {
        _emoteInfo = emoteInfo;
        SetEmoteText(emoteInfo.LocalizeEmoteCategory);
    }


    public void SetEmoteText(string emoteTextId)
    {
        Description.text = Localization.Get(emoteTextId);
    }
    
    
    private void OnEmoteCategorieClicked()
    {
        // Forwards the click only when Awake found a menu and OnDestroy has not cleared it.
        if (_owner != null)
        {
            _owner.OnEmoteCategorieClicked(_emoteInfo);
        }
    }
}
