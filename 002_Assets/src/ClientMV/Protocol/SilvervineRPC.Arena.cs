/*
 * Adds the Arena group to the RPC client, built lazily from the client's connection. Its one call
 * sends a finished duel's arena type, result and finish record, and delivers the reply or a
 * LogicError to the callbacks.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System;
using ClientMV.DuelScene;
using ClientMV;
using DrasaBex;
using EvtaRel;
using Silvervine.Core.NET;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private ArenaHandler arenaHandler;

		public ArenaHandler Arena
		{
			get { return arenaHandler ?? (arenaHandler = new ArenaHandler(connection)); }
		}

		public class ArenaHandler
		{
			private readonly ISilvervineConnection connection;

			public ArenaHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void FinishDuelAsync(ArenaType arenaType, PVPResult result, DuelFinishRecord finishRecord, Action<Arena_FinishDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Arena_FinishDuel.Arg, Arena_FinishDuel.Ret>("Arena", "FinishDuel", new Arena_FinishDuel.Arg(arenaType, result, finishRecord), callback, errorCallback);
			}
		}
	}
}
