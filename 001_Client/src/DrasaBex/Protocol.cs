/*
 * Defines the messages exchanged between client and server. MessageTypeCS tags client-to-server
 * messages, MessageTypeSC tags server-to-client ones, and each struct returns its tag from
 * GetTypeId. Every message writes its fields with Serialize and reads them back in the same order,
 * both through a reader constructor and through Deserialize, which do the same work. Maps are
 * written as a UInt32 count followed by key and value strings, lists as a count followed by
 * strings, optional strings as a bool flag followed by the string only when it is set, and
 * payloads as an Int32 length followed by raw bytes. On reading, each count goes through ReadSize.
 */
using System;
using System.Collections.Generic;

namespace DrasaBex
{
    public enum MessageTypeCS
    {
        /// <summary>
        /// BEGIN_ takes 0, so Login is 1 and Ping is 6. END_ is 7 and Count is 8, so Count includes
        /// the BEGIN_ and END_ markers as well.
        /// </summary>
        BEGIN_,

        Login,
        RepairSession,
        GameLogicMessage,
        Ack,
        DebugCommand,
        Ping,

        END_,
        Count = END_ + 1,
    }

    public enum MessageTypeSC
    {
        /// <summary>
        /// Same layout as MessageTypeCS: LoginOK is 1, SetSessionKey is 8, END_ is 9 and Count is
        /// 10. Inserting a member shifts every later value.
        /// </summary>
        BEGIN_,

        LoginOK,
        RepairSessionOK,
        YouAreKicked,
        GameLogicMessage,
        Ack,
        Pong,
        SwappedOut,
        SetSessionKey,

        END_,
        Count = END_ + 1,
    }

    /// <summary>
    /// The values are explicit because they are sent as an Int32. Count is 10, one past
    /// Maintenance.
    /// </summary>
    public enum KickReason
    {
        Unknown = 0,
        SessionRepairFailed = 1,
        WrongSessionSecret = 2,
        LoginFailed = 3,
        ProtocolMismatch = 4,
        ReplacedByAnotherSocket = 5,
        ByLogic = 6,
        UnhandledException = 7,
        ServerShuttingDown = 8,
        Maintenance = 9,

        Count,
    }

    // ====== Client messages ======

    public struct CS_Login : ISerializable, IDeserializable, IHasTypeId<MessageTypeCS>
    {
        public MessageTypeCS GetTypeId()
        {
            return MessageTypeCS.Login;
        }

        public int protocolVersion;
        public string gameName;
        public Dictionary<string, string> loginParameters;

        public CS_Login(int protocolVersion, string gameName, Dictionary<string, string> loginParameters)
        {
            this.protocolVersion = protocolVersion;
            this.gameName = gameName;
            this.loginParameters = loginParameters;
        }

        /// <summary>
        /// Reads the same layout as Deserialize. A key repeated in the stream makes Dictionary.Add
        /// throw ArgumentException.
        /// </summary>
        public CS_Login(BinaryReaderForCpp r_)
        {
            protocolVersion = r_.ReadInt32();
            gameName = r_.ReadString();
            int count = r_.ReadSize();
            loginParameters = new Dictionary<string, string>();

            // The loop runs count times. A count of zero leaves an empty dictionary, not a null
            // one.
            for (uint i = 0; i < count; ++i)
            {
                string key = r_.ReadString();
                string val = r_.ReadString();

                loginParameters.Add(key, val);
            }
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteInt32(protocolVersion);
            w_.WriteString(gameName);
            // A null loginParameters, as in a default-constructed struct, throws
            // NullReferenceException here. The count goes out before the pairs so the reader knows
            // how many to read.
            w_.WriteUInt32((UInt32)loginParameters.Count);

            // Pairs are written in the dictionary's enumeration order. The reader rebuilds a map,
            // so it does not rely on that order.
            foreach (KeyValuePair<string, string> pair in loginParameters)
            {
                w_.WriteString(pair.Key);
                w_.WriteString(pair.Value);
            }
        }

        /// <summary>
        /// Overwrites every field and replaces loginParameters with a new dictionary rather than
        /// clearing the old one.
        /// </summary>
        public void Deserialize(BinaryReaderForCpp r_)
        {
            protocolVersion = r_.ReadInt32();
            gameName = r_.ReadString();
            int count = r_.ReadSize();
            loginParameters = new Dictionary<string, string>();

            for (uint i = 0; i < count; ++i)
            {
                string key = r_.ReadString();
                string val = r_.ReadString();

                loginParameters.Add(key, val);
            }
        }
    }

