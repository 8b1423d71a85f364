/*
 * Wraps the LabArena service. The LabArena property builds a LabArenaHandler from the shared
 * connection on first access and returns it afterwards. Several operations share names with the
 * Elimination handler, and LabArena adds Wait, Confirm, Cancel, FinishDuel and ReadTopRanking.
 * Each method builds a LabArena_*.Arg and calls SendAsync with "LabArena". EvtaRel and
 * System.Collections.Generic types are written with full names because the file imports only
 * System.
 */
using System;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private LabArenaHandler labArenaHandler;

		public LabArenaHandler LabArena
		{
			// Keeps the first handler in labArenaHandler, so later reads return the same instance.
			get { return labArenaHandler ?? (labArenaHandler = new LabArenaHandler(connection)); }
		}

		public class LabArenaHandler
		{
			private readonly ISilvervineConnection connection;

			public LabArenaHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void CancelAsync(Action<LabArena_Cancel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<LabArena_Cancel.Arg, LabArena_Cancel.Ret>("LabArena", "Cancel", new LabArena_Cancel.Arg(), callback, errorCallback);
			}

			public void ConfirmAsync(Action<LabArena_Confirm.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<LabArena_Confirm.Arg, LabArena_Confirm.Ret>("LabArena", "Confirm", new LabArena_Confirm.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// The finish record is the only data sent; no result value goes with it, unlike
			/// Elimination.FinishAsync, which also sends a PVPResult.
			/// </summary>
			public void FinishDuelAsync(EvtaRel.DuelFinishRecord finishRecord, Action<LabArena_FinishDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<LabArena_FinishDuel.Arg, LabArena_FinishDuel.Ret>("LabArena", "FinishDuel", new LabArena_FinishDuel.Arg(finishRecord), callback, errorCallback);
			}

			/// <summary>
			/// ReadRanking takes no season key, unlike Elimination.ReadRankingAsync, so this
			/// request names no season.
			/// </summary>
			public void ReadRankingAsync(Action<LabArena_ReadRanking.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<LabArena_ReadRanking.Arg, LabArena_ReadRanking.Ret>("LabArena", "ReadRanking", new LabArena_ReadRanking.Arg(), callback, errorCallback);
			}

			public void ReadRewardInfoAsync(Action<LabArena_ReadRewardInfo.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<LabArena_ReadRewardInfo.Arg, LabArena_ReadRewardInfo.Ret>("LabArena", "ReadRewardInfo", new LabArena_ReadRewardInfo.Arg(), callback, errorCallback);
			}

			public void ReadSeasonInfoAsync(Action<LabArena_ReadSeasonInfo.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<LabArena_ReadSeasonInfo.Arg, LabArena_ReadSeasonInfo.Ret>("LabArena", "ReadSeasonInfo", new LabArena_ReadSeasonInfo.Arg(), callback, errorCallback);
			}

			public void ReadSeasonRecordAsync(Action<LabArena_ReadSeasonRecord.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<LabArena_ReadSeasonRecord.Arg, LabArena_ReadSeasonRecord.Ret>("LabArena", "ReadSeasonRecord", new LabArena_ReadSeasonRecord.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// from is an int placed directly in the Arg; for example, ReadTopRankingAsync(50, ...)
			/// sends an Arg built from 50, and negative values are not rejected here.
			/// </summary>
			public void ReadTopRankingAsync(System.Int32 from, Action<LabArena_ReadTopRanking.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<LabArena_ReadTopRanking.Arg, LabArena_ReadTopRanking.Ret>("LabArena", "ReadTopRanking", new LabArena_ReadTopRanking.Arg(from), callback, errorCallback);
			}

			public void ReceiveRewardAsync(Action<LabArena_ReceiveReward.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<LabArena_ReceiveReward.Arg, LabArena_ReceiveReward.Ret>("LabArena", "ReceiveReward", new LabArena_ReceiveReward.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// Wait, Confirm and Cancel all send empty Args; none takes a deck index, unlike
			/// InstantPVP.WaitAsync.
			/// </summary>
			public void WaitAsync(Action<LabArena_Wait.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<LabArena_Wait.Arg, LabArena_Wait.Ret>("LabArena", "Wait", new LabArena_Wait.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// The deck is sent as name, leader and card list, the same three values that
			/// Elimination.WriteDeckAsync and DeckHandler.AddDeckAsync take.
			/// </summary>
			public void WriteDeckAsync(System.String deckName, EvtaRel.LeaderName leaderCard, System.Collections.Generic.List<EvtaRel.CardName> cards, Action<LabArena_WriteDeck.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<LabArena_WriteDeck.Arg, LabArena_WriteDeck.Ret>("LabArena", "WriteDeck", new LabArena_WriteDeck.Arg(deckName, leaderCard, cards), callback, errorCallback);
			}
		}
	}
}
