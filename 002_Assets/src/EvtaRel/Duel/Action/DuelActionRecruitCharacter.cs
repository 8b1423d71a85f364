/*
 * Validates and carries out recruiting a character card from the hand onto an empty board slot
 * during the player's main phase. Validate and Process both compute the cost the same way: they
 * start from player.GetCardCost and fold it through each BeforeRecruit trigger in list order.
 * Process then deducts that cost, queues the RecruitCharacter execution with its records,
 * optionally scales the character's stats for AI duels, and advances the phase. IsSameAction
 * compares actions for the AI.
 */
namespace EvtaRel.Duel.Action
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Melvezo;

	using EvtaRel.Data;
	using EvtaRel.Duel.AI;
	using EvtaRel.Duel.Execution;

	using Newtonsoft.Json;

    public class DuelActionRecruitCharacter : DuelActionBase, IDuelAIUsableAction
    {
        [JsonProperty]
        public readonly int cardId;
        [JsonProperty]
        public readonly SlotEnum slotEnum;

        public DuelActionRecruitCharacter(PlayerNo playerNo, int cardId, SlotEnum slotEnum)
            : base(playerNo)
        {
            this.cardId = cardId;
            this.slotEnum = slotEnum;
        }

        public override bool Validate(Duel duel)
        {
            if (duel.Phase != Phase.MainPhase)
                return false;
            if (duel.TurnSide != playerNo)
                return false;

            var player = duel.GetPlayer(playerNo);
            var hand = player.GetHand();
            //패에 해당카드가 없으면
            var cardDesc = hand.FindCardById(cardId);
            if (cardDesc==null)
                return false;
            //카드를 사용할수 없으면
            if (!cardDesc.IsCardAvailable)
                return false;

            var battlefield = duel.Battlefield;
            //해당슬롯에 캐릭터가 있으면
            var slot = battlefield.GetSlot(slotEnum);
            if(slot.GetCharacter() != null )
                return false;

            //모집하려는 캐릭이 필드에 이미 소환되어 있으면
            var deployedCharacter = battlefield.FindCharacter(cardId);
            if (deployedCharacter != null)
                return false;

            //캐릭터 카드가 아니면
            var cardData = duel.CardFactory.GetCardData(cardDesc);
            if (!cardData.cardType.IsCharacterCard())
                return false;

			// 슬롯이 모집 불가능한 상태이면
			if (slot.Flags.Contains(SlotFlag.DisableRecruit))
				return false;

			//코스트가 높으면
			var isLockRecruit = slot.Flags.Contains(SlotFlag.LockedSlot);
			var resource = player.GetCardCost(cardDesc.CardCost);

			var triggers = duel.TriggerTable.GetTriggerDatas(cardDesc.Name);
			if (triggers != null)
			{
				foreach (var trigger in triggers)
				{
					if (trigger.Trigger == TriggerType.BeforeRecruit)
					{
						// Each matching trigger receives the previous result, so the modifiers
						// stack in trigger order.
						resource = DuelCalculator.GetModifiedCardCost(duel, cardDesc, trigger, resource);
						isLockRecruit = DuelCalculator.GetModifiedRecruitLockSlot(cardDesc, trigger, isLockRecruit);
					}
				}
			}

			// A cost equal to the available resource passes: with cost 3 and 3 resources the
			// recruit is allowed.
			if (resource > player.ResourceCount)
                return false;

            if (isLockRecruit)
                return false;

            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            var player = duel.GetPlayer(playerNo);
            var hand = player.GetHand();
            var cardDesc = hand.FindCardById(cardId);
			var cardData = duel.CardFactory.GetCardData(cardDesc);

			var slotEnum = this.slotEnum;

			// The cost is recomputed exactly as in Validate, so the amount deducted matches the
			// amount checked. The lock is not recomputed here.
			var resource = player.GetCardCost(cardDesc.CardCost);

			var triggers = duel.TriggerTable.GetTriggerDatas(cardDesc.Name);
			if (triggers != null)
			{
				foreach (var trigger in triggers)
				{
					if (trigger.Trigger == TriggerType.BeforeRecruit)
					{
						resource = DuelCalculator.GetModifiedCardCost(duel, cardDesc, trigger, resource);
					}
				}
			}

			// IgnoreConsumeResource zeroes the cost only here, so Validate still requires enough
			// resources first.
			if (player.IgnoreConsumeResource)
			{
				resource = 0;
			}

			// With 5 resources and cost 3, the new count is 2 with a delta of -3, and the recent
			// used cost is 3. With IgnoreConsumeResource it is 5, 0 and 0.
			var nextResourceCount = player.ResourceCount - resource;
			
			
			executions.Add(new SetPlayerResourceCount(playerNo, nextResourceCount, -resource));
			executions.Add(new SetPlayerRecentUsedCardCost(playerNo, resource));
			
			var slot = duel.Battlefield.GetSlot(slotEnum);
			
			//모집실행
			var execution = new RecruitCharacter(slotEnum, cardId, slot.GetResource());
			executions.Add(execution);
			
			//로그추가
			var args = new List<string> { "Recruit", cardData.name };
            executions.Add(new ActionRecord(playerNo, args));
            executions.Add(new UseCardRecord(playerNo, UseCardEnum.CharacterCard.ToString(), cardData.name));
            executions.Add(new ShowedCardRecord(playerNo, cardData.name, cardDesc.Level));

			//임시, ai 난이도에 따라, 상대 체력 감소시키기
			if (duel.AIPanelty != 0 && duel.GetAIPlayer(playerNo).AIMode != EvtaRel.Duel.AI.AIMode.Disable)
			{
				var card = hand.FindCardById(cardId);
				// A Character is built only to read its base stats, not placed on the board.
				var character = new Character(duel.DuelType, card, cardData, duel.CardEnhanceTable.EnhanceTable);
				// The stats grow by AIPanelty percent, truncated: BaseHp 20 with AIPanelty 50
				// gives 20 + 10 = 30, and BaseHp 7 gives 7 + 3 = 10. A negative AIPanelty lowers
				// them.
				int penalty_hp = character.BaseHp + (int)(character.BaseHp * duel.AIPanelty / 100f);
				int penalty_atk = character.BaseAttack + (int)(character.BaseAttack * duel.AIPanelty / 100f);

				executions.Add(new SetCharacterBaseHp(cardId, penalty_hp, true));
				executions.Add(new SetCharacterBaseAtk(cardId, penalty_atk));
			}

			// RecruitUnlimited keeps the phase from advancing, so more recruits can follow.
			// EndTurnEndPhase resets that flag for every player.
			if (!duel.HasFlag(DuelFlag.DisableEndPhase) && !player.HasFlag(PlayerFlag.RecruitUnlimited))
			{
				executions.Add(new SetPhase(playerNo, duel.GetNextPhase()));
            	executions.Add(new ResetPlayerFlag(playerNo, PlayerFlag.TurnTimeout));
			}

            return executions;
        }

        /// <summary>
        /// Two actions are the same only when both are recruits with equal player, cardId and slot.
        /// </summary>
        public bool IsSameAction(IDuelAIUsableAction action)
        {
            var other = action as DuelActionRecruitCharacter;
            if (other == null)
                return false;

            if (other.playerNo != playerNo)
                return false;

            if (other.cardId != cardId)
                return false;

            if (other.slotEnum != slotEnum)
                return false;

            return true;
        }
    }
}
