/*
 * Adds the BlitzPVP group to the RPC client, built lazily from the client's connection. Its two
 * asynchronous calls are one that sends a duel finish record and one that sends StartAI with an
 * empty Arg. Replies or LogicErrors go to the given callbacks.
 */
using System;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private BlitzPVPHandler blitzPVPHandler;

		public BlitzPVPHandler BlitzPVP
		{
			get { return blitzPVPHandler ?? (blitzPVPHandler = new BlitzPVPHandler(connection)); }
		}

		public class BlitzPVPHandler
		{
			private readonly ISilvervineConnection connection;

			public BlitzPVPHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void FinishDuelAsync(EvtaRel.DuelFinishRecord finishRecord, Action<BlitzPVP_FinishDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<BlitzPVP_FinishDuel.Arg, BlitzPVP_FinishDuel.Ret>("BlitzPVP", "FinishDuel", new BlitzPVP_FinishDuel.Arg(finishRecord), callback, errorCallback);
			}

			public void StartAIAsync(Action<BlitzPVP_StartAI.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<BlitzPVP_StartAI.Arg, BlitzPVP_StartAI.Ret>("BlitzPVP", "StartAI", new BlitzPVP_StartAI.Arg(), callback, errorCallback);
			}
		}
	}
}
