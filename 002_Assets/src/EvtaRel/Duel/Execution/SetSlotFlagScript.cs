/*
 * Applies one slot flag change to several battlefield slots at once. It is the list form of
 * SetSlotFlag, with the same add-or-remove choice for each slot.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Melvezo;

namespace EvtaRel.Duel.Execution {
    public class SetSlotFlagScript : ExecutionBase {
        [JsonProperty]
        private readonly List<SlotEnum> slotEnumList;
        [JsonProperty]
        private readonly SlotFlag flag;
        [JsonProperty]
        private readonly bool value;

        public SetSlotFlagScript(List<SlotEnum> slotEnumList, SlotFlag flag, bool value) {
            this.flag = flag;
            this.slotEnumList = slotEnumList;
            this.value = value;
        }

        public override void Execute(Duel duel) {
            // Slots are visited in list order. An empty list changes nothing, and a null list
            // throws NullReferenceException in the foreach.
            foreach (var slotEnum in slotEnumList) {
                var slot = duel.Battlefield.GetSlot(slotEnum);
                // The same value is applied to every listed slot, and each slot is looked up anew
                // through GetSlot.
                if (value) {
                    slot.Flags.AddIfNotExist(flag);
                } else {
                    slot.Flags.Remove(flag);
                }
            }
        }
    }
}
