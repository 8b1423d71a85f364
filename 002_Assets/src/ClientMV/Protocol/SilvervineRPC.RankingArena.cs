/*
 * Wraps the ranking arena calls in a RankingArenaHandler created on the first read of RankingArena
 * and kept for later reads. Every method builds the matching RankingArena_*.Arg, which is either
 * empty or holds a single value, and passes it to connection.SendAsync under route "RankingArena"
 * with the call's name. The reply arrives through callback and failures arrive through
 * errorCallback as a LogicError. Only System is imported here, so the duel record type has to be
 * written in full as EvtaRel.DuelFinishRecord.
 */
using System;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private RankingArenaHandler rankingArenaHandler;

		public RankingArenaHandler RankingArena
		{
			// The ?? assignment runs the constructor only while the field is still null; later
			// reads return the same instance.
			get { return rankingArenaHandler ?? (rankingArenaHandler = new RankingArenaHandler(connection)); }
		}

		public class RankingArenaHandler
		{
			/// <summary>
			/// The connection is captured once in the constructor and is readonly, so this handler
			/// keeps using that reference for all of its calls.
			/// </summary>
			private readonly ISilvervineConnection connection;

			public RankingArenaHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// Cancel and Confirm send an empty Arg, so only the method-name string tells the two
			/// requests apart.
			/// </summary>
			public void CancelAsync(Action<RankingArena_Cancel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingArena_Cancel.Arg, RankingArena_Cancel.Ret>("RankingArena", "Cancel", new RankingArena_Cancel.Arg(), callback, errorCallback);
			}

			public void ConfirmAsync(Action<RankingArena_Confirm.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingArena_Confirm.Arg, RankingArena_Confirm.Ret>("RankingArena", "Confirm", new RankingArena_Confirm.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// finishRecord goes into the Arg exactly as passed, null included.
			/// </summary>
			public void FinishDuelAsync(EvtaRel.DuelFinishRecord finishRecord, Action<RankingArena_FinishDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingArena_FinishDuel.Arg, RankingArena_FinishDuel.Ret>("RankingArena", "FinishDuel", new RankingArena_FinishDuel.Arg(finishRecord), callback, errorCallback);
			}

			public void ReadRankingAsync(Action<RankingArena_ReadRanking.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingArena_ReadRanking.Arg, RankingArena_ReadRanking.Ret>("RankingArena", "ReadRanking", new RankingArena_ReadRanking.Arg(), callback, errorCallback);
			}

			public void ReadRewardInfoAsync(Action<RankingArena_ReadRewardInfo.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingArena_ReadRewardInfo.Arg, RankingArena_ReadRewardInfo.Ret>("RankingArena", "ReadRewardInfo", new RankingArena_ReadRewardInfo.Arg(), callback, errorCallback);
			}

			public void ReadSeasonInfoAsync(Action<RankingArena_ReadSeasonInfo.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingArena_ReadSeasonInfo.Arg, RankingArena_ReadSeasonInfo.Ret>("RankingArena", "ReadSeasonInfo", new RankingArena_ReadSeasonInfo.Arg(), callback, errorCallback);
			}

			public void ReadSeasonRecordAsync(Action<RankingArena_ReadSeasonRecord.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingArena_ReadSeasonRecord.Arg, RankingArena_ReadSeasonRecord.Ret>("RankingArena", "ReadSeasonRecord", new RankingArena_ReadSeasonRecord.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// from is forwarded as is; this code sets no bound, so 0 or negative values are sent
			/// unchanged.
			/// </summary>
			public void ReadTopRankingAsync(System.Int32 from, Action<RankingArena_ReadTopRanking.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingArena_ReadTopRanking.Arg, RankingArena_ReadTopRanking.Ret>("RankingArena", "ReadTopRanking", new RankingArena_ReadTopRanking.Arg(from), callback, errorCallback);
			}

			public void ReceiveRewardAsync(Action<RankingArena_ReceiveReward.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingArena_ReceiveReward.Arg, RankingArena_ReceiveReward.Ret>("RankingArena", "ReceiveReward", new RankingArena_ReceiveReward.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// deckIndex is not range-checked here; any int, including a negative one, reaches the
			/// request unchanged.
			/// </summary>
			public void WaitAsync(System.Int32 deckIndex, Action<RankingArena_Wait.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingArena_Wait.Arg, RankingArena_Wait.Ret>("RankingArena", "Wait", new RankingArena_Wait.Arg(deckIndex), callback, errorCallback);
			}
		}
	}
}
