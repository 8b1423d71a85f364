/*
 * Builds a two-step trigger presentation at the current duration: the trigger's own message from
 * the source to its targets, plus a buff message aimed back at the source slot. The shot is then
 * lengthened by the trigger's duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BlackDwarfTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class BlackDwarfTriggerShot : TriggerShotBase
    {
        public BlackDwarfTriggerShot(
            TriggerPresentationData trigger,
            Slot from, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new BlackDwarfTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
            });
            // The buff's only target is the source slot, not the trigger's targets.
            messages.Add(duration, new BuffTriggerMessage()
            {
                Trigger = trigger,
                Targets = new List<Slot>() { from }
            });

            duration += trigger.Duration;
        }
    }
}
