/*
 * Aura held by a card that, on removal, tears down the conditions it placed on battlefield slots.
 * ConditionList maps each slot to a condition id. For every slot, each slot condition with that id
 * has its own removal executions queued, with the slot key passed along, and then a
 * RemoveSlotCondition for that slot and id follows.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Melvezo;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
    public class AuraToSlotCondition : Condition {
        public AuraToSlotCondition(int sourceCardId, int conditionId,
            EnumDictionary<SlotEnum, int> conditionList)
            : base(sourceCardId, conditionId) {
            ConditionList = conditionList;
        }

        [JsonProperty]
        public readonly EnumDictionary<SlotEnum, int> ConditionList;

        public override List<IExecution> ProcessRemoveCondition(Duel duel, int id) {
            var executions = new List<IExecution>();
            foreach (var key in ConditionList.Keys) {
                Slot slot = duel.Battlefield.GetSlot(key);
                slot.ForeachSlotCondition(condition => {
                    if (condition.ConditionId == ConditionList[key]) {
                        executions.AddRange(condition.ProcessRemoveCondition(duel, key));
                    }
                });
                // This is queued after the nested removals, so the slot condition's own teardown
                // comes before it in the list.
                executions.Add(new RemoveSlotCondition(key, ConditionList[key]));
            }
            return executions;
        }

        public override object Clone()
        {
            return new AuraToSlotCondition(SourceCardId, ConditionId, ConditionList);
        }
    }
}
