// Stand-in for NGUI: TweenPosition, which tweens its object's local position.
using UnityEngine;

/// <summary>
/// Tweens the local position of its object from <see cref="from"/> to <see cref="to"/>.
/// </summary>
public class TweenPosition : UITweener
{
    /// <summary>
    /// Local position at the start.
    /// </summary>
    public Vector3 from;

    /// <summary>
    /// Local position at the end.
    /// </summary>
    public Vector3 to;

    /// <summary>
    /// Local position of the object.
    /// </summary>
    public Vector3 position
    {
        get { return transform.localPosition; }
        set { transform.localPosition = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        position = from * (1f - factor) + to * factor;
    }
}
