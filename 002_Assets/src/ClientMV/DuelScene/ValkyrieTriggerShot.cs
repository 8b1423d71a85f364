/*
 * Queues a start effect that effect-blinks the target slots and a Valkyrie message carrying those
 * same targets, both at one time. It then extends the shot by the trigger's duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class ValkyrieTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class ValkyrieTriggerShot : TriggerShotBase
    {
        public ValkyrieTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            // Filling EffectBlinkList selects the effect blink style, as the Effect case of
            // PlayBlink does.
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger,
                EffectBlinkList = targets
            });

            messages.Add(duration, new ValkyrieTriggerMessage
            {
                From = from,
                Trigger = trigger,
                Targets = targets
            });

            duration += trigger.Duration;
        }
    }
}
