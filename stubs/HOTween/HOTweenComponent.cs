// Stand-in for HOTween (Holoville): the hidden component that advances the tweens each frame.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween.Core
{
    /// <summary>
    /// Advances every playing tween by the frame's time, and drops those that are complete or killed.
    /// </summary>
    public class HOTweenComponent : MonoBehaviour
    {
        internal readonly List<ABSTweenComponent> Tweens = new List<ABSTweenComponent>();

        private void Update()
        {
            // A copy: completion callbacks start new tweens.
            foreach (ABSTweenComponent tween in Tweens.ToArray())
            {
                if (tween.IsKilled || tween.Step(Time.deltaTime))
                    Tweens.Remove(tween);
            }
        }
    }
}
