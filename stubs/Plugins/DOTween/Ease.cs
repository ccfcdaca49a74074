// Stand-in for DOTween (DG.Tweening.Ease): the easing curves the program uses, written from their usual formulas.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad,
        OutBack,
    }

    internal static class EaseManager
    {
        const double Overshoot = 1.70158;

        /// <summary>Eased fraction for t in [0, 1]; 0 maps to 0 and 1 to 1.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            double x = t;
            switch (ease)
            {
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * x) - 1) / 2);
                case Ease.OutQuad: return (float)(1 - (1 - x) * (1 - x));
                case Ease.OutBack: return (float)(1 + (Overshoot + 1) * Math.Pow(x - 1, 3) + Overshoot * Math.Pow(x - 1, 2));
                default: return t;
            }
        }
    }
}
