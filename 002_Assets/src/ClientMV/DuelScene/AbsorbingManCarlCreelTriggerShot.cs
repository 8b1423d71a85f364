/*
 * Builds a timed presentation for one trigger. A start effect blinks every target, then each
 * target in list order gets a melee strike using the shared sword melee data. A hit message for
 * that target follows once the backstep and advance have played. The running duration ends as the
 * length of the whole sequence.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	/// <summary>
	/// Holds the single slot being hit, so each target in the loop gets its own message.
	/// </summary>
	public class AbsorbingManTriggerMessage : TriggerPresentationMessageBase
	{
		public Slot Target;
    }
	public class AbsorbingManCarlCreelTriggerShot : TriggerShotBase
	{
		public AbsorbingManCarlCreelTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, string fromName, int fromId) : base(trigger)
		{
			var misc = trigger.TriggerTiming;
			var shotData = CardDataRepository.GetCombatPresentationData("Trigger_MeleeSwordLegacy");//近战劍 演出資料
			var meleeData = shotData.MeleeAttackData;

			messages.Add(duration, (new TriggerStartEffect
			{
				From = from,
				EffectBlinkList = targets,
				Trigger = trigger
			}));

			// If targets is empty the loop never runs and the shot ends at AttackStartTime.
			duration += misc["AttackStartTime"];

			for (int i = 0; i < targets.Count; i++)
			{
				var target = targets[i];

				CharacterMeleeAttackMessage meleeMessage = new CharacterMeleeAttackMessage
				{
					CardID = fromId,
					PresentationData = meleeData,
					TargetSlotEnum = (int)target.SlotEnum,
					ShowRedBlink = false,
				};
				messages.Add(duration, meleeMessage);

				// The hit lands after backstep plus advance; with 0.2 and 0.3 it comes 0.5 after
				// that strike begins.
				duration += meleeData.Backstep.BackstepDuration;
				duration += meleeData.Advance.AdvanceDuration;

				messages.Add(duration, new AbsorbingManTriggerMessage
				{
					From = from,
					Target = target,
					Trigger = trigger
                });

				// The final target waits FloatingMsgDelay instead of a return, so no return time
				// follows the last hit.
				if (i == targets.Count - 1)
				{
					duration += misc["FloatingMsgDelay"];
				}
				else
				{
					duration += meleeData.Return.ReturnDuration;
				}
			}
        }
    }
}
