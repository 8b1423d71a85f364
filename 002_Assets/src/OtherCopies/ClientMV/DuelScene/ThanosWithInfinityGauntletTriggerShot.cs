/*
 * Waits AfterDamageDelay, blinks the targets and sends the damage message, then waits for the
 * targets to disappear one by one. It then schedules the trigger's executions: removals at that
 * time, everything else chained.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class ThanosWithInfinityGauntletTriggerShot : TriggerShotBase
    {
        public ThanosWithInfinityGauntletTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets , TriggerExecution exec, Duel duel)
            : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            duration += timing["AfterDamageDelay"];

            //시작(타겟에 대한 빨간 테두리 블링크 시작)
            //  후 메시지 : 대미지 주기
            messages.Add(duration, new TriggerStartEffect { From = from, HitBlinkList = targets });
            messages.Add(duration, new ThanosWithInfinityGauntletTriggerMessage { Trigger = trigger, Targets = targets });

            //제거
            duration += timing["DisappearStartTime"];
            duration += timing["DisappearEachDelay"] * targets.Count;       //타겟 수 만큼 하나씩 없어짐
            // With DisappearStartTime 0.5, DisappearEachDelay 0.2, three targets and
            // DisappearDuration 0.4, these three steps add 1.5.
            duration += timing["DisappearDuration"];

            foreach (var te in exec.Executions)
            {
                var re = te as RemoveCharacter;
                if (re != null)
                {
                    // Removals start together and do not push duration; the list is emptied
                    // afterwards.
                    Merge(new RemoveCharacterShot(re.CardId, re.SlotEnum, false), duration);
                }
                else
                {
                    duration = Merge(te, duel, duration);
                }
            }

            exec.Executions.Clear();
        }
    }
}
