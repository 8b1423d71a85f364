/*
 * Reads the sample deck sheet once at construction into a dictionary keyed by row key. Each row
 * becomes a SampleDeckData holding a leader, display names, an initial-deck flag and a fixed-size
 * card list. The first two row keys are also stored in static properties for showing leader art
 * before battle. Lookups return null with a warning when a key is missing. GetAIPracticeDeck picks
 * a random deck from SampleDeck1 to SampleDeck4, preferring decks led by the requested leader.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Data;
using IxmeZa;
using ClientMV.Data;
using System.Linq;
using System.Text;
using UnityEngine;

namespace ClientMV
{
	public class InitialDeckDataRepository
	{
		private readonly Dictionary<string, SampleDeckData> Data;

		private static readonly string dataPath = "Data/InitialDeckData";
		public static string SampleDeckName1 { get; private set; }
		public static string SampleDeckName2 { get; private set; }

		public InitialDeckDataRepository()
		{
			Data = new Dictionary<string, SampleDeckData>();
			var json = BundleResources.LoadEncodedText(dataPath);
			var sheet = JsonSheet<string, Dictionary<string, string>>.Deserialize(json);
			foreach (var uniqueDataKey in sheet.Keys)
			{
				var rowData = sheet.Get(uniqueDataKey);

				// The Dictionary indexer throws if a row lacks a column, so every row needs
				// Leader, DisplayNameKey, DisplayName, InitialDeck and the card columns "0" up to
				// Deck.MaxCardCount - 1.
				var leaderCard = rowData["Leader"];
				var displayNameKey = rowData["DisplayNameKey"];
				var displayName = rowData["DisplayName"];
				// Only the exact lowercase text "true" sets the flag; "True" or "1" read as false.
				var initialDeck = rowData["InitialDeck"] == "true";
				var deck = new List<string>();
				for (int c = 0; c < Deck.MaxCardCount; c++)
				{
					deck.Add(rowData[c.ToString()]);
				}

				Data.Add(uniqueDataKey, new SampleDeckData(uniqueDataKey, displayNameKey, displayName, initialDeck, leaderCard, deck));
			}

			// With no rows, the static names keep whatever they held before.
			if(Data.Count == 0)
            {
				Debug.Log("샘플 덱이 하나도 없습니다");
				return;
            }

			// 전투 직전에 식별번호(SampleDeck1)에 해당하는 리더카드 이미지를 보여주기위한 조치
			var keys = Data.Keys.ToList();
			SampleDeckName1 = keys[0];
			// With a single deck, both names point at it.
			SampleDeckName2 = keys.Count > 1 ? keys[1] : keys[0];
		}

		public SampleDeckData Get(string sampleDeckNo)
		{
			if (Data.TryGetValue(sampleDeckNo, out var rc) == false)
			{
				Debug.LogWarning("Failed to GetSampleDeckData()");
				return null;
			}

			return rc;
		}

		public string GetString(string sampleDeckNo)
		{
			if (Data.TryGetValue(sampleDeckNo, out var rc) == false)
			{
				Debug.LogWarning("Failed to GetSampleDeckData()");
				return null;
			}

			var builder = new StringBuilder();
			foreach (var card in rc.Cards)
			{
				builder.Append(card);
				// Every card, the last one included, is followed by a comma: cards A and B give
				// "A,B,", and an empty deck gives "".
				builder.Append(',');
			}

			return builder.ToString();
		}

		public DeckInfo GetAIPracticeDeck(string leaderName)
		{
			var sampleDecks = new List<SampleDeckData>();
			var matchedSampleDecks = new List<SampleDeckData>();
			for(int i = 1; i <= 4; i++)
			{
				var sampleDeck = DB.InitialDeckDataRepository.Get("SampleDeck" + i);
				if (sampleDeck == null)
					continue;

				sampleDecks.Add(sampleDeck);
				// Matching is exact string equality on LeaderCard.
				if (sampleDeck.LeaderCard == leaderName)
					matchedSampleDecks.Add(sampleDeck);
			}
			if (matchedSampleDecks.Any())
			{
				var randomIndex = new System.Random();
				var deck = matchedSampleDecks[randomIndex.Next(matchedSampleDecks.Count)];
				return (DeckInfo)deck;
			}
			else
			{
				var randomIndex = new System.Random();
				var deck = sampleDecks[randomIndex.Next(sampleDecks.Count)];
				return (DeckInfo)deck;
			}
		}
	}
}
