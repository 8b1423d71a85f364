/*
 * Presents one melee collision. Build creates the attacker's card, schedules a hit effect and an
 * HP update for both attacker and defender at the same moment, and extends the shot's duration by
 * the longer of the hit animation and the HP-set time.
 */
using EvtaRel;
using EvtaRel.Duel;
using ZenviRen.Data.DB;
using UnityEngine;

namespace ZenviRen.DuelScene {
	public class CharacterCollisionShot : ZenviRen.Presentation.PresentationShotBase {
		/// <summary>
		/// The combat outcome for each side supplies the card ID, damage and resulting HP used in
		/// that side's messages.
		/// </summary>
		CombatCharacterResult attackerResult;
		CombatCharacterResult defenderResult;

		public CharacterCollisionShot(CombatCharacterResult attackerResult, CombatCharacterResult defenderResult) {
			this.attackerResult = attackerResult;
			this.defenderResult = defenderResult;
		}

		float CreateMeleeSchedules(CombatCharacterResult defender, Card card, float floatingDelay = 0.0f) {
			var cardPresentationData = card.CardPresentationData;

			// Every message below is placed relative to the duration at entry.
			var startTime = duration;

			// Both sides use the attacker card's hit presentation data, so the defender's hit
			// effect also comes from the attacker's card.
			var characterHitDuration = cardPresentationData.Common.Hit.Duration;
			var characterSetHpDuration = PresentationDataRepository.Data.Character.CharacterSetHPDuration;

			// Adds a hit message and an HP-set message at the same time and returns the wait,
			// which is the larger of the two durations; hit 0.6 and set-HP 0.4 give 0.6.
			System.Func<float, CombatCharacterResult, float> createDefenderHPChangeMessage = (delay, combatCharacterResult) => {
				messages.Add(startTime + delay, new ZenviRen.Presentation.HitCharacterMessage {
					CardID = combatCharacterResult.CardID,
					Damage = combatCharacterResult.Damage,
					PlayEffect = true,
					PlayVibration = true,
					PresentationData = cardPresentationData.Common.Hit
				});
				messages.Add(startTime + delay, new ZenviRen.Presentation.SetCharacterHpMessage {
					CardID = combatCharacterResult.CardID,
					Hp = combatCharacterResult.Hp
				});
				return Mathf.Max(characterHitDuration, characterSetHpDuration);
			};

			// The attacker's wait is discarded; both calls return the same value because it does
			// not depend on the result passed in.
			createDefenderHPChangeMessage(floatingDelay, attackerResult);
			var waitingDuration = createDefenderHPChangeMessage(floatingDelay, defenderResult);

			// Clamps a negative configured duration to 0, so Build never moves duration backwards.
			var d = Mathf.Max(0.0f, waitingDuration);
			return d;
		}

		float CreateSchedule() {
			var d = 0.0f;

			var cardAttacker = ZenviRen.Data.DB.CardDataRepository.CreateCard(attackerResult.CardName);
			d = Mathf.Max(d, CreateMeleeSchedules(defenderResult, cardAttacker));

			return d;
		}

		/// <summary>
		/// Adds the melee wait to duration and returns the new total.
		/// </summary>
		public override float Build() {
			duration += CreateSchedule();
			return duration;
		}
	}
}
