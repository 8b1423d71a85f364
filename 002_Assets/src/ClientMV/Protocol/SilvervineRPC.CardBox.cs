/*
 * Adds the CardBox group to the RPC client, built lazily from the client's connection. Both calls
 * are keyed by a card box key string: one sends a reset and one writes an auto-reset rarity, with
 * replies or LogicErrors returned through the callbacks.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private CardBoxHandler cardBoxHandler;

		public CardBoxHandler CardBox
		{
			get { return cardBoxHandler ?? (cardBoxHandler = new CardBoxHandler(connection)); }
		}

		public class CardBoxHandler
		{
			private readonly ISilvervineConnection connection;

			public CardBoxHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void ResetAsync(string cardBoxKey, Action<CardBox_Reset.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<CardBox_Reset.Arg, CardBox_Reset.Ret>("CardBox", "Reset", new CardBox_Reset.Arg(cardBoxKey), callback, errorCallback);
			}

			/// <summary>
			/// The key and rarity are forwarded into the Arg without checks.
			/// </summary>
			public void WriteAutoResetRarityAsync(string cardBoxKey, CardRarity autoResetRarity, Action<CardBox_WriteAutoResetRarity.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<CardBox_WriteAutoResetRarity.Arg, CardBox_WriteAutoResetRarity.Ret>("CardBox", "WriteAutoResetRarity", new CardBox_WriteAutoResetRarity.Arg(cardBoxKey, autoResetRarity), callback, errorCallback);
			}
		}
	}
}
