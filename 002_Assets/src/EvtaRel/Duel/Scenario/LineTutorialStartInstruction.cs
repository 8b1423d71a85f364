/*
 * Scenario step that opens only the listed slots for recruiting and gives the player one card
 * chosen by name, by queuing three actions.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel.Action;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario
{
    public class LineTutorialStartInstruction : Instruction
    {
        public LineTutorialStartInstruction()
        {
        }

        [JsonProperty]
        public List<SlotEnum> SlotList { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        public override bool Validate(Duel duel)
        {
            // Always valid, so an empty Name is still passed on to AddHandCardScript.
            return true;
        }

        public override List<IDuelAction> Process(Duel duel)
        {
            List<IDuelAction> actions = new List<IDuelAction>();
            List<SlotEnum> disableList = new List<SlotEnum>();
            // Every battlefield slot from GetSlotEnumList that is not in SlotList has
            // DisableRecruit set, then the listed slots have it cleared, and then the card is
            // added.
            foreach (SlotEnum slot in duel.Battlefield.GetSlotEnumList())
            {
                if (!SlotList.Contains(slot))
                {
                    disableList.Add(slot);
                }
            }

            actions.Add(new SetSlotFlagScript(PlayerNo, disableList, SlotFlag.DisableRecruit, true));
            actions.Add(new SetSlotFlagScript(PlayerNo, SlotList, SlotFlag.DisableRecruit, false));
            actions.Add(new AddHandCardScript(PlayerNo, Name, 1, true));

            return actions;
        }
    }
}