    public struct CS_RepairSession : ISerializable, IDeserializable, IHasTypeId<MessageTypeCS>
    {
        public MessageTypeCS GetTypeId()
        {
            return MessageTypeCS.RepairSession;
        }

        public long sessionId;
        public string sessionSecret;
        public string sessionKey;

        public CS_RepairSession(long sessionId, string sessionSecret, string sessionKey)
        {
            this.sessionId = sessionId;
            this.sessionSecret = sessionSecret;
            this.sessionKey = sessionKey;
        }

        /// <summary>
        /// sessionKey is optional. A false flag leaves it null, which matches Serialize writing
        /// false for a null key.
        /// </summary>
        public CS_RepairSession(BinaryReaderForCpp r_)
        {
            sessionId = r_.ReadInt64();
            sessionSecret = r_.ReadString();
            if (r_.ReadBool())
            {
                var tmp_0 = r_.ReadString();
                sessionKey = tmp_0;
            }
            else
            {
                sessionKey = null;
            }
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteInt64(sessionId);
            w_.WriteString(sessionSecret);
            // A null key is sent as a false flag alone, while an empty string is sent as true plus
            // the string, so the two stay distinct after reading.
            if (sessionKey != null)
            {
                w_.WriteBool(true);
                w_.WriteString(sessionKey);
            }
            else
            {
                w_.WriteBool(false);
            }
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
            sessionId = r_.ReadInt64();
            sessionSecret = r_.ReadString();
            if (r_.ReadBool())
            {
                var tmp_0 = r_.ReadString();
                sessionKey = tmp_0;
            }
            else
            {
                sessionKey = null;
            }
        }
    }

    public struct CS_Ack : ISerializable, IDeserializable, IHasTypeId<MessageTypeCS>
    {
        public MessageTypeCS GetTypeId()
        {
            return MessageTypeCS.Ack;
        }

        /// <summary>
        /// The whole body is this one UInt32, with no length prefix.
        /// </summary>
        public UInt32 lastReceivedMessageId;

        public CS_Ack(UInt32 lastReceivedMessageId)
        {
            this.lastReceivedMessageId = lastReceivedMessageId;
        }

        public CS_Ack(BinaryReaderForCpp r_)
        {
            lastReceivedMessageId = r_.ReadUInt32();
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteUInt32(lastReceivedMessageId);
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
            lastReceivedMessageId = r_.ReadUInt32();
        }
    }

    public struct CS_GameLogicMessage : ISerializable, IDeserializable, IHasTypeId<MessageTypeCS>
    {
        public MessageTypeCS GetTypeId()
        {
            return MessageTypeCS.GameLogicMessage;
        }

        public UInt32 messageId;
        /// <summary>
        /// The segment is a view over an existing array and holds no copy of its bytes.
        /// </summary>
        public ArraySegment<byte> payload;

        public CS_GameLogicMessage(UInt32 messageId, ArraySegment<byte> payload)
        {
            this.messageId = messageId;
            this.payload = payload;
        }

        /// <summary>
        /// The length is read first, then that many raw bytes. The returned array becomes the
        /// entire payload segment, starting at offset 0.
        /// </summary>
        public CS_GameLogicMessage(BinaryReaderForCpp r_)
        {
            messageId = r_.ReadUInt32();
            payload = new ArraySegment<byte>(r_.ReadRaw(r_.ReadSize()));
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteUInt32(messageId);
            // The length written is payload.Count, the size of the slice, not the length of the
            // underlying array.
            w_.WriteInt32(payload.Count);
            w_.WriteRaw(payload);
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
            messageId = r_.ReadUInt32();
            payload = new ArraySegment<byte>(r_.ReadRaw(r_.ReadSize()));
        }
    }

    public struct CS_DebugCommand : ISerializable, IDeserializable, IHasTypeId<MessageTypeCS>
    {
        public MessageTypeCS GetTypeId()
        {
            return MessageTypeCS.DebugCommand;
        }

        public string command;
        public List<string> args;

        public CS_DebugCommand(string command, List<string> args)
        {
            this.command = command;
            this.args = args;
        }

