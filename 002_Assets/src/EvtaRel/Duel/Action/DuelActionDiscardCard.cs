/*
 * Discards a list of cards by id for one player. Validate passes only on that player's turn, and
 * only if every id is found in that player's hand, so an empty list passes. Process yields a
 * single DiscardCard execution that carries the same id list.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
	public class DuelActionDiscardCard : DuelActionBase
    {
        private readonly System.Collections.Generic.List<int> cardIdList;

		public DuelActionDiscardCard(PlayerNo playerNo, System.Collections.Generic.List<int> cardIdList) : base(playerNo)
        {
            this.cardIdList = cardIdList;
        }

        public override bool Validate(Duel duel)
        {
            if(duel.TurnSide != playerNo)
            {
                return false;
            }

            Player player = duel.GetPlayer(playerNo);
            Hand hand = player.GetHand();

            // A repeated id passes as long as one card with that id is in the hand.
            foreach(var cardId in cardIdList)
            {
                var card = hand.FindCardById(cardId);
				if(card == null)
                {
                    return false; // Player가 가진 카드 Id여야 한다.
                }
            }

            return true;
        }

        public override System.Collections.Generic.List<Execution.IExecution> Process(Duel duel)
        {
            System.Collections.Generic.List<Execution.IExecution> specImplemention = new System.Collections.Generic.List<Execution.IExecution>();
            specImplemention.Add(new Execution.DiscardCard(playerNo, cardIdList));

            return specImplemention;
        }
    }
}
