/*
 * Groups the deck-editing requests. The Deck property creates a DeckHandler once from the shared
 * connection. Each of its methods builds the matching Deck_*.Arg from its parameters and sends it
 * with the "Deck" service name and an operation name string. Adding a deck names it by string,
 * while delete, modify and rename address an existing deck by integer index.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private DeckHandler deckHandler;

		public DeckHandler Deck
		{
			// Caches the handler on first access, so every later call uses the same instance and
			// the connection it captured then.
			get { return deckHandler ?? (deckHandler = new DeckHandler(connection)); }
		}

		public class DeckHandler
		{
			private readonly ISilvervineConnection connection;

			public DeckHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void AddDeckAsync(string deckName, LeaderName leaderCard, List<CardName> cards, Action<Deck_AddDeck.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Deck_AddDeck.Arg, Deck_AddDeck.Ret>("Deck", "AddDeck", new Deck_AddDeck.Arg(deckName, leaderCard, cards), callback, errorCallback);
			}

			/// <summary>
			/// Example: DeleteDeckAsync(2, ...) sends "Deck"/"DeleteDeck" with an Arg built from 2.
			/// The index is not range-checked here.
			/// </summary>
			public void DeleteDeckAsync(int deckIndex, Action<Deck_DeleteDeck.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Deck_DeleteDeck.Arg, Deck_DeleteDeck.Ret>("Deck", "DeleteDeck", new Deck_DeleteDeck.Arg(deckIndex), callback, errorCallback);
			}

			public void ModifyDeckAsync(int deckIndex, LeaderName leaderCard, List<CardName> cards, Action<Deck_ModifyDeck.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Deck_ModifyDeck.Arg, Deck_ModifyDeck.Ret>("Deck", "ModifyDeck", new Deck_ModifyDeck.Arg(deckIndex, leaderCard, cards), callback, errorCallback);
			}

			public void RenameAsync(int deckIndex, string newName, Action<Deck_Rename.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Deck_Rename.Arg, Deck_Rename.Ret>("Deck", "Rename", new Deck_Rename.Arg(deckIndex, newName), callback, errorCallback);
			}
		}
	}
}
