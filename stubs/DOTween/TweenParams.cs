// Stands in for DOTween (DG.Tweening.TweenParams): settings kept once and given to tweens with SetAs.
namespace DG.Tweening
{
    public class TweenParams
    {
        Ease? ease;
        float overshoot = 1.70158f;
        float delay;
        int loops = 1;
        LoopType loopType = LoopType.Restart;

        public TweenParams SetEase(Ease ease, float? overshoot = null)
        {
            this.ease = ease;
            if (overshoot.HasValue) this.overshoot = overshoot.Value;
            return this;
        }

        public TweenParams SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public TweenParams SetLoops(int loops, LoopType? loopType = null)
        {
            this.loops = loops;
            if (loopType.HasValue) this.loopType = loopType.Value;
            return this;
        }

        /// <summary>
        /// Only ease, delay and loops are carried; DOTween's TweenParams also hands over ids,
        /// targets, update types and callbacks.
        /// </summary>
        internal void ApplyTo(Tween t)
        {
            if (ease.HasValue) t.SetEase(ease.Value, overshoot);
            t.SetDelay(delay);
            t.SetLoops(loops, loopType);
        }
    }
}
