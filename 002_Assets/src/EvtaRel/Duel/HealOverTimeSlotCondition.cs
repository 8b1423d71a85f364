/*
 * A slot condition that builds heal executions rather than changing HP itself. In
 * ProcessEndTurnBeginPhase it checks the character in its slot. If one is there and below max HP,
 * it returns a trigger record followed by a SetCharacterHp that carries the capped new HP and the
 * amount actually healed.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /// <summary>
    /// 턴이 시작될 때마다 슬롯 위의 캐릭터 HP 를 Heal 만큼 (최대 HP 까지) 회복시킨다.
    /// </summary>
    public class HealOverTimeSlotCondition : SlotCondition {
        [JsonProperty]
        public readonly int Heal;

        [JsonConstructor]
        public HealOverTimeSlotCondition(int sourceId, int conditionId, int? duration, int heal)
            : base(sourceId, conditionId, duration, ConditionType.EveryTurn) {
            Heal = heal;
        }

        public override List<IExecution> ProcessEndTurnBeginPhase(Duel duel, SlotEnum slotEnum) {
            var executions = new List<IExecution>();
            var character = duel.Battlefield.GetSlot(slotEnum).GetCharacter();
            if (character == null || character.GetHp() >= character.MaxHP) {
                return executions;
            }
            // Example: MaxHP 10, HP 8 and Heal 5 give a new HP of 10 and a healed amount of 2, not
            // 5.
            var hp = Math.Min(character.MaxHP, character.GetHp() + Heal);
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceId, ConditionId, slotEnum, ConditionStatus.Add));
            executions.Add(new SetCharacterHp(character.CardId, hp, hp - character.GetHp(), true, true));
            return executions;
        }

        public override object Clone() {
            return new HealOverTimeSlotCondition(SourceId, ConditionId, Duration, Heal) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
