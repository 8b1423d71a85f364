/*
 * Keeps the ordered card ids of one zone of a player's cards and resolves each id to a card
 * description, looking first in the deck and then in the token list. Derived zones add their own
 * setup and cloning on top of the same CardIdList, so the order of that list is the zone's order.
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using EvtaRel.Data;
using Melvezo;

namespace EvtaRel.Duel
{
	public abstract class CardContainer
	{
		/// <summary>
		/// The token list is stored as the given reference, so a Player that passes one list to
		/// several zones lets a token added there resolve in each of them.
		/// </summary>
		protected CardContainer(Deck deck, List<CardDesc> tokenCardList)
		{
			CardIdList = new List<int>();
			Deck = deck;
			TokenCardList = tokenCardList;
		}

		[JsonProperty]
		public List<int> CardIdList { get; private set; }

		[JsonIgnore]
		public int Count { get { return CardIdList.Count; } }

		[JsonIgnore]
		public int this[int index] { get { return CardIdList[index]; } }

		[JsonProperty]
		public Deck Deck { get; private set; }

		[JsonProperty(IsReference = true)]
		public List<CardDesc> TokenCardList { get; private set; }

		/// <summary>
		/// Walks ids in zone order and returns the first card whose name matches, trying the deck
		/// card and then a token with that id; returns null when nothing matches or the zone is
		/// empty.
		/// </summary>
		public CardDesc FindCardByName(string cardName)
		{
			foreach (var cardId in CardIdList)
			{
				var card = Deck.FindCardById(cardId);
				if (card != null && card.Name == cardName)
				{
					return card;
				}
				// Checked even when the deck has a card for this id under another name, so an id
				// present in both sources can match through either.
				var tokenCard = TokenCardList.FirstOrDefault((token) => token.CardId == cardId);
				if (tokenCard != null && tokenCard.Name == cardName)
				{
					return tokenCard;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null for an id that is not in this zone even when the deck knows it; a deck card
		/// wins over a token with the same id.
		/// </summary>
		public CardDesc FindCardById(int targetCardId)
		{
			if (CardIdList.Contains(targetCardId) == false)
			{
				return null;
			}
			var card = Deck.FindCardById(targetCardId);
			if (card != null)
			{
				return card;
			}
			else
			{
				var tokenCard = TokenCardList.FirstOrDefault((token) => token.CardId == targetCardId);
				if (tokenCard != null)
				{
					return tokenCard;
				}
			}
			return null;
			
		}

		public void Insert(int index, CardDesc card)
		{
			Insert(index, card.CardId);
		}

		public void Insert(int index, int cardId)
		{
			CardIdList.Insert(index, cardId);
		}

		public void AddCard(CardDesc card)
		{
			AddCard(card.CardId);
		}
		public void AddCard(int cardId)
		{
			CardIdList.Add(cardId);
		}

		public void RemoveCard(CardDesc card)
		{
			RemoveCard(card.CardId);
		}

		/// <summary>
		/// The id is looked up first, so ids this zone cannot resolve are left in place; a found
		/// card is hidden before removal, and scanning from the end removes only the last copy of a
		/// repeated id.
		/// </summary>
		public void RemoveCard(int cardId)
		{
			var removedCard = FindCardById(cardId);
			if (removedCard != null)
			{
				removedCard.IsVisible = false;

				for (int i = Count - 1; i >= 0; --i)
				{
					if (CardIdList[i] == cardId)
					{
						CardIdList.RemoveAt(i);
						break;
					}
				}
			}
		}

		public void Clear()
		{
			CardIdList.Clear();
		}

		public void AddRange(List<CardDesc> cardList)
		{
			foreach (var card in cardList)
			{
				CardIdList.Add(card.CardId);
			}
		}

		/// <summary>
		/// Ids that resolve to nothing are dropped, so the list can be shorter than Count.
		/// </summary>
		public List<CardDesc> GetCardList()
		{
			return CardIdList.Select(FindCardById).Where(card => card != null).ToList();
		}

	}
}
