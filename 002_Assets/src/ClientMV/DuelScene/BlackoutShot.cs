/*
 * Plays the blackout trigger and removes characters while it runs. A start effect that blinks the
 * targets and the trigger message begin together. One removal shot for each removed character is
 * merged just before the trigger ends. The message also carries the removal list.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BlackoutTriggerMessage : TriggerPresentationMessageBase
    {
        public List<global::EvtaRel.Duel.Execution.RemoveCharacter> RemoveCharacters;
    }

    public class BlackoutTriggerShot : TriggerShotBase
    {
        public BlackoutTriggerShot(
            TriggerPresentationData trigger,
            Slot from, List<Slot> targets,
            List<global::EvtaRel.Duel.Execution.RemoveCharacter> removeCharacters) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets,
            });
            messages.Add(duration, new BlackoutTriggerMessage
            {
                From = from,
                Targets = targets,
                Trigger = trigger,
                RemoveCharacters = removeCharacters,
            });

            // This time is trigger.Duration minus 0.01 and does not add the current duration; a
            // 2.0 second trigger gives 1.99.
            float beforeDeleteTime = trigger.Duration - 0.01f;
            // An empty removal list merges nothing, and the shot still lasts the trigger's
            // duration.
            foreach(var rc in removeCharacters)
            {
                var shot = new RemoveCharacterShot(rc.CardId, rc.SlotEnum);
                Merge(shot, beforeDeleteTime);
            }

            duration += trigger.Duration;
        }
    }
}
