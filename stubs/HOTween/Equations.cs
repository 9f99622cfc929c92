// Stand-in for HOTween (Holoville): the ease equations behind EaseType.
using System;

namespace Holoville.HOTween.Core.Easing
{
    /// <summary>
    /// The standard (Penner) ease curves: each maps the elapsed part of a tween (0..1) to the
    /// part of the way to its end value, 0 at the start and exactly 1 at the end.
    /// </summary>
    public static class Equations
    {
        /// <summary>
        /// Part of the way done after the part <paramref name="t"/> of the time, for <paramref name="ease"/>.
        /// </summary>
        public static float Evaluate(EaseType ease, float t)
        {
            if (t <= 0f)
                return 0f;
            if (t >= 1f)
                return 1f;
            double x = t;
            switch (ease)
            {
                case EaseType.EaseOutQuad:
                    return (float)(1 - (1 - x) * (1 - x));
                case EaseType.EaseOutSine:
                    return (float)Math.Sin(x * Math.PI / 2);
                case EaseType.EaseInCubic:
                    return (float)(x * x * x);
                case EaseType.EaseOutCubic:
                    return (float)(Math.Pow(x - 1, 3) + 1);
                case EaseType.EaseOutQuint:
                    return (float)(Math.Pow(x - 1, 5) + 1);
                case EaseType.EaseOutExpo:
                    return (float)(1 - Math.Pow(2, -10 * x));
                case EaseType.EaseInOutExpo:
                    return x < 0.5
                        ? (float)(Math.Pow(2, 20 * x - 10) / 2)
                        : (float)((2 - Math.Pow(2, -20 * x + 10)) / 2);
                case EaseType.EaseInCirc:
                    return (float)(1 - Math.Sqrt(1 - x * x));
                case EaseType.EaseOutCirc:
                    return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
                case EaseType.EaseOutElastic:
                    return (float)(Math.Pow(2, -10 * x) * Math.Sin((x - 0.075) * (2 * Math.PI) / 0.3) + 1);
                case EaseType.EaseOutBack:
                    const double s = 1.70158;
                    return (float)((x - 1) * (x - 1) * ((s + 1) * (x - 1) + s) + 1);
                case EaseType.EaseOutBounce:
                    return (float)BounceOut(x);
                case EaseType.EaseInOutBounce:
                    return x < 0.5
                        ? (float)((1 - BounceOut(1 - 2 * x)) / 2)
                        : (float)((1 + BounceOut(2 * x - 1)) / 2);
                default:
                    return t;
            }
        }

        private static double BounceOut(double x)
        {
            if (x < 1 / 2.75)
                return 7.5625 * x * x;
            if (x < 2 / 2.75)
            {
                x -= 1.5 / 2.75;
                return 7.5625 * x * x + 0.75;
            }
            if (x < 2.5 / 2.75)
            {
                x -= 2.25 / 2.75;
                return 7.5625 * x * x + 0.9375;
            }
            x -= 2.625 / 2.75;
            return 7.5625 * x * x + 0.984375;
        }
    }
}
