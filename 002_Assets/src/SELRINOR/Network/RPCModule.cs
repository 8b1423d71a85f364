/*
 * Creates and owns the game server connection as a module. The base constructor builds the
 * connection from the static endpoint, so SetServerEndpoint has to run before an instance is
 * created. Update pumps connection IO every frame, inbox messages go to Inbox.Dispatch, and
 * connection errors are logged and re-sent as ConnectionErrorOccur messages.
 */
using System;
using Melvezo;
using ClientMV;
using UnityEngine;
using DrasaBex;
using ClientMV.Connect;
using ClientMV.Protocol;

namespace SELRINOR.Network
{

	public class ConnectionErrorOccur : MessageBase
	{
		public ConnectionError ErrorCode;
		public int Code;
	}

	internal class RPCModule : RPC, IModule
	{
		private static string endpoint;
		private static ErrorNotifier errorNotifier;
		
		public RPCModule() :
			base(CreateConnection())
		{
		}
		
		public static void SetServerEndpoint(string endpoint)
		{
			RPCModule.endpoint = endpoint;
		}
		
		public string GetServerEndPoint()
		{
			return RPCModule.endpoint;
		}

		public DrasaBex.Connection.State State
		{
			get
			{
				return Connection.State;
			}
		}

		public bool IsValid()
		{
			return Connection.IsValid;
		}
		
		private static SilvervineConnection CreateConnection()
		{
			// An empty endpoint is only logged here; construction carries on.
			if (RPCModule.endpoint.IsNullOrEmpty())
			{
				Debug.LogError("Server Endpoint is Null");
			}
			
			// Spaces become newlines, so "a:1 b:2" is stored as "a:1\nb:2"; the static field is
			// overwritten, so a second call finds no spaces left and leaves the value unchanged.
			RPCModule.endpoint = string.Join("\n", RPCModule.endpoint.Split(' '));
		
			// ConnectTimeoutMS holds three millisecond timeouts: 2000, 3000 and 5000.
			ConnectionArgument connectArg = new ConnectionArgument
			{
				ServerEndpoint = RPCModule.endpoint,
				GameName = "ProjectMV",
				ConnectTimeoutMS = new int[] { 2000,3000,5000 },
				LoginParameters = new System.Collections.Generic.Dictionary<string, string>(),
			};
			bool isLogOn = GameSystem.IsConfigOn("EnableNetworkLog");

			if (isLogOn)
			{
				Debug.Log("ServerEndpoint : " + connectArg.ServerEndpoint);
			}

			// One notifier is created and shared by every connection this class builds.
			if (RPCModule.errorNotifier == null)
			{
				RPCModule.errorNotifier = new ErrorNotifier(RPCModule.OnConnectionError);
			}
			return new SilvervineConnection(connectArg, isLogOn, RPCModule.errorNotifier, new InboxMessageCallback((InboxMsg msg) =>
			{
				Inbox.Dispatch(msg);
			}));
		}
		
		public void TrySessonRepair()
		{
			Connection.TrySessonRepair();
		}
		
		public void Update()
		{
			PerformIO();
		}

		public void FixedUpdate()
		{
		}

		public void LastUpdate()
		{
		}
		
		public void OnRegistered()
		{
		}

		public void OnUnregistering()
		{
		}
		
		/// <summary>
		/// Reads the integer code by error kind: HandshakeFailed and SessionRepairFailed treat it
		/// as a HandshakeResultCode, KickedByServer as a KickReason, and any other error leaves the
		/// text as "()".
		/// </summary>
		private static void OnConnectionError(ConnectionError error, int code)
		{
			string codeText = "()";
			if (error != ConnectionError.HandshakeFailed)
			{
				if (error == ConnectionError.SessionRepairFailed)
				{
					HandshakeResultCode handshakeResultCode = (HandshakeResultCode)code;
					codeText = "(" + handshakeResultCode.ToString() + ")";
				}
				else if (error == ConnectionError.KickedByServer)
				{
					KickReason kickReason = (KickReason)code;
					codeText = "(" + kickReason.ToString() + ")";
				}
			}
			else
			{
				HandshakeResultCode handshakeResultCode = (HandshakeResultCode)code;
				codeText = "(" + handshakeResultCode.ToString() + ")";
			}
			Debug.LogError("Server error message: "
				+ error.ToString() + codeText);

			// The raw code is sent along with the error, so listeners can interpret it themselves.
			ConnectionErrorOccur message = new ConnectionErrorOccur();
			message.ErrorCode = error;
			message.Code = code;
			message.Dispatch();
		}
	}
}
