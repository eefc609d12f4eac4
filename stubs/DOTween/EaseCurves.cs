// Stand-in for DOTween (DG.Tweening): the easing curves, written from the usual textbook formulas.
using System;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        internal const float DefaultOvershoot = 1.70158f;

        /// <summary>Progress for normalized time t (0..1). overshoot is the Back overshoot.</summary>
        internal static float Evaluate(Ease ease, float t, float overshoot)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            double x = t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.InQuad: return (float)In(x, 2);
                case Ease.OutQuad: return (float)Out(x, 2);
                case Ease.InOutQuad: return (float)InOut(x, 2);
                case Ease.OutQuart: return (float)Out(x, 4);
                case Ease.InQuint: return (float)In(x, 5);
                case Ease.OutQuint: return (float)Out(x, 5);
                case Ease.InOutQuint: return (float)InOut(x, 5);
                case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - x * x));
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
                case Ease.InOutCirc:
                    return (float)(x < 0.5
                        ? (1 - Math.Sqrt(1 - 4 * x * x)) / 2
                        : (Math.Sqrt(1 - (2 - 2 * x) * (2 - 2 * x)) + 1) / 2);
                case Ease.InBack:
                {
                    double s = overshoot;
                    return (float)(x * x * ((s + 1) * x - s));
                }
                case Ease.OutBack:
                {
                    double s = overshoot, u = x - 1;
                    return (float)(u * u * ((s + 1) * u + s) + 1);
                }
                case Ease.InOutBack:
                {
                    double s = overshoot * 1.525;
                    if (x < 0.5)
                    {
                        double u = 2 * x;
                        return (float)(u * u * ((s + 1) * u - s) / 2);
                    }
                    else
                    {
                        double u = 2 * x - 2;
                        return (float)((u * u * ((s + 1) * u + s) + 2) / 2);
                    }
                }
                // Eases not listed here fall back to OutQuad. DOTween gives each of these, such as
                // OutBounce or InElastic, its own curve.
                default: return (float)Out(x, 2);
            }
        }

        static double In(double x, int n) { return Math.Pow(x, n); }
        static double Out(double x, int n) { return 1 - Math.Pow(1 - x, n); }
        static double InOut(double x, int n)
        {
            return x < 0.5 ? Math.Pow(2, n - 1) * Math.Pow(x, n) : 1 - Math.Pow(-2 * x + 2, n) / 2;
        }
    }
}
