/*
 * Queues a start effect that hit-blinks the targets and a LightningStormTriggerMessage, then
 * extends the shot by trigger.Duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class LightningStormTriggerMessage : TriggerPresentationMessageBase
{
    /// <summary>
    /// Set from the constructor's sortedTargets argument as the same dictionary reference, and
    /// passed alongside the flat Targets list.
    /// </summary>
    public Dictionary<int, List<Slot>> SortedTargets;
}

public class LightningStormTriggerShot : TriggerShotBase
{
	public LightningStormTriggerShot (TriggerPresentationData trigger, List<Slot> targets, Dictionary<int, List<Slot>> sortedTargets)
    : base(trigger)
	{
		
		messages.Add(duration, new TriggerStartEffect
		{
			HitBlinkList = targets,
			Trigger = trigger
		});
		
		messages.Add(duration, new LightningStormTriggerMessage
		{
			Trigger = trigger,
			Targets = targets,
			SortedTargets = sortedTargets
		});

		duration += trigger.Duration;
	}
}
}
