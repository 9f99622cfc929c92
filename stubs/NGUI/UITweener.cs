// Stand-in for NGUI: UITweener, the base of the tweens that move a value of their object over the frames.
using System;
using UnityEngine;

/// <summary>
/// Moves a value of its object from its start to its end over <see cref="duration"/> seconds of
/// the engine's frames while enabled; a tween played once then calls <see cref="onFinished"/> and
/// sends <see cref="callWhenFinished"/> to <see cref="eventReceiver"/>, and disables itself.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    /// <summary>
    /// Shape of the tween's progress over its time.
    /// </summary>
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut
    }

    /// <summary>
    /// What the tween does at its end.
    /// </summary>
    public enum Style
    {
        Once,
        Loop,
        PingPong
    }

    /// <summary>
    /// Called when a tween played once has finished.
    /// </summary>
    public delegate void OnFinished(UITweener tween);

    /// <summary>
    /// Shape of the progress.
    /// </summary>
    public Method method = Method.Linear;

    /// <summary>
    /// Once, looping, or back and forth.
    /// </summary>
    public Style style = Style.Once;

    /// <summary>
    /// Seconds to wait before the tween starts.
    /// </summary>
    public float delay;

    /// <summary>
    /// Seconds from start to end.
    /// </summary>
    public float duration = 1f;

    /// <summary>
    /// Number that tells tweens of one object apart.
    /// </summary>
    public int tweenGroup;

    /// <summary>
    /// Object that gets <see cref="callWhenFinished"/> when the tween has finished.
    /// </summary>
    public GameObject eventReceiver;

    /// <summary>
    /// Name of the method called on <see cref="eventReceiver"/> when the tween has finished.
    /// </summary>
    public string callWhenFinished;

    /// <summary>
    /// Called when the tween has finished.
    /// </summary>
    public OnFinished onFinished;

    private bool _started;
    private float _delayLeft;
    private float _factor;
    private bool _forward = true;

    private void Update()
    {
        if (!_started)
        {
            _started = true;
            _delayLeft = delay;
        }
        float delta = Time.deltaTime;
        if (_delayLeft > 0f)
        {
            _delayLeft -= delta;
            if (_delayLeft > 0f)
                return;
            delta = -_delayLeft;
        }
        float step = (duration > 0f ? delta / duration : 1f) * (_forward ? 1f : -1f);
        _factor += step;
        if (style == Style.Loop)
        {
            if (_factor > 1f)
                _factor -= (float)Math.Floor(_factor);
        }
        else if (style == Style.PingPong)
        {
            if (_factor > 1f)
            {
                _factor = 2f - _factor;
                _forward = false;
            }
            else if (_factor < 0f)
            {
                _factor = -_factor;
                _forward = true;
            }
        }
        if (style == Style.Once && (_factor >= 1f || _factor <= 0f))
        {
            _factor = Mathf.Clamp01(_factor);
            Sample(_factor, true);
            enabled = false;
            if (onFinished != null)
                onFinished(this);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Sample(_factor, false);
        }
    }

    /// <summary>
    /// Plays the tween towards its end (<paramref name="forward"/>) or back to its start.
    /// </summary>
    public void Play(bool forward)
    {
        _forward = forward;
        enabled = true;
    }

    /// <summary>
    /// Puts the value back at the start of the way the tween plays, to play it again.
    /// </summary>
    public void Reset()
    {
        _started = false;
        _factor = _forward ? 0f : 1f;
        Sample(_factor, false);
    }

    /// <summary>
    /// Sets the value at the part <paramref name="factor"/> of the way.
    /// </summary>
    protected void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        if (method == Method.EaseIn)
            val = 1f - (float)Math.Sin(0.5 * Math.PI * (1f - val));
        else if (method == Method.EaseOut)
            val = (float)Math.Sin(0.5 * Math.PI * val);
        else if (method == Method.EaseInOut)
            val = val - (float)(Math.Sin(val * 2 * Math.PI) / (2 * Math.PI));
        OnUpdate(val, isFinished);
    }

    /// <summary>
    /// Sets the tweened value at the eased part <paramref name="factor"/> of the way.
    /// </summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>
    /// The <typeparamref name="T"/> of <paramref name="go"/> (added if it has none), set to play
    /// once from its start over <paramref name="duration"/> seconds, without callbacks.
    /// </summary>
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
            comp = go.AddComponent<T>();
        comp._started = false;
        comp._factor = 0f;
        comp._forward = true;
        comp.duration = duration;
        comp.style = Style.Once;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.onFinished = null;
        comp.enabled = true;
        return comp;
    }
}
