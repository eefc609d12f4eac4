// Stand-in for DOTween (DG.Tweening): the easing curves, written from the usual textbook formulas.
using System;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        internal const float DefaultOvershoot = 1.70158f;

        /// <summary>Progress for normalized time t (0..1). overshoot is the Back overshoot or the
        /// Elastic amplitude; period is the Elastic period (0 = default).</summary>
        internal static float Evaluate(Ease ease, float t, float overshoot, float period)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            double x = t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.InQuad: return (float)In(x, 2);
                case Ease.OutQuad: return (float)Out(x, 2);
                case Ease.InOutQuad: return (float)InOut(x, 2);
                case Ease.InCubic: return (float)In(x, 3);
                case Ease.OutCubic: return (float)Out(x, 3);
                case Ease.InOutCubic: return (float)InOut(x, 3);
                case Ease.InQuart: return (float)In(x, 4);
                case Ease.OutQuart: return (float)Out(x, 4);
                case Ease.InOutQuart: return (float)InOut(x, 4);
                case Ease.InQuint: return (float)In(x, 5);
                case Ease.OutQuint: return (float)Out(x, 5);
                case Ease.InOutQuint: return (float)InOut(x, 5);
                case Ease.InExpo: return (float)Math.Pow(2, 10 * x - 10);
                case Ease.OutExpo: return (float)(1 - Math.Pow(2, -10 * x));
                case Ease.InOutExpo:
                    return (float)(x < 0.5 ? Math.Pow(2, 20 * x - 10) / 2 : (2 - Math.Pow(2, -20 * x + 10)) / 2);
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
                case Ease.InElastic:
                    return (float)-Damped(x - 1, 10, overshoot, period > 0 ? period : 0.3);
                case Ease.OutElastic:
                    return (float)(Damped(x, -10, overshoot, period > 0 ? period : 0.3) + 1);
                case Ease.InOutElastic:
                {
                    double p = period > 0 ? period : 0.45;
                    double u = 2 * x - 1;
                    if (u < 0) return (float)(-0.5 * Damped(u, 10, overshoot, p));
                    return (float)(0.5 * Damped(u, -10, overshoot, p) + 1);
                }
                case Ease.InBounce: return (float)(1 - BounceOut(1 - x));
                case Ease.OutBounce: return (float)BounceOut(x);
                case Ease.InOutBounce:
                    return (float)(x < 0.5 ? (1 - BounceOut(1 - 2 * x)) / 2 : (1 + BounceOut(2 * x - 1)) / 2);
                default: return (float)Out(x, 2);
            }
        }

        static double In(double x, int n) { return Math.Pow(x, n); }
        static double Out(double x, int n) { return 1 - Math.Pow(1 - x, n); }
        static double InOut(double x, int n)
        {
            return x < 0.5 ? Math.Pow(2, n - 1) * Math.Pow(x, n) : 1 - Math.Pow(-2 * x + 2, n) / 2;
        }

        /// <summary>a·2^(k·u)·sin((u - s)·2π/p), the elastic wave; amplitude below 1 counts as 1.</summary>
        static double Damped(double u, double k, double amplitude, double p)
        {
            double a = amplitude;
            double s;
            if (a < 1) { a = 1; s = p / 4; }
            else s = p / (2 * Math.PI) * Math.Asin(1 / a);
            return a * Math.Pow(2, k * u) * Math.Sin((u - s) * (2 * Math.PI) / p);
        }

        static double BounceOut(double x)
        {
            const double n = 7.5625, d = 2.75;
            if (x < 1 / d) return n * x * x;
            if (x < 2 / d) { x -= 1.5 / d; return n * x * x + 0.75; }
            if (x < 2.5 / d) { x -= 2.25 / d; return n * x * x + 0.9375; }
            x -= 2.625 / d;
            return n * x * x + 0.984375;
        }
    }
}
