/*
 * Adds the Card group to the RPC client, created lazily from the client's connection. Its four
 * asynchronous calls send a list of card names to AddSeen, grind a card at max level a given
 * number of times, grind a reworked card, and level up a card. Each sends an Arg built from its
 * parameters under the Card service.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private CardHandler cardHandler;

		public CardHandler Card
		{
			get { return cardHandler ?? (cardHandler = new CardHandler(connection)); }
		}

		public class CardHandler
		{
			private readonly ISilvervineConnection connection;

			public CardHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// The whole list travels in one request, so several cards are reported in a single
			/// call.
			/// </summary>
			public void AddSeenAsync(List<CardName> cardNames, Action<Card_AddSeen.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Card_AddSeen.Arg, Card_AddSeen.Ret>("Card", "AddSeen", new Card_AddSeen.Arg(cardNames), callback, errorCallback);
			}

			/// <summary>
			/// count is passed through without any check here, so zero or negative values reach the
			/// Arg unchanged.
			/// </summary>
			public void GrindMaxLevelAsync(CardName cardName, int count, Action<Card_GrindMaxLevel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Card_GrindMaxLevel.Arg, Card_GrindMaxLevel.Ret>("Card", "GrindMaxLevel", new Card_GrindMaxLevel.Arg(cardName, count), callback, errorCallback);
			}

			public void GrindReworkedAsync(CardName cardName, Action<Card_GrindReworked.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Card_GrindReworked.Arg, Card_GrindReworked.Ret>("Card", "GrindReworked", new Card_GrindReworked.Arg(cardName), callback, errorCallback);
			}

			public void LevelUpAsync(CardName cardName, Action<Card_LevelUp.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Card_LevelUp.Arg, Card_LevelUp.Ret>("Card", "LevelUp", new Card_LevelUp.Arg(cardName), callback, errorCallback);
			}
		}
	}
}
