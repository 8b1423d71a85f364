/*
 * Presents a web shot to the targets with two game executions placed along it. The cube drop lands
 * when the web reaches the slot plus a hit delay. The resource change follows after the hold plus
 * a shoot delay.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class SpiderGwenLeaderSkillTriggerShot : LeaderSkillShotBase
	{
		public SpiderGwenLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, List<Slot> targets, Duel duel, DropCosmicCube dropCosmicCube, SetPlayerResourceCount setPlayerResourceCount)
	       : base(trigger, leader)
		{
			messages.Add(duration, new TriggerStartEffect(){Trigger = trigger, EffectBlinkList = targets});

			messages.Add(duration, new SpiderGwenLeaderSkillTriggerMessage()
			{
				Trigger = trigger,
				Leader = leader,
				Targets = targets,
			});

			var timing = trigger.TriggerTiming;

			// With EffectStartTime 0.2, WebToSlotDuration 0.3 and OnHitResourceDelay 0.1, the drop
			// is merged at 0.6. With WebHoldDuration 0.5 and ShootResourceDelay 0.2, the resource
			// change is merged at 1.2.
			var dropCosmicCubeTiming = timing["EffectStartTime"] + timing["WebToSlotDuration"] +
			                           timing["OnHitResourceDelay"];

			Merge(dropCosmicCube, duel, dropCosmicCubeTiming);

			var setPlayerResourceCountTiming = timing["EffectStartTime"] + timing["WebToSlotDuration"] +
			                              timing["WebHoldDuration"] + timing["ShootResourceDelay"];
			
			Merge(setPlayerResourceCount, duel, setPlayerResourceCountTiming);

			// The shot lasts until the web has returned. With the numbers above and
			// WebReturnDuration 0.3, duration grows by 1.3.
			duration += timing["EffectStartTime"] + timing["WebToSlotDuration"] + timing["WebHoldDuration"];

			duration += timing["WebReturnDuration"];
		}
	}
}
