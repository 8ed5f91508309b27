// Stand-in for DOTween (DG.Tweening): tweens and sequences that move transform values over game time
// and call OnComplete when done. The host advances them once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, Linear, InQuint }

    public enum LogBehaviour { ErrorsOnly }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        public static Sequence Sequence() { return Start(new Sequence()); }

        internal static T Start<T>(T tween) where T : Tween
        {
            running.Add(tween);
            return tween;
        }

        internal static void Adopt(Tween tween) { running.Remove(tween); }

        internal static void Update(float dt)
        {
            foreach (var t in running.ToArray())
            {
                if (!running.Contains(t)) continue;
                t.elapsed += dt;
                if (t.Goto(t.elapsed - t.delay))
                {
                    running.Remove(t);
                    try { t.onComplete?.Invoke(); }
                    catch (Exception e) { Host.Report(e); }
                }
            }
        }

        internal static void KillAll() { running.Clear(); }
    }

    public abstract class Tween
    {
        internal float delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal abstract float Duration { get; }

        // Moves to that time after the delay; true once the end is reached.
        internal abstract bool Goto(float time);

        internal static float Eased(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuint: return t * t * t * t * t;
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 end;
        readonly float duration;
        readonly UnityEngine.Object target;
        Vector3 from;
        bool begun;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
        }

        internal override float Duration { get { return duration; } }

        internal override bool Goto(float time)
        {
            if (time < 0f) return false;
            if (!target) return true;
            if (!begun) { begun = true; from = getter(); }
            float t = duration <= 0f ? 1f : Math.Min(time / duration, 1f);
            setter(Vector3.Lerp(from, end, Eased(ease, t)));
            return t >= 1f;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastStart;

        internal Sequence() { ease = Ease.Linear; }

        internal override float Duration
        {
            get
            {
                float d = 0f;
                foreach (var i in items) d = Math.Max(d, i.at + i.tween.delay + i.tween.Duration);
                return d;
            }
        }

        internal void Add(Tween tween, bool join)
        {
            DOTween.Adopt(tween);
            float at = join ? lastStart : Duration;
            lastStart = at;
            items.Add((at, tween));
        }

        internal override bool Goto(float time)
        {
            if (time < 0f) return false;
            float total = Duration;
            float t = total <= 0f ? 1f : Math.Min(time / total, 1f);
            float local = Eased(ease, t) * total;
            foreach (var i in items)
                if (local >= i.at + i.tween.delay) i.tween.Goto(local - i.at - i.tween.delay);
            return t >= 1f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween { return t; }
        public static Sequence Append(this Sequence s, Tween t) { s.Add(t, false); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(t, true); return s; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Start(new Tweener(target, () => target.position, v => target.position = v, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.Start(new Tweener(target, () => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            Vector3 end = target.localPosition;
            end.x = endValue;
            return DOTween.Start(new Tweener(target, () => target.localPosition, v => target.localPosition = v, end, duration));
        }
    }
}
