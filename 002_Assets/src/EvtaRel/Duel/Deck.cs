/*
 * Holds the leader card name and the CardDesc list that a player brings into a duel. Cards are
 * built from DeckInfo with consecutive ids, found by id or name, cloned, and turned back into
 * DeckInfo with tokens left out.
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using EvtaRel.Data;

namespace EvtaRel.Duel
{
	/// <summary>
	/// 플레이어가 듀얼에 가져온 모든 카드. Library, Hand, UsedZone 은 이 덱의 CardId 만 가진다.
	/// </summary>
	public class Deck
	{
		public const int MaxCardCount = 30;

		[JsonProperty]
		private List<CardDesc> cards;

		public Deck()
		{
			cards = new List<CardDesc>();
		}

		[JsonConstructor]
		public Deck(List<CardDesc> cards)
		{
			// A missing list in the JSON becomes an empty one, so cards is not null after
			// construction.
			this.cards = cards ?? new List<CardDesc>();
		}

		public Deck(Duel duel, DeckInfo deckInfo, PlayerNo playerNo, int startId)
			: this()
		{
			LeaderCard = deckInfo.LeaderCard;
			ChangeCardInfo(duel, playerNo, deckInfo.Cards, startId);
		}

		[JsonProperty]
		public string LeaderCard { get; private set; }

		/// <summary>
		/// Cards and GetCards return the live list, so edits made by callers change this deck.
		/// </summary>
		public List<CardDesc> Cards
		{
			get { return cards; }
		}

		public List<CardDesc> GetCards()
		{
			return cards;
		}

		public void SetDeck(Deck deck)
		{
			LeaderCard = deck.LeaderCard;
			// ToList gives this deck its own list, while the CardDesc objects stay shared with the
			// source deck.
			cards = deck.GetCards().ToList();
		}

		/// <summary>
		/// 카드 정보로 덱을 다시 만든다. CardId 는 startId 부터 차례로 붙는다.
		/// </summary>
		public void ChangeCardInfo(Duel duel, PlayerNo playerNo, List<CardInfo> cardInfos, int startId)
		{
			// Earlier cards are dropped first; for startId 100 and three entries, the ids are 100,
			// 101 and 102.
			cards.Clear();
			var id = startId;
			foreach (var cardInfo in cardInfos)
			{
				cards.Add(CreateCardDesc(duel, cardInfo.CardName, id, cardInfo.Level, playerNo));
				id++;
			}
		}

		public CardDesc FindCardById(int cardId)
		{
			return cards.FirstOrDefault(card => card.CardId == cardId);
		}

		public CardDesc FindCardByName(string cardName)
		{
			return cards.FirstOrDefault(card => card.Name == cardName);
		}

		public CardDesc FindCard(string cardName)
		{
			return FindCardByName(cardName);
		}

		/// <summary>
		/// 디버그용: 덱에 카드를 추가한다.
		/// </summary>
		public void AddCardDebug(CardDesc card)
		{
			// A card whose id is already present is ignored.
			if (FindCardById(card.CardId) == null)
			{
				cards.Add(card);
			}
		}

		public Deck Clone()
		{
			var cloned = new Deck(CopyCollection.Clone(cards) as List<CardDesc>);
			// LeaderCard is set separately because the JSON constructor takes only the card list.
			cloned.LeaderCard = LeaderCard;
			return cloned;
		}

		public static DeckInfo DeckToDeckInfo(Deck deck)
		{
			return DeckToDeckInfo(string.Empty, deck);
		}

		public static DeckInfo DeckToDeckInfo(string deckName, Deck deck)
		{
			// Tokens are left out, and only name and level are kept, so card ids and costs are not
			// carried into the DeckInfo.
			var cardInfos = deck.GetCards().Where(card => card.IsToken == false).Select(card => new CardInfo(card.Name, card.Level)).ToList();
			return new DeckInfo(deckName, deck.LeaderCard, cardInfos);
		}

		private static CardDesc CreateCardDesc(Duel duel, string cardName, int cardId, int level, PlayerNo playerNo)
		{
			// Cost stays 0 when there is no duel, no card factory or no card data for the name.
			var cost = 0;
			if (duel != null && duel.CardFactory != null)
			{
				var cardData = duel.CardFactory.GetCardData(cardName);
				if (cardData != null)
				{
					cost = cardData.cost;
				}
			}
			return new CardDesc(cardName, cardId, level, playerNo, cost);
		}
	}
}
