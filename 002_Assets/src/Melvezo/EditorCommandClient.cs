/*
 * Connects to an editor command server over TCP. Open starts the connector asynchronously. When
 * the Connected message arrives for the "EditorCommandServer" channel, the channel is kept and the
 * gate is activated with EditorCommandProtocol in the ToClient direction. A successful activation
 * dispatches refresh and list calls. An Unregistered message for that channel drops the connection
 * state.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Melvezo
{
public class EditorCommandClient : Module
{
	// constants
	const string CHANNEL = "EditorCommandServer";

	// fields
	private TcpChannel channel;
	/// <summary>
	/// The connector reports its result as a Connected message, and the gate reports activation as
	/// an Activated message, both handled below.
	/// </summary>
	private TcpChannelConnector connector = new TcpChannelConnector();
	private ChannelGate gate = new ChannelGate();

	// properties
	public bool IsConnected => gate.IsActivated;

	// life cycle
	public EditorCommandClient()
	{
		// The gate is set up in the constructor, so it is ready before the first Open.
		gate.Initialize(new EditorCommandProtocol(), MessageDirection.ToClient);
	}

	public override void OnRegistered()
	{
	}

	public override void OnUnregistering()
	{
		Close();
	}

	// funcs
	public void Open(string serverIp, int port = EditorCommandProtocol.DEFAULT_PORT)
	{
		// Returns immediately. Success or failure arrives in
		// Handler_TcpChannelConnector_Connected.
		connector.InitiateConnect(serverIp, port, CHANNEL);
	}
	
	public void Close()
	{
		if (channel != null)
		{
			channel.Close();
			channel = null;
		}
		// Called even when no channel exists, to stop a connect attempt that may still be pending.
		connector.Cancel();
	}

	// handler
	[Handler(CHANNEL)]
	void Handler_TcpChannelConnector_Connected(TcpChannelConnector.Connected msg)
	{
		// On failure the error is logged and channel stays null. No retry is made here.
		if (!msg.Success)
		{
			Debug.LogError($"{nameof(EditorCommandClient)}.{nameof(Handler_TcpChannelConnector_Connected)}(): Failed to connect server: {msg.ErrorMessage}");
			return;
		}

		channel = msg.Channel;
		gate.Activate(channel);
	}

	[Handler(CHANNEL)]
	void Handler_ChannelGate_Activated(ChannelGate.Activated msg)
	{
		if (!msg.Success)
		{
			Debug.LogError($"{nameof(EditorCommandClient)}.{nameof(Handler_ChannelGate_Activated)}(): Failed to activate ChannelGate");
			return;
		}

		new DevCommandManager.RefreshCall().Dispatch();
		new Watcher.ListCall().Dispatch();
	}

	[Handler(CHANNEL)]
	void Handler_ChannelMaster_Closed(ChannelMaster.Unregistered msg)
	{
		Debug.Log($"{nameof(EditorCommandClient)}: Server disconnected.");
		channel = null;
		connector.Cancel();
	}
}
}
