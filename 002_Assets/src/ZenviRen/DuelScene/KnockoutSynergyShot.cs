/*
 * Shows knockout synergy stat losses at one point in time: the new HP if HP dropped, the current
 * attack if attack dropped and a character is given, and a bonus message for either.
 */
using ZenviRen.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using UnityEngine;

namespace ZenviRen.DuelScene {
	public class KnockoutSynergyShot : ZenviRen.Presentation.PresentationShotBase {
		public KnockoutSynergyShot(EvtaRel.Duel.Duel duel, int characterId, SynergyInfo synergyInfo, int attackReduce, int hpReduce, int hpResult, Character character) {
			if (hpReduce > 0)
				messages.Add(duration, new SetCharacterHpMessage { CardID = characterId, Hp = hpResult });
			if (attackReduce > 0 && character != null)
				messages.Add(duration, new SetCharacterAttackMessage { CardID = characterId, Attack = character.GetAttack(duel) });
			// Reductions are negated, so an hpReduce of 3 is sent as a LifeBonus of -3.
			if (attackReduce > 0 || hpReduce > 0)
				messages.Add(duration, new SynergyBonusMessage {
					CardID = characterId,
					LifeBonus = -hpReduce,
					PowerBonus = -attackReduce
				});
		}
	}
}
