/*
 * Provides the RankingPVP calls through a handler created lazily from the shared connection. Each
 * method packs its argument, if it has one, into the RankingPVP_*.Arg of the same name and posts
 * it with SendAsync under route "RankingPVP". Outcomes reach callback, and LogicError failures
 * reach errorCallback.
 */
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private RankingPVPHandler rankingPVPHandler;

		public RankingPVPHandler RankingPVP
		{
			// The first read creates the handler and stores it; repeated reads return that same
			// object.
			get { return rankingPVPHandler ?? (rankingPVPHandler = new RankingPVPHandler(connection)); }
		}

		public class RankingPVPHandler
		{
			private readonly ISilvervineConnection connection;

			public RankingPVPHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void CancelAsync(Action<RankingPVP_Cancel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingPVP_Cancel.Arg, RankingPVP_Cancel.Ret>("RankingPVP", "Cancel", new RankingPVP_Cancel.Arg(), callback, errorCallback);
			}

			public void ConfirmAsync(Action<RankingPVP_Confirm.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingPVP_Confirm.Arg, RankingPVP_Confirm.Ret>("RankingPVP", "Confirm", new RankingPVP_Confirm.Arg(), callback, errorCallback);
			}

			public void FinishDuelAsync(DuelFinishRecord finishRecord, Action<RankingPVP_FinishDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingPVP_FinishDuel.Arg, RankingPVP_FinishDuel.Ret>("RankingPVP", "FinishDuel", new RankingPVP_FinishDuel.Arg(finishRecord), callback, errorCallback);
			}

			/// <summary>
			/// StartAI and Wait both take only a deckIndex and differ solely in the method string
			/// they send, "StartAI" or "Wait", so mixing up the two strings would swap the requests
			/// without a compile error.
			/// </summary>
			public void StartAIAsync(int deckIndex, Action<RankingPVP_StartAI.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingPVP_StartAI.Arg, RankingPVP_StartAI.Ret>("RankingPVP", "StartAI", new RankingPVP_StartAI.Arg(deckIndex), callback, errorCallback);
			}

			public void WaitAsync(int deckIndex, Action<RankingPVP_Wait.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<RankingPVP_Wait.Arg, RankingPVP_Wait.Ret>("RankingPVP", "Wait", new RankingPVP_Wait.Arg(deckIndex), callback, errorCallback);
			}
		}
	}
}
