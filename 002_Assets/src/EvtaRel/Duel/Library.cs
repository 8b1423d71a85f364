/*
 * Draw pile kept as a queue over CardIdList: Enqueue appends, while Peek and Dequeue work on index
 * 0 and resolve the card through the Duel instead of this zone's own lookup. The Duel constructor
 * fills it with the deck's cards after DuelCalculator.InitialShuffleCardDesc has shuffled them;
 * the JSON constructor leaves it empty so saved ids can be restored.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace EvtaRel.Duel
{
	public class Library : CardContainer
	{
		public Library(Duel duel, Deck deck, List<CardDesc> tokenCardList)
			: base(deck, tokenCardList)
		{
			InitializeLibrary(duel, deck);
		}

		[JsonConstructor]
		public Library(Deck deck, List<CardDesc> tokenCardList)
			: base(deck, tokenCardList)
		{
		}

		public void Enqueue(CardDesc card)
		{
			Enqueue(card.CardId);
		}

		public void Enqueue(int cardId)
		{
			CardIdList.Add(cardId);
		}

		public CardDesc Peek(Duel duel)
		{
			// On an empty library this index access throws, and Dequeue throws with it.
			int cardId = CardIdList[0];
			return duel.FindCardDesc(cardId);
		}

		public CardDesc  Dequeue(Duel duel)
		{
			var card = Peek(duel);
			CardIdList.RemoveAt(0);
			return card;
		}

		public Library Clone(Deck deck, List<CardDesc> tokenCardList)
		{
			Library cloned = new Library(deck, tokenCardList);

			cloned.CardIdList.AddRange(CardIdList);
			return cloned;
		}

		private void InitializeLibrary(Duel duel, Deck deck)
		{
			var cardList = CopyCollection.Clone(deck.GetCards()) as List<CardDesc>;

			Clear();

			//처음 셔플실시
			cardList = DuelCalculator.InitialShuffleCardDesc(duel, cardList);

			//셔플된 덱을 기반으로 CardIdList에 카드의 Unique Id값을 넣어준다.
			foreach (var card in cardList)
			{
				Enqueue(card.CardId);
			}
		}

	}
}
