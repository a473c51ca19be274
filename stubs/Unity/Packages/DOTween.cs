// Stand-in for DOTween (DG.Tweening): tweens that interpolate over the player's time, with ease, delay, loops, OnComplete, Kill and DOKill.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist here, while DOTween's Ease also has Linear, the In, Out and InOut
    /// families and more.
    /// </summary>
    public enum Ease { OutQuad, OutBounce }

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool useCurve;
        internal TweenCallback onComplete;
        internal bool killed;

        /// <summary>Moves the tween on by dt seconds; false once it has completed.</summary>
        internal abstract bool Advance(float dt);

        internal float Eased(float p)
        {
            // A curve's keys are not kept, so it reads as linear.
            if (useCurve) return p;
            switch (ease)
            {
                case Ease.OutQuad:
                    return -p * (p - 2f);
                case Ease.OutBounce:
                    if (p < 1f / 2.75f) return 7.5625f * p * p;
                    if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                    if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                    p -= 2.625f / 2.75f;
                    return 7.5625f * p * p + 0.984375f;
                default:
                    return p;
            }
        }
    }

    /// <summary>Tweens a value (up to three components) from what it is when the tween starts to an end.</summary>
    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Func<Vector3, Vector3> endFrom;
        readonly bool angles;
        float elapsed;
        bool started;
        Vector3 start;
        Vector3 change;

        internal Tweener(object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, Vector3> endFrom, bool angles = false)
        {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
            this.endFrom = endFrom;
            this.angles = angles;
            DOTween.Add(this);
        }

        float Change(float from, float to)
        {
            float d = to - from;
            if (!angles) return d;
            // Rotations take the shorter way round.
            d = (d % 360f + 360f) % 360f;
            return d > 180f ? d - 360f : d;
        }

        internal override bool Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return true;
            if (!started)
            {
                // The start value is read when the delay is over, as DOTween does.
                started = true;
                start = getter();
                Vector3 end = endFrom(start);
                change = new Vector3(Change(start.x, end.x), Change(start.y, end.y), Change(start.z, end.z));
            }
            float t = elapsed - delay;
            bool endless = loops < 0;
            int count = Math.Max(loops, 1);
            if (!endless && (duration <= 0f || t >= duration * count))
            {
                Set(count - 1, 1f);
                onComplete?.Invoke();
                return false;
            }
            if (duration <= 0f)
            {
                Set(0, 1f);
                return true;
            }
            int cycle = (int)(t / duration);
            Set(cycle, t / duration - cycle);
            return true;
        }

        void Set(int cycle, float p)
        {
            float f;
            switch (loopType)
            {
                case LoopType.Yoyo:
                    f = Eased(cycle % 2 == 1 ? 1f - p : p);
                    break;
                case LoopType.Incremental:
                    f = cycle + Eased(p);
                    break;
                default:
                    f = Eased(p);
                    break;
            }
            setter(start + change * f);
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            // PlayerLoop.Reset drops every OnFrame handler, so hook in again each time.
            PlayerLoop.OnFrame -= Update;
            PlayerLoop.OnFrame += Update;
            tweens.Add(tween);
        }

        static void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.killed) continue;
                // A destroyed target ends its tweens quietly.
                if (tween.target is UnityEngine.Object o && o == null) tween.killed = true;
                else if (!tween.Advance(Time.deltaTime)) tween.killed = true;
            }
            tweens.RemoveAll(t => t.killed);
        }

        /// <summary>Kills every tween of the target, without completing it; returns how many.</summary>
        public static int Kill(object targetOrId)
        {
            int count = 0;
            foreach (Tween tween in tweens)
            {
                // Only the target is compared, by reference; DOTween.Kill also matches a tween by
                // its id and takes an optional complete flag, which this stub does not offer.
                if (tween.killed || !ReferenceEquals(tween.target, targetOrId)) continue;
                tween.killed = true;
                count++;
            }
            return count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            t.useCurve = false;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.useCurve = true;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>loops -1 repeats for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target) => DOTween.Kill(target);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => new Tweener(target, duration, () => target.position, v => target.position = v, s => endValue);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
            => new Tweener(target, duration, () => target.position, v => { Vector3 p = target.position; target.position = new Vector3(p.x, v.y, p.z); }, s => new Vector3(s.x, endValue, s.z));

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => new Tweener(target, duration, () => target.localPosition, v => target.localPosition = v, s => endValue);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
            => new Tweener(target, duration, () => target.localPosition, v => { Vector3 p = target.localPosition; target.localPosition = new Vector3(p.x, v.y, p.z); }, s => new Vector3(s.x, endValue, s.z));

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
            => new Tweener(target, duration, () => target.eulerAngles, v => target.eulerAngles = v, s => endValue, true);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
            => new Tweener(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, s => endValue, true);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => new Tweener(target, duration, () => target.localScale, v => target.localScale = v, s => new Vector3(endValue, endValue, endValue));
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => new Tweener(target, duration, () => new Vector3(target.fillAmount, 0f, 0f), v => target.fillAmount = v.x, s => new Vector3(endValue, 0f, 0f));

        public static Tweener DOValue(this Slider target, float endValue, float duration)
            => new Tweener(target, duration, () => new Vector3(target.value, 0f, 0f), v => target.value = v.x, s => new Vector3(endValue, 0f, 0f));
    }
}
