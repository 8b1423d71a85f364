/*
 * Turn player's main-phase action that replaces chosen cards in hand. Validate checks each chosen
 * id, and Process leaves the whole replacement to DuelCalculator.CreateReplaceCardExecutions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Melvezo;
using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel.Action
{
	public class ReplaceCard : DuelActionBase
	{
		[JsonProperty]
		public readonly List<int> cardIdList;

		public ReplaceCard(PlayerNo playerNo, List<int> cardIdList)
			: base(playerNo)
		{
			this.cardIdList = cardIdList;
		}

		public override bool Validate(Duel duel)
		{
			if (duel.TurnSide != playerNo)
				return false;
			
			if (duel.Phase != Phase.MainPhase)
				return false;

			var player = duel.GetPlayer(playerNo);

			// The CantNotDiscard flag blocks any replacement, whichever cards are chosen.
			if (player.HasFlag(PlayerFlag.CantNotDiscard))
			{
				return false;
			}

			var hand = player.GetHand();
			// Every id must be in hand and replaceable. An empty list passes, and duplicate ids
			// are checked one by one without being refused.
			foreach (var itCardId in cardIdList)
			{
				var cardDesc = hand.FindCardById(itCardId);
				if (cardDesc == null)
					return false;
				if (!cardDesc.IsAbleToReplace())
					return false;
			}

			return true;
		}

        /// <summary>
        /// The count passed to the calculator is the list length, with duplicates counted.
        /// </summary>
        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            // 리플레이스의 모든 루틴은 이 함수로만 처리합니다.
            executions.AddRange(DuelCalculator.CreateReplaceCardExecutions(duel, playerNo, cardIdList.Count, cardIdList));
            
            return executions; 
        }
    }
}
