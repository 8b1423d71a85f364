/*
 * Debug action that schedules a token character to appear on a slot later, by attaching a notice
 * condition to that slot instead of recruiting at once. Validate checks three things: debug use is
 * allowed, the named card is a character card, and the requested slot is not flagged against
 * recruiting. If the requested slot is occupied, Process moves the target to a free slot,
 * preferring a neighbor. It then emits, in order: the condition id registration, the slot
 * condition, the condition's own add-time executions, the notice count update and, when an option
 * was given, the recruit option.
 */
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

namespace EvtaRel.Duel.Action
{
    public class RecruitNoticeScript : DuelActionBase
    {
        [JsonProperty] private readonly string cardName;
        [JsonProperty] private readonly SlotEnum slotEnum;
        [JsonProperty] private readonly int duration;
        [JsonProperty] private readonly RecruitOption option;

		public RecruitNoticeScript(PlayerNo playerNo_, SlotEnum slotEnum_, string cardName_, int duration_, RecruitOption option_ = null) : base(playerNo_)
		{
            cardName = cardName_;
            slotEnum = slotEnum_;
            duration = duration_;
            option = option_;
		}

		public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable)
            {
                return false;
            }

            CardData cardData = duel.CardFactory.GetCardData(cardName);
            if (!cardData.cardType.IsCharacterCard())
            {
                return false;
            }

            var battlefield = duel.Battlefield;

            var slot = battlefield.GetSlot(slotEnum);
            if (slot.Flags.Contains(SlotFlag.DisableRecruit))
            {
                return false;
            }

            return true;
        }

        public override List<IExecution> Process(Duel duel)
		{
            var executions = new List<IExecution>();

            // Starts as the requested slot and is replaced below only when that slot already holds
            // a character.
            SlotEnum targetSlot = slotEnum;
            var battlefield = duel.Battlefield;
            var spawn = battlefield.GetSlot(slotEnum);
            var character = spawn.GetCharacter();
            if (character != null)
            {
                // The loop takes each empty, recruitable slot in turn and stops at the first
                // neighbor of the occupied slot. With empty slots [A, B, C] and only B adjacent,
                // the target is B; with none adjacent it ends as C, the last one.
                var emptySlots = battlefield.GetEmptySlotsWithOutFlag(SlotFlag.DisableRecruit);
                foreach (var slot in emptySlots)
                {
                    targetSlot = slot.SlotEnum;
                    if (Slot.IsNeighborSlot(spawn, slot))
                    {
                        break;
                    }
                }

                // With no free slot at all, nothing is scheduled and no condition or token id is
                // drawn.
                if (emptySlots.Count == 0)
                {
                    return executions;
                }
            }

            // The id is registered ahead of every execution below that carries it.
            int condId = duel.GetNextConditionId();
            executions.Add(new RegisterConditionId(condId));

            // A token id is drawn, but no RegisterTokenCard is emitted here; the CardDesc travels
            // inside the notice condition instead.
            int cardId = duel.GetNextTokenId(playerNo);
            CardData cardData = duel.CardFactory.GetCardData(cardName);
            CardDesc cardDesc = new CardDesc(cardName, cardId, 1, playerNo, cardData.cost, true, false, false);

            var cond = new NoticeSlotCondition(cardId, condId, duration, cardDesc, option, playerNo);
            executions.Add(new SetSlotCondition(targetSlot, cond));
            executions.AddRange(cond.ProcessAddCondition(duel, targetSlot));
            executions.Add(new UpdateNoticeCount(playerNo, targetSlot, condId, duration, cardDesc, option));
            if(option != null)
            {
                executions.Add(new SetRecruitOption(targetSlot, option, false));
            }

            return executions;
        }
	}
}
