/*
 * Extends a sample deck with an arena score and adds an explicit cast to DeckInfo, so an arena
 * deck can be passed wherever a DeckInfo is expected.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Data;

namespace ClientMV.Data
{
	public class AdvancedArenaData : SampleDeckData
	{
		public int Score;

		public AdvancedArenaData
			(string name,
			string displayNameKey,
			string displayName,
			bool initialDeck,
			string leaderCard,
			IEnumerable<string> cards,
			int score) :
			base(name, displayNameKey, displayName, initialDeck, leaderCard, cards)
		{
			Score = score;
		}

		/// <summary>
		/// Each entry in Cards becomes its own CardInfo with count 1, so a card listed twice yields
		/// two entries rather than one with count 2; DisplayName, not Name, becomes the deck's
		/// name.
		/// </summary>
		public static explicit operator DeckInfo(AdvancedArenaData deck)
		{
			var cardInfos = new List<CardInfo>();
			foreach (var card in deck.Cards)
			{
				cardInfos.Add(new CardInfo(card, 1));
			}
			return new DeckInfo(deck.DisplayName, deck.LeaderCard, cardInfos);
		}
	}
}
