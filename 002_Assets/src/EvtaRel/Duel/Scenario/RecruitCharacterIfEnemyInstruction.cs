/*
 * Scenario step that recruits a character, chosen by name, for its player only while an opponent
 * character stands in the first slot of SlotList. The remaining entries are candidate slots, and
 * the first empty one is chosen. If none is empty and Flags[0] is set, an empty recruit-enabled
 * slot adjacent to a candidate is used instead. A non-empty base.Process result is returned in
 * place of the recruit.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Data;
using EvtaRel.Duel.Action;
using Debug = UnityEngine.Debug;
using Newtonsoft.Json;
using NextRandom = System.Random;
namespace EvtaRel.Duel.Scenario
{
    public class RecruitCharacterIfEnemyInstruction : Instruction
    {
        public RecruitCharacterIfEnemyInstruction()
        {
        }

        /// <summary>
        /// Passes the wave, turn, player and phase straight to the base Instruction constructor.
        /// </summary>
        public RecruitCharacterIfEnemyInstruction(
            Wave.Number waveNumber,
            int waveTurn,
            PlayerNo playerNo,
            Phase phase) : base(waveNumber, waveTurn, playerNo, phase)
        {
        }

        /// <summary>
        /// Index 0 is the slot watched for an enemy. Indices 1 and up are recruit candidates in
        /// priority order.
        /// </summary>
        [JsonProperty]
        public List<SlotEnum> SlotList { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public RecruitOption Option { get; set; }

        [JsonProperty]
        public bool[] Flags { get; set; }

        public override bool Validate(Duel duel)
        {
            // At least two entries are needed: one watched slot and one candidate.
            if (SlotList.Count < 2)
            {
                return false;
            }

            return true;
        }

        public override List<IDuelAction> Process(Duel duel)
        {
            List<IDuelAction> actions = base.Process(duel);
            if (actions.Count > 0)
            {
                return actions;
            }

            // Flags[0] turns on the neighbor fallback. A null or empty Flags leaves it off.
            bool autoRecruitWhenZero = false;
            if (Flags != null && Flags.Length > 0)
            {
                autoRecruitWhenZero = Flags[0];
            }

            Battlefield battlefield = duel.Battlefield;
            SlotEnum defaultSlotEnum = SlotList[0];
            Slot defaultSlot = battlefield.GetSlot(defaultSlotEnum);
            SlotEnum? recruitSlot = null;
                
            // Starts at index 1 so the watched slot is never a recruit target, and this pass
            // ignores DisableRecruit. Example: a SlotList of watched, X and Y, with X occupied and
            // Y empty, picks Y.
            for (int i = 1; i < SlotList.Count; ++i)
            {
                SlotEnum slotEnum = SlotList[i];
                Slot slot = battlefield.GetSlot(slotEnum);
                Character character = slot.GetCharacter();

                if (character == null)
                {
                    recruitSlot = slot.SlotEnum;
                    break;
                }
            }

            // The fallback runs only when every candidate is occupied. Candidates are tried in
            // order, and for each one the empty slots are tried in GetEmptySlotsWithOutFlag order.
            // The first neighbor found wins, and the inner break together with the outer check
            // stops both loops.
            if (autoRecruitWhenZero == true && recruitSlot == null)
            {
                List<Slot> emptySlots = duel.Battlefield.GetEmptySlotsWithOutFlag(SlotFlag.DisableRecruit);

                for (int i = 1; i < SlotList.Count; ++i)
                {
                    SlotEnum slotEnum = SlotList[i];
                    Slot slot = duel.Battlefield.GetSlot(slotEnum);
                    foreach (var emptySlot in emptySlots)
                    {
                        if (Slot.IsNeighborSlot(slot, emptySlot))
                        {
                            recruitSlot = emptySlot.SlotEnum;
                            break;
                        }
                    }

                    if (recruitSlot != null)
                    {
                        break;
                    }
                }
            }

            // The enemy check comes last. If the watched slot is empty or holds this player's
            // character, the list comes back without a recruit even when a slot was found.
            if (recruitSlot != null && defaultSlot.GetCharacter() != null && defaultSlot.GetCharacter().GetController() == PlayerNo.GetOppositePlayerNo())
            {
                // Recruits Name with this instruction's Option and the fixed arguments true, true
                // and 1.
                actions.Add(
                    new DuelActionRecruitCharacterScript(
                        PlayerNo,
                        recruitSlot.Value,
                        Name,
                        true,
                        Option,
                        true,
                        1
                    ));
            }

            return actions;
        }
    }
}
