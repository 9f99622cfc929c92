// Stand-in for HOTween (Holoville): the kinds of callback that Tweener.ApplyCallback sets.
namespace Holoville.HOTween
{
    /// <summary>
    /// Which moment of a tween a callback is for.
    /// </summary>
    public enum CallbackType
    {
        OnComplete
    }
}
