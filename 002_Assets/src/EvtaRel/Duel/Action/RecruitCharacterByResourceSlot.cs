/*
 * Debug action for scripted duels that recruits a named character into the first listed slot that
 * is open to recruiting, empty, and holding resource above zero. Validate and Process use the same
 * three-part test and stop at the first match. The recruit itself is delegated to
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
    public class RecruitCharacterByResourceSlot : DuelActionBase
    {
        [JsonProperty]
        public readonly string cardName;

        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public readonly List<SlotEnum> slotEnums;

        [JsonProperty]
        private readonly bool token;

        [JsonProperty]
        private readonly int level = 1;

        [JsonProperty]
        public readonly RecruitOption option;

        [JsonProperty]
        public readonly bool isAIAction;

        public RecruitCharacterByResourceSlot(PlayerNo playerNo, List<SlotEnum> slotEnums, string cardName, bool token, RecruitOption option = null, bool isAIAction = false, int level = 1)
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

            // Unlike the other list-based recruit actions, this one requires a scripted duel type
            // instead of an AI player for the acting side.
            if (!duel.DuelType.IsScripted())
                return false;

            var cardData = duel.CardFactory.GetCardData(cardName);
            if (!cardData.cardType.IsCharacterCard())
                return false;

            var battlefield = duel.Battlefield;
            bool isOk = false;
            foreach (SlotEnum slotEnum in slotEnums)
            {
                var slot = battlefield.GetSlot(slotEnum);
                // AbleToRecruit is required here even when isAIAction is false, unlike in the
                // other list-based variants.
                bool canRecruit = slot.AbleToRecruit();
                bool isEmpty = slot.GetCharacter() == null;
                // A slot with resource 0 or less is skipped even if it is empty and open; resource
                // 2 qualifies.
                bool hasResource = slot.GetResource() > 0;
                if (canRecruit && isEmpty && hasResource)
                {
                    isOk = true;
                    break;
                }
            }

            return isOk;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            var battlefield = duel.Battlefield;
            // Slot state is read again here rather than reused from Validate, so the choice
            // reflects the board at processing time.
            foreach (SlotEnum slotEnum in slotEnums)
            {
                var slot = battlefield.GetSlot(slotEnum);
                bool canRecruit = slot.AbleToRecruit();
                bool isEmpty = slot.GetCharacter() == null;
                bool hasResource = slot.GetResource() > 0;
                if (canRecruit && isEmpty && hasResource)
                {
                    var action = new DuelActionRecruitCharacterScript(playerNo, slotEnum, cardName, token, option, isAIAction, level);
                    // Breaking after the first match means at most one recruit happens; with no
                    // match the list stays empty.
                    executions.AddRange(action.Process(duel));
                    break;
                }
            }

          
            return executions;
        }

    }

}
