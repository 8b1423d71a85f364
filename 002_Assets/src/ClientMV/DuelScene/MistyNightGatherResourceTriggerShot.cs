/*
 * White-blinks the target slots while GatherResourceFromMySlot gathers from the source slot with
 * the given SetPlayerResourceCount execution. The targets are used only for the blink. The running
 * time then grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class MistyNightGatherResourceTriggerShot : TriggerShotBase
    {
        public MistyNightGatherResourceTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, SetPlayerResourceCount setResource) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger, WhiteBlinkList = targets });
            messages.Add(duration, new GatherResourceFromMySlot() { From = from, Trigger = trigger, SetPlayerResourceCount = setResource });
            duration = duration + trigger.Duration;
        }
    }
}
