// Stand-in for DOTween (DG.Tweening), the tweening library the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InOutSine, InOutBounce }

    public enum LoopType { Restart, Yoyo }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool paused, dead, started;
        internal float delay, duration, elapsed;
        internal int loops = 1, done;
        internal LoopType loopType;
        internal Ease ease;
        internal TweenCallback onComplete;

        internal abstract void Begin();
        internal abstract void Apply(float k);

        internal bool Step(float dt)
        {
            if (dead || target == null)
                return false;
            if (paused)
                return true;
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0)
                    return true;
                dt = -delay;
                delay = 0;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += dt;
            while (duration > 0 && elapsed >= duration && (loops < 0 || done + 1 < loops))
            {
                elapsed -= duration;
                done++;
            }
            if (duration > 0 && elapsed < duration)
            {
                Apply(Curve(elapsed / duration));
                return true;
            }
            Apply(Curve(1));
            dead = true;
            if (onComplete != null)
            {
                try { onComplete(); }
                catch (Exception e) { Host.Log(e); }
            }
            return false;
        }

        float Curve(float p)
        {
            if (loopType == LoopType.Yoyo && done % 2 == 1)
                p = 1 - p;
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InOutSine: return (1 - MathF.Cos(MathF.PI * p)) / 2;
                case Ease.InOutBounce: return p < 0.5f ? (1 - OutBounce(1 - 2 * p)) / 2 : (1 + OutBounce(2 * p - 1)) / 2;
                default: return 1 - (1 - p) * (1 - p);
            }
        }

        static float OutBounce(float p)
        {
            const float n = 7.5625f, d = 2.75f;
            if (p < 1 / d) return n * p * p;
            if (p < 2 / d) { p -= 1.5f / d; return n * p * p + 0.75f; }
            if (p < 2.5f / d) { p -= 2.25f / d; return n * p * p + 0.9375f; }
            p -= 2.625f / d;
            return n * p * p + 0.984375f;
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Func<Vector3, Vector3, float, Vector3> eval;
        internal Vector3 start, end;

        internal Tweener(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, Func<Vector3, Vector3, float, Vector3> eval)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.end = end;
            this.duration = duration;
            this.eval = eval ?? ((a, b, k) => a + (b - a) * k);
        }

        internal void Flip()
        {
            start = end;
            end = get();
            set(start);
            started = true;
        }

        internal override void Begin() => start = get();

        internal override void Apply(float k) => set(eval(start, end, k));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T From<T>(this T t) where T : Tweener { t.Flip(); return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, Func<Vector3, Vector3, float, Vector3> eval = null)
        {
            var t = new Tweener(target, get, set, end, duration, eval);
            TweenDriver.Add(t);
            return t;
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
            => To(t, () => t.position, v => t.position = v, end, duration);

        public static Tweener DOMoveY(this Transform t, float end, float duration)
            => To(t, () => new Vector3(0, t.position.y, 0), v => { var p = t.position; p.y = v.y; t.position = p; }, new Vector3(0, end, 0), duration);

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
            => To(t, () => t.localPosition, v => t.localPosition = v, end, duration);

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
            => To(t, () => t.localScale, v => t.localScale = v, end, duration);

        /// <summary>
        /// This stub ignores snapping, whereas DOTween rounds the tweened values to whole numbers
        /// when it is true.
        /// </summary>
        public static Tweener DOJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration, bool snapping = false)
            => To(t, () => t.position, v => t.position = v, end, duration, (a, b, k) =>
                {
                    float f = k * numJumps % 1;
                    return a + (b - a) * k + new Vector3(0, 4 * jumpPower * f * (1 - f), 0);
                });

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            var tween = To(t, () => t.localScale, v => t.localScale = v, t.localScale, duration, (a, b, k) =>
            {
                float s = MathF.Sin(k * MathF.PI * 2 * vibrato) * (1 - k);
                if (s < 0)
                    s *= Math.Clamp(elasticity, 0, 1);
                return a + punch * s;
            });
            tween.ease = Ease.Linear;
            return tween;
        }

        public static Tweener DOFade(this Graphic g, float end, float duration)
            => To(g, () => new Vector3(g.color.a, 0, 0), v => { var c = g.color; c.a = v.x; g.color = c; }, new Vector3(end, 0, 0), duration);

        public static int DOKill(this Transform t) => TweenDriver.Each(t, tw => tw.dead = true);

        public static int DOPause(this Transform t) => TweenDriver.Each(t, tw => tw.paused = true);

        public static int DOPlay(this Transform t) => TweenDriver.Each(t, tw => tw.paused = false);
    }

    class TweenDriver : MonoBehaviour
    {
        static TweenDriver driver;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                driver = go.AddComponent<TweenDriver>();
            }
            tweens.Add(t);
        }

        internal static int Each(UnityEngine.Object target, Action<Tween> act)
        {
            int n = 0;
            foreach (var t in tweens)
                if (!t.dead && ReferenceEquals(t.target, target))
                {
                    act(t);
                    n++;
                }
            return n;
        }

        void Update()
        {
            foreach (var t in tweens.ToArray())
                if (!t.Step(Time.deltaTime))
                    t.dead = true;
            tweens.RemoveAll(t => t.dead);
        }
    }
}