        /// <summary>
        /// Arguments are added in the order they were read, so their order survives the round trip.
        /// </summary>
        public CS_DebugCommand(BinaryReaderForCpp r_)
        {
            command = r_.ReadString();
            int count = r_.ReadSize();
            args = new List<string>();

            for (uint i = 0; i < count; ++i)
            {
                string elem = r_.ReadString();
                args.Add(elem);
            }
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteString(command);
            // args must not be null. Its count precedes the strings, and an empty list is sent as
            // a count of zero.
            w_.WriteUInt32((UInt32)args.Count);

            foreach (var elem in args)
            {
                w_.WriteString(elem);
            }
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
            command = r_.ReadString();
            int count = r_.ReadSize();
            args = new List<string>();

            for (uint i = 0; i < count; ++i)
            {
                string elem = r_.ReadString();
                args.Add(elem);
            }
        }
    }

    public struct CS_Ping : ISerializable, IDeserializable, IHasTypeId<MessageTypeCS>
    {
        public MessageTypeCS GetTypeId()
        {
            return MessageTypeCS.Ping;
        }

        /// <summary>
        /// Reads nothing, because the message has no body; its meaning comes only from the type id
        /// that GetTypeId returns.
        /// </summary>
        public CS_Ping(BinaryReaderForCpp r_)
        {
        }

        /// <summary>
        /// Writes no bytes.
        /// </summary>
        public void Serialize(BinaryWriterForCpp w_)
        {
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
        }
    }

    // ====== Server messages ======

    public struct SC_LoginOK : ISerializable, IDeserializable, IHasTypeId<MessageTypeSC>
    {
        public MessageTypeSC GetTypeId()
        {
            return MessageTypeSC.LoginOK;
        }

        public long sessionId;
        public string sessionSecret;
        public string publicIP;

        public SC_LoginOK(long sessionId, string sessionSecret, string publicIP)
        {
            this.sessionId = sessionId;
            this.sessionSecret = sessionSecret;
            this.publicIP = publicIP;
        }

        /// <summary>
        /// publicIP is optional and is decoded like CS_RepairSession's sessionKey: a flag, then the
        /// string only when the flag is true.
        /// </summary>
        public SC_LoginOK(BinaryReaderForCpp r_)
        {
            sessionId = r_.ReadInt64();
            sessionSecret = r_.ReadString();
            if (r_.ReadBool())
            {
                var tmp_0 = r_.ReadString();
                publicIP = tmp_0;
            }
            else
            {
                publicIP = null;
            }
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteInt64(sessionId);
            w_.WriteString(sessionSecret);
            // A null publicIP is sent as a false flag with no string after it.
            if (publicIP != null)
            {
                w_.WriteBool(true);
                w_.WriteString(publicIP);
            }
            else
            {
                w_.WriteBool(false);
            }
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
            sessionId = r_.ReadInt64();
            sessionSecret = r_.ReadString();
            if (r_.ReadBool())
            {
                var tmp_0 = r_.ReadString();
                publicIP = tmp_0;
            }
            else
            {
                publicIP = null;
            }
        }
    }

    public struct SC_RepairSessionOK : ISerializable, IDeserializable, IHasTypeId<MessageTypeSC>
    {
        public MessageTypeSC GetTypeId()
        {
            return MessageTypeSC.RepairSessionOK;
        }

        public long sessionId;

        public SC_RepairSessionOK(long sessionId)
        {
            this.sessionId = sessionId;
        }

        public SC_RepairSessionOK(BinaryReaderForCpp r_)
        {
            // The body is a single Int64.
            sessionId = r_.ReadInt64();
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteInt64(sessionId);
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
            sessionId = r_.ReadInt64();
        }
    }

    public struct SC_YouAreKicked : ISerializable, IDeserializable, IHasTypeId<MessageTypeSC>
    {
        public MessageTypeSC GetTypeId()
        {
            return MessageTypeSC.YouAreKicked;
        }

        public KickReason reason;
        public Dictionary<string, string> detail;

        public SC_YouAreKicked(KickReason reason, Dictionary<string, string> detail)
        {
            this.reason = reason;
            this.detail = detail;
        }

        public SC_YouAreKicked(BinaryReaderForCpp r_)
        {
            // The cast does not check the value, so an Int32 outside the defined members is kept
            // as an unnamed KickReason rather than rejected.
            reason = (KickReason)r_.ReadInt32();
            int count = r_.ReadSize();
            detail = new Dictionary<string, string>();

            for (uint i = 0; i < count; ++i)
            {
                string key = r_.ReadString();
                string val = r_.ReadString();

                detail.Add(key, val);
            }
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteInt32((int)reason);
            // detail must not be null. An empty map is sent as a zero count with no pairs.
            w_.WriteUInt32((UInt32)detail.Count);

            foreach (KeyValuePair<string, string> pair in detail)
            {
                w_.WriteString(pair.Key);
                w_.WriteString(pair.Value);
            }
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
            reason = (KickReason)r_.ReadInt32();
            int count = r_.ReadSize();
            // A repeated key in the stream makes Add throw after reason and some entries have
            // already been assigned.
            detail = new Dictionary<string, string>();

            for (uint i = 0; i < count; ++i)
            {
                string key = r_.ReadString();
                string val = r_.ReadString();

                detail.Add(key, val);
            }
        }
    }

