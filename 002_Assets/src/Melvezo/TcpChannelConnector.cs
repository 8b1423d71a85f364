using System;
using System.Collections;
using UnityEngine;
using System.Net.Sockets;

namespace Melvezo
{
	// Provides function relates to TCP connection.
	public class TcpChannelConnector
	{
		// Provides Result data of Connection.
		public class Connected : MessageBase
		{
			public bool Success;
			public TcpChannel Channel;
			public string ErrorMessage;
		}


		//
		// Public Variable
		//

		// Target Host.
		public string TargetHost;

		// Target Port.
		public int TargetPort;

		// The Id of the channel to make.
		public string TargetId;

		// Whether to use heartbeat.
		public bool UseHeartBeat = true;


		//
		// Private Variable
		//

		private TcpClient tcpClient;
		private Chore connectChore;





		//
		// Public Method
		//

		// Whether connecting or not.
		public bool IsConnecting { get { return connectChore != null; } }


		// Returns connected Channel.
		public TcpChannel Channel { get; private set; }



		// Initiate connecting with preset target and use.
		public bool InitiateConnect()
		{
			return InitiateConnect( TargetHost, TargetPort, TargetId, UseHeartBeat );
		}


		// Initiate connecting with preset target information.
		public bool InitiateConnect( string host, int port, string id, bool useHeartBeat = true )
		{
			if ( connectChore != null )
			{
				Debug.LogWarning( "TcpChannelConnector.InitiateConnect(): Already trying to connect" );
				return false;
			}

			TargetHost = host;
			TargetPort = port;
			TargetId = id;
			UseHeartBeat = useHeartBeat;

			// connectChore stays set for the whole attempt. IsConnecting and the duplicate check
			// depend on it.
			connectChore = Chore.Create( ConnectChore );
			connectChore.Execute();
			return true;
		}


		// Cancels connecting process if handling it.
		public void Cancel()
		{
			Cleanup();
		}


		// Cleans up the resource from canceled or closed connecting.
		public void Cleanup()
		{
			// Does nothing once an attempt has finished. A Channel from a completed connection is
			// kept.
			if ( connectChore == null )
				return;

			connectChore.Reset();
			connectChore = null;

			if ( tcpClient != null )
			{
				tcpClient.Close();
				tcpClient = null;
			}

			// The channel is only forgotten here, not closed.
			Channel = null;
		}





		//
		// Private Method
		//

		private IEnumerator ConnectChore()
		{
			tcpClient = new TcpClient();
			Channel = null;

			ChoreSignalAsyncCallback w = WaitFor.AsyncCallback();
			try
			{
				tcpClient.BeginConnect( TargetHost, TargetPort, w, null );
			}
			catch ( Exception e )
			{
				Debug.LogException( e );
				connectChore = null;
				// A synchronous BeginConnect failure is reported as Success false with no channel.
				Cord.Dispatch( new Connected { Success = false, ErrorMessage = e.Message }, TargetId );
				yield break;
			}

			yield return w;

			string failReason = null;
			try
			{
				tcpClient.EndConnect( w.Result );
			}
			catch ( Exception e )
			{
				// The EndConnect failure text goes out in Connected.ErrorMessage.
				failReason = e.Message;
			}


			if ( tcpClient.Connected == true )
			{
				Channel = new TcpChannel();
				Channel.Initialize( TargetId, tcpClient, UseHeartBeat );
				// The channel now owns the client. Nulling it stops Cleanup from closing a live
				// connection.
				tcpClient = null;
			}


			var msg = new Connected();
			msg.Success = Channel != null;
			msg.ErrorMessage = failReason;
			msg.Channel = Channel;
			Cord.Dispatch( msg, TargetId );

			// Cleared after dispatch, so Connected handlers still see IsConnecting as true.
			connectChore = null;
		}
	}
}
