// Stands in for DOTween (DG.Tweening.Core.TweenerCore): a value tween through a getter and a setter.
using System;
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue;
        public T2 endValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;

        readonly Func<T1, T2> read;
        readonly Func<T2, T2, T2> add;
        readonly Func<T2, T2, float, TPlugOptions, T1> lerp;
        bool startValueGiven;
        bool isFrom;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> read, Func<T2, T2, T2> add, Func<T2, T2, float, TPlugOptions, T1> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration < 0f ? 0f : duration;
            this.read = read;
            this.add = add;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            T2 current = read(getter());
            if (isFrom)
            {
                // already placed at the from value by SetFrom
                return;
            }
            if (!startValueGiven) startValue = current;
            if (isRelative && add != null) endValue = add(startValue, endValue);
        }

        internal override void SetFrom(bool relative)
        {
            T2 current = read(getter());
            T2 from = relative && add != null ? add(current, endValue) : endValue;
            startValue = from;
            endValue = current;
            isFrom = true;
            startupDone = true;
            setter(lerp(startValue, endValue, 0f, plugOptions));
        }

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
        {
            // A value of another type is dropped silently here; DOTween logs an error for it.
            if (!(newStartValue is T2 value)) return this;
            startValue = value;
            startValueGiven = true;
            if (newDuration > 0f) duration = newDuration;
            Rewind(false);
            if (startupDone) setter(lerp(startValue, endValue, 0f, plugOptions));
            return this;
        }

        internal override void ApplyAt(float loopPosition, int loopIndex, UpdateMode mode)
        {
            bool backwards = loopType == LoopType.Yoyo && (loopIndex & 1) == 1;
            float time = backwards ? duration - loopPosition : loopPosition;
            float eased = EaseManager.Evaluate(easeType, time, duration, easeOvershootOrAmplitude, easePeriod);
            if (loopType == LoopType.Incremental && loopIndex > 0)
            {
                // each loop starts where the last one ended: lerp is unclamped, so the share runs past 1
                eased += loopIndex;
            }
            setter(lerp(startValue, endValue, eased, plugOptions));
        }
    }
}
