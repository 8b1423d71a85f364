/*
 * Connects two cords with a two-way handshake and carries messages across thread boundaries
 * through a locked, double-buffered queue. Connect and Disconnect only enqueue a call. Update
 * drains the queue on the calling thread, sending plain entries to the cord's dispatcher and
 * linked entries to the matching LinkCurator. On connect, the initiator installs the link and
 * sends Prepared to the other cord, which installs it too, answers with Prepared and raises
 * Opened; the initiator raises Opened when that answer arrives. On disconnect, each side raises
 * Closing, tells the counterpart and uninstalls the link. Initialize must run before use.
 */
using System.Collections.Generic;
using DebugFlag = System.Diagnostics.ConditionalAttribute;
using JetBrains.Annotations;
using Debug = UnityEngine.Debug;
using DebugWarningFlag = System.Diagnostics.ConditionalAttribute;

namespace Melvezo
{
    // Pass MessageBase object through thread boundary.
    public class MessageBridge
    {
        // Sync Call
        public class ConnectCall : MessageBase
        {
            /// <summary>
            /// Client and Server must differ, and one of them must be the cord handling the call;
            /// otherwise the handler logs an error and ignores the call.
            /// </summary>
            public Cord Client;
            public Cord Server;
            public MessageProtocol Protocol;
            public object ProtocolFilter;
        }
        public class DisconnectCall : MessageBase
        {
            public Cord Client;
            public Cord Server;
            public MessageProtocol Protocol;
            public object ProtocolFilter;
        }

        // Sender thread -> Receiver thread
        public class Opened : MessageBase
        {
            /// <summary>
            /// Raised on each side once the handshake reaches it: at the non-initiator right after
            /// it installs the link, and at the initiator when its Prepared comes back.
            /// </summary>
            public Link Link;
        }

        // Either thread -> Receiver thread
        public class Closing : MessageBase
        {
            public MessageBridge Sender; // Prevent infinite loop
            public Link Link;
        }

        // Internal data, never posted
        public class Link
        {
            public Cord Client;
            public Cord Server;
            /// <summary>
            /// Set to the cord that handled the ConnectCall; links rebuilt from a DisconnectCall
            /// leave it null, and IsSame ignores it.
            /// </summary>
            public Cord Initiator;
            public MessageProtocol Protocol;
            public object ProtocolFilter; // Optional protocol filter object

            public Cord GetCounterCord(Cord cord)
            {
                // With Client A and Server B, passing A gives B and passing B gives A; any other
                // cord gives A.
                return Client != cord ? Client : Server;
            }
        }

        public class Prepared : MessageBase
        {
            public Link Link;
        }

        private Cord curCord;
        private Dispatcher dispatcher; // Cache
        private List<Link> links = new List<Link>();
        /// <summary>
        /// Link does not override equality, so this map is keyed by the exact Link instances held
        /// in links, and queue entries must carry those same instances.
        /// </summary>
        private Dictionary<Link, LinkCurator> linkToCurator = new Dictionary<Link, LinkCurator>();

        /// <summary>
        /// Other threads enqueue into this queue; DispatchQueue drains it from Update.
        /// </summary>
        public MessageBridgeQueue Queue = new MessageBridgeQueue(); // Manages with other module's sync calls.

        private bool stopCommanded; // To cease operation from handling chain (e.g. sync calls)

        // =========================================================================================
        // ## public - MessageBridge

        public void Initialize(Cord cord)
        {
            Queue.Clear(); // clear residue from previous session
            curCord = cord;

            dispatcher = curCord.GetDispatcher();
            dispatcher.RegisterMethods(this);
        }

        public void Cleanup()
        {
            // Links are torn down before the handlers are unregistered, so Closing still goes out
            // to each counterpart.
            DisconnectAll();
            Queue.Clear();

            dispatcher.UnregisterMethods(this);
            dispatcher = null;
            curCord = null;
        }

        public void Update()
        {
            DispatchQueue(); // Dispatch messages in this thread.
        }

        public void Connect(Link link)
        {
            var call = new ConnectCall();
            call.Client = link.Client;
            call.Server = link.Server;
            call.Protocol = link.Protocol;
            call.ProtocolFilter = link.ProtocolFilter;

            Queue.EnqueueDispatch(null, null, call);
        }

