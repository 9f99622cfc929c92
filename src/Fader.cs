/*
 * Keeps one persistent full-screen fade overlay that is driven only through static calls. The
 * first access loads the "Fader" prefab from Resources. Each fade sets a starting alpha, stores
 * one completion callback and starts a TweenAlpha whose finish runs FadeCallback.
 */
using UnityEngine;
using System;

public class Fader : MonoBehaviour
{
    public UITexture FadeWidget;

	private static Fader _instance=null;
    static Fader Instance
    {
        get {
            // Lazy creation means a fade can be requested before any Fader exists in the scene. If
            // the prefab or its component is missing, the getter returns null.
            if(_instance==null)
            {
                Instantiate();
            }
            return _instance; }
    }

    Action _callback;

    void Awake()
    {
        // The overlay survives scene loads so the static instance stays valid, and it starts fully
        // transparent.
        DontDestroyOnLoad(this.gameObject);

        FadeWidget.alpha=0;
    }

    public static void Instantiate()
    {
        if (_instance==null)
        {
            GameObject faderObj=Instantiate(Resources.Load("Fader",typeof(GameObject))) as GameObject;

            if (faderObj != null)
            {
                _instance = faderObj.GetComponent<Fader>();
                if (_instance == null)
                {
                }
            }
            else
            {
            }
        }
        else
        {
        }
    }

    public static bool IsFadedOut()
    {
        return Instance.FadeWidget.alpha==1.0f;
    }
    public static bool IsFadedIn()
    {
        return Instance.FadeWidget.alpha==0.0f;
    }
    public static void FadeIn(float duration, Action callback=null)
    {
        Instance.FadeWidget.alpha = 1;
        // Only one callback is held, so starting a fade replaces any callback still pending from
        // an earlier fade.
        Instance._callback = callback;
        TweenAlpha.Begin(Instance.FadeWidget.gameObject,duration,0).onFinished = Instance.FadeCallback;
    }
    public static void FadeOut(float duration, Action callback=null)
    {
        Instance.FadeWidget.alpha = 0;
        Instance._callback = callback;
        TweenAlpha tween = TweenAlpha.Begin(Instance.FadeWidget.gameObject, duration, 1);
		tween.onFinished = Instance.FadeCallback;
    }
    public static void StayFadeOut(float duration, Action callback=null)
    {
        // The overlay starts opaque and tweens from 1 to 1, so the screen stays dark for the
        // duration before the callback runs.
        Instance.FadeWidget.alpha = 1;
        Instance._callback = callback;
        TweenAlpha tween = TweenAlpha.Begin(Instance.FadeWidget.gameObject, duration, 1);
		tween.onFinished = Instance.FadeCallback;
    }
            
    private void FadeCallback(UITweener tween)
    {
        if (_callback != null)
        {
            // The field is cleared before invoking, so a callback that starts another fade keeps
            // its own new callback. Any exception the callback throws is swallowed.
            Action finishedCallback = _callback;
            _callback = null;

            try
            {
                // Catch any exception that may be coming from outside of the library
                finishedCallback();
            }
            catch (Exception)
            {
            }
        }
    }
}
