/*
 * Queues a hit blink on the targets and a Blade custom message through the shared TriggerMessage
 * helpers, then holds the shot for the trigger's duration.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// Marker type with no fields of its own; the helper fills in its base members.
    /// </summary>
    public class BladeEricBrooksTriggerMessage : TriggerPresentationMessageBase
    {
        
    }

    public class BladeEricBrooksTriggerShot : TriggerShotBase
    {
        public BladeEricBrooksTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);
            // Added at the same time key as the blink, so both start together.
            TriggerMessage.CreateCustomMessage<BladeEricBrooksTriggerMessage>(messages, duration, trigger, from, targets);

            duration += trigger.Duration;
        }
    }
}
