/*
 * Exposes the stage calls through a StageHandler that is created on the first read of Stage and
 * cached after that. Each method builds the Stage_*.Arg of the same name from its parameters,
 * keeping their declared order, and sends it through connection.SendAsync under route "Stage".
 * Replies go to callback and LogicError failures go to errorCallback. The Start calls pass a deck
 * index, the Finish and Cancel calls pass a DuelFinishRecord, and the Reset and Read calls mostly
 * send empty Args.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private StageHandler stageHandler;

		public StageHandler Stage
		{
			// The ?? assignment builds the handler only while the field is null, so repeated reads
			// share one instance.
			get { return stageHandler ?? (stageHandler = new StageHandler(connection)); }
		}

		public class StageHandler
		{
			private readonly ISilvervineConnection connection;

			public StageHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// Cancel sends the stage type together with a finish record but no stage id, unlike
			/// Start and Finish.
			/// </summary>
			public void CancelAsync(StageType stageType, DuelFinishRecord finishRecord, Action<Stage_Cancel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Stage_Cancel.Arg, Stage_Cancel.Ret>("Stage", "Cancel", new Stage_Cancel.Arg(stageType, finishRecord), callback, errorCallback);
			}

			/// <summary>
			/// stars is forwarded as the list it was given; its length and order are not checked
			/// here.
			/// </summary>
			public void FinishAsync(StageType stageType, string stageId, DuelFinishRecord finishRecord, List<bool> stars, Action<Stage_Finish.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Stage_Finish.Arg, Stage_Finish.Ret>("Stage", "Finish", new Stage_Finish.Arg(stageType, stageId, finishRecord, stars), callback, errorCallback);
			}

			/// <summary>
			/// FinishAIPractice carries a PVPResult in place of a stage type, which pairs with
			/// StartAIPractice taking only a deck index.
			/// </summary>
			public void FinishAIPracticeAsync(PVPResult result, DuelFinishRecord finishRecord, Action<Stage_FinishAIPractice.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Stage_FinishAIPractice.Arg, Stage_FinishAIPractice.Ret>("Stage", "FinishAIPractice", new Stage_FinishAIPractice.Arg(result, finishRecord), callback, errorCallback);
			}

			public void ReadInfinityRankingAsync(Action<Stage_ReadInfinityRanking.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Stage_ReadInfinityRanking.Arg, Stage_ReadInfinityRanking.Ret>("Stage", "ReadInfinityRanking", new Stage_ReadInfinityRanking.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// from is sent unchanged, with no bound applied, including for 0 or negative values.
			/// </summary>
			public void ReadTopInfinityRankingAsync(int from, Action<Stage_ReadTopInfinityRanking.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Stage_ReadTopInfinityRanking.Arg, Stage_ReadTopInfinityRanking.Ret>("Stage", "ReadTopInfinityRanking", new Stage_ReadTopInfinityRanking.Arg(from), callback, errorCallback);
			}

			/// <summary>
			/// useTicket is sent as given, so true and false both go through the same
			/// "ResetInfinity" route.
			/// </summary>
			public void ResetInfinityAsync(bool useTicket, Action<Stage_ResetInfinity.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Stage_ResetInfinity.Arg, Stage_ResetInfinity.Ret>("Stage", "ResetInfinity", new Stage_ResetInfinity.Arg(useTicket), callback, errorCallback);
			}

			public void ResetTrialAsync(Action<Stage_ResetTrial.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Stage_ResetTrial.Arg, Stage_ResetTrial.Ret>("Stage", "ResetTrial", new Stage_ResetTrial.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// The Arg receives stageType, stageId and deckIndex in that order; stageId is a free
			/// string and is not validated here.
			/// </summary>
			public void StartAsync(StageType stageType, string stageId, int deckIndex, Action<Stage_Start.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Stage_Start.Arg, Stage_Start.Ret>("Stage", "Start", new Stage_Start.Arg(stageType, stageId, deckIndex), callback, errorCallback);
			}

			public void StartAIPracticeAsync(int deckIndex, Action<Stage_StartAIPractice.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Stage_StartAIPractice.Arg, Stage_StartAIPractice.Ret>("Stage", "StartAIPractice", new Stage_StartAIPractice.Arg(deckIndex), callback, errorCallback);
			}

			/// <summary>
			/// count is not validated, so 0 or a negative value is sent unchanged alongside the
			/// stage type and id.
			/// </summary>
			public void UseInstantTicketAsync(StageType stageType, string stageId, int count, Action<Stage_UseInstantTicket.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Stage_UseInstantTicket.Arg, Stage_UseInstantTicket.Ret>("Stage", "UseInstantTicket", new Stage_UseInstantTicket.Arg(stageType, stageId, count), callback, errorCallback);
			}

			/// <summary>
			/// ResetBlitzTrial, like ResetTrial, sends an empty Arg and differs from it only in the
			/// method string.
			/// </summary>
			public void ResetBlitzTrialAsync(Action<Stage_ResetBlitzTrial.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Stage_ResetBlitzTrial.Arg, Stage_ResetBlitzTrial.Ret>("Stage", "ResetBlitzTrial", new Stage_ResetBlitzTrial.Arg(), callback, errorCallback);
			}
		}
	}
}
