/*
 * Sends friend duel requests through the shared connection. InviteDuelAsync takes a duel type, a
 * target user id, a pvpVersion string and a deck index, and CancelInvitationAsync takes nothing.
 * AcceptDuelAsync and RejectDuelAsync both take an inviter user id; accept also sends a deck
 * index. FinishDuelAsync sends an empty Arg, and each call uses the "FriendPVP" service name.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private FriendPVPHandler friendPVPHandler;

		public FriendPVPHandler FriendPVP
		{
			get { return friendPVPHandler ?? (friendPVPHandler = new FriendPVPHandler(connection)); }
		}

		public class FriendPVPHandler
		{
			private readonly ISilvervineConnection connection;

			public FriendPVPHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// Users are addressed by long id here, whereas the Friend handler uses user name
			/// strings.
			/// </summary>
			public void AcceptDuelAsync(long inviterUserId, int deckIndex, Action<FriendPVP_AcceptDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<FriendPVP_AcceptDuel.Arg, FriendPVP_AcceptDuel.Ret>("FriendPVP", "AcceptDuel", new FriendPVP_AcceptDuel.Arg(inviterUserId, deckIndex), callback, errorCallback);
			}

			public void CancelInvitationAsync(Action<FriendPVP_CancelInvitation.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<FriendPVP_CancelInvitation.Arg, FriendPVP_CancelInvitation.Ret>("FriendPVP", "CancelInvitation", new FriendPVP_CancelInvitation.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// FinishDuel sends no record, unlike InstantPVP.FinishDuelAsync, which passes a
			/// DuelFinishRecord.
			/// </summary>
			public void FinishDuelAsync(Action<FriendPVP_FinishDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<FriendPVP_FinishDuel.Arg, FriendPVP_FinishDuel.Ret>("FriendPVP", "FinishDuel", new FriendPVP_FinishDuel.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// pvpVersion is passed as a plain string inside the Arg; this code neither compares
			/// nor validates it.
			/// </summary>
			public void InviteDuelAsync(DuelType duelType, long targetUserId, string pvpVersion, int deckIndex, Action<FriendPVP_InviteDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<FriendPVP_InviteDuel.Arg, FriendPVP_InviteDuel.Ret>("FriendPVP", "InviteDuel", new FriendPVP_InviteDuel.Arg(duelType, targetUserId, pvpVersion, deckIndex), callback, errorCallback);
			}

			public void RejectDuelAsync(long inviterUserId, Action<FriendPVP_RejectDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<FriendPVP_RejectDuel.Arg, FriendPVP_RejectDuel.Ret>("FriendPVP", "RejectDuel", new FriendPVP_RejectDuel.Arg(inviterUserId), callback, errorCallback);
			}
		}
	}
}
