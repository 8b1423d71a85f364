/*
 * Queues a start effect that effect-blinks the targets and a CombinedWillpowerTriggerMessage at
 * the same time key, then extends the shot by trigger.Duration. Neither message is given a source
 * slot.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class CombinedWillpowerTriggerMessage : TriggerPresentationMessageBase
{
}

public class CombinedWillpowerTriggerShot : TriggerShotBase
{
	public CombinedWillpowerTriggerShot (TriggerPresentationData trigger, List<Slot> targets)
    : base(trigger)
	{
		
		
		messages.Add(duration, new TriggerStartEffect
		{
			EffectBlinkList = targets,
			Trigger = trigger
		});
		
		messages.Add(duration, new CombinedWillpowerTriggerMessage
		{
			Targets = targets,
			Trigger = trigger
		});
		duration += trigger.Duration;
	}
}
}
