/*
 * Plays the start effect together with GatherResourceFromTargetSlots. That message carries the
 * source, the target slots and the SetPlayerResourceCount execution passed in. The shot's running
 * time then grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class BlackCatGatherResourceTriggerShot : TriggerShotBase
    {
        public BlackCatGatherResourceTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, SetPlayerResourceCount setResource) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = trigger });
            messages.Add(duration, new GatherResourceFromTargetSlots() { From = from, Trigger = trigger , Targets = targets, SetPlayerResourceCount = setResource });
            duration = duration + trigger.Duration;
        }
    }
}
