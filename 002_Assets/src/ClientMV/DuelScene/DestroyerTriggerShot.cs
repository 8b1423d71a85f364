/*
 * Queues a start effect from the source slot that hit-blinks the targets, plus a
 * DestroyerTriggerMessage with the same source and targets, both at the current duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class DestroyerTriggerMessage : TriggerPresentationMessageBase
{
}

public class DestroyerTriggerShot : TriggerShotBase
{
	public DestroyerTriggerShot (TriggerPresentationData trigger, Slot from, List<Slot> targets)
    : base(trigger)
	{
        var timing = trigger.TriggerTiming;
        
		messages.Add(duration, new TriggerStartEffect
		{
			From = from,
			Trigger = trigger,
			HitBlinkList = targets
		});
		
		messages.Add(duration, new DestroyerTriggerMessage
		{
			From = from,
			Targets = targets,
			Trigger = trigger
		});
		
		// The added length comes from the single TotalDuration entry and does not depend on how
		// many targets there are.
		duration += timing["TotalDuration"];
	}
}
}
