/*
 * Wraps the GuildChat service over the shared connection. Chat entries are addressed by long
 * index. SendChatMessage, RequestCard and DonateCard each carry a lastIndex, and the three read
 * calls take an optional afterIndex, a beforeIndex or a single chatIndex. SyncCard sends an empty
 * Arg. Each call builds its GuildChat_*.Arg and forwards it with the "GuildChat" service name.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private GuildChatHandler guildChatHandler;

		public GuildChatHandler GuildChat
		{
			get { return guildChatHandler ?? (guildChatHandler = new GuildChatHandler(connection)); }
		}

		public class GuildChatHandler
		{
			private readonly ISilvervineConnection connection;

			public GuildChatHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// lastIndex travels with the message in the same Arg. This handler does not track it,
			/// so the caller must keep its own latest index.
			/// </summary>
			public void SendChatMessageAsync(long lastIndex, string message, Action<GuildChat_SendChatMessage.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<GuildChat_SendChatMessage.Arg, GuildChat_SendChatMessage.Ret>("GuildChat", "SendChatMessage", new GuildChat_SendChatMessage.Arg(lastIndex, message), callback, errorCallback);
			}

			/// <summary>
			/// afterIndex is nullable; a null value goes into the Arg as null, so the caller can
			/// send the request without an index.
			/// </summary>
			public void ReadRecentChatItemsAsync(long? afterIndex, Action<GuildChat_ReadRecentChatItems.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<GuildChat_ReadRecentChatItems.Arg, GuildChat_ReadRecentChatItems.Ret>("GuildChat", "ReadRecentChatItems", new GuildChat_ReadRecentChatItems.Arg(afterIndex), callback, errorCallback);
			}

			public void ReadChatItemsAsync(long beforeIndex, Action<GuildChat_ReadChatItems.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<GuildChat_ReadChatItems.Arg, GuildChat_ReadChatItems.Ret>("GuildChat", "ReadChatItems", new GuildChat_ReadChatItems.Arg(beforeIndex), callback, errorCallback);
			}

			public void ReadChatItemAsync(long chatIndex, Action<GuildChat_ReadChatItem.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<GuildChat_ReadChatItem.Arg, GuildChat_ReadChatItem.Ret>("GuildChat", "ReadChatItem", new GuildChat_ReadChatItem.Arg(chatIndex), callback, errorCallback);
			}

			public void RequestCardAsync(long lastIndex, CardName cardName, Action<GuildChat_RequestCard.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<GuildChat_RequestCard.Arg, GuildChat_RequestCard.Ret>("GuildChat", "RequestCard", new GuildChat_RequestCard.Arg(lastIndex, cardName), callback, errorCallback);
			}

			/// <summary>
			/// DonateCard needs three longs: the caller's lastIndex, the chatIndex of the entry and
			/// the targetUserId, placed into the Arg in that order.
			/// </summary>
			public void DonateCardAsync(long lastIndex, long chatIndex, long targetUserId, Action<GuildChat_DonateCard.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<GuildChat_DonateCard.Arg, GuildChat_DonateCard.Ret>("GuildChat", "DonateCard", new GuildChat_DonateCard.Arg(lastIndex, chatIndex, targetUserId), callback, errorCallback);
			}

			public void SyncCardAsync(Action<GuildChat_SyncCard.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<GuildChat_SyncCard.Arg, GuildChat_SyncCard.Ret>("GuildChat", "SyncCard", new GuildChat_SyncCard.Arg(), callback, errorCallback);
			}
		}
	}
}
