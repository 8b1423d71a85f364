/*
 * Sends Mail service requests through a lazily created MailHandler. Mail rows are addressed by
 * long row id: DeliverParcel takes one, DeliverParcelMany and Remove take a list, and Sync sends
 * an empty Arg.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private MailHandler mailHandler;

		public MailHandler Mail
		{
			get { return mailHandler ?? (mailHandler = new MailHandler(connection)); }
		}

		public class MailHandler
		{
			private readonly ISilvervineConnection connection;

			public MailHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			public void DeliverParcelAsync(long rowId, Action<Mail_DeliverParcel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Mail_DeliverParcel.Arg, Mail_DeliverParcel.Ret>("Mail", "DeliverParcel", new Mail_DeliverParcel.Arg(rowId), callback, errorCallback);
			}

			/// <summary>
			/// Example: rowIds {11, 12} yields one DeliverParcelMany request rather than two
			/// DeliverParcel requests. An empty or null list is forwarded without a check here.
			/// </summary>
			public void DeliverParcelManyAsync(List<long> rowIds, Action<Mail_DeliverParcelMany.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Mail_DeliverParcelMany.Arg, Mail_DeliverParcelMany.Ret>("Mail", "DeliverParcelMany", new Mail_DeliverParcelMany.Arg(rowIds), callback, errorCallback);
			}

			/// <summary>
			/// Remove takes the same list of row ids as DeliverParcelMany but is sent under the
			/// "Remove" operation name.
			/// </summary>
			public void RemoveAsync(List<long> rowIds, Action<Mail_Remove.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Mail_Remove.Arg, Mail_Remove.Ret>("Mail", "Remove", new Mail_Remove.Arg(rowIds), callback, errorCallback);
			}

			public void SyncAsync(Action<Mail_Sync.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Mail_Sync.Arg, Mail_Sync.Ret>("Mail", "Sync", new Mail_Sync.Arg(), callback, errorCallback);
			}
		}
	}
}
