// Stands in for DOTween (DG.Tweening.DOTween): makes tweens and sequences and plays them on the frames that pass.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent component;

        // Called once a frame by DOTweenComponent: moves every tween that plays on its own.
        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            if (tweens.Count == 0) return;
            var playing = tweens.ToArray();
            foreach (var tween in playing)
            {
                if (!tween.active || tween.sequenceParent != null) continue;
                try
                {
                    tween.Update(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
                catch (Exception e)
                {
                    // safe mode: a tween whose target is gone (or whose callback throws) is killed, the others play on
                    Debug.LogWarning("DOTween: a tween was killed after an error in its update: " + e.Message);
                    tween.DoKill();
                }
            }
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (component == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                component = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static TweenerCore<T, T, TOptions> Make<T, TOptions>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, T> add, Func<T, T, float, TOptions, T> lerp) where TOptions : struct
        {
            return Add(new TweenerCore<T, T, TOptions>(getter, setter, endValue, duration, v => v, add, lerp));
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make<float, FloatOptions>(getter, setter, endValue, duration, (a, b) => a + b, Values.Lerp);
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make<int, NoOptions>(getter, setter, endValue, duration, (a, b) => a + b,
                (a, b, t, o) => (int)Math.Round(a + (b - a) * (double)t));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make<Vector2, VectorOptions>(getter, setter, endValue, duration, (a, b) => a + b, Values.Lerp);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make<Vector3, VectorOptions>(getter, setter, endValue, duration, (a, b) => a + b, Values.Lerp);
        }

        public static TweenerCore<Color, Color, NoOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make<Color, NoOptions>(getter, setter, endValue, duration, Values.Add, Values.Lerp);
        }

        // Tweens only the alpha of a colour.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return To(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration);
        }

        // Shakes a vector around the value it has when the shake starts, and ends back on it.
        public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, float strength = 3f,
            int vibrato = 10, float randomness = 90f, bool ignoreZAxis = true, bool fadeOut = true)
        {
            return Shake(getter, setter, duration, new Vector3(strength, strength, strength), vibrato, randomness, ignoreZAxis, fadeOut);
        }

        public static Tweener Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter, float duration, Vector3 strength,
            int vibrato = 10, float randomness = 90f, bool ignoreZAxis = true, bool fadeOut = true)
        {
            // The randomness argument goes nowhere in this stub, so each shake is shaped only by
            // strength, vibrato, ignoreZAxis and fadeOut, unlike DOTween, where randomness varies
            // the direction of every shake step.
            var shake = new Shaker(strength, duration, vibrato, ignoreZAxis, fadeOut);
            var tween = Make<Vector3, NoOptions>(getter, setter, Vector3.zero, duration, null, shake.At);
            tween.easeType = Ease.Linear;
            return tween;
        }

        /// <summary>
        /// Returns true only for a tween that is also playing and not complete, unlike DOTween,
        /// whose IsTweening by default counts any active tween, paused ones included, and checks
        /// playing only when its alsoCheckIfIsPlaying flag is set; this stub has no such flag.
        /// </summary>
        public static bool IsTweening(object targetOrId)
        {
            foreach (var tween in tweens)
                if (tween.active && tween.isPlaying && !tween.isComplete && (Equals(tween.target, targetOrId) || Equals(tween.id, targetOrId)))
                    return true;
            return false;
        }

        public static List<Tween> PlayingTweens()
        {
            return Select(true);
        }

        public static List<Tween> PausedTweens()
        {
            return Select(false);
        }

        static List<Tween> Select(bool playing)
        {
            List<Tween> list = null;
            foreach (var tween in tweens)
                if (tween.active && !tween.isComplete && tween.isPlaying == playing)
                    (list ?? (list = new List<Tween>())).Add(tween);
            return list;
        }

        internal static int Kill(object targetOrId, bool complete = false)
        {
            int killed = 0;
            foreach (var tween in tweens.ToArray())
            {
                if (!tween.active || !(Equals(tween.target, targetOrId) || Equals(tween.id, targetOrId))) continue;
                tween.Kill(complete);
                killed++;
            }
            return killed;
        }

        internal static int TogglePause(object targetOrId)
        {
            int toggled = 0;
            foreach (var tween in tweens)
            {
                if (!tween.active || !(Equals(tween.target, targetOrId) || Equals(tween.id, targetOrId))) continue;
                tween.TogglePause();
                toggled++;
            }
            return toggled;
        }
    }
}
