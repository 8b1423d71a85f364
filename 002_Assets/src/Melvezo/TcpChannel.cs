/*
 * Sends packets over a TCP connection, each framed with a four-byte length header, and passes them
 * between a background receive thread and the thread that owns the channel. ReceiveLoop reads
 * frames into the shared received list under receiveLock. Update is driven by the ChannelMaster
 * that Initialize registers with; it swaps that list out and hands each packet to Received.
 * Failures on either side only set remoteClosed, and the next Update turns that into Close.
 * Initialize must run first, on the thread whose ChannelMaster should drive Update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// TcpClient 위의 채널. 패킷마다 길이(int) 머리를 붙여 보내고, 받는 스레드가 모은 패킷을 Update() 에서 Received 로 넘깁니다.
	/// 만든 스레드(Cord 또는 메인)의 ChannelMaster 에 등록되어 그 스레드에서 Update 됩니다. 길이 0 인 패킷은 하트비트입니다.
	/// </summary>
	public class TcpChannel : IChannel
	{
		private const int HEADER_SIZE = sizeof(int);
		private const float HEARTBEAT_INTERVAL = 5.0f;
		/// <summary>
		/// Three missed intervals: with the 5 second interval, the channel closes after 15 seconds
		/// without any incoming frame.
		/// </summary>
		private const float HEARTBEAT_TIMEOUT = 3 * HEARTBEAT_INTERVAL;

		private TcpClient client;
		private NetworkStream stream;
		private Thread receiveThread;
		private ChannelMaster master;
		private bool useHeartBeat;

		private readonly object sendLock = new object();
		private readonly object receiveLock = new object();
		/// <summary>
		/// These two lists form a double buffer: the receive thread appends to received while
		/// Update walks receivedBuffer, and the two are swapped under receiveLock.
		/// </summary>
		private List<Packet> received = new List<Packet>();
		private List<Packet> receivedBuffer = new List<Packet>();
		private bool remoteClosed;
		private bool closed;

		private DateTime lastSent;
		private DateTime lastReceived;

		public string Name { get; private set; }

		public bool IsConnected { get { return !closed && client != null && client.Connected; } }

		public Action<Packet> Received { get; set; }

		public bool UpdateRequired { get { return true; } }

		public void Initialize(string name, TcpClient tcpClient, bool useHeartBeat_)
		{
			Name = name;
			client = tcpClient;
			stream = tcpClient.GetStream();
			useHeartBeat = useHeartBeat_;
			lastSent = lastReceived = DateTime.UtcNow;

			receiveThread = new Thread(ReceiveLoop);
			receiveThread.Name = "TcpChannel " + name;
			receiveThread.IsBackground = true;
			receiveThread.Start();

			// The master is taken from the calling thread, so the thread that runs Initialize
			// decides which thread runs Update and Close.
			master = Cord.GetCurrentChannelMaster();
			master.Register(this);
		}

		/// <summary>
		/// 머리와 패킷 내용을 보냅니다. 보낸 패킷은 PacketPool 로 돌아갑니다.
		/// </summary>
		public bool Send(Packet packet)
		{
			packet.Flush();
			int length = (int)packet.Length;
			packet.SetHeader(length);
			bool sent = Write(packet.HeaderData, packet.Buffer, length);
			// The packet goes back to the pool even when the write fails, so callers must not
			// touch it after Send.
			GameSystem.PacketPool.Despawn(packet);
			return sent;
		}

		public void Close(bool gracefully = true)
		{
			if (closed)
			{
				return;
			}

			// Set before shutting down, so a second Close, and any later Write or Update, returns
			// at once.
			closed = true;
			try
			{
				if (gracefully && client.Connected)
				{
					client.Client.Shutdown(SocketShutdown.Send);
				}
			}
			catch (SocketException)
			{
			}
			client.Close();

			master.Unregister(this);
		}

		/// <summary>
		/// 받은 패킷을 Received 로 넘기고, 하트비트를 보내고, 끊긴 연결을 닫습니다.
		/// </summary>
		public void Update()
		{
			if (closed)
			{
				return;
			}

			bool disconnected;
			lock (receiveLock)
			{
				// After the swap, receivedBuffer holds every packet read since the last Update,
				// and received is the list emptied at the end of the previous call.
				Util.Swap(ref received, ref receivedBuffer);
				disconnected = remoteClosed;
			}

			for (int i = 0; i < receivedBuffer.Count; ++i)
			{
				var packet = receivedBuffer[i];
				if (Received != null)
				{
					Received(packet);
				}
				// Each packet is pooled right after its callback, so handlers must copy anything
				// they keep.
				GameSystem.PacketPool.Despawn(packet);
			}
			receivedBuffer.Clear();

			if (disconnected)
			{
				Close(false);
				return;
			}

			if (useHeartBeat)
			{
				DateTime now = DateTime.UtcNow;
				if ((now - LastReceived).TotalSeconds > HEARTBEAT_TIMEOUT)
				{
					Debug.LogWarning("TcpChannel.Update(): Heartbeat timeout: " + Name);
					Close(false);
					return;
				}

				if ((now - lastSent).TotalSeconds > HEARTBEAT_INTERVAL)
				{
					// A zero-length frame is only the header, all zero bytes. The receiver counts
					// it as activity but does not queue it.
					var heartBeat = new byte[HEADER_SIZE];
					Write(heartBeat, null, 0);
				}
			}
		}

		private DateTime LastReceived
		{
			get { lock (receiveLock) { return lastReceived; } }
		}

		private bool Write(byte[] header, byte[] body, int length)
		{
			if (closed)
			{
				return false;
			}

			try
			{
				lock (sendLock)
				{
					stream.Write(header, 0, HEADER_SIZE);
					if (length > 0)
					{
						stream.Write(body, 0, length);
					}
					lastSent = DateTime.UtcNow;
				}
				return true;
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
			{
				// Write only flags remoteClosed here and leaves closing to the next Update.
				lock (receiveLock)
				{
					remoteClosed = true;
				}
				return false;
			}
		}

		// 받는 스레드: 머리를 읽고 그 길이만큼 읽어 패킷으로 모읍니다.
		private void ReceiveLoop()
		{
			var header = new byte[HEADER_SIZE];
			try
			{
				while (ReadFully(header, HEADER_SIZE))
				{
					int length = BitConverter.ToInt32(header, 0);
					// A negative length ends the loop and, through remoteClosed, the channel.
					if (length < 0)
					{
						break;
					}

					Packet packet = null;
					if (length > 0)
					{
						var body = new byte[length];
						if (!ReadFully(body, length))
						{
							break;
						}

						packet = GameSystem.PacketPool.Spawn(length);
						packet.Writer.Write(body);
						packet.Flush();
						packet.Memory.Seek(0, SeekOrigin.Begin);
					}

					// Zero-length heartbeats still refresh lastReceived here, which keeps the
					// timeout in Update from firing.
					lock (receiveLock)
					{
						lastReceived = DateTime.UtcNow;
						if (packet != null)
						{
							received.Add(packet);
						}
					}
				}
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException || e is OutOfMemoryException)
			{
			}

			// Reached on end of stream, a negative length or a caught error alike, so Update
			// closes the channel in each of these cases.
			lock (receiveLock)
			{
				remoteClosed = true;
			}
		}

		private bool ReadFully(byte[] buffer, int length)
		{
			int offset = 0;
			while (offset < length)
			{
				int read = stream.Read(buffer, offset, length - offset);
				// Read returns 0 once the peer has closed, so a frame cut short counts as a lost
				// connection.
				if (read <= 0)
				{
					return false;
				}
				offset += read;
			}
			return true;
		}
	}
}
