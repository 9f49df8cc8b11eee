// Replacement for DOTween: DOTween, DOVirtual and the runner that advances tweens each engine frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        public static Sequence Sequence() => new Sequence();

        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.owner != null) continue;
                count++;
                if (complete) Guard(t, t.Finish);
                else t.killed = true;
            }
            return count;
        }

        internal static void Register(Tween t)
        {
            tweens.Add(t);
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                runner = go.AddComponent<DOTweenRunner>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
        }

        internal static void Unregister(Tween t) => tweens.Remove(t);

        // Runs an action of a tween; an exception is logged and kills that tween.
        internal static void Guard(Tween t, Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                t.killed = true;
                Debug.LogError("DOTween: exception in a tween callback: " + e);
            }
        }

        // One frame: every live top-level tween not created in this frame advances by its delta time.
        internal static void Step()
        {
            int now = Time.frameCount;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || t.owner != null || t.paused || t.createdAt == now) continue;
                double dt = t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                Guard(t, () => t.Advance(dt));
            }
            tweens.RemoveAll(t => t.killed || t.owner != null);
        }
    }

    internal sealed class DOTweenRunner : MonoBehaviour
    {
        void Update() => DOTween.Step();
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new Tweener(null, duration, null, f => onVirtualUpdate?.Invoke(from + (to - from) * f));
        }

        // Calls callback after delay seconds, on scaled time unless ignoreTimeScale.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = false)
        {
            Tweener t = new Tweener(null, delay, null, null);
            t.defaultEase = Ease.Linear;
            t.isIndependentUpdate = ignoreTimeScale;
            t.onComplete = callback;
            return t;
        }
    }
}
