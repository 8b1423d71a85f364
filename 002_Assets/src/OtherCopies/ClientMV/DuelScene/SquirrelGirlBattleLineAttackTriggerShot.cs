/*
 * Plays Squirrel Girl's battle line attack on a leader. After the start effect, the source card
 * performs a melee attack, squirrels are summoned at the leader, and the source card fades out.
 * Each of these steps sits at its own absolute timing value. The shot's length is the trigger
 * duration alone.
 */
using System.Collections.Generic;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
	public class SquirrelGirlBattleLineAttackTriggerShot : TriggerShotBase
	{
		public SquirrelGirlBattleLineAttackTriggerShot(TriggerPresentationData trigger, Slot from, Leader target, TriggerExecution triggerExecution) : base(trigger)
		{
			messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });

			// Takes the repository's default melee motion data instead of data passed in. Every
			// use of this shot therefore moves the same way.
			MeleeAttack data = PresentationDataRepository.Data.DefaultCombatMotionData.MeleeAttackData;

			Dictionary<string, float> dic = trigger.TriggerTiming;

			messages.Add(dic["AttackStartTime"], new CharacterMeleeAttackMessage
			{
				CardID = triggerExecution.SourceCardId,
				PresentationData = data,
				TargetSlotEnum = -1
			});

			messages.Add(dic["SquirrelStartTime"], new SquirrelGirlSummonSquirrelsTriggerMessage
			{
				From = from,
				Trigger = trigger,
				TargetLeader = target
			});

			messages.Add(dic["FadeOutStartTime"], new SquirrelGirlFadeOutTriggerMessage
			{
				From = from,
				Trigger = trigger,
				TargetLeader = target,
				CardID = triggerExecution.SourceCardId,
				CardName = triggerExecution.SourceCardName
			});

			duration += trigger.Duration;
		}
	}
}
