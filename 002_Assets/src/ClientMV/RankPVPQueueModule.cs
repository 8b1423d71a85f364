/*
 * Puts the player in the ranked PVP queue and sends each queue step (wait, confirm, cancel) to one
 * of two RPC groups: the competition arena or regular ranking PVP. The route is chosen once in the
 * constructor, by asking DuelRankingManagerModule, and every later call reuses it. On registration
 * the module pushes a "Rank" history entry whose back action moves to the cancel state. Wait and
 * confirm ignore success and only log failures with the server message. Cancel passes both
 * outcomes to the callbacks it was given.
 */
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using UnityEngine;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV
{
	internal class RankPVPQueueModule : QueueModuleBase
	{
		private readonly bool isCompetitionArena;

		/// <summary>
		/// The base is told that this queue belongs to the RankStandby state and the RankingPVP
		/// duel type, even when requests go to the arena group.
		/// </summary>
		public RankPVPQueueModule() : base(MVStateModule.State.RankStandby, DuelType.RankingPVP)
		{
			DuelRankingManagerModule manager = GameSystem.FindModule<DuelRankingManagerModule>();
			// The value is cached here, so a module built before the arena mode changes keeps its
			// original route.
			isCompetitionArena = manager.IsCompetitionArena();
		}

		public override void OnRegistered()
		{
			var history = new UI.UIHistoryModule.PushHistory();
			history.Name = "Rank";
			history.NameKey = "Text/UIHistory/UIHistoryData/Name/Rank";
			// Going back from the Rank history entry cancels the queue, not just the screen.
			history.OnBack = SwitchToCancelState;
			history.Dispatch();
		}

		protected override void ProcessCancel(System.Action successCallback, System.Action<LogicError> failCallback)
		{
			Debug.Log("RankPVP Process Cancel");

			if (isCompetitionArena)
			{
				var rpcModule = GameSystem.FindModule<RPCModule>();
				rpcModule.RankingArena.CancelAsync(
					(result) =>
					{
						Debug.Log("RankPVP Cancel");
						successCallback();
					},
					result => { failCallback(result); });
			}
			else
			{
				var rpcModule = GameSystem.FindModule<RPCModule>();
				rpcModule.RankingPVP.CancelAsync(
					(result) =>
					{
						Debug.Log("RankPVP Cancel");
						successCallback();
					},
					result => { failCallback(result); });
			}
		}

		protected override void ProcessWait(int deckIndex)
		{
			Debug.Log("RankPVP Process Wait");

			if (isCompetitionArena)
			{
				var rpcModule = GameSystem.FindModule<RPCModule>();
				rpcModule.RankingArena.WaitAsync(deckIndex,
					(result) => { },
					(result) => { Trace.Error("WaitAsync is Failed:" + result.msg); });
			}
			else
			{
				var rpcModule = GameSystem.FindModule<RPCModule>();
				rpcModule.RankingPVP.WaitAsync(deckIndex,
					(result) => { },
					(result) => { Trace.Error("WaitAsync is Failed:" + result.msg); });
			}
		}

		protected override void ProcessConfirm()
		{
			Debug.Log("RankPVP Process Confirm");

			var rpcModule = GameSystem.FindModule<RPCModule>();
			if (isCompetitionArena)
			{
				rpcModule.RankingArena.ConfirmAsync(
					(result) => { },
					(result) => { Trace.Error("ConfirmAsync is Failed:" + result.msg); });
			}
			else
			{
				rpcModule.RankingPVP.ConfirmAsync(
					(result) => { },
					(result) => { Trace.Error("ConfirmAsync is Failed:" + result.msg); });
			}
		}
	}
}
