// Stand-in for DOTween (DG.Tweening.DOTween): creates tweens and sequences; TweenManager advances them from the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Hooks the tween engine to the player loop (it also hooks itself on the first tween).</summary>
        public static void Init()
        {
            TweenManager.Hook();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2>(getter, setter, endValue, duration, Lerp.V2);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3>(getter, setter, endValue, duration, Lerp.V3);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color>(getter, setter, endValue, duration, Lerp.Col);
        }

        /// <summary>A tween of a plain value from startValue to endValue, handed to the setter each frame.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new TweenerCore<float>(null, setter, endValue, duration, (a, b, t) => a + (b - a) * t).WithStart(startValue);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    /// <summary>Holds the running top-level tweens and steps them once a frame, before Update.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> active = new List<Tween>();
        static bool hooked;

        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            PlayerLoopHost.BeforeUpdate += Update;
        }

        internal static void Add(Tween t)
        {
            Hook();
            active.Add(t);
        }

        internal static void Remove(Tween t)
        {
            active.Remove(t);
        }

        /// <summary>Kills the running tweens of a target and answers how many there were.</summary>
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in active.ToArray())
            {
                if (t.target == target && !t.killed)
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        /// <summary>One frame: every tween made before this frame moves by Time.deltaTime.</summary>
        internal static void Update()
        {
            float dt = Time.deltaTime;
            // Tweens made by callbacks during this step wait for the next frame.
            foreach (Tween t in active.ToArray())
            {
                if (t.parent == null)
                {
                    // Safe mode: a tween that throws (e.g. its target is missing) is killed
                    // with a warning, and the other tweens go on.
                    try { t.Step(dt); }
                    catch (Exception e)
                    {
                        t.killed = true;
                        Debug.LogWarning("DOTween: a tween failed and was killed: " + e.Message);
                    }
                }
            }
            active.RemoveAll(t => t.killed || t.parent != null);
        }
    }

    internal static class Lerp
    {
        internal static Vector2 V2(Vector2 a, Vector2 b, float t) { return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
        internal static Vector3 V3(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
        internal static Color Col(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
    }
}
