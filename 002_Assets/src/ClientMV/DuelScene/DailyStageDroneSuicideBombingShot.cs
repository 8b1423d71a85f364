/*
 * Queues a groggy effect on the source and the drone bombing message, both at the current time.
 * The bombing message is aimed at leaders rather than slots. The shot then lengthens by the
 * trigger duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;

namespace ClientMV.DuelScene
{
	public class DailyStageDroneSuicideBombingShot : TriggerShotBase
	{
		public DailyStageDroneSuicideBombingShot(TriggerPresentationData trigger, Slot from, List<Leader> targets) : base(trigger)
		{
			messages.Add(duration, new TriggerGroggyEffect
			{
				From = from,
				Trigger = trigger
			});
			
			messages.Add(duration, new DailyStageDroneSuicideBombingTriggerMessage
			{
				From = from,
				LeaderTargets = targets,
				Trigger = trigger
			});
			duration += trigger.Duration;
		}
	}
}
