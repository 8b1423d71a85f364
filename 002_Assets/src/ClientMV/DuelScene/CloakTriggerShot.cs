/*
 * Plays the Cloak trigger: a start effect with hit blinks and a Cloak message at the current time,
 * then a position message and one removal shot per removed character. The position message and the
 * removals are all placed at the TotalDuration timing value, and the shot ends just past that
 * point.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class CloakTriggerMessage : TriggerPresentationMessageBase
    {

    }
    /// <summary>
    /// Empty marker message queued at the removal time alongside the removal shots.
    /// </summary>
    public class CloakSetCharacterPosition : TriggerPresentationMessageBase
    {

    }

    public class CloakTriggerShot : TriggerShotBase
    {
        public CloakTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets
            , System.Collections.Generic.List<EvtaRel.Duel.Execution.RemoveCharacter> removeCharacters)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });
            messages.Add(duration, new CloakTriggerMessage { From = from, Trigger = trigger, Targets = targets });

            // Read through the base-class Timing lookup; this value is used directly as the time
            // key for the position message and the removals.
            var removeTiming = Timing["TotalDuration"];
            messages.Add(removeTiming, new CloakSetCharacterPosition { From = from, Targets = targets });

            // An empty list queues no removals, but the position message still plays.
            foreach (var removeCharacter in removeCharacters)
            {
                var shot = new RemoveCharacterShot(removeCharacter.CardId, removeCharacter.SlotEnum);
                Merge(shot, removeTiming);
            }

            // The extra 0.1 keeps the shot open slightly past TotalDuration, so the removals
            // scheduled at that point can start.
            duration += trigger.TriggerTiming["TotalDuration"] + 0.1f;
        }
    }
}
