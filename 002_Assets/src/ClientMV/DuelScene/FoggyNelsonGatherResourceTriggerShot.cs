/*
 * Queues a trigger start effect and a resource-gathering message at the same time. The gathering
 * message carries the SetPlayerResourceCount execution. The shot then extends by the trigger's
 * duration.
 */
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class GatherResourceFromMySlot : TriggerPresentationMessageBase
    {
        /// <summary>
        /// The resource change the gathering presentation shows, passed in unchanged from the shot
        /// constructor.
        /// </summary>
        public SetPlayerResourceCount SetPlayerResourceCount;
    }

    public class FoggyNelsonGatherResourceTriggerShot : TriggerShotBase
    {
        public FoggyNelsonGatherResourceTriggerShot(TriggerPresentationData trigger, Slot from, SetPlayerResourceCount setPlayerResourceCount) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect
            {
                From = from,
                Trigger = trigger
            });

            messages.Add(duration, new GatherResourceFromMySlot
            {
                From = from,
                Trigger = trigger,
                SetPlayerResourceCount = setPlayerResourceCount
            });

            duration += trigger.Duration;
        }
    }
}
