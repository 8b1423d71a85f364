// Stands in for DOTween (DG.Tweening.TweenSettingsExtensions): the chained settings, callbacks and sequence building.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.easeType = ease;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            if (t != null) { t.easeType = ease; t.easeOvershootOrAmplitude = overshoot; }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.startupDone) t.delay = delay < 0f ? 0f : delay;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return SetLoops(t, loops, t == null ? LoopType.Restart : t.loopType);
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            // Loops still change after the tween has started; DOTween ignores SetLoops from then
            // on.
            if (t == null) return t;
            t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && !t.startupDone) t.isRelative = isRelative;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        // Late and Fixed updates run on the frame update too; Manual is not driven here.
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (t != null) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null) t.target = target;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            if (t == null || tweenParams == null) return t;
            tweenParams.ApplyTo(t);
            return t;
        }

        public static Tweener SetOptions(this TweenerCore<Vector3, Vector3, VectorOptions> t, bool snapping)
        {
            if (t != null) t.plugOptions.snapping = snapping;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            // OnPlay fires here only once, together with OnStart; DOTween fires it again each time
            // the tween resumes from a pause.
            if (t != null) t.onPlay = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onUpdate = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStepComplete = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onKill = action;
            return t;
        }

        public static T From<T>(this T t) where T : Tweener
        {
            return From(t, false);
        }

        public static T From<T>(this T t, bool isRelative) where T : Tweener
        {
            if (t != null && t.active && !t.playedOnce) t.SetFrom(isRelative);
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null) s.AddTween(t, s.duration);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s != null) s.AddTween(t, s.LastTweenPosition);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null) s.AddTween(t, atPosition);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null) s.AddCallback(callback, s.duration);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null) s.AddCallback(callback, atPosition);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null) s.AddInterval(interval);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s != null && interval > 0f) s.ShiftAll(interval);
            return s;
        }
    }
}
