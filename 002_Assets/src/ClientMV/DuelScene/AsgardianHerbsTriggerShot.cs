/*
 * Queues a start effect that effect-blinks the targets and an AsgardianHerbsTriggerMessage, then
 * lengthens the shot by the TotalDuration timing entry.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class AsgardianHerbsTriggerMessage : TriggerPresentationMessageBase
{
}

public class AsgardianHerbsTriggerShot : TriggerShotBase
{
	public AsgardianHerbsTriggerShot (TriggerPresentationData trigger, List<Slot> targets)
    : base(trigger)
	{
		var timing = trigger.TriggerTiming;
		
		// Both messages are keyed at a fixed time of 0 rather than at the inherited duration
		// value, so they share that start time whatever duration held before.
		float d = 0;
		messages.Add(d, new TriggerStartEffect
		{
			EffectBlinkList = targets,
			Trigger = trigger
		});
		
		messages.Add(d, new AsgardianHerbsTriggerMessage
		{
			Trigger = trigger,
			Targets = targets
		});
		
		duration += timing["TotalDuration"];
	}
}
}
