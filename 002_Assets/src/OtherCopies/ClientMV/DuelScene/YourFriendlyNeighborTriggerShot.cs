/*
 * For each target in turn, blinks all targets and sends a reaction message for that target. It
 * then advances by RemoveStartTime and schedules the trigger's executions: removals at the current
 * time, everything else chained.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class YourFriendlyNeighborTriggerShot : TriggerShotBase
    {
        public YourFriendlyNeighborTriggerShot(TriggerPresentationData trigger, List<Slot> targets, TriggerExecution exec, Duel duel)
            : base(trigger)
        {
            foreach (var t in targets)
            {
                //시작(타겟에 대한 빨간 테두리 블링크 시작)
                messages.Add(duration, new TriggerStartEffect { Trigger = trigger, EffectBlinkList = targets });

                //리액션 이펙트
                messages.Add(duration, new YourFriendlyNeighborTriggerMessage { Trigger = trigger, Target = t });
                // Each target adds RemoveStartTime, so with 0.6 the second target's messages come
                // at least 0.6 after the first's.
                duration += trigger.TriggerTiming["RemoveStartTime"];

                foreach (var te in exec.Executions)
                {
                    var remove = te as RemoveCharacter;
                    if (remove != null)
                    {
                        Merge(new RemoveCharacterShot(remove.CardId, remove.SlotEnum, false), duration);
                    }
                    else
                    {
                        duration = Merge(te, duel, duration);
                    }
                }

                // Once the list is emptied, later passes over the targets find no executions to
                // schedule.
                exec.Executions.Clear();
            }
        }
    }
}
