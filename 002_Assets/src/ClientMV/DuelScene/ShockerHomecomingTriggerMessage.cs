/*
 * Defines a trigger message type with no members of its own. It also defines a shot that schedules
 * that message alongside a start effect blinking the targets as hit targets.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class ShockerHomecommingTriggerMessage : TriggerPresentationMessageBase
    {
    }

    public class ShockerHomecommingTriggerShot : TriggerShotBase
    {
        public ShockerHomecommingTriggerShot(TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets) : base(trigger)
        {
            var ShockerHomecommingTriggerMessage = new ShockerHomecommingTriggerMessage()
            {
                From = from,
                Targets = targets,
                Trigger = trigger
            };

            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                Trigger = trigger,
                HitBlinkList = targets
            });

            messages.Add(duration, ShockerHomecommingTriggerMessage);
            // The shot length comes from the trigger's "HitStartTime" plus 0.5 seconds rather than
            // from its Duration. For a hit start of 1.2, the shot grows by 1.7.
            duration += ShockerHomecommingTriggerMessage.Trigger.TriggerTiming["HitStartTime"] + 0.5f;
        }
    }
}
