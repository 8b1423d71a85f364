/*
 * Wraps the Elimination service for the client. The Elimination property lazily builds one
 * EliminationHandler around the shared connection. ReadSeasonInfo, ReadSeasonRecord,
 * ReadRewardInfo, ReceiveReward and Start send an empty Arg, while ReadRanking, Finish and
 * WriteDeck carry their parameters. Every method passes the literal "Elimination" service name
 * plus its operation name to SendAsync, along with the caller's callback and errorCallback.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private EliminationHandler eliminationHandler;

		public EliminationHandler Elimination
		{
			// The ?? assignment keeps the first handler built, so repeated reads of Elimination
			// return one shared instance.
			get { return eliminationHandler ?? (eliminationHandler = new EliminationHandler(connection)); }
		}

		public class EliminationHandler
		{
			private readonly ISilvervineConnection connection;

			public EliminationHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// Even with no parameters, a fresh Arg is built for each call, since SendAsync is
			/// always given an Arg value.
			/// </summary>
			public void ReadSeasonInfoAsync(Action<Elimination_ReadSeasonInfo.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Elimination_ReadSeasonInfo.Arg, Elimination_ReadSeasonInfo.Ret>("Elimination", "ReadSeasonInfo", new Elimination_ReadSeasonInfo.Arg(), callback, errorCallback);
			}

			public void ReadSeasonRecordAsync(Action<Elimination_ReadSeasonRecord.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Elimination_ReadSeasonRecord.Arg, Elimination_ReadSeasonRecord.Ret>("Elimination", "ReadSeasonRecord", new Elimination_ReadSeasonRecord.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// seasonKey goes into the Arg unchecked; a null or empty string is not filtered here.
			/// </summary>
			public void ReadRankingAsync(string seasonKey, Action<Elimination_ReadRanking.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Elimination_ReadRanking.Arg, Elimination_ReadRanking.Ret>("Elimination", "ReadRanking", new Elimination_ReadRanking.Arg(seasonKey), callback, errorCallback);
			}

			public void ReadRewardInfoAsync(Action<Elimination_ReadRewardInfo.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Elimination_ReadRewardInfo.Arg, Elimination_ReadRewardInfo.Ret>("Elimination", "ReadRewardInfo", new Elimination_ReadRewardInfo.Arg(), callback, errorCallback);
			}

			public void ReceiveRewardAsync(Action<Elimination_ReceiveReward.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Elimination_ReceiveReward.Arg, Elimination_ReceiveReward.Ret>("Elimination", "ReceiveReward", new Elimination_ReceiveReward.Arg(), callback, errorCallback);
			}

			public void StartAsync(Action<Elimination_Start.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Elimination_Start.Arg, Elimination_Start.Ret>("Elimination", "Start", new Elimination_Start.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// result and finishRecord travel together in one Elimination_Finish.Arg, so the caller
			/// needs both at hand before sending.
			/// </summary>
			public void FinishAsync(PVPResult result, DuelFinishRecord finishRecord, Action<Elimination_Finish.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Elimination_Finish.Arg, Elimination_Finish.Ret>("Elimination", "Finish", new Elimination_Finish.Arg(result, finishRecord), callback, errorCallback);
			}

			/// <summary>
			/// The deck is described by name, leader and card list rather than by a deckIndex,
			/// unlike the index-based calls elsewhere in this class.
			/// </summary>
			public void WriteDeckAsync(string deckName, LeaderName leaderCard, List<CardName> cards, Action<Elimination_WriteDeck.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Elimination_WriteDeck.Arg, Elimination_WriteDeck.Ret>("Elimination", "WriteDeck", new Elimination_WriteDeck.Arg(deckName, leaderCard, cards), callback, errorCallback);
			}
		}
	}
}
