/*
 * Plays the Box of Scraps trigger in three steps. A start effect blinks the targets. A battlefield
 * sweep shows the shard count on the one slot given by dropCosmic. A buff is applied to the
 * targets.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;
using Melvezo;

namespace ClientMV.DuelScene
{
	public class BoxofScrapsTriggerShot : TriggerShotBase
	{
		public BoxofScrapsTriggerShot(TriggerPresentationData trigger, List<Slot> targets, DropCosmicCube dropCosmic, bool isMyTurn, PlayerNo playerNo) : base(trigger)
		{
			Dictionary<string, float> timing = trigger.TriggerTiming;
			messages.Add(duration, new TriggerStartEffect
			{
				EffectBlinkList = targets,
				Trigger = trigger
			});

			EnumDictionary<SlotEnum, int> dic = new EnumDictionary<SlotEnum, int>();
			dic[dropCosmic.SlotEnum] = dropCosmic.ShardCount;
			// This step and the buff are placed at absolute timing-table values, not offset from
			// the current duration.
			messages.Add(timing["ShowRadarStartTime"], new SweepBattlefieldMessage
			{
				Player = playerNo,
				IsMyTurn = isMyTurn,
				SlotEnumResourcePair = dic
			});
			
			messages.Add(timing["BuffStartTime"], new BuffTriggerMessage
			{
				Trigger = trigger,
				Targets = targets
			});
			
			duration += trigger.Duration;
		}
	}
}
