/*
 * Runs the client side of instant PVP matchmaking. It sends wait, confirm, accept, reject, cancel
 * and concede requests through the RPC module and reacts to server match messages in its handler
 * methods. A MatchState field blocks repeating Wait, Confirm or Accept from that same state.
 * Stored callbacks link a request to the later server message that completes it: Wait's found and
 * cancel callbacks fire on match-found and match-cancel messages, and Accept's callback fires on
 * match start with the room info. ResetData clears every callback and the state once a flow ends.
 */
using System;

namespace ClientMV
{
	class PVPQueueModule : Melvezo.Module
	{
		[Melvezo.Injection]
		SELRINOR.Network.ServerDataModule serverData;

		/// <summary>
		/// Sent with each wait request as the PVP version string.
		/// </summary>
		static readonly string pvpVersion = "1";

		Action foundCallback = null;
		Action cancelCallback = null;
		Action<Protocol.PVPRoomInfo, EvtaRel.Duel.DuelParameter.DuelType> acceptCallback = null;

		public enum MatchState
		{
			None,
			Wait,
			Confirm,
			Accept,
			Start,
		}

		MatchState eMatchState = MatchState.None;

		public void ResetData()
		{
			foundCallback = null;
			cancelCallback = null;
			acceptCallback = null;

			eMatchState = MatchState.None;
		}

		public void SetMatchState(MatchState eMatchState)
		{
			this.eMatchState = eMatchState;
		}

		public void Wait(int deckIndex, Action foundCallback, Action cancelCallback)
		{
			// Only a repeat from the same state is refused; calling Wait while in Confirm or
			// Accept goes through.
			if (eMatchState == MatchState.Wait)
				throw new Exception("이미 Wait 상태 입니다.");

			this.foundCallback = foundCallback;
			this.cancelCallback = cancelCallback;

			SetMatchState(MatchState.Wait);

			var rpcModule = Melvezo.GameSystem.FindModule<SELRINOR.Network.RPCModule>();
			rpcModule.InstantPVP.WaitAsync(deckIndex, pvpVersion,
				result =>
				{
					serverData.ApplyPatch(result.userPatch);
				},
				result =>
				{
					Melvezo.Trace.Error("WaitAsync is Failed:" + result.msg);
					// A failed wait resets only the state; the stored callbacks stay set.
					SetMatchState(MatchState.None);
				});
		}

		public void Cancel(Action successCallback)
		{
			var rpcModule = Melvezo.GameSystem.FindModule<SELRINOR.Network.RPCModule>();
			rpcModule.InstantPVP.CancelAsync(
				result =>
				{
					// Callbacks are cleared only after the server confirms the cancel; on failure
					// nothing changes.
					ResetData();
					successCallback();
				},
				result =>
				{
				});
		}

		public void Confirm()
		{
			if (eMatchState == MatchState.Confirm)
				throw new Exception("이미 Confirm 상태 입니다.");

			var rpcModule = Melvezo.GameSystem.FindModule<SELRINOR.Network.RPCModule>();
			rpcModule.InstantPVP.ConfirmAsync(
				result =>
				{

				},
				result =>
				{
					Melvezo.Trace.Error("ConfirmAsync is Failed:" + result.msg);
				});

			// The state is set right after sending, before any reply, so a failed request logs and
			// still leaves it at Confirm.
			SetMatchState(MatchState.Confirm);
		}

		public void Accept(Action<Protocol.PVPRoomInfo, EvtaRel.Duel.DuelParameter.DuelType> acceptCallback)
		{
			if (eMatchState == MatchState.Accept)
				throw new Exception("이미 Accept 상태 입니다.");

			this.acceptCallback = acceptCallback;

			var rpcModule = Melvezo.GameSystem.FindModule<SELRINOR.Network.RPCModule>();
			rpcModule.InstantPVP.AcceptAsync(
				result =>
				{

				},
				result =>
				{
					Melvezo.Trace.Error("AcceptAsync is Failed:" + result.msg);
				});

			SetMatchState(MatchState.Accept);
		}

		public void Reject(Action successCallback)
		{
			var rpcModule = Melvezo.GameSystem.FindModule<SELRINOR.Network.RPCModule>();
			rpcModule.InstantPVP.RejectAsync(
				result =>
				{
					ResetData();
					successCallback();
				},
				result =>
				{
					Melvezo.Trace.Error("RejectAsync is Failed:" + result.msg);
				});
		}

		public void OpponentConcedPVP(Action successCallback)
		{
			var rpcModule = Melvezo.GameSystem.FindModule<SELRINOR.Network.RPCModule>();
			// Builds a placeholder finish record with CreateDummy, then applies the returned user
			// patch before resetting.
			var record = EvtaRel.DuelFinishRecord.CreateDummy(true, null);
			rpcModule.InstantPVP.FinishDuelAsync(record,
				result =>
				{
					serverData.ApplyPatch(result.userPatch);

					ResetData();
					successCallback();
				},
				result =>
				{
					Melvezo.Trace.Error("FinishDuelAsync is Failed:" + result.msg);
				});
		}

		[Melvezo.Handler]
		void OnFound(PVPMatchFoundMessage message)
		{
			UnityEngine.Debug.Log("Found");
			// Copied and cleared before the call, so a callback that starts a new Wait does not
			// have its fresh callbacks wiped.
			var callback = foundCallback;
			foundCallback = null;
			cancelCallback = null;
			callback();
		}

		[Melvezo.Handler]
		void OnCancel(PVPMatchCancelMessage message)
		{
			UnityEngine.Debug.Log("Cancel");
			var callback = cancelCallback;
			foundCallback = null;
			cancelCallback = null;
			callback();
		}

		[Melvezo.Handler]
		void OnCancel(PVPMatchOpponentCancelMessage message)
		{
			UnityEngine.Debug.Log("OpponentCancel");
		}

		[Melvezo.Handler]
		void OnStart(PVPMatchStartMessage message)
		{
			acceptCallback(message.RoomInfo, EvtaRel.Duel.DuelParameter.DuelType.RandomPVP);
			ResetData();
		}

		[Melvezo.Handler]
		void OnOpponentRejectMessage(PVPMatchOpponentRejectMessage msg)
		{
			ResetData();
		}
	}
}
