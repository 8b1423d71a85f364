/*
 * Queues a start effect from the source slot that effect-blinks the targets and a
 * FirstAidTriggerMessage, then lengthens the shot by the TotalDuration timing entry.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using EvtaRel.Data;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class FirstAidTriggerMessage : TriggerPresentationMessageBase
{
}

public class FirstAidTriggerShot : TriggerShotBase
{
	public FirstAidTriggerShot (List<Slot> targets, TriggerPresentationData trigger, Slot from, TriggerType type)
    : base(trigger)
	{
		var timing = trigger.TriggerTiming;
		messages.Add(duration, new TriggerStartEffect
		{
			From = from,
			EffectBlinkList = targets,
			Trigger = trigger
		});
		// Only the start effect receives the source slot; this message carries just the targets
		// and the trigger.
		messages.Add(duration, new FirstAidTriggerMessage
		{
			Targets = targets,
			Trigger = trigger
		});
		duration += timing["TotalDuration"];
	}
}
}
