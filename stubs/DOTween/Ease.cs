// Replacement for DOTween's Ease enum and EaseManager (Robert Penner's equations, as DOTween computes them).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    internal static class Eases
    {
        const float PiOver2 = (float)Math.PI * 0.5f, TwoPi = (float)Math.PI * 2;

        // DOTween's default ease period is 0; a tween without duration is at its end
        internal static float Evaluate(Ease ease, float time, float duration, float overshoot, float period = 0)
        {
            if (duration <= 0) return 1;
            switch (ease)
            {
                case Ease.Linear: return time / duration;
                case Ease.InSine: return -(float)Math.Cos(time / duration * PiOver2) + 1;
                case Ease.OutSine: return (float)Math.Sin(time / duration * PiOver2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos((float)Math.PI * time / duration) - 1);
                case Ease.InQuad: return (time /= duration) * time;
                case Ease.InOutQuad:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time;
                    return -0.5f * ((--time) * (time - 2) - 1);
                case Ease.InCubic: return (time /= duration) * time * time;
                case Ease.OutCubic: return (time = time / duration - 1) * time * time + 1;
                case Ease.InOutCubic:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time;
                    return 0.5f * ((time -= 2) * time * time + 2);
                case Ease.InQuart: return (time /= duration) * time * time * time;
                case Ease.OutQuart: return -((time = time / duration - 1) * time * time * time - 1);
                case Ease.InOutQuart:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time * time;
                    return -0.5f * ((time -= 2) * time * time * time - 2);
                case Ease.InQuint: return (time /= duration) * time * time * time * time;
                case Ease.OutQuint: return (time = time / duration - 1) * time * time * time * time + 1;
                case Ease.InOutQuint:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time * time * time * time;
                    return 0.5f * ((time -= 2) * time * time * time * time + 2);
                case Ease.InExpo: return time == 0 ? 0 : (float)Math.Pow(2, 10 * (time / duration - 1));
                case Ease.OutExpo: return time == duration ? 1 : -(float)Math.Pow(2, -10 * time / duration) + 1;
                case Ease.InOutExpo:
                    if (time == 0) return 0;
                    if (time == duration) return 1;
                    if ((time /= duration * 0.5f) < 1) return 0.5f * (float)Math.Pow(2, 10 * (time - 1));
                    return 0.5f * (-(float)Math.Pow(2, -10 * --time) + 2);
                case Ease.InCirc: return -((float)Math.Sqrt(1 - (time /= duration) * time) - 1);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (time = time / duration - 1) * time);
                case Ease.InOutCirc:
                    if ((time /= duration * 0.5f) < 1) return -0.5f * ((float)Math.Sqrt(1 - time * time) - 1);
                    return 0.5f * ((float)Math.Sqrt(1 - (time -= 2) * time) + 1);
                case Ease.InElastic:
                case Ease.OutElastic:
                case Ease.InOutElastic:
                    return Elastic(ease, time, duration, overshoot, period);
                case Ease.InBack: return (time /= duration) * time * ((overshoot + 1) * time - overshoot);
                case Ease.OutBack: return (time = time / duration - 1) * time * ((overshoot + 1) * time + overshoot) + 1;
                case Ease.InOutBack:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * (time * time * (((overshoot *= 1.525f) + 1) * time - overshoot));
                    return 0.5f * ((time -= 2) * time * (((overshoot *= 1.525f) + 1) * time + overshoot) + 2);
                case Ease.InBounce: return 1 - BounceOut(duration - time, duration);
                case Ease.OutBounce: return BounceOut(time, duration);
                case Ease.InOutBounce:
                    if (time < duration * 0.5f) return (1 - BounceOut(duration - time * 2, duration)) * 0.5f;
                    return BounceOut(time * 2 - duration, duration) * 0.5f + 0.5f;
                case Ease.OutQuad:
                default: return -(time /= duration) * (time - 2); // OutQuad is also DOTween's default
            }
        }

        static float Elastic(Ease ease, float time, float duration, float amplitude, float period)
        {
            float s;
            if (time == 0) return 0;
            if (ease == Ease.InOutElastic)
            {
                if ((time /= duration * 0.5f) == 2) return 1;
                if (period == 0) period = duration * (0.3f * 1.5f);
            }
            else
            {
                if ((time /= duration) == 1) return 1;
                if (period == 0) period = duration * 0.3f;
            }
            if (amplitude < 1) { amplitude = 1; s = period / 4; }
            else s = period / TwoPi * (float)Math.Asin(1 / amplitude);
            if (ease == Ease.OutElastic)
                return amplitude * (float)Math.Pow(2, -10 * time) * (float)Math.Sin((time * duration - s) * TwoPi / period) + 1;
            if (ease == Ease.InElastic || time < 1)
            {
                float r = -(amplitude * (float)Math.Pow(2, 10 * (time -= 1)) * (float)Math.Sin((time * duration - s) * TwoPi / period));
                return ease == Ease.InElastic ? r : 0.5f * r;
            }
            return amplitude * (float)Math.Pow(2, -10 * (time -= 1)) * (float)Math.Sin((time * duration - s) * TwoPi / period) * 0.5f + 1;
        }

        static float BounceOut(float time, float duration)
        {
            if ((time /= duration) < (1 / 2.75f)) return 7.5625f * time * time;
            if (time < (2 / 2.75f)) return 7.5625f * (time -= (1.5f / 2.75f)) * time + 0.75f;
            if (time < (2.5f / 2.75f)) return 7.5625f * (time -= (2.25f / 2.75f)) * time + 0.9375f;
            return 7.5625f * (time -= (2.625f / 2.75f)) * time + 0.984375f;
        }
    }
}
