/*
 * Builds roguelike sample decks from an encoded JSON table of flat string maps, once in the
 * constructor, and returns them by name.
 */
using System.Collections.Generic;
using EvtaRel.Data;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Data
{
	public class RoguelikeInitialDeckDataRepository
	{
		private static readonly string dataPath = "Data/RoguelikeInitialDeckData";

		private readonly Dictionary<string, SampleDeckData> Data;

		public RoguelikeInitialDeckDataRepository()
		{
			Data = new Dictionary<string, SampleDeckData>();
			
			// Each entry must have Leader, DisplayNameKey, DisplayName and card keys "0" through
			// MaxCardCount - 1. If any key is missing, the dictionary indexer throws
			// KeyNotFoundException and construction stops.
			var json = BundleResources.LoadEncodedJson<Dictionary<string, Dictionary<string, string>>>(dataPath);
			foreach (var name in json.Keys)
			{
				var deckData = json[name];
				var leader = deckData["Leader"];
				var displayNameKey = deckData["DisplayNameKey"];
				var displayName = deckData["DisplayName"];
				var cards = new List<string>();
				for (var i = 0; i < EvtaRel.Duel.Deck.MaxCardCount; i++)
				{
					cards.Add(deckData[i.ToString()]);
				}
				
				Data.Add(name, new SampleDeckData(name, displayNameKey, displayName, false, leader, cards));
			}
		}

		public SampleDeckData Get(string initialDeckName)
		{
			if (!Data.TryGetValue(initialDeckName, out var deck))
			{
				Debug.LogWarning($"Failed to GetSampleDeckData()");
				return null;
			}
			return deck;
		}

		public Dictionary<string, SampleDeckData> GetInitialDecks()
		{
			// Returns the repository's own dictionary, so changes made by callers affect later Get
			// calls.
			return Data;
		}
		public bool CheckInitialDeck(string initialDeckName)
		{
			if (!Data.ContainsKey(initialDeckName))
			{
				return false;
			}

			var deck = Data[initialDeckName];
			var cardModule = GameSystem.FindModule<CardModule>();
			// Returns false as soon as CardModule cannot resolve a card name; true means the deck
			// is known and all of its cards exist.
			foreach (var cardName in deck.Cards)
			{
				if (cardModule.GetCard(cardName) == null)
					return false;
			}
			return true;
		}
	}
}
