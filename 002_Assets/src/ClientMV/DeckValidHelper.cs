/*
 * Checks a list of card infos against per-mode deck rules and returns a DeckValidType; it can also
 * dispatch an UpdateDeckValid message for the UI. CheckDeckValid picks the rule set from the deck
 * type. Default, Laboratory_Arena and any other type need at least three zero-cost character cards
 * and at least twelve named cards. Blitz needs at least twelve cards, all allowed in Blitz.
 * Elimination needs at least twelve cards and no event card. Empty card names count as empty slots
 * and are skipped everywhere. IsValid runs the same check without dispatching.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using static ClientMV.Data.DB;

namespace ClientMV
{
	/// <summary>
	/// 덱의 구성의 조건이 유효한것인지 판별하는 함수를 제공합니다.
	/// </summary>
	public class DeckValidHelper
	{
		/// <summary>
		/// Minimum number of named card slots; fewer gives IsNotFull, and more is not rejected
		/// here.
		/// </summary>
		public const int VALID_CARD_COUNT = 12;
		/// <summary>
		/// Minimum count of zero-cost character cards under the default rules.
		/// </summary>
		public const int MIN_ZERO_COST_CHARACTER_CARD_COUNT = 3;

		/// <summary>
		/// Dispatched when updateMessage is true. CurrentCount and ValidCount are set only for the
		/// shortage results and stay 0 for Valid.
		/// </summary>
		public class UpdateDeckValid : MessageBase
		{
			public DeckValidType DeckValidType;
			public int CurrentCount;
			public int ValidCount;
		}

		/// <summary>
		/// 덱이 유효한지 검사합니다.
		/// </summary>
		/// <param name="cardList">덱 리스트.</param>
		/// <param name="deckType">DeckType.</param>
		public static bool IsValid(
			List<CardInfo> cardList,
			DeckEditor.DeckType deckType = DeckEditor.DeckType.Default)
		{
			// Passes false so a plain validity test never dispatches a UI message.
			DeckValidType valid = CheckDeckValid(cardList, deckType, false);
			return valid == DeckValidType.Valid;
		}

		/// <summary>
		/// 덱이 유효한지 검사합니다.
		/// </summary>
		/// <param name="cardList">덱 리스트.</param>
		/// <param name="deckType">DeckType.</param>
		/// <param name="updateMessage">UI표시를 위한 메세지 전송 여부.</param>
		public static DeckValidType CheckDeckValid(
			List<CardInfo> cardList,
			DeckEditor.DeckType deckType = DeckEditor.DeckType.Default,
			bool updateMessage = true)
		{
			switch (deckType)
			{
				case DeckEditor.DeckType.Default:
				case DeckEditor.DeckType.Laboratory_Arena:
					return CheckDeckValid(cardList, updateMessage);
				case DeckEditor.DeckType.Blitz:
					return CheckDeckValid_Blitz(cardList, updateMessage);
				case DeckEditor.DeckType.Elimination:
					return CheckDeckValid_Elimination(cardList, updateMessage);
				default:
					return CheckDeckValid(cardList, updateMessage);
			}
		}

		/// <summary>
		/// The zero-cost check runs first, so a deck short on both counts is reported as
		/// ZeroCostCharacterLack. Example: 10 cards with 2 zero-cost characters gives
		/// ZeroCostCharacterLack with CurrentCount 2 and ValidCount 3.
		/// </summary>
		private static DeckValidType CheckDeckValid(List<CardInfo> cardList, bool updateMessage)
		{
			var zeroCostCharacterCardCount = 0;
			foreach (var cardInfo in cardList)
			{
				if (cardInfo.CardName.IsNullOrEmpty()) { continue; }
				var cardData = CardDataRepository.GetCardData(cardInfo.CardName);
				if (cardData.cardType.IsCharacterCard() && cardData.cost == 0)
				{
					++zeroCostCharacterCardCount;
				}
			}
			if (zeroCostCharacterCardCount < MIN_ZERO_COST_CHARACTER_CARD_COUNT)
			{
				if (updateMessage)
				{
					new UpdateDeckValid
					{
						DeckValidType = DeckValidType.ZeroCostCharacterLack,
						CurrentCount = zeroCostCharacterCardCount,
						ValidCount = MIN_ZERO_COST_CHARACTER_CARD_COUNT
					}.Dispatch();
				}
				return DeckValidType.ZeroCostCharacterLack;
			}

			// Counts only named slots, so a list of 12 entries with one empty name counts as 11
			// and fails.
			var cardCount = cardList.FindAll(cardInfo => !cardInfo.CardName.IsNullOrEmpty()).Count;
			if (cardCount < VALID_CARD_COUNT)
			{
				if (updateMessage)
				{
					new UpdateDeckValid
					{
						DeckValidType = DeckValidType.IsNotFull, 
						CurrentCount = cardCount,
						ValidCount = VALID_CARD_COUNT
					}.Dispatch();
				}
				return DeckValidType.IsNotFull;
			}

			if (updateMessage)
			{
				new UpdateDeckValid { DeckValidType = DeckValidType.Valid }.Dispatch();
			}
			return DeckValidType.Valid;
		}
		
		/// <summary>
		/// Blitz checks the card count before card eligibility, so a short deck with banned cards
		/// reports IsNotFull.
		/// </summary>
		private static DeckValidType CheckDeckValid_Blitz(List<CardInfo> cardList, bool updateMessage)
		{
			var cardCount = cardList.FindAll(cardInfo => !cardInfo.CardName.IsNullOrEmpty()).Count;
			if (cardCount < VALID_CARD_COUNT)
			{
				if (updateMessage)
				{
					new UpdateDeckValid
					{
						DeckValidType = DeckValidType.IsNotFull,
						CurrentCount = cardCount,
						ValidCount = VALID_CARD_COUNT
					}.Dispatch();
				}

				return DeckValidType.IsNotFull;
			}

			foreach (var cardInfo in cardList)
			{
				if (cardInfo.CardName.IsNullOrEmpty()) { continue; }
				var cardData = CardDataRepository.GetCardData(cardInfo.CardName);
				if (!cardData.useBlitz)
				{
					// Returns without dispatching an UpdateDeckValid message, even when
					// updateMessage is true.
					return DeckValidType.ProhibitedCard;
				}
			}

			if (updateMessage)
			{
				new UpdateDeckValid { DeckValidType = DeckValidType.Valid }.Dispatch();
			}
			return DeckValidType.Valid;
		}

		private static DeckValidType CheckDeckValid_Elimination(List<CardInfo> cardList, bool updateMessage)
		{
			var cardCount = cardList.FindAll(cardInfo => !cardInfo.CardName.IsNullOrEmpty()).Count;
			if (cardCount < VALID_CARD_COUNT)
			{
				if (updateMessage)
				{
					new UpdateDeckValid
					{
						DeckValidType = DeckValidType.IsNotFull,
						CurrentCount = cardCount,
						ValidCount = VALID_CARD_COUNT
					}.Dispatch();
				}

				return DeckValidType.IsNotFull;
			}

			foreach (var cardInfo in cardList)
			{
				if (cardInfo.CardName.IsNullOrEmpty()) { continue; }
				var cardData = CardDataRepository.GetCardData(cardInfo.CardName);
				// Only event cards are banned in Elimination; every other card type passes.
				if (cardData.cardType == CardType.EventCard)
				{
					return DeckValidType.ProhibitedCard;
				}
			}

			if (updateMessage)
			{
				new UpdateDeckValid { DeckValidType = DeckValidType.Valid }.Dispatch();
			}
			return DeckValidType.Valid;
		}
	}
}
