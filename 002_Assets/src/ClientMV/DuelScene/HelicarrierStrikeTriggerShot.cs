/*
 * Schedules an area strike with no source slot. A start effect hit-blinks all targets. A strike
 * message carries the same targets plus a separately given center slot. The trigger's length is
 * then added to duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class HeliCarrierStrikeTriggerMessage : TriggerPresentationMessageBase
    {
        /// <summary>
        /// This is given separately from Targets; the constructor does not check that it belongs to
        /// that list.
        /// </summary>
        public Slot CenterTarget;
    }

    public class HelicarrierStrikeTriggerShot : TriggerShotBase
    {
        public HelicarrierStrikeTriggerShot(
            List<Slot> targets,
            Slot centerTarget,
            TriggerPresentationData trigger) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                Trigger = trigger, // TriggerPresentationData型
                HitBlinkList = targets, // Slotのリスト
            });

            messages.Add(duration, new HeliCarrierStrikeTriggerMessage
            {
                Targets = targets,
                CenterTarget = centerTarget,
                Trigger = trigger
            });
            
            duration += trigger.Duration;
        }
    }
}
