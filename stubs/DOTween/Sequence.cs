// Stands in for DOTween (DG.Tweening.Sequence): tweens and callbacks placed on one timeline and played in order.
using System.Collections.Generic;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        float lastTweenAt;
        int currentLoop;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void AddTween(Tween tween, float at)
        {
            // Only a killed tween and the sequence itself are refused here; DOTween also refuses a
            // tween already nested in a sequence, and any addition once the sequence has started.
            if (tween == null || !tween.active || tween == this) return;
            DOTween.Remove(tween);
            tween.sequenceParent = this;
            tween.isPlaying = true;
            items.Add(new Item { at = at, tween = tween });
            lastTweenAt = at;
            float end = at + tween.delay + (tween.loops < 0 ? tween.duration : tween.FullDuration);
            if (end > duration) duration = end;
        }

        internal void AddCallback(TweenCallback callback, float at)
        {
            if (callback == null) return;
            items.Add(new Item { at = at, callback = callback });
            if (at > duration) duration = at;
        }

        internal void AddInterval(float interval)
        {
            if (interval > 0f) duration += interval;
        }

        internal float LastTweenPosition => lastTweenAt;

        // Moves everything placed so far later by the given time (PrependInterval).
        internal void ShiftAll(float by)
        {
            foreach (var item in items) item.at += by;
            lastTweenAt += by;
            duration += by;
        }

        internal override void Startup() { }

        /// <summary>
        /// Each loop replays forward from the start whatever loopType is set; DOTween plays every
        /// second loop of a Yoyo sequence backwards.
        /// </summary>
        internal override void ApplyAt(float loopPosition, int loopIndex, UpdateMode mode)
        {
            if (loopIndex > currentLoop)
            {
                // finish the loop that ended, then start the next one from its beginning
                ApplyItems(duration, mode);
                currentLoop = loopIndex;
                ResetItems();
            }
            float time = loopPosition;
            if (easeType != Ease.Linear && duration > 0f)
                time = EaseManager.Evaluate(easeType, loopPosition, duration, easeOvershootOrAmplitude, easePeriod) * duration;
            ApplyItems(time, mode);
        }

        void ApplyItems(float time, UpdateMode mode)
        {
            for (int i = 0; i < items.Count && active; i++)
            {
                var item = items[i];
                if (item.callback != null)
                {
                    if (!item.fired && time >= item.at)
                    {
                        item.fired = true;
                        item.callback();
                    }
                    continue;
                }
                var tween = item.tween;
                if (!tween.active || tween.isComplete) continue;
                float local = time - item.at - tween.delay;
                if (local < 0f) continue;
                float end = tween.loops < 0 ? tween.duration : tween.FullDuration;
                tween.GotoElapsed(local < end ? local : end, mode);
            }
        }

        void ResetItems()
        {
            foreach (var item in items)
            {
                item.fired = false;
                item.tween?.Rewind(true);
            }
        }

        internal override void Rewind(bool includeDelay)
        {
            base.Rewind(includeDelay);
            currentLoop = 0;
            ResetItems();
        }

        internal void KillChildren()
        {
            foreach (var item in items)
                if (item.tween != null && item.tween.active)
                {
                    item.tween.active = false;
                    item.tween.onKill?.Invoke();
                }
        }
    }
}
