// Stand-in for HOTween (Holoville): the chained settings of a tween (properties, ease, delay, OnComplete).
using System.Collections.Generic;

namespace Holoville.HOTween
{
    /// <summary>
    /// Settings of a tween, written by chained calls and read when the tween is made.
    /// </summary>
    public class TweenParms
    {
        /// <summary>
        /// A property or field to tween, with its end value (or, relative, the change).
        /// </summary>
        internal class PropDef
        {
            internal string Name;
            internal object Value;
            internal bool IsRelative;
        }

        internal readonly List<PropDef> Props = new List<PropDef>();
        internal EaseType EaseType = EaseType.EaseOutQuad;
        internal float DelayTime;
        internal TweenDelegate.TweenCallback OnStartCallback;
        internal TweenDelegate.TweenCallback OnCompleteCallback;

        /// <summary>
        /// Adds the property or field <paramref name="propName"/> of the target, tweened to
        /// <paramref name="endValue"/> (or by it, if <paramref name="isRelative"/>).
        /// </summary>
        public TweenParms Prop(string propName, object endValue, bool isRelative = false)
        {
            Props.Add(new PropDef { Name = propName, Value = endValue, IsRelative = isRelative });
            return this;
        }

        /// <summary>
        /// Drops the properties added so far, then adds this one.
        /// </summary>
        public TweenParms NewProp(string propName, object endValue)
        {
            Props.Clear();
            return Prop(propName, endValue);
        }

        /// <summary>
        /// Sets the ease of the tween.
        /// </summary>
        public TweenParms Ease(EaseType easeType)
        {
            EaseType = easeType;
            return this;
        }

        /// <summary>
        /// Sets the seconds to wait before the tween starts.
        /// </summary>
        public TweenParms Delay(float delay)
        {
            DelayTime = delay;
            return this;
        }

        /// <summary>
        /// Sets the function called when the tween starts, after its delay.
        /// </summary>
        public TweenParms OnStart(TweenDelegate.TweenCallback function)
        {
            OnStartCallback = function;
            return this;
        }

        /// <summary>
        /// Sets the function called when the tween completes.
        /// </summary>
        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            OnCompleteCallback = function;
            return this;
        }
    }
}
