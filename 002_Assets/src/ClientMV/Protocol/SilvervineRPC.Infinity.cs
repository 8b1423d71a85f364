/*
 * Sends Infinity mode requests over the shared connection. StartAsync names a stage and a deck
 * index, NextWaveAsync and SkipAsync each send only a deck index, and FinishAsync sends a stage
 * id. Every method uses the "Infinity" service name and its own operation name.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private InfinityHandler infinityHandler;

		public InfinityHandler Infinity
		{
			get { return infinityHandler ?? (infinityHandler = new InfinityHandler(connection)); }
		}

		public class InfinityHandler
		{
			private readonly ISilvervineConnection connection;

			public InfinityHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void StartAsync(string stageId, int deckIndex, Action<Infinity_Start.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Infinity_Start.Arg, Infinity_Start.Ret>("Infinity", "Start", new Infinity_Start.Arg(stageId, deckIndex), callback, errorCallback);
			}

			/// <summary>
			/// NextWave and Skip carry no stage id, only the deck index; for example, deckIndex 1
			/// yields Infinity_NextWave.Arg(1).
			/// </summary>
			public void NextWaveAsync(int deckIndex, Action<Infinity_NextWave.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Infinity_NextWave.Arg, Infinity_NextWave.Ret>("Infinity", "NextWave", new Infinity_NextWave.Arg(deckIndex), callback, errorCallback);
			}

			public void SkipAsync(int deckIndex, Action<Infinity_Skip.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Infinity_Skip.Arg, Infinity_Skip.Ret>("Infinity", "Skip", new Infinity_Skip.Arg(deckIndex), callback, errorCallback);
			}

			/// <summary>
			/// Finish takes a stage id again. The handler stores nothing between calls, so the
			/// caller must supply it each time.
			/// </summary>
			public void FinishAsync(string stageId, Action<Infinity_Finish.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Infinity_Finish.Arg, Infinity_Finish.Ret>("Infinity", "Finish", new Infinity_Finish.Arg(stageId), callback, errorCallback);
			}
		}
	}
}
