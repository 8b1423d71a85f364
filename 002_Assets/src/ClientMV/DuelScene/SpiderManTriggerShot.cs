/*
 * Builds a trigger shot in three timed steps. It starts the trigger effect with the targets
 * blinking, waits WebShootStartTime, sends the spiderweb projectile toward the targets, and then
 * holds for the projectile's duration plus HoldDuration. For example, 0.3 start, 0.5 projectile
 * and 0.2 hold put the web at 0.3 and end the shot 1.0 after it began.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
	using Data;

	public class SpidermanTriggerShot : TriggerShotBase
	{
		public SpidermanTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
		{
			ProjectileBaseData presentationData = trigger.ProjectileData.GetData(ProjectileType.Spiderweb, false);
			messages.Add(duration,
				new TriggerStartEffect()
				{
					From = from,
					Trigger = trigger,
					EffectBlinkList = targets
				});

			duration += trigger.TriggerTiming["WebShootStartTime"];

			messages.Add(duration,
				new SpiderWebToCharacterMessage()
				{
					From = from,
					Trigger = trigger,
					Targets = targets,
					PresentationData = presentationData,
				});

			duration += presentationData.Duration + trigger.TriggerTiming["HoldDuration"];
		}
	}
}
