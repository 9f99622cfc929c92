// Stand-in for HOTween (Holoville): the ease types that the game names.
namespace Holoville.HOTween
{
    /// <summary>
    /// Shape of a tween's progress over its time.
    /// </summary>
    public enum EaseType
    {
        Linear,
        /// <summary>HOTween's default ease, used when a tween names none.</summary>
        EaseOutQuad,
        EaseOutSine,
        EaseInCubic,
        EaseOutCubic,
        EaseOutQuint,
        EaseOutExpo,
        EaseInOutExpo,
        EaseInCirc,
        EaseOutCirc,
        EaseOutElastic,
        EaseOutBack,
        EaseOutBounce,
        EaseInOutBounce
    }
}
