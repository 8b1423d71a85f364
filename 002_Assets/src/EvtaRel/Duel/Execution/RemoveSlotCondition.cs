/*
 * Removes one condition by id from the slot named by SlotEnum. The slot is looked up on the
 * battlefield at execution time, and the slot handles an id it does not hold.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 슬롯에서 상태를 지운다.
    /// </summary>
    public class RemoveSlotCondition : ExecutionBase
    {
        [JsonProperty]
        public readonly SlotEnum SlotEnum;
        [JsonProperty]
        public readonly int ConditionId;

        [JsonConstructor]
        public RemoveSlotCondition(SlotEnum slotEnum, int conditionId)
        {
            SlotEnum = slotEnum;
            ConditionId = conditionId;
        }

        public override void Execute(Duel duel)
        {
            duel.Battlefield.GetSlot(SlotEnum).RemoveSlotCondition(ConditionId);
        }
    }
}
