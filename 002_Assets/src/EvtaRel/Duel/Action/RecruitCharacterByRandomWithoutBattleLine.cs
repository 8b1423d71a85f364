/*
 * Debug action that recruits a named character into a random usable slot, leaving out every slot
 * the recommendation calculator suggests for that card. To get those suggestions without touching
 * the live duel, Process clones the duel, registers a temporary token copy of the card on the
 * clone, and asks DuelCalculator for matching slots. The empty slots that remain and pass the AI
 * check form a pool. One is drawn at random and recruited through DuelActionRecruitCharacterScript
 * on the real duel.
 */
using EvtaRel.Data;
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Execution;
using Melvezo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
    public class RecruitCharacterByRandomWithoutBattleLine : DuelActionBase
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

        public RecruitCharacterByRandomWithoutBattleLine(PlayerNo playerNo, List<SlotEnum> slotEnums, string cardName, bool token, RecruitOption option = null, bool isAIAction = false, int level = 1)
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
            // Validate checks usability only. The recommendation filter is applied only in
            // Process, which returns an empty list when every usable slot is recommended.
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

            // RegisterTokenCard is executed only on this clone, leaving the live duel for the real
            // recruit.
            Duel simDuel = duel.Clone() as Duel;
            var cardData = simDuel.CardFactory.GetCardData(cardName);
            int nextToken = simDuel.GetNextTokenId(playerNo);
            // The simulated card uses level 1 whatever the level field holds, and exists only for
            // the recommendation query.
            CardDesc cardDesc = new CardDesc(cardData.name, nextToken, 1, playerNo, cardData.cost, isVanish: true);
            RegisterTokenCard registerTokenCard = new RegisterTokenCard(playerNo, cardDesc);
            registerTokenCard.Execute(simDuel);

            EnumDictionary<SlotEnum, int> recommendedSlots = DuelCalculator.GetRecommendRecruitMatchingSlots(simDuel, playerNo, cardDesc.CardId);

            List<SlotEnum> randomList = new List<SlotEnum>();
            foreach (var slotEnum in slotEnums)
            {
                // Recommended slots are skipped first. The slot state itself is then read from the
                // live duel, not from the clone.
                if (recommendedSlots.ContainsKey(slotEnum)) continue;

                var slot = duel.Battlefield.GetSlot(slotEnum);
                bool isNg = isAIAction && !slot.AbleToRecruit();
                bool isOccupied = slot.GetCharacter() != null;
                if (isNg || isOccupied)
                    continue;

                randomList.Add(slotEnum);
            }

            // With no slot left in the pool, nothing is recruited.
            if (randomList.Count <= 0)
                return executions;
            
            Random rnd = new Random();
            // Example: a pool of [B, D] gives index 0 or 1 with equal chance.
            int randomIndex = rnd.Next(randomList.Count);
            SlotEnum recruitSlotEnum = randomList[randomIndex];
            var action = new DuelActionRecruitCharacterScript(playerNo, recruitSlotEnum, cardName, token, option, isAIAction, level);
            return action.Process(duel);
        }
    }

}
