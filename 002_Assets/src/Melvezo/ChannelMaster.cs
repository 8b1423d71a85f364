/*
 * Keeps a registry of named channels. Register and Unregister only queue the channel under
 * lockObj. Update later swaps the queues into buffers, applies the adds and then the removals to
 * the name map, and dispatches a Registered or Unregistered message keyed by each channel's name.
 * Afterwards it calls Update on the channels that asked for it. Cleanup applies whatever is still
 * pending and then unregisters everything. Token filters are spawned and despawned from a bag
 * under a separate lock.
 */
using System.Collections.Generic;

namespace Melvezo
{
public class ChannelMaster
{
	// msg
	public class Registered : MessageBase
	{
		/// <summary>
		/// Set only while the message is being dispatched and reset to null after each batch,
		/// because one Registered instance is reused for every dispatch.
		/// </summary>
		public IChannel Channel;
	}
	public class Unregistered : MessageBase
	{
		public IChannel Channel;
	}
	// objs
	public List<IChannel> AllChannels = new List<IChannel>();
	// fields
	private bool isInitialized;
	/// <summary>
	/// Set by Register and Unregister so ProcessChannelsToWait takes the lock and swaps only when
	/// something was queued.
	/// </summary>
	private bool isModified;
	private Dictionary<string, IChannel> nameToChannel = new Dictionary<string, IChannel>();
	private List<IChannel> updatingChannels = new List<IChannel>();
	private object lockObj = new object();
	/// <summary>
	/// Callers append to channelsToAdd under the lock, and the matching buffer is what gets
	/// processed outside the lock after a swap.
	/// </summary>
	private List<IChannel> channelsToAdd = new List<IChannel>();
	private List<IChannel> channelsToRemove = new List<IChannel>();
	private List<IChannel> channelsToAddBuffer = new List<IChannel>();
	private List<IChannel> channelsToRemoveBuffer = new List<IChannel>();
	private object tokenLockObj = new object();
	private TokenFilterBag bag = new TokenFilterBag();
	/// <summary>
	/// Reused message instances avoid an allocation per dispatch, so a handler sees its Channel
	/// only during the dispatch.
	/// </summary>
	private Registered registeredMsg = new Registered();
	private Unregistered unregisteredMsg = new Unregistered();

	// life cycle
	public void Initialize()
	{
		isInitialized = true;
	}

	public void Cleanup()
	{
		isInitialized = false;

		// isInitialized is cleared first so new Register calls are rejected. Pending adds are
		// applied before UnregisterAll, so those channels also receive Unregistered.
		ProcessChannelsToWait();
		UnregisterAll();
	}

	public void Update()
	{
		// Pending changes are applied first, so a channel registered since the last frame is
		// updated in this same frame.
		ProcessChannelsToWait();

		for (int i = 0; i < updatingChannels.Count; ++i)
		{
			updatingChannels[i].Update();
		}
	}

	// funcs
	public void Register(IChannel channel)
	{
		if (!isInitialized)
		{
			UnityEngine.Debug.LogError("ChannelMaster.Register(): ChannelMaster not initialized.");
			return;
		}

		// The name is both the dictionary key and the dispatch key, so an empty name is rejected
		// with an error here. Unregister ignores it silently.
		if (channel.Name.IsNullOrEmpty())
		{
			UnityEngine.Debug.LogError("ChannelMaster.Register(): Id is null or empty: ");
			return;
		}

		lock (lockObj)
		{
			channelsToAdd.Add(channel);
			isModified = true;
		}
	}

	public void Unregister(IChannel channel)
	{
		if (!isInitialized)
		{
			UnityEngine.Debug.LogError("ChannelMaster.Unregister(): ChannelMaster not initialized.");
			return;
		}

		if (channel.Name.IsNullOrEmpty())
			return;

		lock (lockObj)
		{
			channelsToRemove.Add(channel);
			isModified = true;
		}
	}

	public void UnregisterAll()
	{
		// Dispatches Unregistered for every known channel directly and leaves the pending queues
		// untouched.
		for (int i = 0; i < AllChannels.Count; ++i)
		{
			var channel = AllChannels[i];
			unregisteredMsg.Channel = channel;
			unregisteredMsg.Dispatch(channel.Name);
		}
		unregisteredMsg.Channel = null;

		nameToChannel.Clear();
		AllChannels.Clear();
		updatingChannels.Clear();
	}

	public IChannel Find(string name)
	{
		// Returns the default (null) for an unknown name. A channel passed to Register is not
		// findable until the next Update or Cleanup has processed it.
		return nameToChannel.GetOrDefault(name);
	}

	public TokenFilter SpawnToken(int value)
	{
		// Uses its own lock so token calls never wait on channel registration.
		lock (tokenLockObj)
		{
			return bag.SpawnExplicit(value);
		}
	}

	public void DespawnToken(TokenFilter t)
	{
		lock (tokenLockObj)
		{
			bag.Despawn(t);
		}
	}

	// helpers
	private void ProcessChannelsToWait()
	{
		// swap buffered += process registered + process unregistered
		if (isModified)
		{
			// Swapping hands the processed, now empty buffers back to the callers. For example,
			// after Register(A) and Register(B), channelsToAdd holds [A,B]; after the swap the
			// buffer holds [A,B] and channelsToAdd is the empty list.
			lock (lockObj)
			{
				Util.Swap(ref channelsToAdd, ref channelsToAddBuffer);
				Util.Swap(ref channelsToRemove, ref channelsToRemoveBuffer);
				isModified = false;
			}
		}

		// Adds run before removals. A channel registered and unregistered in the same batch
		// therefore gets Registered and then Unregistered.
		AddRegistered();
		RemoveUnregistered();
	}

	private void AddRegistered()
	{
		for (int i = 0; i < channelsToAddBuffer.Count; ++i)
		{
			var channel = channelsToAddBuffer[i];

			// A duplicate name is logged and skipped: the channel is not added to AllChannels and
			// no Registered message is sent.
			if (!nameToChannel.TryAdd(channel.Name, channel))
			{
				UnityEngine.Debug.LogError($"ChannelMaster.AddRegistered(): Id Duplicated: {channel.Name}");
				continue;
			}

			AllChannels.Add(channel);
			// Only channels flagged UpdateRequired are called every frame by Update.
			if (channel.UpdateRequired)
				updatingChannels.Add(channel);

			registeredMsg.Channel = channel;
			registeredMsg.Dispatch(channel.Name);
		}
		channelsToAddBuffer.Clear();
		registeredMsg.Channel = null;
	}

	private void RemoveUnregistered()
	{
		for (int i = 0; i < channelsToRemoveBuffer.Count; ++i)
		{
			var channel = channelsToRemoveBuffer[i];

			// A name that is not registered is logged and skipped without an Unregistered message.
			if (!nameToChannel.Remove(channel.Name))
			{
				UnityEngine.Debug.LogError($"ChannelMaster.RemoveUnregistered(): No such id: {channel.Name}");
				continue;
			}

			AllChannels.Remove(channel);
			if (channel.UpdateRequired)
				updatingChannels.Remove(channel);

			unregisteredMsg.Channel = channel;
			unregisteredMsg.Dispatch(channel.Name);
		}
		channelsToRemoveBuffer.Clear();
		unregisteredMsg.Channel = null;
	}
}
}
