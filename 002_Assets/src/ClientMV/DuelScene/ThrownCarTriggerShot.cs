/*
 * Schedules a start effect and an impact message for the targets, neither with a source slot. It
 * lengthens the shot by the fixed TriggerBasic constant instead of per-trigger timing.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class CarImpactTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class ThrownCarTriggerShot : TriggerShotBase
    {
        public ThrownCarTriggerShot(
            List<Slot> targets,
            TriggerPresentationData trigger) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                Trigger = trigger, // TriggerPresentationData型
                HitBlinkList = targets, // Slotのリスト
            });

            messages.Add(duration, new CarImpactTriggerMessage
            {
                Trigger = trigger,
                Targets = targets
            });
            
            duration += PresentationTimingConstants.TriggerBasic;
        }
    }
}
