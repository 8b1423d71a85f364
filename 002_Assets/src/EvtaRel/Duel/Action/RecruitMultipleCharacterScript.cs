/*
 * Debug action that recruits several cards from the player's deck at once, one per slot, as given
 * by the slot-to-card-id map. Validate checks that every card is a character card and every target
 * slot is open and empty. Process recruits each entry as a token through
 * DuelActionRecruitCharacterScript, between setting and clearing DisableEndPhase, and then
 * advances the phase once.
 */
using EvtaRel.Data;
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class RecruitMultipleCharacterScript : DuelActionBase
    {
        [JsonProperty]
        public readonly Dictionary<SlotEnum, int> recruitList;

        [JsonConstructor]
        public RecruitMultipleCharacterScript(PlayerNo playerNo, Dictionary<SlotEnum, int> recruitList) : base(playerNo)
        {
            this.recruitList = recruitList;
        }

        public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable)
                return false;

            List<int> cardIdList = recruitList.Values.ToList();
            var deck = duel.GetPlayer(playerNo).GetDeck();
            // Any id whose card is not a character card fails the whole action.
            if (cardIdList.Exists(x => !duel.CardFactory.GetCardData(deck.FindCardById(x)).cardType.IsCharacterCard()))
                return false;

            var battlefield = duel.Battlefield;
            var keys = recruitList.Keys;
            foreach (SlotEnum slotEnum in keys)
            {
                var slot = battlefield.GetSlot(slotEnum);
                if (!slot.AbleToRecruit())
                    return false;
                if (slot.GetCharacter() != null)
                    return false;
            }
            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            List<IExecution> executions = new List<IExecution>();
            // The flag is set first and cleared after the loop, so it brackets the nested recruit
            // executions.
            executions.Add(new SetDuelFlag(DuelFlag.DisableEndPhase));
            var player = duel.GetAIPlayer(playerNo);
            var deck = duel.GetPlayer(playerNo).GetDeck();
            foreach (SlotEnum slotEnum in recruitList.Keys)
            {
                var cardId = recruitList[slotEnum];
                var cardDesc = deck.FindCardById(cardId);
                // Each recruit is built with token true and isAIAction false. It therefore always
                // creates a new token from the deck card's name and adds no phase change of its
                // own.
                var action = new DuelActionRecruitCharacterScript(playerNo, slotEnum, cardDesc.Name, token: true, option: player.GetRecruitOptionByCardId(cardId));
                executions.AddRange(action.Process(duel));
            }
            executions.Add(new SetDuelFlag(DuelFlag.DisableEndPhase, false));
            executions.Add(new SetPhase(playerNo, duel.GetNextPhase()));
            return executions;
        }
    }

}
