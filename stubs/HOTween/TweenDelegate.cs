// Stand-in for HOTween (Holoville): the callback delegate type of tweens.
namespace Holoville.HOTween
{
    /// <summary>
    /// Holds the delegate types of tween callbacks.
    /// </summary>
    public class TweenDelegate
    {
        /// <summary>
        /// Called without arguments, e.g. when a tween completes.
        /// </summary>
        public delegate void TweenCallback();
    }
}
