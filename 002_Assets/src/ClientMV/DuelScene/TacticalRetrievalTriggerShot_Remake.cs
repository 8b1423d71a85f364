/*
 * Merges the cube drop execution at GetResourceStartTime, white-blinks the targets and starts
 * TacticalRetrievalTriggerMessage_Remake from the center slot with the resource-count execution. A
 * buff follows on the same targets, and the running time then grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class TacticalRetrievalTriggerShot_Remake : TriggerShotBase
    {
        public TacticalRetrievalTriggerShot_Remake(TriggerPresentationData trigger, List<Slot> targets,SetPlayerResourceCount setResource,Slot centerSlot, DropCosmicCube dropCosmic, Duel duel) : base(trigger)
        {
            var timing = trigger.TriggerTiming;

            var resourceTime = timing["GetResourceStartTime"];
            // Merge's return value is not used here, so the messages below are still queued at the
            // running time from before the merge.
            Merge(dropCosmic, duel,resourceTime);

            messages.Add(duration, new TriggerStartEffect() { WhiteBlinkList = targets, Trigger = trigger});

            messages.Add(duration, new TacticalRetrievalTriggerMessage_Remake() { From = centerSlot, Targets = targets, Trigger = trigger , SetPlayerResourceCount = setResource});
            // BuffStartTime is passed directly as the message time and is not added to the running
            // time.
            messages.Add(timing["BuffStartTime"], new BuffTriggerMessage() { Targets = targets, Trigger = trigger});

            duration = duration + trigger.Duration;
        }
    }
}
