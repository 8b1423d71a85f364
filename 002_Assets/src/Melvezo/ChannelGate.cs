/*
 * Bridges the local message dispatcher and one network channel through a MessageProtocol. Local
 * messages and requests of the protocol's types are turned into packets and sent, and packets that
 * arrive on the channel are turned back into messages and dispatched locally. Initialize fixes the
 * direction, and Activate registers the handlers and starts a version handshake; normal traffic
 * flows only after the handshake succeeds, and Deactivate undoes all of it. Outgoing requests are
 * tracked by a token swapped into their Filter, and incoming requests by the request object, so
 * replies can be matched and their original filters restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Melvezo
{
    public class ChannelGate
    {
        /// <summary>
        /// Bookkeeping for one pending request, reused through entryPool. For a request this gate
        /// sent, Token is the token that replaced its Filter. For a request it received, Token is
        /// the incoming Filter when that is a TokenFilter, and OriginalFilter is what must go back
        /// with the reply.
        /// </summary>
        private class RequestEntry
        {
            public RequestBase Req;
            public object      OriginalFilter;
            public TokenFilter Token;
        }

        /// <summary>
        /// Dispatched under the channel name when the version handshake ends; Success false means
        /// the handshake failed and the channel is closed right after.
        /// </summary>
        public class Activated : MessageBase
        {
            public bool     Success;
            public IChannel Channel; // The channel where Activated message is dispatched.
        }

        /// <summary>
        /// Dispatched under the channel name at the start of Deactivate, while Channel and the
        /// handlers are still in place.
        /// </summary>
        public class Deactivating : MessageBase
        {
            public IChannel Channel; // The channel where Deactivating message is dispatched.
        }

        public MessageProtocol Protocol;
        /// <summary>
        /// Matched against each protocol entry's direction to choose which request types this gate
        /// forwards out; ToClient also makes this side start the version handshake.
        /// </summary>
        public MessageDirection Direction;
        /// <summary>
        /// Always the opposite of Direction after Initialize; picks the request types this gate
        /// answers rather than sends.
        /// </summary>
        public MessageDirection CounterDirection;
        /// <summary>
        /// False from Activate until a successful handshake, and again after Deactivate; while
        /// false, the outgoing handlers drop messages and received packets go to the handshake.
        /// </summary>
        public bool IsActivated { get; private set; }
        public IChannel Channel;

        /// <summary>
        /// True only around local dispatches of received messages, so this gate's own handlers,
        /// registered for the same types, return instead of sending the message back out.
        /// </summary>
        private bool                                                isDispatching;
        /// <summary>
        /// Requests this gate sent, keyed by the token put in their Filter, until the matching
        /// reply arrives.
        /// </summary>
        private Dictionary<TokenFilter, RequestEntry>               tokenToEntry = new();
        /// <summary>
        /// Requests received from the channel, keyed by the request object, until a local reply is
        /// sent back.
        /// </summary>
        private Dictionary<RequestBase, RequestEntry>               reqToEntry   = new();
        private List<RequestEntry>                                  entryPool    = new(10);
        private TokenFilterBag                                      tokenBag    = new(0);

        public ChannelGate()
        {
        }

        /// <summary>
        /// Must run before Activate. Both is rejected because CounterDirection would have no single
        /// opposite; ToClient gives CounterDirection ToServer, and any other value gives ToClient.
        /// </summary>
        public bool Initialize(MessageProtocol protocol, MessageDirection dir)
        {
            if (dir == MessageDirection.Both)
            {
                Debug.LogError("ChannelGate.Activate(): dir can't be Both.");
                return false;
            }

            Protocol = protocol;
            Direction = dir;
            CounterDirection = (Direction == MessageDirection.ToClient) ? MessageDirection.ToServer : MessageDirection.ToClient;
            return true;
        }

        public void Activate(IChannel channel)
        {
            // On a disconnected channel nothing changes: the gate keeps its previous Channel and
            // state.
            if (channel.IsConnected == false)
            {
                Debug.LogError("ChannelGate.Activate(): Channel is closed: " + channel.Name);
                return;
            }

            Channel = channel;
            IsActivated = false;
            isDispatching = false;

            int seed = (Direction == MessageDirection.ToClient) ? 0 : int.MinValue;
            // Reseeding and clearing before registering means tokens and entries left from an
            // earlier activation are not matched against replies on the new channel.
            tokenBag.SetSeed(seed);
            ClearRemainedRequest();

            // Received must be hooked before the version message goes out so the answer is caught;
            // the handlers ignore traffic until IsActivated turns true.
            RegisterProtocolHandler();
            InitiateVersionCheck();
        }

        public void Deactivate()
        {
            Deactivating msg = new Deactivating();
            msg.Channel = Channel;
            msg.Dispatch(Channel.Name);

            // Pending outgoing requests are answered before ClearRemainedRequest nulls their Req.
            // Unregistering must also come before Channel is cleared, because it uses Channel.Name
            // as a filter.
            ResponseToChannelRequest();
            UnregisterProtocolHandler();
            ClearRemainedRequest();
            isDispatching = false;

            IsActivated = false;
            Channel = null;
        }

        /// <summary>
        /// Returns the tokens of sent requests to tokenBag and those of received requests to
        /// ChannelMaster, then empties both maps; the entries go back to the pool without any reply
        /// being sent.
        /// </summary>
        private void ClearRemainedRequest()
        {
            foreach (var kv in tokenToEntry)
            {
                DespawnRequestingEntry(kv.Value);
            }

            tokenToEntry.Clear();

            foreach (var kv in reqToEntry)
            {
                DespawnReplyginEntry(kv.Value);
            }

            reqToEntry.Clear();
        }

        private void RegisterProtocolHandler()
        {
            foreach (var kv in Protocol.IdToEntry)
            {
                MessageProtocol.Entry entry    = kv.Value;
                Type                  type     = entry.Type;
                // Filter.Override entries are keyed by this channel's name, so each gate handles
                // only messages meant for its own channel; the unregister loop must compute the
                // same filter.
                object                filter   = (entry.Filter != null && entry.Filter.Equals(Filter.Override)) ? Channel.Name : entry.Filter;

                if (entry.IsRequest == false)
                {
                    GameSystem.Dispatcher.Register(type, MessageHandler, filter);
		            continue;
                }

                // Request types this side sends: local requests are forwarded out by
                // RequestHandler.
                if ((Direction & entry.Direction) != MessageDirection.None)
                {
	            	GameSystem.Dispatcher.Register(type, RequestHandler, filter, HandlerPriority.Default, ChoreScheme.MultipleManaged, DispatchKind.Request);
    	        }

                // Request types the other side sends: the local answer is sent back by
                // ReplyHandler. A type whose direction matches both gets both handlers.
                if ((CounterDirection & entry.Direction) != MessageDirection.None)
                {
	            	GameSystem.Dispatcher.Register(type, ReplyHandler, filter, HandlerPriority.Default, ChoreScheme.MultipleManaged, DispatchKind.Reply);
    	        }
            }

            // Deactivates the gate when ChannelMaster reports this channel unregistered.
            GameSystem.Dispatcher.Register(typeof(ChannelMaster.Unregistered), (Action<ChannelMaster.Unregistered>)ClosedMessageHandler, Channel.Name, HandlerPriority.Default, ChoreScheme.MultipleManaged);

            Channel.Received += Channel_Received;

        }

        /// <summary>
        /// Mirrors RegisterProtocolHandler call for call, with the same filters, priority, scheme
        /// and kind; a change to one must be made in the other.
        /// </summary>
        private void UnregisterProtocolHandler()
        {
            Channel.Received -= Channel_Received;

            GameSystem.Dispatcher.Unregister(typeof(ChannelMaster.Unregistered), (Action<ChannelMaster.Unregistered>)ClosedMessageHandler, Channel.Name, HandlerPriority.Default, ChoreScheme.MultipleManaged );

            foreach (var kv in Protocol.IdToEntry)
            {
                MessageProtocol.Entry entry = kv.Value;
                Type                  type  = entry.Type;
                object                filter   = (entry.Filter != null && entry.Filter.Equals(Filter.Override)) ? Channel.Name : entry.Filter;

                if (entry.IsRequest == false)
                {
                    GameSystem.Dispatcher.Unregister(type, MessageHandler, filter);
                    continue;
                }

                if ((Direction & entry.Direction) != MessageDirection.None)
                {
                    GameSystem.Dispatcher.Unregister(type, RequestHandler, filter, HandlerPriority.Default, ChoreScheme.MultipleManaged, DispatchKind.Request);
                }

                if ((CounterDirection & entry.Direction) != MessageDirection.None)
                {
                    GameSystem.Dispatcher.Unregister(type, ReplyHandler, filter, HandlerPriority.Default, ChoreScheme.MultipleManaged, DispatchKind.Reply);
                }
            }
        }

        /// <summary>
        /// Forwards a local plain message to the channel, unless this gate dispatched it from a
        /// received packet or the handshake hasn't succeeded.
        /// </summary>
        private void MessageHandler(MessageCore msg)
        {
            if (isDispatching)
	        {
	            return;
	        }

            if (IsActivated == false)
            {
                return;
            }

            Packet packet = Protocol.ToPacket(msg);
            if (packet == null)
            {
                Debug.LogError("ChannelGate.MessageHandler(): Fail to make packet: " + msg.GetType().Name);
                return;
            }

            Channel.Send(packet);
        }

        private void ClosedMessageHandler(ChannelMaster.Unregistered msg)
        {
            Deactivate();
        }

        /// <summary>
        /// The request's Filter is replaced by a fresh token before it is serialized, so the reply
        /// that comes back can be found in tokenToEntry. The original Filter is kept in the entry
        /// and restored when the reply arrives.
        /// </summary>
        private void RequestHandler(MessageCore msg)
        {
	        if (isDispatching)
	        {
	            return;
	        }

            if (IsActivated == false)
            {
                return;
            }

            RequestBase   req   = msg as RequestBase;
            RequestEntry   entry = SpawnRequestingEntry(req);
            tokenToEntry.Add(entry.Token, entry);
            req.Filter = entry.Token;

            Packet packet = Protocol.ToPacket(req);
            if (packet == null)
            {
                Debug.LogError("ChannelGate.RequestHandler(): Fail to make packet: " + req.GetType().Name);
                return;
            }

            Channel.Send(packet);
        }

        /// <summary>
        /// Runs when a local handler answers a request that Channel_Received dispatched. The
        /// remote's filter is put back so the other side can match its token, and the entry is
        /// freed only after the send.
        /// </summary>
        private void ReplyHandler(MessageCore msg)
        {
	        if (isDispatching)
	        {
	            return;
	        }

            if (IsActivated == false)
            {
                return;
            }

            RequestBase req = msg as RequestBase;
            RequestEntry entry = reqToEntry.GetOrDefault(req);
            if (entry == null)
            {
                Debug.LogError("ChannelGate.ReplyHandler(): Unknown Request: " + req.GetType().Name);
                return;
            }

            req.Filter = entry.OriginalFilter;
            Packet packet = Protocol.ToPacket(req);
            if (packet == null)
            {
                Debug.LogError("ChannelGate.RequestHandler(): Fail to make packet: " + req.GetType().Name);
                return;
            }

            Channel.Send(packet);

            reqToEntry.Remove(req);
            DespawnReplyginEntry(entry);
        }

        /// <summary>
        /// Packets the protocol can't convert are dropped without a log. Until activation, every
        /// packet is treated as part of the handshake.
        /// </summary>
        private void Channel_Received(Packet packet)
        {
            MessageCore msg = Protocol.ToMessage(packet);
            if (msg == null)
            {
                return;
            }

            if (IsActivated == false)
            {
                ResponseVersionCheck(msg);
                return;
            }

            // Redefine Filter if the protocol expects to ignore Filter.
            bool isOverride = Protocol.IsOverrideFilter(msg.GetType());
            // For an override type, the message is dispatched under the channel name, whatever
            // Filter arrived with it.
            object msgKeyToDispatch = isOverride ? Channel.Name : msg.Filter;

            // Handle Message.
            RequestBase req = msg as RequestBase;
            if (req == null)
            {
                // Plain messages are dispatched inside the isDispatching window so MessageHandler
                // won't resend them.
                isDispatching = true;
                GameSystem.Dispatcher.Dispatch(null, msg as MessageBase, msgKeyToDispatch);
                isDispatching = false;

                return;
            }

            // Handle Reply.
            RequestEntry entry;
            // A request whose Filter is one of this gate's tokens is the reply to a request it
            // sent. The original filter is restored before the local Reply, and the entry is
            // released afterwards.
            TokenFilter filter = req.Filter as TokenFilter;
            if (filter != null)
            {
                entry = tokenToEntry.GetOrDefault(filter);
                if (entry != null)
                {
                    req.Filter      = entry.OriginalFilter;
                    isDispatching   = true;
                    GameSystem.Dispatcher.Reply(req);
                    isDispatching   = false;

                    tokenToEntry.Remove(entry.Token);
                    DespawnRequestingEntry(entry);

                    return;
                }
            }

            // New Request.
            entry = SpawnReplyingEntry(req);
            // The received request is tracked by reference so ReplyHandler can find it when a
            // local handler answers.
            reqToEntry.Add(entry.Req, entry);

            isDispatching = true;
            GameSystem.Dispatcher.Request(entry.Req, this, msgKeyToDispatch);
            isDispatching = false;
        }

        /// <summary>
        /// Only a ToClient gate sends the version message; a ToServer gate waits for it in
        /// ResponseVersionCheck.
        /// </summary>
        private void InitiateVersionCheck()
        {
            if (Direction != MessageDirection.ToClient)
            {
                return;
            }

            MessageProtocol.Version msg     = Protocol.GetVersionMessage();
            Packet                  packet  = Protocol.ToPacket(msg);
            Channel.Send(packet);
        }

        /// <summary>
        /// Handles packets that arrive before activation. ToServer expects a Version, answers with
        /// the protocol's VersionResponse and finishes with its Accepted flag; ToClient expects a
        /// VersionResponse. Any other message type fails the handshake.
        /// </summary>
        private void ResponseVersionCheck(MessageCore msg)
        {
            if (Direction == MessageDirection.ToServer)
            {
                MessageProtocol.Version req = msg as MessageProtocol.Version;
                if (req == null)
                {
                    FinishVersionCheck(false);
                    return;
                }

                MessageProtocol.VersionResponse res     = Protocol.GetVersionResponseMessage(req);
                Packet                          packet  = Protocol.ToPacket(res);
                Channel.Send(packet);
                FinishVersionCheck(res.Accepted);
                return;
            }
            
            if (Direction == MessageDirection.ToClient)
            {
                MessageProtocol.VersionResponse res = msg as MessageProtocol.VersionResponse;
                if (res == null)
                {
                    FinishVersionCheck(false);
                    return;
                }

                FinishVersionCheck(res.Accepted);
                return;
            }
        }

        private void FinishVersionCheck(bool success)
        {
            IsActivated = success;

            Activated msg   = new Activated();
            msg.Success     = success;
            msg.Channel     = Channel;
            msg.Dispatch(Channel.Name);

            // On failure the Activated message still goes out first, and the channel is closed
            // only after it.
            if (success == false)
            {
                Channel.Close(true);
            }
        }

        /// <summary>
        /// Answers every request this gate sent and is still waiting on, marked channel-closed and
        /// with its original filter back, so local callers get a reply. Entries with no Req are
        /// skipped.
        /// </summary>
        private void ResponseToChannelRequest()
        {
            foreach (var kv in tokenToEntry)
            {
                RequestEntry entry = kv.Value;
                
                RequestBase msg = entry.Req;
                if (msg == null)
                {
                    continue;
                }

                msg.SetChannelClosed();
                msg.Filter = entry.OriginalFilter;
                msg.Reply();
            }
        }

        /// <summary>
        /// Reuses a pooled entry when one exists; the token comes from tokenBag and goes back to it
        /// in DespawnRequestingEntry.
        /// </summary>
        private RequestEntry SpawnRequestingEntry(RequestBase req)
        {
            RequestEntry entry = (entryPool.Count <= 0) ? new RequestEntry() : entryPool.RemoveLast();
            entry.Req = req;
            entry.OriginalFilter = req.Filter;
            entry.Token = tokenBag.SpawnNew();

            return entry;
        }

        /// <summary>
        /// References are cleared before pooling so a reused entry holds nothing from its earlier
        /// request.
        /// </summary>
        private void DespawnRequestingEntry(RequestEntry entry)
        {
            tokenBag.Despawn(entry.Token);
            entry.Req = null;
            entry.OriginalFilter = null;
            entry.Token = null;
            entryPool.Add(entry);
        }

        private RequestEntry SpawnReplyingEntry(RequestBase req)
        {
            RequestEntry entry  = (entryPool.Count <= 0) ? new RequestEntry() : entryPool.RemoveLast();
            entry.Req           = req;
            entry.OriginalFilter = req.Filter;
            // Null unless the remote sent a TokenFilter; this token goes to
            // ChannelMaster.DespawnToken on despawn, not to tokenBag.
            entry.Token         = req.Filter as TokenFilter;

            return entry;
        }

        private void DespawnReplyginEntry(RequestEntry entry)
        {
            GameSystem.ChannelMaster.DespawnToken(entry.Token);
            entry.Req = null;
            entry.OriginalFilter = null;
            entry.Token = null;
            entryPool.Add(entry);
        }
    }
}
