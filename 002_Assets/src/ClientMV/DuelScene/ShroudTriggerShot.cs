/*
 * Plays the Shroud trigger with an effect blink on the targets and a Shroud message. Each removed
 * character's removal shot is merged just before the TotalDuration timing value, and the shot ends
 * at TotalDuration.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class ShroudTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class ShroudTriggerShot : TriggerShotBase
    {
        public ShroudTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets,
           System.Collections.Generic.List<EvtaRel.Duel.Execution.RemoveCharacter> removeCharacters)
            : base(trigger)
        {
            // Uses EffectBlinkList rather than HitBlinkList, so the targets get the effect blink
            // style.
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, EffectBlinkList = targets });
            messages.Add(duration, new ShroudTriggerMessage { From = from, Trigger = trigger, Targets = targets });

            // Set 0.01 before TotalDuration so the removals fall inside the shot, which ends at
            // TotalDuration.
            var removeTiming = Timing["TotalDuration"] - 0.01f;
            foreach (var removeCharacter in removeCharacters)
            {
                var shot = new RemoveCharacterShot(removeCharacter.CardId, removeCharacter.SlotEnum);
                Merge(shot, removeTiming);
            }

            duration += trigger.TriggerTiming["TotalDuration"];
        }
    }
}
