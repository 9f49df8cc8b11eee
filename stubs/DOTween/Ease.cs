// Replacement for DOTween: the Ease enum and its curves.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Holds eight of DOTween's eases, and DOTween's own enum lists more, such as InSine right
    /// after Linear, so every value past Linear has another number here.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InQuad,
        OutQuad,
        OutCubic,
        InQuart,
        OutBack,
        OutElastic
    }

    internal static class EaseCurve
    {
        const double BackOvershoot = 1.70158;
        const double ElasticPeriod = 0.3;

        // Maps normalised time t (0..1) to the eased fraction (may overshoot 1 for OutBack/OutElastic).
        internal static double Evaluate(Ease ease, double t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InQuad:
                    return t * t;
                case Ease.OutCubic:
                {
                    double u = t - 1;
                    return u * u * u + 1;
                }
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.OutBack:
                {
                    double u = t - 1;
                    return u * u * ((BackOvershoot + 1) * u + BackOvershoot) + 1;
                }
                case Ease.OutElastic:
                    return Math.Pow(2, -10 * t) * Math.Sin((t - ElasticPeriod / 4) * (2 * Math.PI) / ElasticPeriod) + 1;
                default:
                    return t * (2 - t); // OutQuad
            }
        }
    }
}
