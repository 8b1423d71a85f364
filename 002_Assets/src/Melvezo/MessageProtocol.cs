/*
 * Maps message types to numeric ids in the order they are added, derives a hash from the whole
 * table in Finish, and converts messages to and from pooled packets carrying the id. A subclass
 * calls Add for each type in its constructor and then calls Finish. The base constructor adds
 * Version and VersionResponse first, so they always take ids 1 and 2 for the handshake. A peer is
 * accepted only when its class name and hash match.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Melvezo
{
public class MessageProtocol
{
	[Serializable]
	public class Version : MessageBase
	{
		public string Id;
		public int Hash;
	}

	[Serializable]
	public class VersionResponse : MessageBase
	{
		public bool Accepted;
	}

	public class Entry
	{
		public int Id;
		public Type Type;
		public bool IsRequest;
		public MessageDirection Direction;
		public object Filter;
		public bool IsOverrideFilter;
	}

	/// <summary>
	/// Hash stays 0 and Id stays null until Finish runs, so Equals returns false before then.
	/// </summary>
	public int Hash { get; private set; } = 0;
	public string Id { get; private set; } = null;

	public Dictionary<int, Entry> IdToEntry = new Dictionary<int, Entry>();

	/// <summary>
	/// Ids start at 1, which leaves 0 and negative values free to mean "unknown", as ToPacket
	/// checks.
	/// </summary>
	private int nextId = 1;
	private Dictionary<Type, Entry> typeToEntry = new Dictionary<Type, Entry>();

	protected MessageProtocol()
	{
		// should be called first on export processing
		Add<Version>(MessageDirection.Both);
		Add<VersionResponse>(MessageDirection.Both);
	}

	public int ToId(Type type)
	{
		var e = typeToEntry.GetOrDefault(type);
		// Returns -1 for a type that was never added.
		return e != null ? e.Id : -1;
	}

	public Type ToType(int id)
	{
		var e = IdToEntry.GetOrDefault(id);
		return e != null ? e.Type : null;
	}

	public Version GetVersionMessage()
	{
		return new Version { Id = GetType().Name, Hash = Hash };
	}

	public VersionResponse GetVersionResponseMessage(Version versionMsg)
	{
		// Accepted only when both the class name and the hash match. The Id string is not compared
		// here.
		return new VersionResponse
		{
			Accepted = (versionMsg.Id == GetType().Name && versionMsg.Hash == Hash),
		};
	}

	public bool Equals(MessageProtocol rhs)
	{
		if (Id.IsNullOrEmpty() || rhs.Id.IsNullOrEmpty())
			return false;

		return Id == rhs.Id && Hash == rhs.Hash;
	}

	public Packet ToPacket(MessageCore msg)
	{
		var msgId = ToId(msg.GetType());
		// An unregistered type returns null, and no packet is spawned.
		if (msgId <= 0)
			return null;

		// The pooled packet is handed to the caller, who owns it from here.
		var packet = GameSystem.PacketPool.Spawn();
		// Payload layout: a 4-byte message id followed by the serialized body.
		packet.Writer.Write(msgId);
		GameSystem.MessageSerializer.Serialize(packet.Writer, msg);

		return packet;
	}

	public MessageCore ToMessage(Packet packet)
	{
		// The reader must sit at the start of the payload, the same layout ToPacket writes.
		var msgId = packet.Reader.ReadInt32();
		var msgType = ToType(msgId);
		if (msgType == null)
		{
			UnityEngine.Debug.LogError($"MessageProtocol.ToMessage(): InvalidTypeId: {msgId}");
			return null;
		}

		var msg = GameSystem.MessageSerializer.Deserialize(packet.Reader, msgType);
		// A failed deserialize is logged and still returned as null.
		if (msg == null)
			UnityEngine.Debug.LogError($"MessageProtocol.ToMessage(): Deserialize failed: {msgId} / {packet.Length}");
		return msg;
	}

	public bool IsOverrideFilter(Type type)
	{
		var e = typeToEntry.GetOrDefault(type);
		if (e == null)
			return false;

		return e.IsOverrideFilter;
	}

	protected int Add<T>(MessageDirection dir = MessageDirection.Both, object filter = null)
	{
		return Add(typeof(T), dir, filter);
	}

	protected int Add(Type type, MessageDirection both, object filter)
	{
		// A duplicate type is logged and gets -1, and nextId is not advanced.
		if (typeToEntry.GetOrDefault(type) != null)
		{
			UnityEngine.Debug.LogError($"MessageProtocol.Add(): Already Added: {GetType().Name} / {type.FullName}");
			return -1;
		}

		// A type without [Serializable] is rejected with -1.
		if (!type.HasAttribute<SerializableAttribute>())
		{
			UnityEngine.Debug.LogError($"MessageProtocol.Add(): Message should have [Serializable]: {GetType().Name} / {type.FullName}");
			return -1;
		}
		
		var e = new Entry
		{
			Id = nextId++,
			Type = type,
			IsRequest = type.IsSubclassOf(typeof(RequestBase)),
			Direction = both,
			Filter = filter,
			IsOverrideFilter = (filter != null && filter.Equals(Filter.Override))
		};
		IdToEntry.Add(e.Id, e);
		typeToEntry.Add(e.Type, e);

		return e.Id;
	}

	protected void Finish()
	{
		// Each entry first takes Hash modulo Id*(Direction+2), then multiplies Hash by every
		// character code of the type's full name, with int overflow wrapping. For example, Hash
		// 100 and an entry with Id 3 and a Direction value of 0 gives 100 % 6 = 4, and then 4
		// times each character.
		Hash = 1;
		foreach (var pair in typeToEntry)
		{
			var e = pair.Value;
			Hash %= e.Id * ((int)e.Direction + 2);
			var name = e.Type.FullName;
			for (int i = 0; i < name.Length; ++i)
				Hash *= name[i];
        }
		// Combines the class name and the hash, so Equals compares both at once.
		Id = $"{GetType().Name} / {Hash}";
	}

	// helpers
	private string DumpString(byte[] data)
	{
		// Formats the byte count and then each byte in decimal, so {1,2} becomes "2: 1 2 ".
		StringBuilder sb = new StringBuilder();
		sb.Append($"{data.Length}: ");
		for (int i = 0; i < data.Length; ++i)
		{
			var each = data[i];
			sb.Append(each);
			sb.Append(' ');
		}
		return sb.ToString();
	}
}
}
