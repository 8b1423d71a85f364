/*
 * Adds an AIDuel group to the partial RPC client, created on first access with the client's
 * connection. Each method packs its arguments into an Arg object and sends it under the AIDuel
 * service name and its method name. The reply or a LogicError goes to the matching callback.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private AIDuelHandler aIDuelHandler;

		public AIDuelHandler AIDuel
		{
			get { return aIDuelHandler ?? (aIDuelHandler = new AIDuelHandler(connection)); }
		}

		public class AIDuelHandler
		{
			private readonly ISilvervineConnection connection;

			public AIDuelHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void StartAsync(int deckIndex, LeaderName opponentLeader, string opponentDeck, Action<AIDuel_Start.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<AIDuel_Start.Arg, AIDuel_Start.Ret>("AIDuel", "Start", new AIDuel_Start.Arg(deckIndex, opponentLeader, opponentDeck), callback, errorCallback);
			}

			public void FinishAsync(Action<AIDuel_Finish.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<AIDuel_Finish.Arg, AIDuel_Finish.Ret>("AIDuel", "Finish", new AIDuel_Finish.Arg(), callback, errorCallback);
			}
		}
	}
}
