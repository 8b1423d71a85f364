/*
 * Presents a battle-line break that swaps two characters. A start effect makes the targets blink,
 * a swap message carrying both cards and both slots is scheduled at SwapStartTime, and the
 * trigger's own message and duration follow.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class NovaBreakBattleLineTriggerMessage : TriggerPresentationMessageBase
    {
    }
    public class NovaBreakBattleLineTriggershot : TriggerShotBase
    {
        public NovaBreakBattleLineTriggershot(TriggerPresentationData trigger, Slot from, List<Slot> targets, SwapCharacter swapCharacter, TriggerExecution triggerExecution) :
            base(trigger)
        {
            var timing = trigger.TriggerTiming;
            messages.Add(duration, new TriggerStartEffect
            {
                Trigger = trigger,
                HitBlinkList = targets,
                From = from,
            });

            // The swap is placed at a fixed offset from timing rather than at duration. Its source
            // name and trigger type come from the trigger execution, not from the swap data.
            messages.Add(timing["SwapStartTime"], new SwapCharacterTriggerMessage
            {
                CardID = swapCharacter.StartCardId,
                EndCardId = swapCharacter.EndCardId,
                StartSlotEnum = swapCharacter.StartSlotEnum,
                EndSlotEnum = swapCharacter.EndSlotEnum,
                SourceName = triggerExecution.SourceCardName,
                TriggerType = triggerExecution.TriggerType
            });
            
            messages.Add(duration, new NovaBreakBattleLineTriggerMessage
            {
                From = from,
                Targets = targets,
                Trigger = trigger
            });

            // Only trigger.Duration lengthens the shot; SwapStartTime is never added to it.
            duration += trigger.Duration;
        }
    }
}
