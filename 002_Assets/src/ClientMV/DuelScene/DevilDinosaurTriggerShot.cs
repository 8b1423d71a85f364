/*
 * Queues the start effect, with targets blinking as hit, and the DevilDinosaur message at the same
 * time, then extends the shot.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class DevilDinosaurTriggerMessage : TriggerPresentationMessageBase
	{
	}
    /// <summary>
	/// 惡魔恐龍 對選定區域隨機2個敵方士兵造成2點傷害
	/// </summary>
	public class DevilDinosaurTriggerShot : TriggerShotBase
	{
		public DevilDinosaurTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
		{
			var misc = trigger.TriggerTiming;

			messages.Add(duration, (new TriggerStartEffect
			{
				From = from,
				HitBlinkList = targets,
				Trigger = trigger
			}));

			messages.Add(duration, new DevilDinosaurTriggerMessage
			{
				From = from,
				Trigger = trigger,
				Targets = targets
			});

			// With HitStartTime 0.5 this adds 0.6 to whatever duration the base constructor left.
			duration += misc["HitStartTime"] + 0.1f;
		}
	}
}
