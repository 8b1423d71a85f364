/*
 * Queues a start effect and a Squirrel Girl message from the source slot, then holds the shot
 * until the shake starts.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SquirrelGirlTriggerMessage : TriggerPresentationMessageBase
    {

    }

    public class SquirrelGirlTriggerShot : TriggerShotBase
    {
        /// <summary>
        /// Takes no target list, so neither message carries targets or blinks.
        /// </summary>
        public SquirrelGirlTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from)
            : base(trigger)
        {
            var message = new SquirrelGirlTriggerMessage { From = from, Trigger = trigger };
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
            messages.Add(duration, message);

            // The shot ends at ShakeStartTime rather than at the full trigger duration.
            duration += trigger.TriggerTiming["ShakeStartTime"];
        }
    }
}
