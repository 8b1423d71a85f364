/*
 * Base classes for shots driven by trigger presentation data. TriggerShotBase copies the trigger's
 * prefab, timing and easing tables into fields, all null for a null trigger, and can merge in a
 * shot looked up for a duel execution. UnrolledShotBase only forwards the trigger.
 */
using System.Collections.Generic;
using DG.Tweening;

namespace ClientMV.Presentation
{
    /// <summary>
    /// Unrolled Shot은 Trigger Shot을 사용하므로 가지를 쳐 준다.
    /// 최소 단위의 연출 필요
    /// </summary>
    public abstract class UnrolledShotBase : TriggerShotBase
    {
        protected UnrolledShotBase(Data.TriggerPresentationData trigger)
            : base(trigger)
        {
        }
    }

    /// <summary>
    /// 동작 처리가 필요한 Shot
    /// </summary>
    public abstract class TriggerShotBase : PresentationShotBase
    {
        protected Dictionary<string, Data.TriggerPrefab> Prefab;
        protected Dictionary<string, float> Timing;
        protected Dictionary<string, Ease> Easing;
        protected Data.TriggerPresentationData Trigger;

        protected TriggerShotBase()
        {
        }

        protected TriggerShotBase(Data.TriggerPresentationData trigger)
        {
            Trigger = trigger;
            Prefab = trigger?.TriggerPrefab;
            Timing = trigger?.TriggerTiming;
            Easing = trigger?.TriggerEasing;
        }

        /// <summary>
        /// A null execution or duel, or a failed Query, returns startTime unchanged; otherwise the
        /// found shot's messages are merged at startTime and its end time is returned.
        /// </summary>
        protected float Merge(EvtaRel.Duel.Execution.IExecution execution, EvtaRel.Duel.Duel duel, float startTime)
        {
            if (execution == null || duel == null)
                return startTime;

            var query = new DuelScene.PresentationShotFactoryBase.QueryShot(execution, duel);
            if (query.Query())
                startTime = Merge(query.Shot, startTime);

            return startTime;
        }
    }
}
