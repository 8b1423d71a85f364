/*
 * Debug action that creates a new token card by name for playerNo and recruits it straight into an
 * empty slot. Validate needs a debug-enabled duel and a non-empty name whose card data is a
 * character card, and the slot must hold no character. Process then registers the card, recruits
 * it and records the action.
 */
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    /// <summary>
    /// 디버그: 이름으로 만든 카드를 빈 슬롯에 바로 모집한다 (디버그를 쓸 수 있는 듀얼에서만). 디버그 메뉴와 타임라인이 쓴다.
    /// </summary>
    public class RecruitCharacterDebug : DuelActionBase
    {
        [JsonProperty] private readonly SlotEnum slotEnum;
        [JsonProperty] private readonly string cardName;
        [JsonProperty] private readonly bool isQuickRecruit;

        public RecruitCharacterDebug(PlayerNo playerNo, SlotEnum slotEnum, string cardName, bool isQuickRecruit = false) : base(playerNo)
        {
            this.slotEnum = slotEnum;
            this.cardName = cardName;
            this.isQuickRecruit = isQuickRecruit;
        }

        public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable || string.IsNullOrEmpty(cardName))
            {
                return false;
            }

            CardData cardData = duel.CardFactory.GetCardData(cardName);
            // Only occupancy is checked here; neither the slot's side nor any slot condition is
            // examined.
            return cardData != null && cardData.cardType.IsCharacterCard() && duel.Battlefield.GetSlot(slotEnum).GetCharacter() == null;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            int cardId = duel.GetNextTokenId(playerNo);
            CardData cardData = duel.CardFactory.GetCardData(cardName);
            // Level is fixed at 1, and the cost is taken from the card data.
            var cardDesc = new CardDesc(cardName, cardId, 1, playerNo, cardData.cost, true, false, false);
            // Registration comes before the recruit execution, which refers to the card by the
            // same cardId.
            executions.Add(new RegisterTokenCard(playerNo, cardDesc));
            executions.Add(new RecruitCharacterScript(slotEnum, cardId, null, isQuickRecruit, WaveOrder.None));
            executions.Add(new ActionRecord(playerNo, new List<string>() { "Recruit", cardName }, 1));

            return executions;
        }
    }
}
