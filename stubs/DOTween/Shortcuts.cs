// Replacement for DOTween's shortcut extensions (DOMove, DOScale, DOFade, DOShakePosition, ...) and DOKill.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only these shortcuts exist in this stub. DOTween's DOMoveX, DORotate, DOLocalMoveY,
    /// DOPunchPosition and DOShakeRotation, among many others, are absent.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.position, v => target.position = v, endValue, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, snapping);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, duration, () => target.localScale, v => target.localScale = v, endValue, false);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            float s = 0, c = 0;
            return Make(target, duration, () => { s = target.localScale.y; c = endValue - s; }, (t, p, li) =>
            {
                float st = t.Incremental(li) ? s + c * li : s;
                Vector3 v = target.localScale;
                v.y = st + c * t.E(p);
                target.localScale = v;
            });
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion s = Quaternion.identity;
            return Make(target, duration, () => s = target.rotation, (t, p, li) => target.rotation = Quaternion.Slerp(s, endValue, t.E(p)));
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion s = Quaternion.identity;
            return Make(target, duration, () => s = target.localRotation, (t, p, li) => target.localRotation = Quaternion.Slerp(s, endValue, t.E(p)));
        }

        // DOTween's quaternion plugin: tweens euler angles from localRotation.eulerAngles
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 s = Vector3.zero, c = Vector3.zero;
            return Make(target, duration, () =>
            {
                s = target.localRotation.eulerAngles;
                if (mode == RotateMode.Fast)
                {
                    Vector3 ev = endValue;
                    if (ev.x > 360) ev.x = ev.x % 360;
                    if (ev.y > 360) ev.y = ev.y % 360;
                    if (ev.z > 360) ev.z = ev.z % 360;
                    c = ev - s;
                    c.x = Shortest(c.x); c.y = Shortest(c.y); c.z = Shortest(c.z);
                }
                else c = endValue;
            }, (t, p, li) =>
            {
                Vector3 st = t.Incremental(li) ? s + c * li : s;
                float e = t.E(p);
                Vector3 d = new Vector3(c.x * e, c.y * e, c.z * e);
                if (mode == RotateMode.LocalAxisAdd) target.localRotation = Quaternion.Euler(st) * Quaternion.Euler(d);
                else target.localRotation = Quaternion.Euler(new Vector3(st.x + d.x, st.y + d.y, st.z + d.z));
            });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            if (duration <= 0) return null;
            // DOTween.Shake: waypoints around the start, each segment eased on its own, the last one back at the start
            float magnitude = strength;
            int n = (int)(vibrato * duration);
            if (n < 2) n = 2;
            float decay = magnitude / n;
            float[] durations = Durations(n, duration, fadeOut);
            float ang = UnityEngine.Random.Range(0f, 360f);
            Vector3[] tos = new Vector3[n];
            for (int i = 0; i < n - 1; i++)
            {
                if (i > 0) ang = ang - 180 + UnityEngine.Random.Range(-randomness, randomness);
                Quaternion rnd = Quaternion.AngleAxis(UnityEngine.Random.Range(-randomness, randomness), Vector3.up);
                float rad = ang * Mathf.Deg2Rad;
                tos[i] = rnd * new Vector3(magnitude * (float)Math.Cos(rad), magnitude * (float)Math.Sin(rad), 0);
                if (fadeOut) magnitude -= decay;
            }
            tos[n - 1] = Vector3.zero;
            return Waypoints(target, () => target.localPosition, v => target.localPosition = v, tos, durations, snapping);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            if (duration <= 0) return null;
            // DOTween.Punch: towards the punch, back past the start by the elasticity, decaying, ending at the start
            elasticity = elasticity > 1 ? 1 : elasticity < 0 ? 0 : elasticity;
            float strength = punch.magnitude;
            int n = (int)(vibrato * duration);
            if (n < 2) n = 2;
            float decay = strength / n;
            float[] durations = Durations(n, duration, true);
            Vector3[] tos = new Vector3[n];
            for (int i = 0; i < n - 1; i++)
            {
                if (i == 0) tos[i] = punch;
                else if (i % 2 != 0) tos[i] = -ClampMagnitude(punch, strength * elasticity);
                else tos[i] = ClampMagnitude(punch, strength);
                strength -= decay;
            }
            tos[n - 1] = Vector3.zero;
            return Waypoints(target, () => target.localScale, v => target.localScale = v, tos, durations, false);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            float s = 0, c = 0;
            return Make(target, duration, () => { s = target.orthographicSize; c = endValue - s; }, (t, p, li) =>
            {
                float st = t.Incremental(li) ? s + c * li : s;
                target.orthographicSize = st + c * t.E(p);
            });
        }

        /// <summary>
        /// This stub makes no HasProperty check and reads the start colour from the property
        /// anyway. DOTween instead returns null without a tween when the material lacks the
        /// property.
        /// </summary>
        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            Color s = default, c = default;
            return Make(target, duration, () => { s = target.GetColor(property); c = endValue - s; }, (t, p, li) =>
            {
                Color st = t.Incremental(li) ? s + c * li : s;
                float e = t.E(p);
                target.SetColor(property, new Color(st.r + c.r * e, st.g + c.g * e, st.b + c.b * e, st.a + c.a * e));
            });
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        public static int DOKill(this Material target, bool complete = false) { return DOTween.Kill(target, complete); }

        internal static Tweener Make(object target, float duration, Action start, Action<ValueTweener, float, int> apply)
        {
            return DOTween.Add(new ValueTweener(target, duration, start, apply));
        }

        // DOTween's ToAlpha: only the alpha moves, the rest of the colour is read at every step
        internal static Tweener Fade(object target, float duration, Func<Color> get, Action<Color> set, float endValue)
        {
            float s = 0, c = 0;
            return Make(target, duration, () => { s = get().a; c = endValue - s; }, (t, p, li) =>
            {
                float st = t.Incremental(li) ? s + c * li : s;
                Color v = get();
                v.a = st + c * t.E(p);
                set(v);
            });
        }

        static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, bool snapping)
        {
            Vector3 s = Vector3.zero, c = Vector3.zero;
            return Make(target, duration, () => { s = get(); c = endValue - s; }, (t, p, li) =>
            {
                Vector3 st = t.Incremental(li) ? s + c * li : s;
                float e = t.E(p);
                set(Snap(new Vector3(st.x + c.x * e, st.y + c.y * e, st.z + c.z * e), snapping));
            });
        }

        // DOTween's Vector3Array plugin with relative waypoints (shake, punch)
        static Tweener Waypoints(object target, Func<Vector3> get, Action<Vector3> set, Vector3[] tos, float[] durations, bool snapping)
        {
            float total = 0;
            foreach (float d in durations) total += d;
            Vector3[] starts = new Vector3[tos.Length], changes = new Vector3[tos.Length];
            return Make(target, total, () =>
            {
                Vector3 prev = get(), origin = prev;
                for (int i = 0; i < tos.Length; i++)
                {
                    Vector3 end = origin + tos[i];
                    starts[i] = prev;
                    changes[i] = end - prev;
                    prev = end;
                }
            }, (t, p, li) =>
            {
                int last = tos.Length - 1;
                Vector3 inc = t.Incremental(li) ? (starts[last] + changes[last] - starts[0]) * li : Vector3.zero;
                int index = last;
                float count = 0, before = 0;
                for (int i = 0; i < durations.Length; i++)
                {
                    count += durations[i];
                    if (p > count) { before += durations[i]; continue; }
                    index = i;
                    break;
                }
                float segment = Math.Min(p - before, durations[index]);
                float e = Eases.Evaluate(t.ease, segment, durations[index], t.overshoot);
                Vector3 st = starts[index], ch = changes[index];
                set(Snap(new Vector3(st.x + inc.x + ch.x * e, st.y + inc.y + ch.y * e, st.z + inc.z + ch.z * e), snapping));
            });
        }

        static float[] Durations(int n, float duration, bool growing)
        {
            float[] d = new float[n];
            float sum = 0;
            for (int i = 0; i < n; i++)
            {
                float perc = (i + 1) / (float)n;
                d[i] = growing ? duration * perc : duration / n;
                sum += d[i];
            }
            float mult = duration / sum;
            for (int i = 0; i < n; i++) d[i] = d[i] * mult;
            return d;
        }

        static float Shortest(float change)
        {
            float abs = change > 0 ? change : -change;
            if (abs > 180) return change > 0 ? -(360 - abs) : 360 - abs;
            return change;
        }

        static Vector3 ClampMagnitude(Vector3 v, float max)
        {
            return v.sqrMagnitude > max * max ? v.normalized * max : v;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }
    }

    /// <summary>
    /// Only DOFade exists for SpriteRenderer in this stub. DOTween's sprite module also has DOColor
    /// and DOGradientColor.
    /// </summary>
    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, duration, () => target.color, c => target.color = c, endValue);
        }
    }

    /// <summary>
    /// Only Image.DOFade exists in this stub. DOTween's UI module also tweens CanvasGroup alpha,
    /// Image colour and fill amount, and Text colour.
    /// </summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, duration, () => target.color, c => target.color = c, endValue);
        }
    }
}
