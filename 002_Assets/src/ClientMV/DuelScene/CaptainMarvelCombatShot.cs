/*
 * Melee shot that, at the current duration, plays "StartFire" on the attacker when that key exists
 * and queues a CaptainMarvelCombatMessage aimed at the defender's target position. It then adds
 * AttackStartTime and plays "Hit" at OnHitStart.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class CaptainMarvelCombatMessage : PresentationMessageBase
	{
		public Slot From;
		public CombatPresentationData Data;
		public Vector3 TargetPosition;
	}

	public class CaptainMarvelCombatShot : MeleeCombatShotBase
	{
		public CaptainMarvelCombatShot(CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender)
			: base(data, attacker, defender)
		{
			// StartFire is optional; without this check a missing key would throw
			// KeyNotFoundException.
			if (data.Prefab.ContainsKey("StartFire"))
			{
				TriggerMessage.PlayPrefab(messages, duration, attacker, data.Prefab["StartFire"]);
			}

			messages.Add(duration, new CaptainMarvelCombatMessage
			{
				From = attacker.GetSlot(),
				Data = data,
				TargetPosition = defender.GetTargetPosition()
			});

			AttackStartTime += data.Timing["AttackStartTime"];

			TriggerMessage.PlayPrefab(messages, OnHitStart, defender, data.Prefab["Hit"]);
		}
	}
}
