/*
 * Action-card use for slot PvP duels; only the check for whether the card may be played is
 * overridden. The action is rejected in the slot main phase, when the player is barred from event
 * cards or has already used an action card. It is also rejected when the card is not in hand, is
 * unavailable, costs more than the player's resources, or is not an event card. If the card has
 * trigger data, DuelCalculator decides whether its target fits.
 */
using EvtaRel.Data;
using System;
using IExecution = EvtaRel.Duel.Execution.IExecution;

namespace EvtaRel.Duel.Action
{
    public class SlotPvpUseActionCard : DuelActionUseActionCard
    {
        public SlotPvpUseActionCard(PlayerNo playerNo, int cardId, SlotEnum? targetSlotEnum)
            :base(playerNo, cardId, targetSlotEnum)
        {
        }

        public override bool Validate(Duel duel)
        {
            if (duel.Phase == Phase.SlotMainPhase)
            {
                return false;
            }

            Player player = duel.GetPlayer(this.playerNo);

            if (player.HasFlag(PlayerFlag.CanNotUseEventCard))
                return false;

            if (player.HasFlag(PlayerFlag.ActionCardUsed))
            {
                return false;
            }

            Hand hand = player.GetHand();
            CardDesc card = hand.FindCardById(this.cardId);
            if (card == null)
            {
                return false;
            }

            if (!card.IsCardAvailable)
            {
                return false;
            }

            // The cost first passes through the player's GetCardCost before the comparison. A card
            // whose resulting cost equals ResourceCount is still playable.
            if (player.GetCardCost(card.CardCost) > player.ResourceCount)
            {
                return false;
            }

            CardData cardData = duel.CardFactory.GetCardData(card);
            if (cardData.cardType != EvtaRel.Data.CardType.EventCard)
            {
                return false;
            }

            CardDesc cardDesc = duel.FindCardDesc(this.cardId);
            var triggerDatas = duel.TriggerTable.GetTriggerDatas(cardDesc.Name);

            // A card with no trigger data skips this check and passes.
            if (triggerDatas != null)
            {
                if (!DuelCalculator.CheckEventCardUsable(
                            duel,
                            this.playerNo,
                            this.targetSlotEnum,
                            card.CardId,
                            triggerDatas))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
