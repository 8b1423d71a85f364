/*
 * Recruits several deck cards at once for an AI player. Validation requires an AI player other
 * than the local player. It also requires that every listed card be a character card and that
 * every listed slot allow recruiting and hold no character. Processing wraps one recruit per entry
 * between setting and clearing DisableEndPhase, then advances to the next phase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Data;
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    /// <summary>
    /// 튜토리얼에서 A.I 리크루트 용도로 사용 됩니다.
    /// 리크루트 카드를 최대한 운영된 것처럼 보이게 설정되었습니다.
    /// </summary>
    public class RecruitMultipleCharacterByAI : DuelActionBase
    {
        /// <summary>
        /// Maps each slot to a deck card id; dictionary keys allow only one card per slot.
        /// </summary>
        [JsonProperty]
        public readonly Dictionary<SlotEnum, int> recruitList;

        [JsonConstructor]
        public RecruitMultipleCharacterByAI(PlayerNo playerNo, Dictionary<SlotEnum, int> recruitList) : base(playerNo)
        {
            this.recruitList = recruitList;
        }

        public override bool Validate(Duel duel)
        {
            var aiPlayer = duel.GetAIPlayer(playerNo);
            if (aiPlayer == null)
                return false;

            if (duel.MyPlayerNo == playerNo)
                return false;

            // 재소환 대상 카드의 종류가 캐릭터 카드가 아니라면 재소환을 할 수 없다.
            var identifiers = recruitList.Values.ToList();
            var deck = duel.GetPlayer(playerNo).GetDeck();
            // A single non-character card rejects the whole batch.
            if(identifiers.Exists(x => !duel.CardFactory.GetCardData(deck.FindCardById(x)).cardType.IsCharacterCard()))
            {
                return false;
            }

            var battlefield = duel.Battlefield;
            foreach (var pair in recruitList)
            {
                // 재소환할 슬롯이 재소환이 가능하지 않다면 
                // 혹은 이미 캐릭터 카드가 소환된 상태인 경우라면
                // 재소환을 할 수 없다.
                var slot = battlefield.GetSlot(pair.Key);
                if (!slot.AbleToRecruit())
                    return false;

                if (slot.GetCharacter() != null)
                    return false;
            }

            // An empty list passes validation and would only toggle the flag and advance the
            // phase.
            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var result = new List<IExecution>();

            // 여러장 리크루트 처리하는동안 엔드 페이즈 건너 뛰지 않도록!
            result.Add(new SetDuelFlag(DuelFlag.DisableEndPhase, true)); 

            var aiPlayer = duel.GetAIPlayer(playerNo);
            var deck = duel.GetPlayer(playerNo).GetDeck();
            foreach (var pair in recruitList)
            {
                var cardid = pair.Value;
                var card = deck.FindCardById(cardid);

                RecruitOption option = null;
                // Infinity duels pick the recruit option by card id; all other types use the card
                // name.
                if (duel.DuelType == DuelType.Infinity)
                {
                    option = aiPlayer.GetRecruitOptionByCardId(card.CardId);
                }
                else
                {
                    option = aiPlayer.GetRecruitOption(card.Name);
                }

                // Each recruit is built as a token at level 1, with isAIAction false, and
                // processed directly without its own Validate call.
                var action = new DuelActionRecruitCharacterScript(playerNo, pair.Key, card.Name, true, option, false, 1);
                // Executions are appended in dictionary order, so the recruits run in that order.
                result.AddRange(action.Process(duel));
            }

            // Cleared only after every recruit's executions, then the phase advances once for the
            // whole batch.
            result.Add(new SetDuelFlag(DuelFlag.DisableEndPhase, false)); 
            result.Add(new SetPhase(playerNo, duel.GetNextPhase()));

            return result;
        }
    }
}
