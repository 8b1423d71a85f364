using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
	// Listen connection, and dispatch client as Channel.
	public class TcpChannelListener : Module
	{
		// Provides Result data of Listening.
		public class Listening : MessageBase
		{
			public bool Success;
		}

		// Provides Connected data of Client Connection.
		public class Connected : MessageBase
		{
			public string ListenerName;
			public TcpChannel Channel;
		}

		// Provides Closed data of Listening.
		public class Closed : MessageBase
		{
			public string ListenerName;
		}



		// Call for kicking a client.
		public class KickCall : MessageBase
		{
			public string ChannelId;
		}





		//
		// Private Variable
		//

		private Cord curCord;

		private Chore listenChore;
		private TcpListener tcpListener;

		private object lockObj = new object();
		/// <summary>
		/// Set on the accept callback thread under lockObj; read unlocked in RetrieveClients.
		/// </summary>
		private bool isConnected;
		private List<TcpClient> clients = new List<TcpClient>();
		private List<TcpClient> clientsBuffer = new List<TcpClient>();

		/// <summary>
		/// A single message is reused for every dispatch, so handlers that keep it see later
		/// values.
		/// </summary>
		private Connected connectedMsg = new Connected();

		/// <summary>
		/// Static, so ids never repeat across listeners in the process. D5 pads, e.g. "lobby" and
		/// 42 give "lobby-00042"; past 99999 the number just grows longer.
		/// </summary>
		private static int seq;



	
		//
		// Module
		//

		public override void OnRegistered()
		{
			curCord = Cord.Current;
		}
	
		// Dispatches the clients accepted since the last update.
		public override void Update()
		{
			// After the swap, clientsBuffer holds the accepted clients and the callback thread
			// adds to the emptied list.
			RetrieveClients();

			for ( int i = 0 ; i < clientsBuffer.Count ; i++ )
			{
				TcpClient c = clientsBuffer[i];

        var ch = new TcpChannel();

				string cid = string.Format( "{0}-{1:D5}", ListenerName, seq++ );
				ch.Initialize( cid, c, UseHeartBeat );

				connectedMsg.ListenerName = ListenerName;
				connectedMsg.Channel = ch;
				Cord.Dispatch( connectedMsg, ListenerName );
			}
			clientsBuffer.Clear();

			// Drops the last channel so the reused message does not hold it.
			connectedMsg.Channel = null;
		}

		public override void OnUnregistering()
		{
			Stop();
			curCord = null;
		}





		//
		// Public
		//

		// Whether opening or not.
		public bool IsOpening { get { return listenChore != null; } }

    // Whether listening or not.
    public bool IsListening { get; private set; }

		// The Name of this listener.
		public string ListenerName { get; private set; }

    // The Port of to be listened.
    public int Port { get; private set; }

    // The name of the host executing this listener.
    public string HostName { get; private set; }

		// The ip address of the host executing this listener.
		public IPAddress Address { get; private set; }

    // Whether to use heartbeat with connected client.
    public bool UseHeartBeat { get; set; }


		// Initialize listner with the name.
		public void Listen( string name, int port, bool useHeartBeat = true )
		{
			if ( IsOpening == true )
			{
				Debug.LogError( "TcpChannelListener.Listen(): Already Opening." );
				return;
			}
			if ( IsListening == true )
			{
				Debug.LogError( "TcpChannelListener.Listen(): Already Listening." );
				return;
			}

			if ( curCord == null )
			{
				Debug.LogError( "TcpChannelListener.Listen(): Register module first." );
				return;
			}
      if ( name.IsNullOrEmpty() )
      {
        Debug.LogError( "TcpChannelListener.Listen(): ListenerName Invalid: " + name );
        return;
      }
			// Only the lower bound is checked here; a port the TcpListener rejects fails inside
			// ListenChore and comes back as Listening with Success false.
			if ( port <= 0 )
			{
        Debug.LogError( "TcpChannelListener.Listen(): Port Invalid: " + port );
				return;
			}
			
			ListenerName = name;
			Port = port;
			UseHeartBeat = useHeartBeat;

			// The socket is not open yet; the outcome arrives as a Listening message.
			listenChore = Chore.Execute( ListenChore );

			return;
		}
    
		// Closes connecting and stops all child channels.
		public void Stop()
		{
			// Stopping during resolution only cancels; no Closed is dispatched.
			if ( IsOpening == true )
			{
				listenChore.Cancel();
				listenChore = null;
				return;
			}

			if ( IsListening == false )
				return;


			// The lock keeps Handler_Accepted from adding to clients while they close. A null
			// tcpListener makes a pending callback return.
			lock ( lockObj )
			{
				if ( tcpListener != null )
				{
					tcpListener.Stop();
					tcpListener = null;
				}

				// Only clients not yet handed to a TcpChannel are in this list.
				for ( int i = 0 ; i < clients.Count ; i++ )
				{
					clients[i].Close();
				}
				clients.Clear();
			}

			var closed = new Closed();
			closed.ListenerName = ListenerName;
			Cord.Dispatch( closed, ListenerName );

			// Cleared after dispatch, so Closed handlers still see IsListening true.
			IsListening = false;
		}


		// Closes already connected all channels and leaves this listener active.
		public void DisconnectAll()
		{
			ChannelMaster cm = Cord.GetCurrentChannelMaster();

			List<IChannel> chs = cm.AllChannels;
			for (int i = 0; i < chs.Count; ++i)
			{
				IChannel ch = chs[i];
				// Channel ids are built as ListenerName plus a sequence, hence the prefix match.
				if (ch.Name.StartsWith(ListenerName))
				{
					ch.Close(false);
				}
			}
		}

		// Resolve host and port then listen for client.
		private IEnumerator ListenChore()
		{
			HostName = Dns.GetHostName();
			ChoreSignalAsyncCallback w = WaitFor.AsyncCallback();
			Dns.BeginGetHostEntry( HostName, w, null );
			// The main loop keeps running while DNS resolves.
			yield return w;
			
			bool success = true;
			try
			{
				IPHostEntry entry = Dns.EndGetHostEntry( w.Result );
        // Only the first resolved address is bound; an empty list throws into the catch.
        Address = entry.AddressList[0];

        tcpListener = new TcpListener( Address, Port );
				tcpListener.Start();
				
				// Accepting continues on the callback thread in Handler_Accepted.
				tcpListener.BeginAcceptTcpClient( new AsyncCallback(Handler_Accepted) , null );
				
			}
			catch ( Exception e )
			{
				Debug.LogException( e );
				success = false;
			}
			
			IsListening = success;
			listenChore = null;
			isConnected = false;

			var msg = new Listening();
			msg.Success = success;
			Cord.Dispatch( msg, ListenerName );
		}


		// Get accepted raw client.
		private void Handler_Accepted( IAsyncResult ar )
		{
			lock ( lockObj )
			{
				try
				{
					// Stop nulls the listener, and the pending callback still fires afterwards.
					if ( tcpListener == null )
						return;

					TcpClient cli = tcpListener.EndAcceptTcpClient( ar );
					if ( cli == null || cli.Connected == false )
					{
						Debug.LogError( "TcpChannelListener.Handler_Accepted(): FAIL: " );
						return;
					}

					isConnected = true;
					clients.Add( cli );

					// The next accept begins only here, so an early return or exception ends
					// accepting.
					tcpListener.BeginAcceptTcpClient( new AsyncCallback(Handler_Accepted) , null );
				}
				catch ( Exception e )
				{
					Debug.LogException( e );
				}
			}
		}
    


    // Close the channel with KickCall
    [Handler]
		private void Handler( KickCall call )
    {
      ChannelMaster cm = curCord.GetChannelMaster();
      IChannel ch = cm.Find( call.ChannelId );
      if ( ch == null )
      {
        Debug.LogError( "TcpChannelListener.Handler(KickCall): No such Channel: " + call.ChannelId );
        return;
      }
      
      ch.Close( true );
    }
    


		// Retrieve clients from thread safely.
		private void RetrieveClients()
		{
			// A flag missed by this unlocked read is picked up on a later Update.
			if ( isConnected == false )
				return;

			lock ( lockObj )
			{
				// Swap list.
				Util.Swap( ref clients, ref clientsBuffer );

				isConnected = false;
			}
		}


		private void DumpLocalAddresses()
		{
			// Blocking lookup; logs HostName followed by each resolved address.
			IPHostEntry entry = Dns.GetHostEntry( HostName );
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.Append( HostName );
			for ( int i = 0 ; i < entry.AddressList.Length ; i++ )
			{
				sb.Append( " / " );
				sb.Append( entry.AddressList[i] );
			}
			Debug.Log( sb );
		}
	}
}
