/*
 * Builds a slash trigger that strikes targets one after another. After blinking all targets, it
 * queues for each target a borrowed melee attack for the back-step and advance, then the slash at
 * contact. Time accumulates in duration, so each target starts where the previous one ended.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.DuelScene {
using static ClientMV.Data.DB;
public class SimpleSlashTriggerMessage : TriggerPresentationMessageBase
{
	public Slot Target;
	/// <summary>
	/// Flips on each successive target, so the first slash plays unreversed, the second reversed,
	/// and so on.
	/// </summary>
	public bool ReverseEffect;
}

public class SimpleSlashTriggerShot : TriggerShotBase
{
	public SimpleSlashTriggerShot (TriggerPresentationData trigger, Slot from, List<Slot> targets,
							   string fromName, int fromId,
							   System.Action<Slot, float> onHitAction = null)
    : base(trigger)
	{
		// target bliink
		messages.Add(duration, new TriggerStartEffect
		{
			From = from,
			HitBlinkList = targets
		});

		// Trigger_Simple_Slash 가 이펙트마다 다른 백스탭/어드밴스AI를 하고 있어서
		// 공통된 백스탭/어드밴스 성격의 MeleeAttack data(Trigger_MeleeSwordLegacy)를 가져와 AI를 그대로 실행시킨다.
		var attackData = CardDataRepository.GetCombatPresentationData("Trigger_MeleeSwordLegacy").MeleeAttackData;
		
		var timing = trigger.TriggerTiming;

		messages.Add(duration, new TriggerStartEffect
		{
			From = from,
			EffectBlinkList = targets,
			Trigger = trigger
		});

		duration += timing["AttackStartTime"];

		// 하나씩 시간차를 두고 재생한다.
		bool reverseEffect = false;
		for (int i = 0; i < targets.Count; i++)
		{
			var target = targets[i];

			var backstepMessage = new CharacterMeleeAttackMessage
			{
				CardID = fromId,
				PresentationData = attackData,
				TargetSlotEnum = (int)target.SlotEnum,
				ShowRedBlink = false
			};
			messages.Add(duration, backstepMessage);

			// 백스탭 대기
			duration += attackData.Backstep.BackstepDuration;
			duration += attackData.Advance.AdvanceDuration;

			messages.Add(duration, new SimpleSlashTriggerMessage
			{
				From = from,
				Target = target,
				Trigger = trigger,
				ReverseEffect = reverseEffect
			});

			// The optional callback receives the target and the time key of its slash message.
			onHitAction?.Invoke(target, duration);

			reverseEffect = !reverseEffect;

			// The last target skips the return phase and waits only 0.1. Example: AttackStartTime
			// 0.2, back-step 0.3, advance 0.2, return 0.4, HitDelay 0.1, two targets from 0:
			// slashes at 0.7 and 1.7, ending at 1.9.
			if (i == targets.Count - 1)
			{
				duration += 0.1f;
			}
			else
			{
				duration += attackData.Return.ReturnDuration;
			}

			// hit 딜레이.
			duration += timing["HitDelay"];
		}
	}
}
}
