/*
 * Adds the BlitzArena group to the RPC client, created on first access with the client's
 * connection. Eight asynchronous calls cover finishing a duel, reading ranking, reward info,
 * season info and season record, reading the top ranking from a given value, receiving a reward,
 * and writing a deck. Each packs its arguments into an Arg and sends it under the BlitzArena
 * service name, with the reply or a LogicError going to the callbacks.
 */
using System;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private BlitzArenaHandler blitzArenaHandler;

		public BlitzArenaHandler BlitzArena
		{
			get { return blitzArenaHandler ?? (blitzArenaHandler = new BlitzArenaHandler(connection)); }
		}

		public class BlitzArenaHandler
		{
			private readonly ISilvervineConnection connection;

			public BlitzArenaHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// Unlike the Arena call, only a finish record is sent here, with no result or arena
			/// type.
			/// </summary>
			public void FinishDuelAsync(EvtaRel.DuelFinishRecord finishRecord, Action<BlitzArena_FinishDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<BlitzArena_FinishDuel.Arg, BlitzArena_FinishDuel.Ret>("BlitzArena", "FinishDuel", new BlitzArena_FinishDuel.Arg(finishRecord), callback, errorCallback);
			}

			/// <summary>
			/// This and the other no-argument calls send an empty Arg, so only the method name
			/// string tells them apart.
			/// </summary>
			public void ReadRankingAsync(Action<BlitzArena_ReadRanking.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<BlitzArena_ReadRanking.Arg, BlitzArena_ReadRanking.Ret>("BlitzArena", "ReadRanking", new BlitzArena_ReadRanking.Arg(), callback, errorCallback);
			}

			public void ReadRewardInfoAsync(Action<BlitzArena_ReadRewardInfo.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<BlitzArena_ReadRewardInfo.Arg, BlitzArena_ReadRewardInfo.Ret>("BlitzArena", "ReadRewardInfo", new BlitzArena_ReadRewardInfo.Arg(), callback, errorCallback);
			}

			public void ReadSeasonInfoAsync(Action<BlitzArena_ReadSeasonInfo.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<BlitzArena_ReadSeasonInfo.Arg, BlitzArena_ReadSeasonInfo.Ret>("BlitzArena", "ReadSeasonInfo", new BlitzArena_ReadSeasonInfo.Arg(), callback, errorCallback);
			}

			public void ReadSeasonRecordAsync(Action<BlitzArena_ReadSeasonRecord.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<BlitzArena_ReadSeasonRecord.Arg, BlitzArena_ReadSeasonRecord.Ret>("BlitzArena", "ReadSeasonRecord", new BlitzArena_ReadSeasonRecord.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// from is passed into the Arg as is, with no range check here.
			/// </summary>
			public void ReadTopRankingAsync(System.Int32 from, Action<BlitzArena_ReadTopRanking.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<BlitzArena_ReadTopRanking.Arg, BlitzArena_ReadTopRanking.Ret>("BlitzArena", "ReadTopRanking", new BlitzArena_ReadTopRanking.Arg(from), callback, errorCallback);
			}

			public void ReceiveRewardAsync(Action<BlitzArena_ReceiveReward.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<BlitzArena_ReceiveReward.Arg, BlitzArena_ReceiveReward.Ret>("BlitzArena", "ReceiveReward", new BlitzArena_ReceiveReward.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// Deck name, leader card and card list go into the Arg in that order, and the handler
			/// checks none of them for null or deck size.
			/// </summary>
			public void WriteDeckAsync(System.String deckName, EvtaRel.LeaderName leaderCard, System.Collections.Generic.List<EvtaRel.CardName> cards, Action<BlitzArena_WriteDeck.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<BlitzArena_WriteDeck.Arg, BlitzArena_WriteDeck.Ret>("BlitzArena", "WriteDeck", new BlitzArena_WriteDeck.Arg(deckName, leaderCard, cards), callback, errorCallback);
			}
		}
	}
}
