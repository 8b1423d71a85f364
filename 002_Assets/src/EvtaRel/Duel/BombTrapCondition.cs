/*
 * A one-shot trap on a slot. When a character enters the slot, the trap emits a Remove trigger,
 * then damage of type SlotDamage from the trap's source to that character, and finally removes
 * itself from the slot by ConditionId. It therefore fires at most once.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /// <summary>
    /// 폭탄 함정: 슬롯에 들어온 캐릭터가 Damage 를 받고 함정은 사라진다.
    /// </summary>
    public class BombTrapCondition : SlotCondition {
        [JsonProperty]
        public readonly int Damage;

        [JsonConstructor]
        public BombTrapCondition(int sourceId, int conditionId, int damage)
            : base(sourceId, conditionId, null, ConditionType.Normal) {
            Damage = damage;
        }

        public override List<IExecution> ProcessCharacterEnterSlot(Duel duel, SlotEnum slotEnum) {
            var executions = new List<IExecution>();
            var character = duel.Battlefield.GetSlot(slotEnum).GetCharacter();
            // If the slot holds no character, nothing is emitted and the trap remains armed.
            if (character == null) {
                return executions;
            }
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceId, ConditionId, slotEnum, ConditionStatus.Remove));
            executions.AddRange(DuelCalculator.CreateDamageExecutions(duel, SourceId, character.CardId, Damage, true, AttackedType.SlotDamage, true));
            // Removal comes after the damage executions in the list.
            executions.Add(new RemoveSlotCondition(slotEnum, ConditionId));
            return executions;
        }

        public override object Clone() {
            return new BombTrapCondition(SourceId, ConditionId, Damage) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
