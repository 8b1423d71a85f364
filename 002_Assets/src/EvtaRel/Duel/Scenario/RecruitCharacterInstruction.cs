/*
 * Scenario step that recruits one character for its player into the first empty slot of SlotList.
 * When all listed slots are occupied and Flags[0] is set, it uses an empty recruit-enabled slot
 * adjacent to one of them instead. The character comes from the instruction's Name and Option, or
 * from the current wave deck's name and option when Name is empty. No recruit is queued when no
 * slot is found or when base.Process has already returned actions.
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
    public class RecruitCharacterInstruction : Instruction
    {
        public RecruitCharacterInstruction()
        {
        }

        /// <summary>
        /// Passes the wave, turn, player and phase straight to the base Instruction constructor.
        /// </summary>
        public RecruitCharacterInstruction(
            Wave.Number waveNumber,
            int waveTurn,
            PlayerNo playerNo,
            Phase phase) : base(waveNumber, waveTurn, playerNo, phase)
        {
        }

        /// <summary>
        /// Candidate slots in priority order. The first empty one wins.
        /// </summary>
        [JsonProperty]
        public List<SlotEnum> SlotList { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public int Notice { get; set; }

        [JsonProperty]
        public RecruitOption Option { get; set; }
        
        /// <summary>
        /// Flags[0] enables the neighbor fallback, and Flags[1] is forwarded to the recruit action.
        /// Missing entries count as false.
        /// </summary>
        [JsonProperty]
        public bool[] Flags { get; set; }

        public override bool Validate(Duel duel)
        {
            // Requires at least one candidate slot. Name may be empty, because the wave deck fills
            // it in.
            if(SlotList.Count < 1)
            {
                return false;
            }

            return true;
        }

        public override List<IDuelAction> Process(Duel duel)
        {
            List<IDuelAction> actions = base.Process(duel);
            if(actions.Count > 0)
            {
                return actions;
            }


            bool autoRecruitWhenZero = false;
            if (Flags != null && Flags.Length > 0)
            {
                autoRecruitWhenZero = Flags[0];
            }

            SlotEnum? recruitSlot = null;
            
            Battlefield battlefield = duel.Battlefield;

            // This pass only checks whether a character is present. DisableRecruit is not
            // consulted.
            foreach (SlotEnum slotEnum in SlotList)
            {
                Slot slot = battlefield.GetSlot(slotEnum);
                Character character = slot.GetCharacter();

                if(character == null)
                {
                    recruitSlot = slot.SlotEnum;
                    break;
                }
            }

            // Example: candidates A and B are both occupied, with an empty enabled slot next to B
            // but none next to A, so that slot is picked. A slot next to A would win instead,
            // because A is tried first.
            if (autoRecruitWhenZero == true && recruitSlot == null)
            {
                List<Slot> emptySlots = duel.Battlefield.GetEmptySlotsWithOutFlag(SlotFlag.DisableRecruit);

                foreach (SlotEnum slotEnum in SlotList)
                {
                    Slot slot = duel.Battlefield.GetSlot(slotEnum);
                    foreach (var emptySlot in emptySlots)
                    {
                        if(Slot.IsNeighborSlot(slot, emptySlot))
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

            // Nothing is queued when neither pass found a slot.
            if (recruitSlot != null)
            {
                string recruitName = Name;
                // A null or empty Name lets the wave's deck data decide both the character name
                // and its option.
                if (string.IsNullOrEmpty(recruitName))
                {
                    // Reads the duel's current wave deck data at the moment Process runs.
                    WaveDeckData waveDeckData = duel.Wave.GetWaveDeckData();
                    actions.Add(
                        new DuelActionRecruitCharacterScript(
                            PlayerNo,
                            recruitSlot.Value,
                            waveDeckData.Name,
                            true,
                            waveDeckData.Option,
                            Flags != null && Flags.Length > 1 && Flags[1],
                            1
                        ));
                }
                else
                {
                    // Uses the configured name with this instruction's Option. Flags[1] is read
                    // only when Flags has at least two entries, so a one-element array gives false
                    // without an index error.
                    actions.Add(
                        new DuelActionRecruitCharacterScript(
                            PlayerNo,
                            recruitSlot.Value,
                            recruitName,
                            true,
                            Option,
                            Flags != null && Flags.Length > 1 && Flags[1],
                            1
                        ));
                }
                
            }

            return actions;
        }
    }
}
