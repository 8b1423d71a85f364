/*
 * Queues a start effect that hit-blinks the targets and a KickedOutTriggeMessage at the current
 * duration, then extends the shot by the SlotBreakTime timing entry.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class KickedOutTriggeMessage : TriggerPresentationMessageBase
	{

	}

	public class KickedOutTriggerShot : TriggerShotBase
	{
		public KickedOutTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
		{
			var timing = trigger.TriggerTiming;
			
			messages.Add(duration, new TriggerStartEffect
			             {
				             HitBlinkList = targets,
				             Trigger = trigger
			             });
			
			messages.Add(duration, new KickedOutTriggeMessage
			             {
				             Targets = targets,
				             Trigger = trigger
			             });
			
			// The added length is the same whether there is one target or many.
			duration += timing["SlotBreakTime"];
		}
	}
}
