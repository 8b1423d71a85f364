/*
 * Describes one battlefield slot: its flags, its slot enum, its conditions and a snapshot of the
 * character in it, if there is one.
 */
using EvtaRel;
using EvtaRel.Duel;
using System.Collections.Generic;

namespace ClientMV.BattlefieldInformation
{
    public class SlotInformation
    {
        public readonly List<SlotFlag> Flags;
        public readonly SlotEnum SlotEnum;
        public readonly CharacterInformation CharacterInformation;
        public readonly List<SlotCondition> SlotConditions;

        public SlotInformation()
        {
            Flags = new List<SlotFlag>();
            SlotConditions = new List<SlotCondition>();
        }

        public SlotInformation(Slot slot)
        {
            // Flags and SlotConditions refer to the slot's own lists and are not copied.
            Flags = slot.Flags;
            SlotEnum = slot.SlotEnum;
            SlotConditions = slot.SlotConditions;
            // An empty slot leaves CharacterInformation null.
            if (slot.GetCharacter() != null)
            {
                CharacterInformation = new CharacterInformation(slot.GetCharacter());
            }
        }
    }
}
