// Replacement for DOTween's Ease enum and EaseManager: the eases the game uses, with Robert Penner's equations as DOTween computes them.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        /// <summary>
        /// Only twelve eases exist in this stub, and the list starts at Linear. DOTween's Ease
        /// begins with Unset and has many more, so the int values of the eases differ.
        /// </summary>
        Linear, InSine, OutSine, InQuad, OutQuad, InOutQuad, OutQuint, InCirc, OutCirc, InBack, OutBack, OutBounce
    }

    internal static class Eases
    {
        const float PiOver2 = (float)Math.PI * 0.5f;

        // A tween without duration is at its end
        internal static float Evaluate(Ease ease, float time, float duration, float overshoot)
        {
            if (duration <= 0) return 1;
            switch (ease)
            {
                case Ease.Linear: return time / duration;
                case Ease.InSine: return -(float)Math.Cos(time / duration * PiOver2) + 1;
                case Ease.OutSine: return (float)Math.Sin(time / duration * PiOver2);
                case Ease.InQuad: return (time /= duration) * time;
                case Ease.InOutQuad:
                    if ((time /= duration * 0.5f) < 1) return 0.5f * time * time;
                    return -0.5f * ((--time) * (time - 2) - 1);
                case Ease.OutQuint: return (time = time / duration - 1) * time * time * time * time + 1;
                case Ease.InCirc: return -((float)Math.Sqrt(1 - (time /= duration) * time) - 1);
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (time = time / duration - 1) * time);
                case Ease.InBack: return (time /= duration) * time * ((overshoot + 1) * time - overshoot);
                case Ease.OutBack: return (time = time / duration - 1) * time * ((overshoot + 1) * time + overshoot) + 1;
                case Ease.OutBounce:
                    if ((time /= duration) < (1 / 2.75f)) return 7.5625f * time * time;
                    if (time < (2 / 2.75f)) return 7.5625f * (time -= (1.5f / 2.75f)) * time + 0.75f;
                    if (time < (2.5f / 2.75f)) return 7.5625f * (time -= (2.25f / 2.75f)) * time + 0.9375f;
                    return 7.5625f * (time -= (2.625f / 2.75f)) * time + 0.984375f;
                default: return -(time /= duration) * (time - 2); // OutQuad, DOTween's default
            }
        }
    }
}
