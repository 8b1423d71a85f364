/*
 * Lets the client call the Receipt service through a ReceiptHandler that is created on first use.
 * Each method sends a Receipt_*.Arg over the connection and gets the reply through callback, or a
 * LogicError through errorCallback.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private ReceiptHandler receiptHandler;

		public ReceiptHandler Receipt
		{
			get { return receiptHandler ?? (receiptHandler = new ReceiptHandler(connection)); }
		}

		public class ReceiptHandler
		{
			private readonly ISilvervineConnection connection;

			public ReceiptHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// rowIds is passed straight to the Arg constructor; an empty or null list is not
			/// rejected at this point.
			/// </summary>
			public void RemoveAsync(List<long> rowIds, Action<Receipt_Remove.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Receipt_Remove.Arg, Receipt_Remove.Ret>("Receipt", "Remove", new Receipt_Remove.Arg(rowIds), callback, errorCallback);
			}

			public void SyncAsync(Action<Receipt_Sync.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<Receipt_Sync.Arg, Receipt_Sync.Ret>("Receipt", "Sync", new Receipt_Sync.Arg(), callback, errorCallback);
			}
		}
	}
}