        public void Disconnect(Link link)
        {
            var call = new DisconnectCall();
            call.Client = link.Client;
            call.Server = link.Server;
            call.Protocol = link.Protocol;
            call.ProtocolFilter = link.ProtocolFilter;

            Queue.EnqueueDispatch(null, null, call);
        }

        // =========================================================================================
        // ## private - Handler

        [Handler]
        private void Handler(ConnectCall call)
        {
            if (call.Client == call.Server)
            {
                Debug.LogError("MessageBridge.Handler(): Client and Server are same.");
                return;
            }

            if (call.Client != curCord && call.Server != curCord)
            {
                Debug.LogError("MessageBridge.Handler(): One of client/server should be current cord.");
                return;
            }

            var link = new Link();
            link.Client = call.Client;
            link.Server = call.Server;
            // The handling cord becomes Initiator; the other side sees that Initiator differs from
            // its own cord and answers instead of starting over.
            link.Initiator = curCord;
            link.Protocol = call.Protocol;
            link.ProtocolFilter = call.ProtocolFilter;

            // Install LinkCurator locally
            DoConnect(link);

            // Dispatch Prepared to counter
            // Prepared -> Opened after received by counter
        }

        [Handler]
        private void Handler(DisconnectCall call)
        {
            var link = new Link();
            link.Client = call.Client;
            link.Server = call.Server;
            link.Protocol = call.Protocol;
            link.ProtocolFilter = call.ProtocolFilter;

            DoDisconnect(link);
        }

        [Handler]
        private void Handler(Closing msg)
        {
            if (msg.Sender == this)
                return; // Ignore to prevent infinite loop

            int index = FindIndex(msg.Link);
            if (index == -1)
            {
                Debug.LogError("MessageBridge.Handler(): No such link.");
                return;
            }

            // Passes the locally installed instance rather than the received one, so UninstallLink
            // and the outgoing Closing refer to this side's link.
            DoDisconnect(links[index]);
        }

        [Handler]
        private void Handler(Prepared msg)
        {
            // Handshake trace with A initiating towards B: A sends Prepared to B; B, not the
            // initiator, connects, sends Prepared back and raises Opened; A, as the initiator,
            // only raises Opened.
            if (msg.Link.Initiator == curCord)
                NotifyOpended(msg.Link); // curCord is initiator, notify opened.
            else
                DoConnect(msg.Link); // received from initiator, connect locally.
        }

        [Handler]
        private void Handler(Cord.StopCall msg)
        {
            stopCommanded = true;
        }

        // =========================================================================================
        // ## Private

        private int FindIndex(Link target)
        {
            for (int i = 0; i < links.Count; i++)
            {
                if (IsSame(links[i], target))
                    return i;
            }

            return -1;
        }

        private bool IsSame(Link lhs, Link rhs)
        {
            // Initiator is not compared, and Protocol must be non-null because it is compared with
            // Equals.
            if (lhs.Client != rhs.Client) return false;
            if (lhs.Server != rhs.Server) return false;
            if (!lhs.Protocol.Equals(rhs.Protocol)) return false;
            // For filters, two nulls match and a single null does not; otherwise Equals decides.
            // E.g. null vs 5 and 5 vs null differ, while 5 vs 5 match.
            if (lhs.ProtocolFilter == null && rhs.ProtocolFilter == null) return true;
            if (lhs.ProtocolFilter == null || !lhs.ProtocolFilter.Equals(rhs.ProtocolFilter)) return false;

            return true;
        }

        private void DisconnectAll()
        {
            // Each DoDisconnect removes the link it found, which is links[0] itself, so every pass
            // shrinks the list by one and the loop ends.
            while (0 < links.Count)
                DoDisconnect(links[0]);
        }

        private bool DoConnect(Link link) // executed once at initiator, and once at runner
        {
            // A duplicate is refused before anything is installed or sent, so a repeated connect
            // for the same link never installs a second curator.
            if (FindIndex(link) != -1)
            { // duplicated, fatal error
                Debug.LogError("MessageBridge.DoConnect(): Connection already exist: " +
                    link.Client.Id + " / " + link.Client.Name + " / " +
                    link.Server.Id + " / " + link.Server.Name + " / " +
                    link.Initiator.Id + " / " + link.Initiator.Name + " / " +
                    link.Protocol.GetType().Name + " / " +
                    link.ProtocolFilter);
                return false;
            }

            // Install locally
            InstallLink(link);

            // Dispatch to counterpart cord (Prepared).
            var msg = new Prepared();
            msg.Link = link;
            // Sent from both sides: the initiator's copy starts the counterpart's DoConnect, and
            // the counterpart's copy tells the initiator to raise Opened.
            DispatchToCounterCord(link, msg);

            // Notify Opened only at the non-initiator side.
            if (link.Initiator != curCord)
                NotifyOpended(link);

            return true;
        }

