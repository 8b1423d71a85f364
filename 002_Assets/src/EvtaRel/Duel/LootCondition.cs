/*
 * Loot pickup laid on a slot. When a character enters, it returns the trigger display, the item
 * drop to that character's controller and its own removal, in that order, so the loot is taken
 * once.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    /// <summary>
    /// 전리품: 슬롯에 들어온 캐릭터의 조종자가 LootId 의 아이템을 ItemCount 개 얻고(DropLoot), 사라진다.
    /// </summary>
    public class LootCondition : SlotCondition {
        [JsonProperty]
        public readonly string LootId;
        [JsonProperty]
        public readonly int ItemCount;

        [JsonConstructor]
        public LootCondition(int sourceId, int conditionId, string lootId, int itemCount)
            : base(sourceId, conditionId, null, ConditionType.Normal) {
            LootId = lootId;
            ItemCount = itemCount;
        }

        public override List<IExecution> ProcessCharacterEnterSlot(Duel duel, SlotEnum slotEnum) {
            var executions = new List<IExecution>();
            var character = duel.Battlefield.GetSlot(slotEnum).GetCharacter();
            // An empty slot keeps the loot in place for a later entry.
            if (character == null) {
                return executions;
            }
            executions.Add(ConditionFactory.CreateConditionTriggerExecution(duel, SourceId, ConditionId, slotEnum, ConditionStatus.Remove));
            executions.Add(new DropLoot(character.Controller, slotEnum, LootId, ItemCount));
            executions.Add(new RemoveSlotCondition(slotEnum, ConditionId));
            return executions;
        }

        public override object Clone() {
            return new LootCondition(SourceId, ConditionId, LootId, ItemCount) { ElapsedTurn = ElapsedTurn, ProcessTurn = ProcessTurn };
        }
    }
}
