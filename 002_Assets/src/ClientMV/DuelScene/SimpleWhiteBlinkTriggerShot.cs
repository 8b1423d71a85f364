/*
 * Blinks the source slot without handing the trigger to the effect. The running time still grows
 * by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SimpleWhiteBlinkTriggerShot : TriggerShotBase
    {
        public SimpleWhiteBlinkTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from });
            duration = duration + trigger.Duration;
        }
    }
}
