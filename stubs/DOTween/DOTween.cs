// Stand-in for DOTween (DG.Tweening): tweens that EngineLoop advances each step, with delay, completion and kill.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class Tween
    {
        internal static readonly List<Tween> all = new List<Tween>();

        readonly Action begin;
        readonly Action<float> apply;
        readonly float duration;
        Action complete;
        float delay, elapsed;
        bool started, done;

        Tween(Action begin, Action<float> apply, float duration)
        {
            this.begin = begin;
            this.apply = apply;
            this.duration = duration;
            all.Add(this);
        }

        /// <summary>The start value is taken when the delay has run out.</summary>
        internal static Tween Make<T>(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T from = default(T);
            return new Tween(() => from = getter(), t => setter(lerp(from, endValue, t)), duration);
        }

        public Tween SetDelay(float seconds) { delay = seconds; return this; }
        public Tween OnComplete(Action action) { complete = action; return this; }
        /// <summary>
        /// The flag is ignored in this stub. In DOTween, true makes the tween run on unscaled time,
        /// independent of Time.timeScale.
        /// </summary>
        public Tween SetUpdate(bool independentUpdate) { return this; }

        /// <summary>With complete, the end value is set and OnComplete called at once.</summary>
        public void Kill(bool complete = false)
        {
            if (done) return;
            if (complete) Finish();
            done = true;
        }

        void Finish()
        {
            if (!started)
            {
                started = true;
                begin();
            }
            apply(1);
            done = true;
            if (complete != null) complete();
        }

        void Advance(float dt)
        {
            if (done) return;
            if (!started)
            {
                delay -= dt;
                if (delay > 1e-5f) return;
                started = true;
                begin();
                dt = -delay;
            }
            elapsed += dt;
            if (elapsed >= duration - 1e-5f) Finish();
            else apply(elapsed / duration);
        }

        internal static void Step(float dt)
        {
            foreach (var tween in all.ToArray()) tween.Advance(dt);
            all.RemoveAll(t => t.done);
        }
    }

    public static class DOTween
    {
        public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Tween.Make(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOColor(this Image target, Color endValue, float duration)
        {
            return Tween.Make(() => target.color, c => target.color = c, endValue, duration, Color.Lerp);
        }

        public static Tween DOIntensity(this Light target, float endValue, float duration)
        {
            return DOTween.To(() => target.intensity, v => target.intensity = v, endValue, duration);
        }

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Tween.Make(() => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.Lerp);
        }
    }
}
