/*
 * Builds the timeline for a clone-combine trigger. It adds a start effect, a character removal
 * placed at the trigger's removal time, and the combine message, then lengthens the shot by the
 * trigger's duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class AgamottoCloneCombineTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class AgamottoCloneCombineTriggerShot : TriggerShotBase
    {
        public AgamottoCloneCombineTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets,
            RemoveCharacter removeCharacter, Duel duel) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect {From = from, Trigger = trigger});

            var removeShot = new RemoveCharacterShot(removeCharacter.CardId, removeCharacter.SlotEnum, false);
            // The removal is anchored at the RemoveStartTime offset, and its result is not
            // assigned back. It therefore overlaps the other messages and does not move duration.
            Merge(removeShot, Timing["RemoveStartTime"]);

            messages.Add(duration, new AgamottoCloneCombineTriggerMessage
            {
                From = from,
                Targets = targets,
                Trigger = trigger
            });

            duration += trigger.Duration;
        }
    }
}
