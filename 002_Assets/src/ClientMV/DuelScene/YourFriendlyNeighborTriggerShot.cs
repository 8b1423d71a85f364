/*
 * For each target slot, queues a start effect that blinks all targets and a message for that one
 * target, then advances by RemoveStartTime and plays the trigger's executions. The execution list
 * is cleared at the end of the first pass, so later targets add only their messages and the delay.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class YourFriendlyNeighborTriggerMessage : PresentationMessageBase
    {
        public TriggerPresentationData Trigger;
        public Slot Target;
    }

    /// <summary>
    ///     [스파이더맨] - 당신의 친절한 이웃 스파이더맨
    /// </summary>
   
    public class YourFriendlyNeighborTriggerShot : TriggerShotBase
    {
        public YourFriendlyNeighborTriggerShot(TriggerPresentationData trigger, List<Slot> targets, TriggerExecution exec, Duel duel) : base(trigger)
        {
            // Queued once per target, each start effect blinks the whole target list, so with
            // several targets the same blink repeats.
            foreach (var target in targets)
            {
                //발동 효과 출력
                messages.Add(duration, new TriggerStartEffect { Trigger = trigger, EffectBlinkList = targets});
                messages.Add(duration, new YourFriendlyNeighborTriggerMessage { Trigger = trigger, Target = target});

                // Each target adds its own RemoveStartTime. With 0.5 and two targets, the second
                // target's messages come 0.5 after the first, plus any time the first target's
                // executions added.
                duration += trigger.TriggerTiming["RemoveStartTime"];                

                //죽어야 할 카드가 있다면 죽이자.
                foreach (var e in exec.Executions)
                {
                    var rc = e as RemoveCharacter;
                    if(rc != null)
                    {
                        // Removals start at the current time without moving it; other executions
                        // push duration to the result of Merge.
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
}