        private void DispatchToCounterCord(Link link, MessageBase msg)
        {
            var cord = link.GetCounterCord(curCord);

            var queue = cord.GetQueue();
            queue.EnqueueDispatch(null, null, msg);
        }

        private bool DoDisconnect(Link link)
        {
            int foundIndex = FindIndex(link);
            if (foundIndex == -1)
            { // not exist, fatal error
                Debug.LogError("MessageBridge.DoDisconnect(): Connection already exist: " +
                    link.Client.Id + " / " + link.Client.Name + " / " +
                    link.Server.Id + " / " + link.Server.Name + " / " +
                    link.Initiator?.Id + " / " + link.Initiator?.Name + " / " +
                    link.Protocol.GetType().Name + " / " +
                    link.ProtocolFilter);
                return false;
            }

            // Closing is raised while the link is still installed; UninstallLink then cleans up
            // the curator and removes the link by index.
            NotifyClosing(link);
            UninstallLink(foundIndex);

            return true;
        }

        private void NotifyOpended(Link link)
        {
            var msg = new Opened();
            msg.Link = link;
            msg.Dispatch();
        }

        private void NotifyClosing(Link link)
        {
            var msg = new Closing();
            msg.Sender = this;
            msg.Link = link;
            // Sender lets this bridge's own handler skip the Closing it raised; the copy sent to
            // the counterpart carries a different Sender and is acted on there.
            msg.Dispatch();
            DispatchToCounterCord(link, msg);
        }

        private void InstallLink(Link link)
        {
            var curator = new LinkCurator();
            curator.Initialize(link, curCord);

            links.Add(link);
            linkToCurator.Add(link, curator);
        }

        private void UninstallLink(int index)
        {
            Link link = links[index];
            LinkCurator curator = linkToCurator[link];

            // The curator is cleaned up before the link leaves both collections, which keeps links
            // and linkToCurator in step.
            curator.Cleanup();
            linkToCurator.Remove(link);
            links.RemoveAt(index);
        }

        private void DispatchQueue()
        {
            // Only what was enqueued up to this point is processed; entries that handlers add
            // during the loop wait for the next Update.
            var entryList = Queue.BeginDequeue();
            for (int i = 0; i < entryList.Count; i++)
            {
                MessageBridgeQueue.Entry entry = entryList[i];
                // Entries without a link go to this cord's own dispatcher according to Kind;
                // linked entries are handed to that link's curator.
                if (null == entry.Link)
                {
                    switch (entry.Kind)
                    {
                        case DispatchKind.Dispatch:
                            dispatcher.Dispatch(entry.Receiver, entry.Message as MessageBase, entry.Filter);
                            break;
                        case DispatchKind.Request:
                            dispatcher.Request(entry.Message as RequestBase, entry.ReplyAs, entry.Filter);
                            break;
                        case DispatchKind.Reply:
                            dispatcher.Reply(entry.Message as RequestBase);
                            break;
                    }
                }
                else
                {
                    LinkCurator curator = linkToCurator.GetOrDefault(entry.Link);
                    // The link may have been uninstalled after the entry was queued; in that case
                    // the entry is skipped with an error.
                    if (null == curator)
                    {
                        Debug.LogError("MessageBridge.DispatchQueue(): No such link.");
                        continue;
                    }

                    curator.Dispatch(entry);
                }

                // After a StopCall, the entries later in this batch are not dispatched, though
                // EndDequeue still recycles them.
                if (stopCommanded)
                    break;
            }

            Queue.EndDequeue(); // Return spawned space
        }
    }

    public class MessageBridgeQueue
    {
        /// <summary>
        /// Pooled record of one queued dispatch, request or reply; Link is null for messages meant
        /// for the bridge's own dispatcher.
        /// </summary>
        public class Entry
        {
            public MessageBridge.Link Link;
            public object Receiver;
            public MessageCore Message;
            public object Filter;
            public object ReplyAs;
            public DispatchKind Kind;

