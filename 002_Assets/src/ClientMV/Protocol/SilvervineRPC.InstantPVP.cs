/*
 * Sends InstantPVP requests over the shared connection. WaitAsync is the only call with setup
 * data: a deck index and a pvpVersion string. Accept, Cancel, Confirm and Reject send empty Args,
 * and FinishDuelAsync carries a DuelFinishRecord. The InstantPVP property creates the handler on
 * first read and keeps it.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System;
using ClientMV;
using DrasaBex;
using EvtaRel;
using Silvervine.Core.NET;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private InstantPVPHandler instantPVPHandler;

		public InstantPVPHandler InstantPVP
		{
			// Because the handler is cached, every InstantPVP call goes through the connection
			// captured at first access.
			get { return instantPVPHandler ?? (instantPVPHandler = new InstantPVPHandler(connection)); }
		}

		public class InstantPVPHandler
		{
			private readonly ISilvervineConnection connection;

			public InstantPVPHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// With no parameters, a new empty InstantPVP_Accept.Arg is built for each call.
			/// </summary>
			public void AcceptAsync(Action<InstantPVP_Accept.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<InstantPVP_Accept.Arg, InstantPVP_Accept.Ret>("InstantPVP", "Accept", new InstantPVP_Accept.Arg(), callback, errorCallback);
			}

			public void CancelAsync(Action<InstantPVP_Cancel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<InstantPVP_Cancel.Arg, InstantPVP_Cancel.Ret>("InstantPVP", "Cancel", new InstantPVP_Cancel.Arg(), callback, errorCallback);
			}

			public void ConfirmAsync(Action<InstantPVP_Confirm.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<InstantPVP_Confirm.Arg, InstantPVP_Confirm.Ret>("InstantPVP", "Confirm", new InstantPVP_Confirm.Arg(), callback, errorCallback);
			}

			public void FinishDuelAsync(DuelFinishRecord finishRecord, Action<InstantPVP_FinishDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<InstantPVP_FinishDuel.Arg, InstantPVP_FinishDuel.Ret>("InstantPVP", "FinishDuel", new InstantPVP_FinishDuel.Arg(finishRecord), callback, errorCallback);
			}

			public void RejectAsync(Action<InstantPVP_Reject.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<InstantPVP_Reject.Arg, InstantPVP_Reject.Ret>("InstantPVP", "Reject", new InstantPVP_Reject.Arg(), callback, errorCallback);
			}

			/// <summary>
			/// The Arg takes deckIndex first and then pvpVersion, the reverse of
			/// FriendPVP.InviteDuelAsync, which puts pvpVersion before deckIndex.
			/// </summary>
			public void WaitAsync(int deckIndex, string pvpVersion, Action<InstantPVP_Wait.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<InstantPVP_Wait.Arg, InstantPVP_Wait.Ret>("InstantPVP", "Wait", new InstantPVP_Wait.Arg(deckIndex, pvpVersion), callback, errorCallback);
			}
		}
	}
}
