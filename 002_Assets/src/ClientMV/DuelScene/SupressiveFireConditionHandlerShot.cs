/*
 * Queues only SupressiveFireConditionHandlerMessage for the target slots at the current time. This
 * constructor leaves the running time unchanged.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class SupressiveFireConditionHandlerShot : TriggerShotBase
    {
        public SupressiveFireConditionHandlerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            messages.Add(duration, new SupressiveFireConditionHandlerMessage() { Trigger = trigger, Targets = targets });
        }
    }
}
