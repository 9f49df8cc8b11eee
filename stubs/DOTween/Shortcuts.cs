// Replacement for DOTween: the shortcut tweens on engine objects (transform, UI, material, audio, camera).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = target.localScale,
                f => target.localScale = from + (endValue - from) * f);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.localScale.x, f =>
            {
                Vector3 s = target.localScale;
                s.x = from + (endValue - from) * f;
                target.localScale = s;
            });
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.localPosition.z, f =>
            {
                Vector3 p = target.localPosition;
                p.z = from + (endValue - from) * f;
                target.localPosition = p;
            });
        }

        // Moves localPosition through max(2, vibrato * duration) random points around its start, each at most
        // strength away (shrinking to 0 if fadeOut), and back to the start at the end. randomness (0..180) is how
        // far each direction may turn away from the reverse of the previous one.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato,
            float randomness, bool snapping, bool fadeOut)
        {
            // In DOTween, strength, vibrato, randomness, snapping and fadeOut default to 1, 10,
            // 90, false and true; here every argument must be passed.
            Vector3 origin = Vector3.zero;
            Vector3[] points = null;
            Tweener t = new Tweener(target, duration, () =>
            {
                origin = target.localPosition;
                points = ShakePoints(duration, strength, vibrato, randomness, fadeOut);
            }, f =>
            {
                int segments = points.Length - 1;
                float p = Mathf.Clamp01(f) * segments;
                int i = Mathf.Min((int)p, segments - 1);
                Vector3 pos = origin + points[i] + (points[i + 1] - points[i]) * (p - i);
                if (snapping) pos = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
                target.localPosition = pos;
            });
            t.defaultEase = Ease.Linear;
            return t;
        }

        static Vector3[] ShakePoints(float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            int count = Mathf.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[count + 1];
            Vector3 dir = RandomDirection();
            float turn = Mathf.Clamp(randomness, 0f, 180f) / 180f;
            for (int i = 1; i < count; i++)
            {
                if (i > 1)
                {
                    Vector3 r = RandomDirection();
                    dir = (-dir + (r + dir) * turn).normalized;
                    if (dir == Vector3.zero) dir = r;
                }
                float s = fadeOut ? strength * (1f - (i - 1f) / (count - 1f)) : strength;
                points[i] = dir * s;
            }
            return points;
        }

        static Vector3 RandomDirection()
        {
            while (true)
            {
                Vector3 v = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
                float m = v.sqrMagnitude;
                if (m > 0.0001f && m <= 1f) return v.normalized;
            }
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.color.a, f =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * f;
                target.color = c;
            });
        }

        public static Tweener DOPitch(this AudioSource target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.pitch,
                f => target.pitch = from + (endValue - from) * f);
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.fieldOfView,
                f => target.fieldOfView = from + (endValue - from) * f);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            Vector2 from = Vector2.zero;
            return new Tweener(target, duration, () => from = target.anchoredPosition, f =>
            {
                Vector2 p = from + (endValue - from) * f;
                if (snapping) p = new Vector2(Mathf.Round(p.x), Mathf.Round(p.y));
                target.anchoredPosition = p;
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.color.a, f =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * f;
                target.color = c;
            });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color from = default;
            return new Tweener(target, duration, () => from = target.color, f => target.color = new Color(
                from.r + (endValue.r - from.r) * f, from.g + (endValue.g - from.g) * f,
                from.b + (endValue.b - from.b) * f, from.a + (endValue.a - from.a) * f));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = target.alpha,
                f => target.alpha = from + (endValue - from) * f);
        }
    }
}
