// Stands in for DOTween (DG.Tweening.TweenExtensions): playing, pausing, completing, killing and asking about a tween.
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    /// <summary>
    /// Nothing here checks sequenceParent, so a nested tween can be controlled on its own; DOTween
    /// ignores such calls on a nested tween and logs a warning.
    /// </summary>
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.isPlaying = false;
            return t;
        }

        public static void TogglePause(this Tween t)
        {
            if (t != null && t.active) t.isPlaying = !t.isPlaying;
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active) return;
            t.Rewind(includeDelay);
            if (t.startupDone) t.ApplyAt(0f, 0, UpdateMode.Goto);
            t.isPlaying = true;
        }

        // Jumps to a time past the delay (loops counted) and plays on from there if asked.
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active) return;
            t.elapsedDelay = t.delay;
            t.isPlaying = andPlay;
            if (to < t.elapsed && t.isComplete) t.isComplete = false;
            t.GotoElapsed(to, UpdateMode.Goto);
        }

        public static void Complete(this Tween t)
        {
            // The parameterless call passes true here; DOTween's passes false.
            Complete(t, true);
        }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.isComplete || t.loops < 0) return;
            t.elapsedDelay = t.delay;
            if (withCallbacks)
            {
                t.GotoElapsed(t.FullDuration, UpdateMode.Goto);
                return;
            }
            // False here silences the tween's own OnUpdate, OnStepComplete and OnComplete during
            // the jump, yet a sequence's inserted callbacks still fire; DOTween's false skips just
            // those inserted callbacks.
            var onComplete = t.onComplete;
            var onUpdate = t.onUpdate;
            var onStepComplete = t.onStepComplete;
            t.onComplete = t.onUpdate = t.onStepComplete = null;
            t.GotoElapsed(t.FullDuration, UpdateMode.Goto);
            t.onComplete = onComplete;
            t.onUpdate = onUpdate;
            t.onStepComplete = onStepComplete;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) Complete(t);
            t.DoKill();
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying && !t.isComplete;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.isComplete;
        }

        public static int Loops(this Tween t)
        {
            return t == null ? 0 : t.loops;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0f;
            if (!includeLoops) return t.duration;
            return t.loops < 0 ? float.PositiveInfinity : t.FullDuration;
        }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0f;
            if (includeLoops) return t.elapsed;
            return t.duration <= 0f ? 0f : t.elapsed - t.completedLoops * t.duration + (t.isComplete ? t.duration : 0f);
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0f;
            if (includeLoops)
            {
                if (t.loops < 0) return ElapsedPercentage(t, false);
                float full = t.FullDuration;
                return full <= 0f ? (t.isComplete ? 1f : 0f) : t.elapsed / full;
            }
            return t.duration <= 0f ? (t.isComplete ? 1f : 0f) : Elapsed(t, false) / t.duration;
        }

        public static void Restart(this Tween t, bool includeDelay, float changeDelayTo)
        {
            if (t == null || !t.active) return;
            if (changeDelayTo >= 0f) t.delay = changeDelayTo;
            Restart(t, includeDelay);
        }
    }
}
