/*
 * Holds variant leader rows and sample decks, and turns a sample deck into a DeckInfo through an
 * implicit conversion.
 */
namespace EvtaRel.Data
{
	using System.Collections.Generic;

	/// <summary>
	/// Json.NET fills Name and OriginalLeader through their private setters after calling the empty
	/// constructor.
	/// </summary>
	public class VariantLeaderRawData
	{
		public VariantLeaderRawData()
		{
		}

		[Newtonsoft.Json.JsonProperty]
		public string Name { get; private set; }

		[Newtonsoft.Json.JsonProperty]
		public string OriginalLeader { get; private set; }
	}
	
	public class SampleDeckData
	{
		public SampleDeckData(	string name, 
		                       	string displayNameKey, 
								string displayName, 
								bool initialDeck, 
		                       	string leaderCard, 
		                       	IEnumerable<string> cards)
		{
			Name = name;
			DisplayNameKey = displayNameKey;
			DisplayName = displayName;
			LeaderCard = leaderCard;
			InitialDeck = initialDeck;
			Cards = cards;
		}

		public string Name { get; private set; }

		public string DisplayNameKey { get; private set; }

		public string DisplayName { get; private set; }

		public bool InitialDeck { get; private set; }

		public string LeaderCard { get; private set; }

		/// <summary>
		/// The constructor stores the sequence as given without copying it, so it is enumerated
		/// again on each conversion.
		/// </summary>
		public IEnumerable<string> Cards { get; private set; }

		/// <summary>
		/// Because the conversion is implicit, assigning a SampleDeckData to a DeckInfo variable
		/// runs it. Every card gets level 1, and the deck takes DisplayName instead of Name. A null
		/// deck throws NullReferenceException.
		/// </summary>
		public static implicit operator DeckInfo(SampleDeckData deck)
		{
			List<CardInfo> cardInfo = new List<CardInfo>();

			foreach (string card in deck.Cards)
			{
				cardInfo.Add(new CardInfo(card, 1));
			}

			return new DeckInfo(deck.DisplayName, deck.LeaderCard, cardInfo);
		}
	}
}
