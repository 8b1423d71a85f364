/*
 * Serialized record of a slot's lock state: the slot, a condition id and whether it is locked. The
 * class defines no Execute of its own.
 */
using Newtonsoft.Json;

using UnityEngine;

namespace EvtaRel.Duel.Execution
{
    class UpdateSlotLock : ExecutionBase
    {
        [JsonProperty]
        public readonly SlotEnum SlotEnum;

        [JsonProperty]
        public readonly int ConditionId;

        [JsonProperty]
        public readonly bool IsLocked;

        [JsonConstructor]
        public UpdateSlotLock(SlotEnum slotEnum, int conditionId, bool isLocked)
        {
            this.SlotEnum = slotEnum;
            this.ConditionId = conditionId;
            this.IsLocked = isLocked;
        }
    }
}
