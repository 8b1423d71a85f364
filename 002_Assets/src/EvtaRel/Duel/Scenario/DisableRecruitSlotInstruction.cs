/*
 * Scenario step that blocks recruiting in the listed slots and unblocks every other slot by
 * queuing two SetSlotFlagScript actions.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario
{
    public class DisableRecruitSlotInstruction : Instruction
    {
        public DisableRecruitSlotInstruction()
        {
        }

        /// <summary>
        /// Slot names are read from JSON as enum strings through StringEnumConverter.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public List<SlotEnum> SlotList { get; set; }

        public override bool Validate(Duel duel)
        {
            return true;
        }

        public override List<IDuelAction> Process(Duel duel)
        {
            List<IDuelAction> actions = new List<IDuelAction>();

            List<SlotEnum> enableSlotList = new List<SlotEnum>();
            // Builds the complement of SlotList from every SlotEnum value, so the two actions
            // together cover each enum value exactly once.
            foreach (SlotEnum slotEnum in System.Enum.GetValues(typeof(SlotEnum)))
            {
                if (!SlotList.Contains(slotEnum))
                {
                    enableSlotList.Add(slotEnum);
                }
            }

            // The unblock action for the other slots is queued before the block action for the
            // listed slots.
            actions.Add(new Action.SetSlotFlagScript(PlayerNo, enableSlotList, SlotFlag.DisableRecruit, false));
            actions.Add(new Action.SetSlotFlagScript(PlayerNo, SlotList, SlotFlag.DisableRecruit, true));
            return actions;
        }
    }
}
