// Stand-in for NGUI: TweenScale, which tweens its object's local scale.
using UnityEngine;

/// <summary>
/// Tweens the local scale of its object from <see cref="from"/> to <see cref="to"/>.
/// </summary>
public class TweenScale : UITweener
{
    /// <summary>
    /// Local scale at the start.
    /// </summary>
    public Vector3 from = Vector3.one;

    /// <summary>
    /// Local scale at the end.
    /// </summary>
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }
}
