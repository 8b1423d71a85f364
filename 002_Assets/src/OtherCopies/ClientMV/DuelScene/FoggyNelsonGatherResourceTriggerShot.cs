/*
 * Plays the start effect on the source slot together with GatherResourceFromMySlot, which gathers
 * from that slot using the given SetPlayerResourceCount execution. The running time then grows by
 * trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class FoggyNelsonGatherResourceTriggerShot : TriggerShotBase
    {
        public FoggyNelsonGatherResourceTriggerShot(TriggerPresentationData trigger, Slot from, SetPlayerResourceCount setPlayerResourceCount) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger });
            messages.Add(duration, new GatherResourceFromMySlot() { From = from, Trigger = trigger, SetPlayerResourceCount = setPlayerResourceCount });
            duration = duration + trigger.Duration;
        }
    }
}
