/*
 * Debug action that recruits a named character into the first usable slot of an ordered list, so
 * list order sets the priority. The usable-slot test matches the AI-choice variant: the slot must
 * be empty and, for AI actions, also open to recruiting. Validate confirms that at least one such
 * slot exists. Process walks the list in order and delegates to a single-slot
 * DuelActionRecruitCharacterScript.
 */
using EvtaRel.Data;
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Execution;
using Melvezo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
    public class RecruitCharacterByPriorityScript : DuelActionBase
    {
        [JsonProperty]
        public readonly string cardName;

        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public readonly List<SlotEnum> slotEnums;

        [JsonProperty]
        private readonly bool token;

        /// <summary>
        /// Defaults to 1 and is passed through unchanged; the single-slot recruit raises values
        /// below 1 to 1 when it creates a token.
        /// </summary>
        [JsonProperty]
        private readonly int level = 1;

        [JsonProperty]
        public readonly RecruitOption option;

        [JsonProperty]
        public readonly bool isAIAction;

        public RecruitCharacterByPriorityScript(PlayerNo playerNo, List<SlotEnum> slotEnums, string cardName, bool token, RecruitOption option = null, bool isAIAction = false, int level = 1)
            : base(playerNo)
        {
            this.cardName = cardName;
            this.slotEnums = slotEnums;
            this.token = token;
            this.option = option;
            this.isAIAction = isAIAction;
            this.level = level;
        }

        public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable)
                return false;

            if (duel.GetAIPlayer(playerNo) == null)
                return false;

            var cardData = duel.CardFactory.GetCardData(cardName);
            if (!cardData.cardType.IsCharacterCard())
                return false;

            var battlefield = duel.Battlefield;
            // Cleared by the first empty slot that passes the AI check; an empty list keeps it set
            // and fails validation.
            bool noUsableSlot = true;
            foreach (SlotEnum slotEnum in slotEnums)
            {
                var slot = battlefield.GetSlot(slotEnum);
                bool isNg = isAIAction && !slot.AbleToRecruit();
                bool isOccupied = slot.GetCharacter() != null;
                if (!isNg && !isOccupied)
                    noUsableSlot = false;
            }


            if (noUsableSlot)
                return false;

            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            // Example: with slots [A, B, C], A occupied and B empty, the character goes into B and
            // C is never examined.
            foreach(var slotEnum in slotEnums)
            {
                var slot = duel.Battlefield.GetSlot(slotEnum);
                bool isNg = isAIAction && !slot.AbleToRecruit();
                bool isOccupied = slot.GetCharacter() != null;
                if(isNg || isOccupied)
                    continue;
                var action = new DuelActionRecruitCharacterScript(playerNo, slotEnum, cardName, token, option, isAIAction, level);
                // Returns the recruit's executions directly, so no later slot is recruited.
                return action.Process(duel);
            }
            // Reached only when no slot qualifies, and yields no executions.
            return executions;
        }
    }

}
