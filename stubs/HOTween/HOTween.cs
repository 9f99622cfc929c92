// Stand-in for HOTween (Holoville): HOTween.To/From, which start tweens played on the engine's frames.
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Starts tweens. They play at once, advanced each frame by a hidden component that the
    /// first tween creates on a GameObject kept across scene loads.
    /// </summary>
    public static class HOTween
    {
        private static HOTweenComponent _component;

        /// <summary>
        /// Tweens the properties that <paramref name="parms"/> names, on <paramref name="target"/>,
        /// from their current values to the given ones, in <paramref name="duration"/> seconds.
        /// </summary>
        public static Tweener To(object target, float duration, TweenParms parms)
        {
            Tweener tweener = new Tweener(target, duration, parms, false);
            Add(tweener);
            return tweener;
        }

        /// <summary>
        /// Like To, but from the given values to the current ones: the target jumps to the given values at once.
        /// </summary>
        public static Tweener From(object target, float duration, TweenParms parms)
        {
            Tweener tweener = new Tweener(target, duration, parms, true);
            Add(tweener);
            return tweener;
        }

        internal static void Add(ABSTweenComponent tween)
        {
            if (_component == null)
            {
                GameObject go = new GameObject("HOTween");
                Object.DontDestroyOnLoad(go);
                _component = go.AddComponent<HOTweenComponent>();
            }
            _component.Tweens.Add(tween);
        }

        internal static void Remove(ABSTweenComponent tween)
        {
            if (_component != null)
                _component.Tweens.Remove(tween);
        }
    }
}
