/*
 * Debug action that places a recruit notice for a hand card on a slot instead of recruiting at
 * once. Process allocates a condition id and attaches a NoticeSlotCondition carrying the card,
 * duration and option to the chosen slot. It then updates the notice count, discards the card and
 * advances the phase. When the requested slot already holds a character, the notice moves to
 * another empty slot.
 */
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class RecruitNoticeByHandScript : DuelActionBase
    {
        [JsonProperty] private readonly int cardId;
        [JsonProperty] private readonly SlotEnum slotEnum;
        [JsonProperty] private readonly int duration;
        [JsonProperty] private readonly RecruitOption option;

        public RecruitNoticeByHandScript(PlayerNo playerNo_, SlotEnum slotEnum_, int cardId_, int duration_, RecruitOption option_ = null) : base(playerNo_)
        {
            cardId = cardId_;
            slotEnum = slotEnum_;
            duration = duration_;
            option = option_;
        }

        public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable)
                return false;

            var player = duel.GetPlayer(playerNo);
            Hand hand = player.GetHand();

            CardDesc card = hand.FindCardById(cardId);
            if (card == null)
                return false;

            var cardData = duel.CardFactory.GetCardData(card);
            if(!cardData.cardType.IsCharacterCard())
                return false;

            var battlefield = duel.Battlefield;
            var slot = battlefield.GetSlot(slotEnum);

            // Occupancy is not checked here; Process handles an occupied slot by choosing another
            // one.
            if (slot.Flags.Contains(SlotFlag.DisableRecruit))
                return false;

            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> executions = new List<IExecution>();
            var noticeSlotEnum = slotEnum;
            var battlefield = duel.Battlefield;
            var requestedSlot = battlefield.GetSlot(slotEnum);
            var character = requestedSlot.GetCharacter();
            if(character != null)
            {
                // Example: with empty slots [A, B, C] and B next to the requested slot, the notice
                // goes to B. With no neighbor, the loop ends on C, the last one.
                var slots = battlefield.GetEmptySlotsWithOutFlag(SlotFlag.DisableRecruit);
                foreach (var remainSlot in slots)
                {
                    noticeSlotEnum = remainSlot.SlotEnum;
                    if (Slot.IsNeighborSlot(requestedSlot, remainSlot))
                        break;
                }
                // If no empty slot remains, nothing is done, not even a phase change.
                if (slots.Count == 0)
                    return executions;
            }
            
            int id = duel.GetNextConditionId();
            // The id is registered before the condition that uses it.
            executions.Add(new RegisterConditionId(id));

            var player = duel.GetPlayer(playerNo);
            Hand hand = player.GetHand();

            CardDesc card = hand.FindCardById(cardId);

            NoticeSlotCondition condition = new NoticeSlotCondition(cardId, id, duration, card, option, playerNo);
            executions.Add(new SetSlotCondition(noticeSlotEnum, condition));
            executions.AddRange(condition.ProcessAddCondition(duel, noticeSlotEnum));
            executions.Add(new UpdateNoticeCount(playerNo, noticeSlotEnum, id, duration, card, option));

            if(option != null)
            {
                // The option is stored on the slot the notice actually landed on, passing false
                // where the direct recruit passes true.
                executions.Add(new SetRecruitOption(noticeSlotEnum, option, false));
            }

            // The card is discarded by id with fromHand false, after the notice already holds its
            // description.
            executions.Add(new DiscardCard(playerNo, new List<int>() { card.CardId }, fromHand: false));
            executions.Add(new SetPhase(playerNo, duel.GetNextPhase()));
            return executions;
        }
    }
}
