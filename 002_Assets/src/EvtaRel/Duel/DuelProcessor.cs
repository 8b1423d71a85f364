/*
 * Static entry points that check and run duel actions and report which cards, slots and moves are
 * currently allowed. ProcessAction validates an action and, if it passes, lets the action produce
 * a list of executions. ProcessDuelExecution then applies those executions one by one, and both
 * methods do nothing once the duel has ended. The query methods build a candidate action for each
 * slot, through CreateUseCardAction or a move action, and keep the slots whose Validate returns
 * true.
 */
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using EvtaRel.Duel.Score;

namespace EvtaRel.Duel
{
    public static class DuelProcessor
    {
        public static bool ValidateAction(Duel duel, IDuelAction action)
        {
            // A null action counts as invalid, so a null from CreateUseCardAction (wrong card type
            // or missing slot) is rejected here instead of throwing.
            if (action == null) return false;
            return action.Validate(duel);
        }

        public static List<IExecution> ProcessAction(Duel duel, IDuelAction action)
        {
            // An ended duel yields an empty list, which leaves the caller nothing to execute.
            if (duel.IsDuelEnd) {
                return new List<IExecution>();
            }
            // A failed action changes nothing here. Recruit and use-card actions get a
            // RecoverHandWhenUseCardActionFail carrying their player and card id, and any other
            // action type gets an empty list.
            if (!action.Validate(duel)) {
                var errorEList = new List<IExecution>();
                var recruitAction = action as DuelActionRecruitCharacter;
                if (recruitAction != null) {
                    errorEList.Add(new RecoverHandWhenUseCardActionFail(recruitAction.playerNo, recruitAction.cardId));
                }
                var useCardAction = action as DuelActionUseActionCard;
                if (useCardAction != null) {
                    errorEList.Add(new RecoverHandWhenUseCardActionFail(useCardAction.playerNo, useCardAction.cardId));
                }
                return errorEList;
            }
            var executions = action.Process(duel);
            return executions;
        }

        //演出とか重い処理以外は全部ProcessDuelExecutionの中でやる。
        public static void ProcessDuelExecution(Duel duel, IExecution execution)
        {
            // Once IsDuelEnd is set, every later execution passed in is ignored by this check.
            if (duel.IsDuelEnd) {
                return;
            }
            execution.Execute(duel);
        }

        /// <summary>
        /// Character cards give a recruit action only when a slot is supplied, otherwise null.
        /// Event cards go through BlitzDuelCalculator in blitz modes. Any other card type gives
        /// null.
        /// </summary>
        public static IDuelAction CreateUseCardAction(DuelType duelType, PlayerNo playerNo, int cardId, SlotEnum? slotEnum, CardType cardType)
        {
            IDuelAction action = null;
            switch (cardType)
            {
                case CardType.MeleeCharacterCard:
                case CardType.RangeCharacterCard:
                    if (slotEnum != null)
                        action = new DuelActionRecruitCharacter(playerNo, cardId, slotEnum.Value);
                    break;
                case CardType.EventCard:
                    if (duelType.IsBlitzMode())
                    {
                        action = BlitzDuelCalculator.CreateUseActionCardAction(playerNo, cardId, slotEnum, cardType);
                    }
                    else
                    {
                        action = new DuelActionUseActionCard(playerNo, cardId, slotEnum);
                    }
                    break;
            }
            return action;
        }

        public static List<Slot> GetValidatedSlotList(Duel duel, PlayerNo playerNo, int cardId)
        {
            List<Slot> validSlots = new List<Slot>();
            var cardDesc = duel.FindCardDesc(cardId);
            // A card that is not available gets an empty list without any slot being tried.
            if (!cardDesc.IsCardAvailable) {
                return validSlots;
            }
            var cardData = duel.CardFactory.GetCardData(cardDesc);
            var cardType = cardData.cardType;
            var battlefield = duel.Battlefield;
            battlefield.ForEachSlot(slot =>
            {
                var action = CreateUseCardAction(duel.DuelType, playerNo, cardId, slot.SlotEnum, cardType);
                if (ValidateAction(duel, action))
                {
                    validSlots.Add(slot);
                }
            });
            return validSlots;
        }

