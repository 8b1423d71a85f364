/*
 * Shows target cards disappearing. After AfterDamageDelay, a blink and a target effect are queued.
 * The shot then grows through a disappear sequence whose length scales with the number of targets,
 * and afterwards plays the trigger's executions. It empties the passed execution list when done.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class ThanosWithInfinityGauntletTriggerMessage : TriggerPresentationMessageBase
    {
    }

    /// <summary>
    ///     [타노스] - 인피니티 건틀렛 사용 가능
    /// </summary>
   
    public class ThanosWithInfinityGauntletTriggerShot : TriggerShotBase
    {
        public ThanosWithInfinityGauntletTriggerShot(TriggerPresentationData trigger,
            Slot from, List<Slot> targets, TriggerExecution exec, Duel duel)
            : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            // Everything below, including the blink, starts only after this delay.
            duration += timing["AfterDamageDelay"];

            messages.Add(duration, new TriggerStartEffect { From = from, HitBlinkList = targets });

            //대상 이펙트 출력
            messages.Add(duration, new ThanosWithInfinityGauntletTriggerMessage { Trigger = trigger, Targets = targets });

            //DisappearStartTime 전 까지 이팩트 추가, DisappearEachDelay 간격으로 카드 제거
            duration += timing["DisappearStartTime"];
            // Example: AfterDamageDelay 0.5, DisappearStartTime 0.5, DisappearEachDelay 0.2 with
            // three targets, and DisappearDuration 0.4 place the executions 0.5+0.5+0.6+0.4 = 2.0
            // after the start.
            duration += timing["DisappearEachDelay"] * targets.Count;
            duration += timing["DisappearDuration"];



            //죽어야 할 카드가 있다면 죽이자.
            foreach (var e in exec.Executions)
            {
                var rc = e as RemoveCharacter;
                if (rc != null)
                {
                    // Removals start at the end of the disappear sequence and leave duration as it
                    // is; other executions are chained and move duration to the result of Merge.
                    Merge(new RemoveCharacterShot(rc.CardId, rc.SlotEnum, false), duration);
                }
                else
                    duration = Merge(e, duel, duration);
            }

            //처리한 execution 목록은 지운다.
            exec.Executions.Clear();
        }
    }

}
