/*
 * Hit-blinks the targets and starts RadioactiveWarningStartTriggerMessage, passing along the
 * condition ID, at the current time. The running time then grows by trigger.Duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class RadioactiveWarningStartTriggerShot : TriggerShotBase
    { 
        public RadioactiveWarningStartTriggerShot(TriggerPresentationData trigger,  List<Slot> targets,int conditionId) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect() { HitBlinkList = targets,Trigger = trigger });
            messages.Add(duration, new RadioactiveWarningStartTriggerMessage() { Trigger = trigger,Targets = targets,ConditionId = conditionId});
            duration = duration + trigger.Duration;
        }
    }
}
