/*
 * Validates and builds the executions for playing an event-type card from the hand during the
 * player's own main phase. Validate checks, in order, the phase, the turn, the player flag, that
 * the card is in hand, the adjusted cost against resources, the card type and the trigger
 * targeting. Process assumes those checks passed on the same duel state, then pays the cost, emits
 * UseActionCard and the records, and moves the phase on.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
  /// <summary>
  /// 메인 페이즈에 손패의 액션 카드를 쓴다 (대상 슬롯은 있을 수도 없을 수도 있다). 비용을 내고, 효과는 트리거 처리가 낸다. 쓰고 나면 메인 페이즈가 끝난다.
  /// </summary>
  public class DuelActionUseActionCard : DuelActionBase, IDuelAIUsableAction
  {
    [JsonProperty]
    public readonly int cardId;
    [JsonProperty]
    public readonly SlotEnum? targetSlotEnum;

    public DuelActionUseActionCard(PlayerNo playerNo, int cardId, SlotEnum? targetSlotEnum)
      : base(playerNo)
    {
      this.cardId = cardId;
      this.targetSlotEnum = targetSlotEnum;
    }

    public override bool Validate(Duel duel)
    {
      if (duel.Phase != Phase.MainPhase)
        return false;
      if (duel.TurnSide != playerNo)
        return false;

      var player = duel.GetPlayer(playerNo);
      if (player.HasFlag(PlayerFlag.CanNotUseEventCard))
        return false;

      var card = player.GetHand().FindCardById(cardId);
      if (card == null || !card.IsCardAvailable)
        return false;

      if (player.GetCardCost(card.CardCost) > player.ResourceCount)
        return false;

      var cardData = duel.CardFactory.GetCardData(card);
      if (cardData.cardType != CardType.EventCard)
        return false;

      // Cards with no trigger data skip the targeting test and pass.
      var triggerDatas = duel.TriggerTable.GetTriggerDatas(card.Name);
      if (triggerDatas != null && !DuelCalculator.CheckEventCardUsable(duel, playerNo, targetSlotEnum, cardId, triggerDatas))
        return false;

      return true;
    }

    public override List<IExecution> Process(Duel duel)
    {
      var executions = new List<IExecution>();
      var player = duel.GetPlayer(playerNo);
      var card = player.GetHand().FindCardById(cardId);
      var cardData = duel.CardFactory.GetCardData(card);

      // With IgnoreConsumeResource the charge is 0; otherwise 5 resources and a cost of 3 give a
      // new count of 2 with a change of -3.
      var cost = player.IgnoreConsumeResource ? 0 : player.GetCardCost(card.CardCost);
      executions.Add(new SetPlayerResourceCount(playerNo, player.ResourceCount - cost, -cost));
      executions.Add(new SetPlayerRecentUsedCardCost(playerNo, cost));

      var isReusable = DuelCalculator.IsActionCardReusable(duel, cardId);
      executions.Add(new UseActionCard(playerNo, targetSlotEnum, cardId, isReusable, true, true));

      executions.Add(new ActionRecord(playerNo, new List<string> { "ActionCard", cardData.name }));
      executions.Add(new UseCardRecord(playerNo, UseCardEnum.ActionCard.ToString(), cardData.name));
      executions.Add(new ShowedCardRecord(playerNo, cardData.name, card.Level));

      // With DisableEndPhase set, the player stays in the main phase and TurnTimeout is left as it
      // is.
      if (!duel.HasFlag(DuelFlag.DisableEndPhase))
      {
        executions.Add(new SetPhase(playerNo, duel.GetNextPhase()));
        executions.Add(new ResetPlayerFlag(playerNo, PlayerFlag.TurnTimeout));
      }
      return executions;
    }

    public bool IsSameAction(IDuelAIUsableAction action)
    {
      var other = action as DuelActionUseActionCard;
      // The target slot is part of identity, so one card aimed at two slots counts as two distinct
      // actions.
      return other != null && other.playerNo == playerNo && other.cardId == cardId && other.targetSlotEnum == targetSlotEnum;
    }
  }
}
