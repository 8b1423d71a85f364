/*
 * Wraps the SakaarArena calls in a handler that is created the first time SakaarArena is read. The
 * call set and signatures match the RankingArena handler; only the route string "SakaarArena" and
 * the SakaarArena_* argument and result types differ. Each method fills the matching Arg and sends
 * it through connection.SendAsync. Results come back through callback, and LogicError failures
 * come back through errorCallback.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private SakaarArenaHandler sakaarArenaHandler;

		public SakaarArenaHandler SakaarArena
		{
			// The handler is created lazily and cached, so all reads after the first share one
			// instance and its captured connection.
			get { return sakaarArenaHandler ?? (sakaarArenaHandler = new SakaarArenaHandler(connection)); }
		}

		public class SakaarArenaHandler
		{
			/// <summary>
			/// The connection is set once by the constructor and is readonly, so it is never
			/// swapped for this handler.
			/// </summary>
			private readonly ISilvervineConnection connection;

			public SakaarArenaHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// Cancel and Confirm carry an empty Arg; only the method name distinguishes them on
			/// the wire.
			/// </summary>
			public void CancelAsync(Action<SakaarArena_Cancel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<SakaarArena_Cancel.Arg, SakaarArena_Cancel.Ret>("SakaarArena", "Cancel", new SakaarArena_Cancel.Arg(), callback, errorCallback);
			}

			public void ConfirmAsync(Action<SakaarArena_Confirm.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<SakaarArena_Confirm.Arg, SakaarArena_Confirm.Ret>("SakaarArena", "Confirm", new SakaarArena_Confirm.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// finishRecord is resolved through the file's imports rather than being qualified with
			/// its namespace, and it is placed in the Arg unchanged.
			/// </summary>
			public void FinishDuelAsync(DuelFinishRecord finishRecord, Action<SakaarArena_FinishDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<SakaarArena_FinishDuel.Arg, SakaarArena_FinishDuel.Ret>("SakaarArena", "FinishDuel", new SakaarArena_FinishDuel.Arg(finishRecord), callback, errorCallback);
			}

			public void ReadRankingAsync(Action<SakaarArena_ReadRanking.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<SakaarArena_ReadRanking.Arg, SakaarArena_ReadRanking.Ret>("SakaarArena", "ReadRanking", new SakaarArena_ReadRanking.Arg(), callback, errorCallback);
			}

			public void ReadRewardInfoAsync(Action<SakaarArena_ReadRewardInfo.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<SakaarArena_ReadRewardInfo.Arg, SakaarArena_ReadRewardInfo.Ret>("SakaarArena", "ReadRewardInfo", new SakaarArena_ReadRewardInfo.Arg(), callback, errorCallback);
			}

			public void ReadSeasonInfoAsync(Action<SakaarArena_ReadSeasonInfo.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<SakaarArena_ReadSeasonInfo.Arg, SakaarArena_ReadSeasonInfo.Ret>("SakaarArena", "ReadSeasonInfo", new SakaarArena_ReadSeasonInfo.Arg(), callback, errorCallback);
			}

			public void ReadSeasonRecordAsync(Action<SakaarArena_ReadSeasonRecord.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<SakaarArena_ReadSeasonRecord.Arg, SakaarArena_ReadSeasonRecord.Ret>("SakaarArena", "ReadSeasonRecord", new SakaarArena_ReadSeasonRecord.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// from is a plain int, the same type that RankingArena spells as System.Int32, and it
			/// is sent without any range check.
			/// </summary>
			public void ReadTopRankingAsync(int from, Action<SakaarArena_ReadTopRanking.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<SakaarArena_ReadTopRanking.Arg, SakaarArena_ReadTopRanking.Ret>("SakaarArena", "ReadTopRanking", new SakaarArena_ReadTopRanking.Arg(from), callback, errorCallback);
			}

			public void ReceiveRewardAsync(Action<SakaarArena_ReceiveReward.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<SakaarArena_ReceiveReward.Arg, SakaarArena_ReceiveReward.Ret>("SakaarArena", "ReceiveReward", new SakaarArena_ReceiveReward.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// Any deckIndex value, including a negative one, is forwarded unchanged.
			/// </summary>
			public void WaitAsync(int deckIndex, Action<SakaarArena_Wait.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<SakaarArena_Wait.Arg, SakaarArena_Wait.Ret>("SakaarArena", "Wait", new SakaarArena_Wait.Arg(deckIndex), callback, errorCallback);
			}
		}
	}
}
