/*
 * A player's action that plays an event card from hand on an optional target slot in a blitz PvP
 * duel. Validate checks the conditions in order: the player may use event cards, the card is in
 * hand and available, resources cover its cost, it really is an event card, and its triggers
 * accept the target. Process relies on those checks having passed. It charges the cost, records
 * the cost, uses the card, and emits usage records keyed by the card's name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
    public class BlitzPvpUseActionCard : DuelActionBase
    {
        [JsonProperty] readonly int cardId;
        [JsonProperty] readonly SlotEnum? targetSlotEnum;

        [JsonConstructor]
        public BlitzPvpUseActionCard(PlayerNo playerNo, int cardId, SlotEnum? targetSlotEnum) : base(playerNo)
        {
            this.cardId = cardId;
            this.targetSlotEnum = targetSlotEnum;
        }

        public override bool Validate(Duel duel)
        {
            var player = duel.GetPlayer(playerNo);
            if (player.HasFlag(PlayerFlag.CanNotUseEventCard))
            {
                return false;
            }
            var hand = player.GetHand();
            var actionCard = hand.FindCardById(cardId);
            if (actionCard == null)
            {
                return false;
            }
            if (actionCard.IsCardAvailable == false)
            {
                return false;
            }
            // This check uses the full cost even for a player whose IgnoreConsumeResource flag
            // would make Process charge nothing.
            var cost = player.GetCardCost(actionCard.CardCost);
            if (cost > player.ResourceCount)
            {
                return false;
            }

            var cardData = duel.CardFactory.GetCardData(actionCard);
            if (cardData.cardType != CardType.EventCard)
            {
                return false;
            }
            var cardDesc = duel.FindCardDesc(cardId);
            var triggerDatas = duel.TriggerTable.GetTriggerDatas(cardDesc.Name);
            // A card with no trigger data skips the target check and is accepted on the earlier
            // conditions alone.
            if (triggerDatas is not null)
            {
                if (DuelCalculator.CheckEventCardUsable(duel, playerNo, targetSlotEnum, actionCard.CardId, triggerDatas) == false)
                {
                    return false;
                }
            }

            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> Executions = new List<IExecution>();

            var player = duel.GetPlayer(playerNo);
            var hand = player.GetHand();
            var actionCard = hand.FindCardById(cardId);
            var cost = player.GetCardCost(actionCard.CardCost);
            // The new total and the delta both follow the zeroed cost, so an ignored cost leaves
            // resources unchanged with a delta of 0.
            if (player.IgnoreConsumeResource == true)
            {
                cost = 0;
            }
            // With 5 resources and a cost of 3, this emits a resource count of 2 with a delta of
            // -3.
            var resourceCount = player.ResourceCount - cost;
            Executions.Add(new SetPlayerResourceCount(playerNo, resourceCount, -cost));

            Executions.Add(new SetPlayerRecentUsedCardCost(playerNo, cost));
            // Reusability is read before UseBlitzActionCard runs, from the duel state as it was
            // when the action was validated.
            var isReusable = DuelCalculator.IsActionCardReusable(duel, cardId);
            Executions.Add(new UseBlitzActionCard(playerNo, targetSlotEnum, actionCard.CardId, isReusable));
            var data = duel.CardFactory.GetCardData(actionCard);
            // The action record is keyed by the pair "ActionCard" and the card name, counted once.
            List<string> recordKeys = new List<string>() { "ActionCard", data.name };
            Executions.Add(new ActionRecord(playerNo, recordKeys, 1));
            Executions.Add(new UseCardRecord(playerNo, UseCardEnum.ActionCard.ToString(), data.name));
            Executions.Add(new ShowedCardRecord(playerNo, data.name, actionCard.Level));
            return Executions;
        }
    }
}
