/*
 * Raises or clears one flag on a single battlefield slot chosen by SlotEnum. It uses the same
 * add/remove pattern as SetDuelFlag, applied to slot.Flags instead of duel.Flags.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Melvezo;

namespace EvtaRel.Duel.Execution {
    public class SetSlotFlag : ExecutionBase {
        [JsonProperty]
        private readonly SlotEnum slotEnum;
        [JsonProperty]
        private readonly SlotFlag flag;
        [JsonProperty]
        private readonly bool value;

        /// <summary>
        /// The two-argument form always raises the flag.
        /// </summary>
        public SetSlotFlag(SlotEnum slotEnum, SlotFlag flag) : this(slotEnum, flag, true) {
        }

        [JsonConstructor]
        public SetSlotFlag(SlotEnum slotEnum, SlotFlag flag, bool value) {
            this.flag = flag;
            this.slotEnum = slotEnum;
            this.value = value;
        }

        public override void Execute(Duel duel) {
            var slot = duel.Battlefield.GetSlot(slotEnum);
            // True adds through AddIfNotExist, and false removes the flag from the slot.
            if (value) {
                slot.Flags.AddIfNotExist(flag);
            } else {
                slot.Flags.Remove(flag);
            }
        }
    }
}
