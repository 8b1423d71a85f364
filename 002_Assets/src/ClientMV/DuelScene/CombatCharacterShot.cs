/*
 * Turns one per-slot character-versus-character combat result into timed presentation messages and
 * reports how long they take. Build adds CreateSchedule's length to the shared duration, so every
 * message CreateSchedule queues is keyed to the duration as it stood before that addition.
 * CreateSchedule checks the attacker's card type and has CreateMeleeSchedules queue the melee
 * attack, whose hit callback sends the defender's hit and HP messages. It then queues the battle
 * log, plus a knock-out log when the defender has no HP left.
 */
using System;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class CombatCharacterShot : PresentationShotBase
    {
        /// <summary>
        /// The result this shot presents; it is read when Build runs, not at construction.
        /// </summary>
        private readonly CombatPerSlotCharacterResult mainAttackresult;

        public CombatCharacterShot(CombatPerSlotCharacterResult mainAttackresult)
        {
            this.mainAttackresult = mainAttackresult;
        }

        /// <summary>
        /// Returns the time the exchange takes: the attacker's advance plus backstep, plus
        /// whichever is longer, the combat return or the defender's hit and HP animations. Example:
        /// advance 0.4 and backstep 0.3 give 0.7; with return 0.5, hit 0.3 and HP 0.6 the result is
        /// max(1.2, 1.3) = 1.3.
        /// </summary>
        private float CreateMeleeSchedules(CombatPerSlotCharacterResult result, Card card, bool isSynergy = false, float floatingDelay = 0f)
        {
            var attackerId = result.Attacker.CardID;

            var visualData = card.CardPresentationData;
            var meleeVisualData = visualData.Common;
            var presData = visualData.Common.MeleeData.GetData(MeleeAttackType.Default);

            var defender = result.Defender;

            var startTime = duration;

            var attackMoveDuration = presData.Advance.AdvanceDuration;
            var backMoveDuration = presData.Backstep.BackstepDuration;
            var hitDuration = meleeVisualData.Hit.Duration;
            var setHpDuration = PresentationDataRepository.Data.Character.CharacterSetHPDuration;
            var combatReturnDuration = PresentationDataRepository.Data.Character.CharacterCombatReturnDuration;
            // Built once and dispatched from the attack's hit callback, so damage and HP appear
            // when the blow lands rather than at the scheduled time; vibration is off for synergy
            // attacks.
            var hitMsg = new HitCharacterMessage()
            {
                CardID = defender.CardID,
                Damage = defender.Damage,
                PlayEffect = true,
                PlayVibration = !isSynergy,
                PresentationData = meleeVisualData.Hit,
            };
            var setHpMsg = new SetCharacterHpMessage()
            {
                CardID = defender.CardID,
                Hp = defender.Hp,
            };

            Func<float, float> CreateSchedule = delay =>
            {
                messages.Add(startTime + delay, new CharacterMeleeAttackMessage()
                {
                    CardID = attackerId,
                    PresentationData = presData,
                    TargetSlotEnum = (int)defender.SlotEnum,
                    OnHitAction = () =>
                    {
                        hitMsg.Dispatch();
                        setHpMsg.Dispatch();
                    },
                });
                return attackMoveDuration + backMoveDuration;
            };

            var floatingTime = CreateSchedule(0f);

            var combatTotalDuration = floatingTime;

            var attackerDuration = combatTotalDuration;
            var defenderDuration = 0f;
            defenderDuration += combatReturnDuration;

            var attackTime = Math.Max(hitDuration, setHpDuration);
            var combatDuration = Math.Max(attackerDuration + defenderDuration, attackerDuration + attackTime);
            return combatDuration;
        }

        private void CreateSynergySchedule()
        {
            var card = CardDataRepository.CreateCard(mainAttackresult.Attacker.CardName);
            var synergyStack = new Dictionary<string, int>();
            foreach (var syn in card.CardData.SynergyList)
            {
                synergyStack[syn] = 0;
            }

        }

        private float CreateSchedule()
        {
            var result = 0f;

            var card = CardDataRepository.CreateCard(mainAttackresult.Attacker.CardName);
            CreateSynergySchedule();

            switch (card.CardData.cardType)
            {
                case CardType.MeleeCharacterCard:
                case CardType.RangeCharacterCard:
                    // Ranged character cards also take the melee schedule.
                    result = Math.Max(result, CreateMeleeSchedules(mainAttackresult, card));
                    break;
                case CardType.EventCard:
                case CardType.LeaderCard:
                default:
                    throw new Exception("공격 가능한 캐릭터카드가 아닙니다.");
            }

            var attackerName = mainAttackresult.Attacker.CardName;
            var defenderName = mainAttackresult.Defender.CardName;

            var log = BattleLogFactory.AttackAlone(attackerName, defenderName);
            // duration has not been advanced yet at this point, so the logs are keyed to the
            // shot's start.
            messages.Add(duration, new ShowBattleLog(log));
            var remainingDefenderHp = mainAttackresult.Defender.Hp;
            // Zero or negative remaining HP counts as a knock-out.
            if(remainingDefenderHp <= 0)
            {
                var koLog = BattleLogFactory.KnockOut(mainAttackresult.Defender.CardName);
                messages.Add(duration, new ShowBattleLog(koLog));
            }

            return result;
        }

        public override float Build()
        {
            duration += CreateSchedule();
            return duration;
        }

    }

}