        /// <summary>
        /// Every slot, the start slot included, is tried as a destination; an empty start slot
        /// gives an empty list.
        /// </summary>
        public static List<Slot> GetMovableSlotList(Duel duel, PlayerNo playerNo, SlotEnum slotEnum)
        {
            List<Slot> validSlots = new List<Slot>();
            var startSlot = duel.Battlefield.GetSlot(slotEnum);
            if (startSlot.GetCharacter() != null)
            {
                duel.Battlefield.ForEachSlot(slot =>
                {
                    var action = new DuelActionMoveCharacter(playerNo, startSlot.SlotEnum, slot.SlotEnum);
                    if (ValidateAction(duel, action))
                    {
                        validSlots.Add(slot);
                    }
                });
            }
            return validSlots;
        }

        /// <summary>
        /// Only the side whose turn it is, during MainPhase, can use a card.
        /// </summary>
        public static bool IsCardUsable(Duel duel, PlayerNo playerNo, int cardId)
        {
            if (duel.TurnSide != playerNo)
            {
                return false;
            }
            if (duel.Phase != Phase.MainPhase)
            {
                return false;
            }
            
            var cardDesc = duel.FindCardDesc(cardId);
            var cardData = duel.CardFactory.GetCardData(cardDesc);
            var cardType = cardData.cardType;
            switch (cardType)
            {
                case CardType.MeleeCharacterCard:
                case CardType.RangeCharacterCard:
                    // For character cards this checks only that some slot has no character; the
                    // full recruit validation is not run.
                    var slots = duel.Battlefield.GetCharacterNotExistSlots();
                    return slots.Count != 0;
                case CardType.EventCard:
                    return IsEventCardUsable(duel, playerNo, cardId);
            }
            return false;
        }

        public static bool IsEventCardUsable(Duel duel, PlayerNo playerNo, int cardId)
        {
            var slotEnums = duel.Battlefield.GetSlotEnumList();
            // Returns true at the first slot where the use-card action validates.
            foreach (var slotEnum in slotEnums)
            {
                var action = new DuelActionUseActionCard(playerNo, cardId, slotEnum);
                if (action.Validate(duel))
                {
                    // 1つのスロットで使用できればtrue
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Looks up the card's triggers by its name; the first trigger of type EventCard decides
        /// the result. No trigger data, or no EventCard trigger, gives false.
        /// </summary>
        public static bool IsNonTargetingEventCardUsable(Duel duel, PlayerNo playerNo, int cardId)
        {
            var cardDesc = duel.FindCardDesc(cardId);
            var triggerDatas = duel.TriggerTable.GetTriggerDatas(cardDesc.Name);
            if (triggerDatas != null)
            {
                foreach (var triggerData in triggerDatas)
                {
                    if (triggerData.Trigger == TriggerType.EventCard)
                    {
                        return triggerData.TargettingData.IsNontargetting;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// An empty slot returns false before any destination list is built. Otherwise this
        /// requires MainPhase, the player's turn, the slot belonging to the player and at least one
        /// valid destination.
        /// </summary>
        public static bool IsCharacterMovable(Duel duel, PlayerNo playerNo, SlotEnum slotEnum)
        {
            var slot = duel.Battlefield.GetSlot(slotEnum);
            if (slot.GetCharacter() == null)
            {
                return false;
            }
            var slots = GetMovableSlotList(duel, playerNo, slotEnum);
            return (duel.Phase == Phase.MainPhase && duel.TurnSide == playerNo
                && slot.PlayerNo == playerNo && slots.Count > 0);
        }

        public static List<SlotEnum> GetTargettingFilterEffectRange(Duel duel, PlayerNo usePlayerNo, SlotEnum mainTarget, int cardId,TriggerData triggerData)
        {
            return DuelCalculator.GetTargetingFilterEffectRange(duel,usePlayerNo,mainTarget,cardId,triggerData);
        }

        /// <summary>
        /// Returns false as soon as any available character card in hand has a valid slot. Event
        /// cards are skipped, and an empty hand returns true.
        /// </summary>
        public static bool CheckSkipButtonStatus(Duel duel, PlayerNo playerNo) {
            var hand = duel.GetPlayer(playerNo).GetHand();
            foreach (var cardId in hand.CardIdList) {
                var cardDesc = duel.FindCardDesc(cardId);
                if (!cardDesc.IsCardAvailable) {
                    continue;
                }
                if (!duel.CardFactory.GetCardData(cardDesc).cardType.IsCharacterCard()) {
                    continue;
                }
                var slots = DuelProcessor.GetValidatedSlotList(duel, playerNo, cardId);
                if (slots.Count > 0) {
                    return false;
                }
            }
            return true;
        }
    }
}