    public struct SC_GameLogicMessage : ISerializable, IDeserializable, IHasTypeId<MessageTypeSC>
    {
        public MessageTypeSC GetTypeId()
        {
            return MessageTypeSC.GameLogicMessage;
        }

        public UInt32 messageId;
        public ArraySegment<byte> payload;

        public SC_GameLogicMessage(UInt32 messageId, ArraySegment<byte> payload)
        {
            this.messageId = messageId;
            this.payload = payload;
        }

        public SC_GameLogicMessage(BinaryReaderForCpp r_)
        {
            messageId = r_.ReadUInt32();
            // Same layout as CS_GameLogicMessage: message id, length, then raw bytes.
            payload = new ArraySegment<byte>(r_.ReadRaw(r_.ReadSize()));
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteUInt32(messageId);
            // The count is written as an Int32 and read back through ReadSize before that many
            // bytes are read.
            w_.WriteInt32(payload.Count);
            w_.WriteRaw(payload);
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
            messageId = r_.ReadUInt32();
            // The payload segment spans the entire array returned by ReadRaw.
            payload = new ArraySegment<byte>(r_.ReadRaw(r_.ReadSize()));
        }
    }

    public struct SC_Ack : ISerializable, IDeserializable, IHasTypeId<MessageTypeSC>
    {
        public MessageTypeSC GetTypeId()
        {
            return MessageTypeSC.Ack;
        }

        /// <summary>
        /// Same encoding as CS_Ack: one UInt32 and nothing else.
        /// </summary>
        public UInt32 lastReceivedMessageId;

        public SC_Ack(UInt32 lastReceivedMessageId)
        {
            this.lastReceivedMessageId = lastReceivedMessageId;
        }

        public SC_Ack(BinaryReaderForCpp r_)
        {
            lastReceivedMessageId = r_.ReadUInt32();
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteUInt32(lastReceivedMessageId);
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
            lastReceivedMessageId = r_.ReadUInt32();
        }
    }

    public struct SC_Pong : ISerializable, IDeserializable, IHasTypeId<MessageTypeSC>
    {
        public MessageTypeSC GetTypeId()
        {
            return MessageTypeSC.Pong;
        }

        /// <summary>
        /// Empty body, like CS_Ping; the type id alone identifies the message.
        /// </summary>
        public SC_Pong(BinaryReaderForCpp r_)
        {
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
        }
    }

    public struct SC_SwappedOut : ISerializable, IDeserializable, IHasTypeId<MessageTypeSC>
    {
        public MessageTypeSC GetTypeId()
        {
            return MessageTypeSC.SwappedOut;
        }

        /// <summary>
        /// No fields are read or written, so the message is carried entirely by its type id.
        /// </summary>
        public SC_SwappedOut(BinaryReaderForCpp r_)
        {
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
        }

        public void Deserialize(BinaryReaderForCpp r_)
        {
        }
    }

    public struct SC_SetSessionKey : ISerializable, IDeserializable, IHasTypeId<MessageTypeSC>
    {
        public MessageTypeSC GetTypeId()
        {
            return MessageTypeSC.SetSessionKey;
        }

        /// <summary>
        /// Unlike the sessionKey in CS_RepairSession, this key has no presence flag and is always
        /// written as a string.
        /// </summary>
        public string sessionKey;

        public SC_SetSessionKey(string sessionKey)
        {
            this.sessionKey = sessionKey;
        }

        public SC_SetSessionKey(BinaryReaderForCpp r_)
        {
            sessionKey = r_.ReadString();
        }

        public void Serialize(BinaryWriterForCpp w_)
        {
            w_.WriteString(sessionKey);
        }

        /// <summary>
        /// Reads the key unconditionally, because Serialize writes no flag before it.
        /// </summary>
        public void Deserialize(BinaryReaderForCpp r_)
        {
            sessionKey = r_.ReadString();
        }
    }
}
