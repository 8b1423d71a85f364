/*
 * Queues only SilenceCharacterTriggerMessage for the targets, with the condition ID, at the
 * current time. The running time then grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class SilenceCharacterTriggerShot : TriggerShotBase
    {
        public SilenceCharacterTriggerShot(TriggerPresentationData trigger, List<Slot> targets,int conditionID) : base(trigger)
        {
            messages.Add(duration, new SilenceCharacterTriggerMessage() { Targets = targets, Trigger = trigger ,ConditionID =  conditionID});
            duration = duration + trigger.Duration;
        }
    }
}
