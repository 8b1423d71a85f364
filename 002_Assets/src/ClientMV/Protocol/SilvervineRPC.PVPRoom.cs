/*
 * Gives the enclosing SilvervineRPC a PVPRoom handler whose methods each wrap one remote call. A
 * method packs its parameters into the matching PVPRoom_*.Arg and hands it to connection.SendAsync
 * under the route "PVPRoom" plus the call's name, then returns without a value. Replies reach the
 * caller only through callback, and LogicError failures only through errorCallback.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private PVPRoomHandler pVPRoomHandler;

		public PVPRoomHandler PVPRoom
		{
			// The handler is built on the first read and reused after that, so every caller of
			// PVPRoom shares one handler bound to the connection value present at that first read.
			get { return pVPRoomHandler ?? (pVPRoomHandler = new PVPRoomHandler(connection)); }
		}

		public class PVPRoomHandler
		{
			private readonly ISilvervineConnection connection;

			public PVPRoomHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// actionName and action are forwarded unchanged into the Arg; nothing here checks them
			/// for null or empty.
			/// </summary>
			public void AddDuelActionAsync(string actionName, string action, Action<PVPRoom_AddDuelAction.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<PVPRoom_AddDuelAction.Arg, PVPRoom_AddDuelAction.Ret>("PVPRoom", "AddDuelAction", new PVPRoom_AddDuelAction.Arg(actionName, action), callback, errorCallback);
			}

			public void ConcedeAsync(Action<PVPRoom_Concede.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<PVPRoom_Concede.Arg, PVPRoom_Concede.Ret>("PVPRoom", "Concede", new PVPRoom_Concede.Arg(), callback, errorCallback);
			}

			public void GetDuelExecutionAsync(int sn, Action<PVPRoom_GetDuelExecution.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<PVPRoom_GetDuelExecution.Arg, PVPRoom_GetDuelExecution.Ret>("PVPRoom", "GetDuelExecution", new PVPRoom_GetDuelExecution.Arg(sn), callback, errorCallback);
			}

			public void GetPVPRoomBasicInfoAsync(Action<PVPRoom_GetPVPRoomBasicInfo.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<PVPRoom_GetPVPRoomBasicInfo.Arg, PVPRoom_GetPVPRoomBasicInfo.Ret>("PVPRoom", "GetPVPRoomBasicInfo", new PVPRoom_GetPVPRoomBasicInfo.Arg(), callback, errorCallback);
			}

			public void ResumeDuelAsync(Action<PVPRoom_ResumeDuel.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<PVPRoom_ResumeDuel.Arg, PVPRoom_ResumeDuel.Ret>("PVPRoom", "ResumeDuel", new PVPRoom_ResumeDuel.Arg(), callback, errorCallback);
			}
		}
	}
}
