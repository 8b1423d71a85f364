/*
 * Drives an event stage run over the shared connection. StartAsync sends the stage id, a deck
 * index and a ticket flag. FinishAsync reports the finish record with a list of star flags.
 * CancelAsync reports a finish record without a stage id. All three use the "EventStage" service
 * name.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private EventStageHandler eventStageHandler;

		public EventStageHandler EventStage
		{
			get { return eventStageHandler ?? (eventStageHandler = new EventStageHandler(connection)); }
		}

		public class EventStageHandler
		{
			private readonly ISilvervineConnection connection;

			public EventStageHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void StartAsync(string stageId, int deckIndex, bool useEntranceTicket, Action<EventStage_Start.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<EventStage_Start.Arg, EventStage_Start.Ret>("EventStage", "Start", new EventStage_Start.Arg(stageId, deckIndex, useEntranceTicket), callback, errorCallback);
			}

			/// <summary>
			/// stars is a list of booleans passed unchanged into the Arg; its length is not checked
			/// here.
			/// </summary>
			public void FinishAsync(string stageId, DuelFinishRecord finishRecord, List<bool> stars, Action<EventStage_Finish.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<EventStage_Finish.Arg, EventStage_Finish.Ret>("EventStage", "Finish", new EventStage_Finish.Arg(stageId, finishRecord, stars), callback, errorCallback);
			}

			/// <summary>
			/// Cancel carries only the finish record, so this request does not name the stage.
			/// </summary>
			public void CancelAsync(DuelFinishRecord finishRecord, Action<EventStage_Cancel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<EventStage_Cancel.Arg, EventStage_Cancel.Ret>("EventStage", "Cancel", new EventStage_Cancel.Arg(finishRecord), callback, errorCallback);
			}
		}
	}
}
