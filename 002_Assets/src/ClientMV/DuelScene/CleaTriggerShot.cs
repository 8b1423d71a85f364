/*
 * Queues a start effect from the source slot that effect-blinks the targets, plus a
 * CleaTriggerMessage carrying the same slots, both at the current duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class CleaTriggerMessage : TriggerPresentationMessageBase
{
}

public class CleaTriggerShot : TriggerShotBase
{
	public CleaTriggerShot (TriggerPresentationData trigger, Slot from, List<Slot> targets)
    : base(trigger)
	{
		messages.Add(duration, new TriggerStartEffect
		{
			From = from,
			EffectBlinkList = targets,
			Trigger = trigger
		});
		messages.Add(duration, new CleaTriggerMessage
		{
			From = from,
			Targets = targets,
			Trigger = trigger
		});
		// The shot length is a fixed 3 added to duration, not read from the trigger's timing table
		// or its Duration.
		duration += 3f;
	}
}
}
