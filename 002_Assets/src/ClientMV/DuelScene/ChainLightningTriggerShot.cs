/*
 * Queues a start effect and a ChainLightningTriggerMessage at one time key, then sizes the shot
 * from timing entries so its length grows linearly with the number of targets.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class ChainLightningTriggerMessage : TriggerPresentationMessageBase
{
}

public class ChainLightningTriggerShot : TriggerShotBase
{
	public ChainLightningTriggerShot (TriggerPresentationData trigger, List<Slot> targets)
    : base(trigger)
	{
        var timing = trigger.TriggerTiming;

        messages.Add(duration, new TriggerStartEffect
        {
	        HitBlinkList = targets,
	        Trigger = trigger
        });
        
        messages.Add(duration, new ChainLightningTriggerMessage
        {
	        Trigger = trigger,
	        Targets = targets
        });
        // Example: EffectStartTime 0.3, EachTargetDelay 0.2, EndDelay 0.5 and 4 targets add 0.3 +
        // 0.8 + 0.5 = 1.6, while an empty list adds only the start and end terms.
        duration +=
	        timing["EffectStartTime"]
	        + timing["EachTargetDelay"] * targets.Count
	        + timing["EndDelay"];
	}
}
}
