/*
 * Keeps the local player's hand as a list of HandCard wrappers, each looked up by card ID. Each
 * HandCard reads most values live from its CardDesc, caches the card type once, and holds flags
 * that callers set.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Data;
using static ClientMV.Data.DB;
using EvtaRel;

namespace ClientMV.DuelScene
{
	internal class Hand : List<HandCard>
	{
		public HandCard AddCard(CardDesc cardDesc)
		{
			HandCard newCardModuleOfMyPlayerHand = new HandCard(cardDesc);
			Add(newCardModuleOfMyPlayerHand);

			return newCardModuleOfMyPlayerHand;
		}

		public bool RemoveCard(int cardID)
		{
			// Linear search; with duplicate IDs, only the first match is removed and later ones
			// stay.
			var card = this.FirstOrDefault(handCard => handCard.CardId == cardID);
			if (card == null)
			{
				return false;
			}

			Remove(card);
			return true;
		}

		public HandCard GetHandCard(int cardID)
		{
			return this.FirstOrDefault(card => card.CardId == cardID);
		}
	}

	public class HandCard
	{
		private readonly CardDesc cardDesc;

		public HandCard(CardDesc cardDesc)
		{
			this.cardDesc = cardDesc;
			// Card type is looked up once here, unlike Name, CardId and CardCost, which are read
			// from cardDesc on every access.
			CardType = CardDataRepository.GetCardData(cardDesc).cardType;
		}

		public bool IsAvailable { get; set; }
		public bool IsMarkedDiscard { get; set; }
		/// <summary>
		/// Replaceable only while the description says it is unreplaced and available.
		/// </summary>
		public bool IsAbleToReplace => cardDesc.IsReplaced == false && cardDesc.IsCardAvailable; 
		public bool IsBeingUsed { get; set; }

		public string Name => cardDesc.Name;
		public int CardId => cardDesc.CardId;
		public int CardCost => cardDesc.CardCost;
		public CardType CardType { get; private set; }

		public int GetValidSlotCount(DuelModule module) 
		{ 
			// Asks the duel module for the slots validated for this card's owner and ID, and
			// returns only their count.
			return module.GetValidatedSlotList(cardDesc.Owner, CardId).Count;
		}

		public CardDesc GetCardDesc()
		{
			return cardDesc;
		}
	}
}
