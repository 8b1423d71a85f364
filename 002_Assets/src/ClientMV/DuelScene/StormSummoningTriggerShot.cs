/*
 * Queues only a StormSummoningTriggerMessage, with no start effect or blink, and extends the shot
 * by trigger.Duration whatever the number of targets.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using EvtaRel.Data;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class StormSummoningTriggerMessage : TriggerPresentationMessageBase
{
}

public class StormSummoningTriggerShot : TriggerShotBase
{
	public StormSummoningTriggerShot (TriggerPresentationData trigger, List<Slot> targets)
    : base(trigger)
	{
		
		
		messages.Add(duration, new StormSummoningTriggerMessage
		{
			Targets = targets,
			Trigger = trigger
		});

		duration += trigger.Duration;
	}
}
}
