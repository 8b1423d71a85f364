/*
 * Plays the start effect on the source slot together with SimpleHealTriggerMessage for that same
 * slot. The running time then grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SimpleHealTriggerShot : TriggerShotBase
    {
        public SimpleHealTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger });
            messages.Add(duration, new SimpleHealTriggerMessage() { From = from, Trigger = trigger });
            duration = duration + trigger.Duration;
        }
    }
}
