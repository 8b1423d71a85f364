/*
 * Pairs a list of battlefield slots with one floor effect as serialized data. Execute makes no
 * change to the duel.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    internal class SetSlotEffectScript : ExecutionBase
    {
        [JsonProperty]
        public readonly List<SlotEnum> SlotEnums;

        [JsonProperty]
        public readonly SlotFloorEffect SlotFloorEffect;

        public SetSlotEffectScript(List<SlotEnum> slotEnums, SlotFloorEffect slotFloorEffect)
        {
            // The slot list is kept by reference, not copied.
            SlotEnums = slotEnums;
            SlotFloorEffect = slotFloorEffect;
        }

        public override void Execute(Duel duel)
        {
            
        }
    }
}
