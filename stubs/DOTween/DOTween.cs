// Small working replacement for DOTween (namespace DG.Tweening): tweens and sequences that really
// run on the engine stand-in's frames, with the eases, loops, delays and callbacks the game uses.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutCirc }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum LogBehaviour { ErrorsOnly }

    public delegate void TweenCallback();

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        /// <summary>
        /// This stub ignores all of its arguments, whereas DOTween's Init applies the recycling,
        /// safe mode and log settings it is given.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            new Tweener(null, duration, relative =>
            {
                Vector3 start = getter(), end = relative ? start + endValue : endValue;
                return p => setter(Tween.Lerp(start, end, p));
            });

        public static Sequence Sequence() => new Sequence();

        // Called by the engine once a frame: a tween starts on the frame after it is made.
        internal static void Update()
        {
            foreach (Tween t in active.ToList())
            {
                if (t.made == Engine.frameCount || !active.Contains(t)) continue;
                if (t.Gone)
                {
                    active.Remove(t);
                    continue;
                }
                try
                {
                    t.frames++;
                    // Time advances a fixed 0.02 seconds per frame here, whatever the frame's real
                    // length; DOTween advances tweens by Time.deltaTime.
                    t.Goto((float)(t.frames * 0.02));
                    if (!t.done) continue;
                    active.Remove(t);
                    t.onComplete?.Invoke();
                }
                catch (Exception e)
                {
                    active.Remove(t);
                    Console.Error.WriteLine(e);
                }
            }
        }
    }

    public abstract class Tween
    {
        internal float delay, duration, pos;
        internal int loops = 1, loop, frames, made = Engine.frameCount;
        internal LoopType loopType;
        /// <summary>
        /// Starts as Linear, the enum's first value, whereas DOTween's default ease is OutQuad.
        /// </summary>
        internal Ease ease;
        internal bool relative, started, done;
        internal TweenCallback onComplete;

        internal Tween() { DOTween.active.Add(this); }

        internal float Full => delay + duration * Math.Max(loops, 1);
        internal abstract bool Gone { get; }
        internal virtual void Startup() { }
        internal abstract void Render(float from, float to);

        bool Forward(int k) => loopType == LoopType.Restart || k % 2 == 0;

        // Moves the tween to time t since it was started, delay included.
        internal void Goto(float t)
        {
            t -= delay;
            if (t < 0) return;
            if (!started)
            {
                started = true;
                Startup();
            }
            int k = 0;
            float p = duration;
            if (duration <= 0) done = true;
            else
            {
                k = (int)(t / duration);
                p = t - k * duration;
                if (loops >= 0 && k >= loops)
                {
                    k = loops - 1;
                    p = duration;
                    done = true;
                }
            }
            while (loop < k)
            {
                float end = Forward(loop) ? duration : 0;
                Render(pos, end);
                pos = end;
                loop++;
                if (loopType == LoopType.Restart)
                {
                    Render(duration, 0);
                    pos = 0;
                }
            }
            float target = Forward(loop) ? p : duration - p;
            Render(pos, target);
            pos = target;
        }

        internal static float Lerp(float a, float b, float p) => p >= 1 ? b : a + (b - a) * p;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) => new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));
    }

    public class Tweener : Tween
    {
        readonly GameObject target;
        readonly Func<bool, Action<float>> begin;
        Action<float> apply;

        // begin takes the start value when the tween starts and gives back what sets it at an eased p.
        internal Tweener(GameObject target, float duration, Func<bool, Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override bool Gone => target is not null && target == null;
        internal override void Startup() => apply = begin(relative);

        internal override void Render(float from, float to)
        {
            float p = duration > 0 ? to / duration : 1;
            apply(p >= 1 ? 1 : ease switch
            {
                Ease.InSine => 1 - (float)Math.Cos(p * Math.PI / 2),
                Ease.OutSine => (float)Math.Sin(p * Math.PI / 2),
                Ease.InOutSine => -((float)Math.Cos(Math.PI * p) - 1) / 2,
                Ease.OutCirc => (float)Math.Sqrt(1 - (p - 1) * (p - 1)),
                _ => p
            });
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastAt;

        internal override bool Gone => items.Any(i => i.tween.Gone);

        public float Duration() => duration;

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            items.Add((atPosition, t));
            lastAt = atPosition;
            duration = Math.Max(duration, atPosition + t.Full);
            return this;
        }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastAt, t);

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        // Plays the nested tweens that the stretch from..to crosses, in time order (backwards in reverse).
        internal override void Render(float from, float to)
        {
            // This stub never applies a sequence's own ease, whereas DOTween eases the whole
            // sequence timeline.
            var ordered = items.OrderBy(i => i.at).ToList();
            if (to >= from)
            {
                foreach (var (at, t) in ordered)
                    if (at <= to && at + t.Full >= from) t.Goto(Math.Min(to - at, t.Full));
            }
            else
            {
                ordered.Reverse();
                foreach (var (at, t) in ordered)
                    if (at <= from && at + t.Full >= to) t.Goto(Math.Max(to - at, 0));
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Two scripts import this namespace; nothing in it is called.
    public struct VectorOptions { }
}
