/*
 * Builds a zone holding the deck's cards in deck order and switches off trigger use on character
 * cards while doing so; the JSON constructor skips that setup so a saved id list can be restored.
 * ResetCardPortal swaps in a given id list, and Clone copies the ids onto another deck while
 * sharing this portal's token list.
 */
using System.Collections.Generic;

using EvtaRel.Data;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
	public class CardPortal : CardContainer
	{
		public CardPortal(Duel duel, Deck deck, List<CardDesc> tokenCardList)
			: base(deck, tokenCardList)
		{
			InitializeCardPortal(duel, deck);
		}

		[JsonConstructor]
		public CardPortal(Deck deck, List<CardDesc> tokenCardList)
			: base(deck, tokenCardList)
		{
		}

		private void InitializeCardPortal(Duel duel, Deck deck)
		{
			Clear();
			var cardList = deck.GetCards();
			foreach (var card in cardList)
			{
				var cardData = duel.CardFactory.GetCardData(card);
				if ( cardData.cardType.IsCharacterCard() )
				{
					card.IsTriggerUsable = false;
				}
				CardIdList.Add(card.CardId);
			}
		}

		public void ResetCardPortal(List<int> cardIdList)
		{
			Clear();

			CardIdList.AddRange(cardIdList);
		}

		public CardPortal Clone(Deck deck)
		{
			CardPortal cloned = new CardPortal(deck, TokenCardList);

			cloned.CardIdList.AddRange(CardIdList);
			return cloned;
		}
	}
}
