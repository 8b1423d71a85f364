/*
 * Drives ranked matchmaking from joining the queue to starting the duel, using RPCModule calls and
 * server match messages. StartWait runs a chore that calls Wait with the current deck and then
 * blocks until Wait's RPC callbacks dispatch a RankWaitResult. When a match is found, the handler
 * clears the waiting state and calls Confirm. A start message creates the PVP duel, while cancel,
 * opponent-cancel and opponent-reject messages return to RankStandby. The flags isWaiting,
 * isConfirmed and isCanceling are shared by all of these and decide which calls may proceed. Each
 * RPC goes to RankingArena when the last-season data is the last tier, and to RankingPVP
 * otherwise.
 */
using Melvezo;
using System;
using System.Collections;
using ClientMV.DuelScene;
using UnityEngine;
using ClientMV.Protocol;
using SELRINOR.Network;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.UI;

namespace ClientMV
{
	internal class RankQueuePVPModule : QueueModuleBase
	{
		private bool isWaiting;
		private System.Action foundCallback;
		private System.Action cancelCallback;
		private bool isConfirmed;
		private bool isCanceling;


		//Injection
		[Injection] private RankingManagerModule rankManagerModule;

		public override void OnRegistered()
		{
			var entry = new UIHistoryModule.PushHistory();
			entry.Name = "Rank";
			entry.NameKey = "Text/UIHistory/UIHistoryData/Name/Rank";
			// Backing out of the Rank screen through this history entry cancels matchmaking.
			entry.OnBack = Cancel;

			entry.Dispatch();

			entryRankMatchChore = Chore.Create(EntryRankMatchChore);
		}

		private Chore entryRankMatchChore;
		public override void StartWait()
		{
			// A second StartWait while the chore is running is ignored, which keeps Wait from
			// throwing on a duplicate.
			if (entryRankMatchChore.IsExecuting) return;
			entryRankMatchChore.Execute();
		}

		public override void Cancel()
		{
			// Once OnFound has called Confirm, the match can no longer be withdrawn from here.
			if (isConfirmed)
			{
				Debug.Log("PVP Matching already Confirmed : Can't be Canceled");
				return;
			}

			if (isCanceling)
			{
				Debug.Log("PVP Matching waiting canceling");
				return;
			}

			foundCallback = null;
			cancelCallback = null;
			isWaiting = false;
			isConfirmed = false;
			// isCanceling stays set until Wait runs again or the cancel RPC fails. Until then,
			// Confirm refuses to confirm.
			isCanceling = true;

			if (DB.PVPTierDataRepository.IsLastTier(rankManagerModule.GetLastSeasonData()))
			{
				var rpcModule = GameSystem.FindModule<RPCModule>();
				rpcModule.RankingArena.CancelAsync((result) =>
				{
					new UIHistoryModule.SetBackButton().With(msg => msg.LockSceneTranslate = false).Dispatch();
					var switchToStateMessage = new MVStateModule.SwitchToState(MVStateModule.State.RankStandby);
					switchToStateMessage.Dispatch();
				}, (result) =>
				{
					Trace.Error("CancelAsync is Failed:" + result.msg);
					isCanceling = false;
				});
			}
			else
			{
				var rpcModule = GameSystem.FindModule<RPCModule>();
				rpcModule.RankingPVP.CancelAsync((result) =>
				{
					new UIHistoryModule.SetBackButton().With(msg => msg.LockSceneTranslate = false).Dispatch();
					var switchToStateMessage = new MVStateModule.SwitchToState(MVStateModule.State.RankStandby);
					switchToStateMessage.Dispatch();
				}, (result) =>
				{
					Trace.Error("CancelAsync is Failed:" + result.msg);
					isCanceling = false;
				});
			}


			entryRankMatchChore.Cancel();
		}

		IEnumerator EntryRankMatchChore()
		{
			var deckModule = GameSystem.FindModule<DeckModule>();
			Wait(deckModule.CurrentDeckIndex);

			var waitMessage = WaitFor.Message<RankWaitResult>();
			yield return waitMessage;

			if (!waitMessage.Message.Success)
			{
				Debug.LogWarningFormat("RankingPVP Wait Failed reason by - {0}", waitMessage.Message.FailReason);
				// A failed wait request becomes a full Cancel, which also notifies the server and
				// returns to RankStandby on success.
				Cancel();
				yield break;
			}
		}

