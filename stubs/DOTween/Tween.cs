// Stands in for DOTween (DG.Tweening.Tween): what every tween and sequence shares: timing, loops, callbacks, play state.
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object target;
        public object id;
        public float timeScale = 1f;
        public TweenCallback onPlay;
        public TweenCallback onUpdate;
        public TweenCallback onStepComplete;
        public TweenCallback onComplete;
        public TweenCallback onKill;
        internal TweenCallback onStart;

        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal float easeOvershootOrAmplitude = 1.70158f;
        internal float easePeriod;
        internal bool isRelative;
        internal bool autoKill = true;
        internal bool isIndependentUpdate;

        internal bool active = true;      // false once killed
        internal bool isPlaying = true;   // tweens play as soon as they are made
        internal bool isComplete;
        internal bool startupDone;
        internal bool playedOnce;
        internal Sequence sequenceParent;
        internal float elapsedDelay;
        internal float elapsed;           // time past the delay, all loops together
        internal int completedLoops;

        // Reads the start values (on the first frame that moves the tween past its delay).
        internal abstract void Startup();
        // Writes the values for a position inside one loop.
        internal abstract void ApplyAt(float loopPosition, int loopIndex, UpdateMode mode);

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        // One frame of a tween that plays on its own (not inside a sequence).
        internal void Update(float deltaTime)
        {
            if (!active || !isPlaying || isComplete) return;
            float dt = deltaTime * timeScale;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            GotoElapsed(elapsed + dt, UpdateMode.Update);
        }

        // Moves the tween to a time past its delay, firing OnStart, OnUpdate, OnStepComplete and OnComplete in that order.
        internal void GotoElapsed(float t, UpdateMode mode)
        {
            if (!active) return;
            if (t < 0f) t = 0f;
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            if (!playedOnce)
            {
                playedOnce = true;
                onStart?.Invoke();
                onPlay?.Invoke();
            }
            int previousLoops = completedLoops;
            bool complete = loops >= 0 && t >= FullDuration;
            float position;
            int loopIndex;
            if (complete)
            {
                t = FullDuration;
                completedLoops = loops;
                loopIndex = loops > 0 ? loops - 1 : 0;
                position = duration;
            }
            else if (duration <= 0f)
            {
                completedLoops = 0;
                loopIndex = 0;
                position = 0f;
            }
            else
            {
                completedLoops = (int)(t / duration);
                loopIndex = completedLoops;
                position = t - completedLoops * duration;
            }
            elapsed = t;
            ApplyAt(position, loopIndex, mode);
            if (!active) return;
            if (mode != UpdateMode.IgnoreOnUpdate) onUpdate?.Invoke();
            for (int i = previousLoops; i < completedLoops && active; i++) onStepComplete?.Invoke();
            if (complete && !isComplete && active)
            {
                isComplete = true;
                onComplete?.Invoke();
                if (autoKill && sequenceParent == null) DoKill();
            }
        }

        internal void DoKill()
        {
            if (!active) return;
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
            if (this is Sequence sequence) sequence.KillChildren();
            onKill?.Invoke();
        }

        // Back to the start of the first loop (start values kept), as Restart and sequence loops need.
        internal virtual void Rewind(bool includeDelay)
        {
            if (includeDelay) elapsedDelay = 0f;
            elapsed = 0f;
            completedLoops = 0;
            isComplete = false;
        }
    }
}
