/*
 * Queues a start effect with hit blinks and a generic SimpleHitMessage on the targets, then
 * advances the timeline by only 0.1.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SignOfWeaknessTriggerShot : TriggerShotBase
    {
        public SignOfWeaknessTriggerShot(ClientMV.Data.TriggerPresentationData trigger, System.Collections.Generic.List<Slot> targets)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, HitBlinkList = targets });
            // Has no From slot; the hit is shown on the targets alone.
            messages.Add(duration, new SimpleHitMessage { Targets = targets, Trigger = trigger });

            duration += 0.1f;
        }
    }
}
