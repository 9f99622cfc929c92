// Stand-in for NGUI: TweenAlpha, which tweens the alpha of its object's panel or widget.
using UnityEngine;

/// <summary>
/// Tweens the alpha of the panel on its object, or else of the first widget on it or below it.
/// </summary>
public class TweenAlpha : UITweener
{
    /// <summary>
    /// Alpha at the start.
    /// </summary>
    public float from = 1f;

    /// <summary>
    /// Alpha at the end.
    /// </summary>
    public float to = 1f;

    private UIPanel _panel;
    private UIWidget _widget;

    /// <summary>
    /// Alpha of the panel or widget.
    /// </summary>
    public float alpha
    {
        get
        {
            Find();
            if (_panel != null)
                return _panel.alpha;
            return _widget != null ? _widget.alpha : 0f;
        }
        set
        {
            Find();
            if (_panel != null)
                _panel.alpha = value;
            else if (_widget != null)
                _widget.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        alpha = from * (1f - factor) + to * factor;
    }

    /// <summary>
    /// Starts tweening the alpha of <paramref name="go"/> from its current value to
    /// <paramref name="alpha"/> over <paramref name="duration"/> seconds (at once if 0).
    /// </summary>
    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    private void Find()
    {
        if (_panel == null && _widget == null)
        {
            _panel = GetComponent<UIPanel>();
            if (_panel == null)
                _widget = GetComponentInChildren<UIWidget>();
        }
    }
}