            /// <summary>
            /// Clearing the references keeps recycled entries from holding messages alive; Kind
            /// falls back to Dispatch.
            /// </summary>
            public void Reset()
            {
                Link = null;
                Receiver = null;
                Message = null;
                Filter = null;
                ReplyAs = null;
                Kind = DispatchKind.Dispatch;
            }
        }

        private System.Threading.AutoResetEvent messageQueued;
        /// <summary>
        /// True from the first Signal until WaitQueueEvent returns, so a burst of enqueues sets the
        /// event only once.
        /// </summary>
        private bool isEventSignaled;

        private List<Entry> pool = new List<Entry>();
        private List<Entry> entries = new List<Entry>(); // Target to inject messages into
        private List<Entry> lastFrameEntries = new List<Entry>(); // Frame consumes this

        /// <summary>
        /// Guards pool, entries and the event flag; apart from Clear, only the consuming thread
        /// touches lastFrameEntries, between BeginDequeue and EndDequeue.
        /// </summary>
        private object lockObj = new object();

        public int Count { get { lock (lockObj) { return entries.Count; } } }

        public void EnqueueDispatch(MessageBridge.Link link, object receiver, MessageBase msg, object filter = null)
        {
            lock (lockObj)
            {
                Entry entry = Spawn();
                entry.Link = link;
                entry.Receiver = receiver;
                entry.Message = msg;
                entry.Filter = filter;
                entry.Kind = DispatchKind.Dispatch;

                entries.Add(entry);
                Signal();
            }
        }

        public void EnqueueRequest(MessageBridge.Link link, RequestBase req, object replyAs, object filter = null)
        {
            lock (lockObj)
            {
                Entry entry = Spawn();
                entry.Link = link;
                entry.Message = req;
                entry.Filter = filter;
                entry.ReplyAs = replyAs;
                entry.Kind = DispatchKind.Request;

                entries.Add(entry);
                Signal();
            }
        }

        public void EnqueueReply(MessageBridge.Link link, RequestBase req)
        {
            lock (lockObj)
            {
                Entry entry = Spawn();
                entry.Link = link;
                entry.Message = req;
                entry.Kind = DispatchKind.Reply;

                entries.Add(entry);
                Signal();
            }
        }

        /// <summary>
        /// BeginDequeue and EndDequeue must alternate, because the swap leaves producers an empty
        /// list only if EndDequeue has already cleared lastFrameEntries.
        /// </summary>
        public List<Entry> BeginDequeue()
        {
            lock (lockObj)
            {
                // messages inject into entries, consuming loop repeats this.
                // messages injected into entries at the end.
                Util.Swap(ref entries, ref lastFrameEntries);
            }

            // Returned outside the lock, so the caller can iterate it while other threads keep
            // adding to the swapped-in list.
            return lastFrameEntries;
        }

        public void EndDequeue()
        {
            if (0 < lastFrameEntries.Count)
            {
                for (int i = 0; i < lastFrameEntries.Count; i++)
                    lastFrameEntries[i].Reset();

                lock (lockObj)
                {
                    pool.AddRange(lastFrameEntries);
                }

                lastFrameEntries.Clear();
            }
        }

        public void Clear() // Reset all contents (called from module)
        {
            lock (lockObj)
            {
                pool.Clear();
                entries.Clear();
                lastFrameEntries.Clear();
            }
        }

        public void SetQueueEvent(System.Threading.AutoResetEvent evt)
        {
            lock (lockObj)
            {
                messageQueued = evt;
                isEventSignaled = false;
            }
        }

        public void WaitQueueEvent()
        {
            WaitQueueEvent(System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Returns at once when no event was set; otherwise it waits up to the timeout, then clears
        /// the flag so the next enqueue signals again.
        /// </summary>
        public void WaitQueueEvent(int millisecondsTimeout)
        {
            if (null == messageQueued)
                return;

            messageQueued.WaitOne(millisecondsTimeout);

            lock (lockObj)
            {
                isEventSignaled = false;
            }
        }

        // =========================================================================================
        // ## private

        private Entry Spawn()
        {
            return pool.Count != 0 ? pool.RemoveLast() : new Entry();
        }

        private void Signal()
        {
            if (null == messageQueued)
                return;

            if (!isEventSignaled)
            {
                // Repeated signals are redundant.
                messageQueued.Set();
                isEventSignaled = true;
            }
        }
    }
}
