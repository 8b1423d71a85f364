/*
 * Queues a start effect and a FalconTriggerMessage at the current duration. It then lengthens the
 * shot by summing the rise, descent and disappear phases read from the trigger's timing table,
 * plus a small fixed tail.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using Sirenix.OdinInspector;

namespace ClientMV.DuelScene {
public class FalconTriggerMessage : TriggerPresentationMessageBase
{
}

public class FalconTriggerShot : TriggerShotBase
{
	public FalconTriggerShot (TriggerPresentationData trigger, Slot from, List<Slot> targets)
    : base(trigger)
	{
        var timing = trigger.TriggerTiming;

		messages.Add(duration, new TriggerStartEffect
		{
			From = from,
			HitBlinkList = targets,
			Trigger = trigger
		});
		
		messages.Add(duration, new FalconTriggerMessage
		{
			From = from,
			Trigger = trigger,
			Targets = targets
		});

		// 위로 올라갔다가
		duration +=
			timing["UpStartTime"] + 
			timing["UpDuration"] + 
			timing["UpHoldDuration"];
 
		// UpStartTime is counted again here with the down phases. With UpStartTime 0.2, every
		// other entry 0.3 and the final 0.1, the shot grows by 0.2+0.3+0.3 + 0.2+0.3+0.3 + 0.3 +
		// 0.1 = 2.0.
		duration +=
			timing["UpStartTime"] + 
			timing["DownDuration"] + 
			timing["DownHoldDuration"];

		// 페이드아웃
		duration += timing["DisappearDuration"];
		
		duration += 0.1f;
	}
}
}
