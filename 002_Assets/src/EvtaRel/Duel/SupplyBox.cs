/*
 * One-shot pickup on a slot. The first character to enter gets a trigger display, then an HP or
 * attack increase of Enhance depending on Type, and then the box removes itself from the slot.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel {
    /// <summary>
    /// 보급 상자: 슬롯에 들어온 캐릭터의 HP 나 공격력을 Enhance 만큼 올리고 사라진다.
    /// </summary>
    public class SupplyBox : SlotCondition {
        public enum BoxType {
            Hp,
            Attack,
        }

        /// <summary>
        /// Stored by enum name in JSON, so renaming Hp or Attack makes existing saved values
        /// unreadable.
        /// </summary>
        [JsonProperty, JsonConverter(typeof(StringEnumConverter))]
        public readonly BoxType Type;
        [JsonProperty]
        public readonly int Enhance;

        [JsonConstructor]
        public SupplyBox(int sourceId, int conditionId, BoxType type, int enhance)
            : base(sourceId, conditionId, null, ConditionType.Normal) {
            Type = type;
            Enhance = enhance;
        }

        public override List<IExecution> ProcessCharacterEnterSlot(Duel duel, SlotEnum slotEnum) {
            var executions = new List<IExecution>();
            var character = duel.Battlefield.GetSlot(slotEnum).GetCharacter();
            // If the slot is empty, the box stays for a later entry.
            if (character == null) {
                return executions;
            }
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceId, ConditionId, slotEnum, ConditionStatus.Remove));
            if (Type == BoxType.Hp) {
                executions.AddRange(DuelCalculator.CreateHpEnhanceExecutions(duel, character.CardId, Enhance));
            } else {
                executions.AddRange(DuelCalculator.CreateAttackEnhanceExecutions(duel, character.CardId, Enhance, true));
            }
            // Removing the box in the same batch keeps a second entry from collecting it again.
            executions.Add(new RemoveSlotCondition(slotEnum, ConditionId));
            return executions;
        }

        public override object Clone() {
            return new SupplyBox(SourceId, ConditionId, Type, Enhance) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