		[Handler]
		void OnFound(RankingPVPMatchFoundMessage message)
		{
			Debug.Log("RankingPVP Found");

			// Locks scene translation on the back button while the match is confirmed; OnStart
			// unlocks it again.
			new UIHistoryModule.SetBackButton().With(msg => msg.LockSceneTranslate = true).Dispatch();

			// The callback is copied and the fields are cleared before it runs. That way a
			// callback that starts a new Wait is not rejected as a duplicate, and its new
			// callbacks are not wiped.
			var callback = this.foundCallback;

			foundCallback = null;
			cancelCallback = null;
			isWaiting = false;
			isConfirmed = false;

			callback?.Invoke();

			Confirm();
		}

		[Handler]
		void OnCancel(RankingPVPMatchCancelMessage message)
		{
			Debug.Log("RankingPVP Cancel");

			var callback = this.cancelCallback;

			foundCallback = null;
			cancelCallback = null;
			isWaiting = false;
			isConfirmed = false;

			callback?.Invoke();

			new MVStateModule.SwitchToState(MVStateModule.State.RankStandby).Dispatch();
		}

		[Handler]
		void OnOpponentCancel(RankingPVPMatchOpponentCancelMessage msg)
		{
			Debug.Log("RankingPVP OpponentCancel");

			var callback = this.cancelCallback;

			foundCallback = null;
			cancelCallback = null;
			isWaiting = false;
			isConfirmed = false;

			callback?.Invoke();

			new MVStateModule.SwitchToState(MVStateModule.State.RankStandby).Dispatch();
		}


		[Handler]
		void OnStart(RankingPVPMatchStartMessage message)
		{
			Debug.Log("RankingPVP Start");

			new UIHistoryModule.SetBackButton().With(msg => msg.LockSceneTranslate = false).Dispatch();

			DuelFactory.CreatePvpDuel(DuelParameter.DuelType.RankingPVP, message.RoomInfo, message.SerializedDuel);
		}

		[Handler]
		void OnOpponentRejectMessage(RankingPVPMatchOpponentRejectMessage msg)
		{
			new MVStateModule.SwitchToState(MVStateModule.State.RankStandby).Dispatch();
		}

		public void Wait(int deckIndex, System.Action foundCallback = null, System.Action cancelCallback = null)
		{
			// Only one wait at a time. A second call throws until a found message, a cancel
			// message or Cancel clears isWaiting.
			if (isWaiting) throw new Exception("Wait 중복");

			isWaiting = true;
			isConfirmed = false;
			isCanceling = false;
			this.foundCallback = foundCallback;
			this.cancelCallback = cancelCallback;

			// Cancel and Confirm use the same tier test, so they reach the queue this wait joined
			// as long as the season data has not changed.
			if (DB.PVPTierDataRepository.IsLastTier(rankManagerModule.GetLastSeasonData()))
			{
				var rpcModule = GameSystem.FindModule<RPCModule>();
				// Both outcomes become a RankWaitResult message, which is what EntryRankMatchChore
				// is waiting on.
				rpcModule.RankingArena.WaitAsync(deckIndex,
					(result) =>
					{
						new RankWaitResult()
						{
							Success = true,
							FailReason = null,
						}.Dispatch();
					},
					(result) =>
					{
						new RankWaitResult()
						{
							Success = false,
							FailReason = result.msg,
						}.Dispatch();
					});
			}
			else
			{
				var rpcModule = GameSystem.FindModule<RPCModule>();
				rpcModule.RankingPVP.WaitAsync(deckIndex,
					(result) =>
					{
						new RankWaitResult()
						{
							Success = true,
							FailReason = null,
						}.Dispatch();
					},
					(result) =>
					{
						new RankWaitResult()
						{
							Success = false,
							FailReason = result.msg,
						}.Dispatch();
					});
			}
		}

		public void Confirm()
		{
			if (isConfirmed) throw new Exception("Confirm 중복");

			if (isCanceling)
			{
				Debug.Log("Waiting Canceling");
				return;
			}
			isConfirmed = true;

			if (DB.PVPTierDataRepository.IsLastTier(rankManagerModule.GetLastSeasonData()))
			{
				var rpcModule = GameSystem.FindModule<RPCModule>();
				rpcModule.RankingArena.ConfirmAsync(
					(result) =>
					{
					},
					(result) =>
					{
						Trace.Error("ConfirmAsync is Failed:" + result.msg);
					});
			}
			else
			{
				var rpcModule = GameSystem.FindModule<RPCModule>();
				rpcModule.RankingPVP.ConfirmAsync(
					(result) =>
					{
					},
					(result) =>
					{
						Trace.Error("ConfirmAsync is Failed:" + result.msg);
					});
			}
		}

		/// <summary>
		/// Carries a wait RPC's outcome back to the chore. FailReason holds the server's message on
		/// failure and is null on success.
		/// </summary>
		public class RankWaitResult : MessageBase
		{
			public bool Success;
			public string FailReason;
		}
	}
}
