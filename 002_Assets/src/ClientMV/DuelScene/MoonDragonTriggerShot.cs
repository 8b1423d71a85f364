/*
 * Queues a start effect and a MoonDragonTriggerMessage from the source slot. It then lengthens the
 * shot by a fixed floating-and-return phase plus a phase that grows with each target.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class MoonDragonTriggerMessage : TriggerPresentationMessageBase
{
}

public class MoonDragonTriggerShot : TriggerShotBase
{
	public MoonDragonTriggerShot (TriggerPresentationData trigger, Slot from, List<Slot> targets)
    : base(trigger)
	{
        var timing = trigger.TriggerTiming;

		messages.Add(duration, new TriggerStartEffect
		{
			From = from,
			HitBlinkList = targets,
			Trigger = trigger
		});
		
		messages.Add(duration, new MoonDragonTriggerMessage
		{
			From = from,
			Trigger = trigger,
			Targets = targets
		});

		duration +=
			timing["FloatingDuration"] +
			timing["FloatingHoldDelay"] +
			timing["ReturnDuration"];
        
        // Example: floating 0.5, hold 0.2, return 0.3, EffectStartTime 0.1, EachTargetDelay 0.2
        // and 3 targets add 1.0 + 0.7 = 1.7.
        duration += 
			timing["EffectStartTime"] +
			targets.Count * timing["EachTargetDelay"];
    }
}
}
