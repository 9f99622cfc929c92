// Stand-in for HOTween (Holoville): the common base of Tweener and Sequence.
namespace Holoville.HOTween.Core
{
    /// <summary>
    /// Something that the HOTween driver advances each frame until it is complete or killed.
    /// </summary>
    public abstract class ABSTweenComponent
    {
        /// <summary>
        /// True once the tween has reached its end.
        /// </summary>
        public bool isComplete { get; protected set; }

        internal bool IsKilled { get; private set; }

        /// <summary>
        /// Stops the tween where it is and drops it; no callback is called.
        /// </summary>
        public void Kill()
        {
            IsKilled = true;
        }

        /// <summary>
        /// Moves the tween on by <paramref name="deltaTime"/> seconds; true when it is done.
        /// </summary>
        internal abstract bool Step(float deltaTime);
    }
}
