/*
 * Base for hand-built stage scenarios. Init sets the player and the opposite enemy, then creates a
 * fresh Scenario and take list. The static helpers turn 1-based slot numbers into SlotEnum values,
 * and the base Create returns null after Init.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Scenario;
using ClientMV.Cutscene.Take;

namespace ClientMV
{
    public class StageScenarioBase
    {
        protected PlayerNo PLAYER;
        /// <summary>
        /// Default enemy until Init replaces it with the opposite of the given player.
        /// </summary>
        protected PlayerNo ENEMY = PlayerNo.Player2;
        protected Scenario scenario;
        protected List<TakeBase> takes;
        
        /// <summary>
        /// Builds a new twelve-item list on every access, so callers can remove items without
        /// affecting later calls.
        /// </summary>
        protected static List<SlotEnum> allSlots
        {
            get
            {
                List<SlotEnum> slots = new List<SlotEnum>();
                slots.Add(SlotEnum.Slot1);
                slots.Add(SlotEnum.Slot2);
                slots.Add(SlotEnum.Slot3);
                slots.Add(SlotEnum.Slot4);
                slots.Add(SlotEnum.Slot5);
                slots.Add(SlotEnum.Slot6);
                slots.Add(SlotEnum.Slot7);
                slots.Add(SlotEnum.Slot8);
                slots.Add(SlotEnum.Slot9);
                slots.Add(SlotEnum.Slot10);
                slots.Add(SlotEnum.Slot11);
                slots.Add(SlotEnum.Slot12);
                return slots;
            }
        }

        public static List<SlotEnum> SelectSlots(params int[] slots)
        {
            // Numbers are 1-based: SelectSlots(1, 3) yields the SlotEnum values cast from 0 and 2.
            return slots.Select(slot => (SlotEnum)(slot - 1)).ToList();
        }
        
        public static List<SlotEnum> SelectAllSlotsExcept(params int[] exceptSlots)
        {
            var slots = allSlots;
            foreach (var slot in exceptSlots)
            {
                var slotEnum = (SlotEnum)(slot - 1);
                // Remove ignores numbers with no matching slot, so excepting two distinct valid
                // numbers from the twelve slots leaves ten.
                slots.Remove(slotEnum);
            }
            return slots;
        }

        protected RecruitOption FirstRecruitOption(RecruitOption option)
        {
            // Copies the listed fields from option but forces WaveOrder to First.
            var newOption = new RecruitOption
            {
                WaveOrder = WaveOrder.First,
                BaseAtk = option.BaseAtk,
                FlagList = option.FlagList,
                Hp = option.Hp,
                IsQuickRecruit = option.IsQuickRecruit,
                Tag = option.Tag

        };
            return newOption;
        }

        protected void Init(PlayerNo playerNo)
        {
            PLAYER = playerNo;

            ENEMY = playerNo.GetOppositePlayerNo();

            scenario = new Scenario();
            takes = new List<TakeBase>();
        }

        public virtual EvtaRel.Duel.Scenario.Scenario Create(PlayerNo playerNo)
        {
            Init(playerNo);
            return null;
        }
    }
}
