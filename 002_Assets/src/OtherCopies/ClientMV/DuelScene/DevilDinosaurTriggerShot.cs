using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// Starts the hit blink and the trigger message together over the targets. The duration then
	/// grows by HitStartTime plus a fixed 0.1, for example 1.2 becomes 1.3.
	/// </summary>
	public class DevilDinosaurTriggerShot : TriggerShotBase
	{
		public DevilDinosaurTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			var timing = trigger.TriggerTiming;
			messages.Add(duration, new TriggerStartEffect
			{
				From = from,
				HitBlinkList = targets,
				Trigger = trigger
			});
			messages.Add(duration, new DevilDinosaurTriggerMessage
			{
				From = from,
				Trigger = trigger,
				Targets = targets
			});
			duration += timing["HitStartTime"] + 0.1f;
		}
	}
}
