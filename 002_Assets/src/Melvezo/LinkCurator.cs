/*
 * Relays messages across a MessageBridge.Link between the current Cord and the Cord on its other
 * end. Initialize registers handlers on the local dispatcher for every protocol type that flows
 * outward, and these handlers forward messages, requests and replies into the counterpart's queue.
 * Dispatch takes entries coming from the counterpart and delivers them locally, tagged through a
 * ChannelTracker so the outgoing handlers do not relay them back. Requests from the other side are
 * tracked until their reply returns, and Cleanup removes the handlers and hands back requests that
 * are still open.
 */
using System;
using Melvezo.Core;
using UnityEngine;

namespace Melvezo
{
    /// <summary>
    /// Link and its curator objects on both sides of the cords.
    /// </summary>
    public class LinkCurator
    {
        private MessageBridge.Link link;

        private Cord curCord;

        private MessageBridgeQueue counterQueue;

        private Dispatcher dispatcher;

        private ChannelTracker tracker = new ChannelTracker();

        /// <summary>
        /// A null curCord_ is allowed: the extension methods then resolve the dispatcher and queue
        /// to GameSystem's. The queue and dispatcher are set before Register, which hooks handlers
        /// into that dispatcher.
        /// </summary>
        public void Initialize(MessageBridge.Link link_, Cord curCord_)
        {
            link = link_;
            curCord = curCord_;

            // The counterpart may also be null; GetQueue then returns GameSystem.Queue.
            var counterCord = link.GetCounterCord(curCord);
            counterQueue = counterCord.GetQueue();

            dispatcher = curCord.GetDispatcher();

            tracker.Initialize();

            Register();
        }

        public void Cleanup()
        {
            Unregister();

            // Handlers come off first; the tracker then hands requests from the other side that
            // still have no reply back through counterQueue.
            tracker.SendBackAllOutRequests(counterQueue, link);
            tracker.Cleanup();
        }

        public void Dispatch(MessageBridgeQueue.Entry e)
        {
            if (e.Kind == DispatchKind.Dispatch)
            {
                var msg = e.Message as MessageBase;
                // Incoming messages get this tracker's id before local dispatch; MessageHandler
                // forwards only messages for which tracker.IsTracking is false.
                msg.FlagTrackerId = tracker.Id;
                dispatcher.Dispatch(null, msg, e.Filter);
            }
            else
            {
                var req = e.Message as RequestBase;

                if (e.Kind == DispatchKind.Request)
                {
                    // Tracking starts before dispatch, and this curator is passed as replyAs,
                    // which matches the filter of ReplyHandler's registration, so the local reply
                    // comes back through ReplyHandler.
                    tracker.BeginOutTracking(req);
                    dispatcher.Request(req, this, req.Filter);
                }
                else
                {
                    // A reply from the counterpart to a request this side forwarded goes to the
                    // local handlers.
                    dispatcher.Reply(req);
                }
            }
        }

        private void Register()
		{
            // The outgoing direction is C2S when this side is the link's Client and S2C otherwise,
            // and bwd is the opposite. Direction is tested with &, so an entry marked for both
            // directions matches both.
            MessageDirection fwdDirection = (object)link.Client != (object)curCord ? MessageDirection.S2C : MessageDirection.C2S;
            MessageDirection bwdDirection = fwdDirection.ToOpposite();

            foreach (var pair in link.Protocol.IdToEntry)
            {
                MessageProtocol.Entry e = pair.Value;
                System.Type type = e.Type;
                // Entries whose filter equals Filter.Override use the link's ProtocolFilter; all
                // others keep their own filter, which may be null.
                object filter = (((e.Filter != null) && e.Filter.Equals(Filter.Override)) ? link.ProtocolFilter : e.Filter);

                if (e.IsRequest == false)
                {
                    if ((fwdDirection & e.Direction) != 0)
                    {
                        dispatcher.Register(type, (Action<MessageCore>)MessageHandler, filter, HandlerPriority.Default, ChoreScheme.MultipleManaged, DispatchKind.Dispatch);
                    }
                }
                else
                {
                    if ((fwdDirection & e.Direction) != 0)
                    {
						dispatcher.Register(type, (Action<MessageCore>)RequestHandler, filter, HandlerPriority.Default, ChoreScheme.MultipleManaged, DispatchKind.Request);
					}

                    if ((bwdDirection & e.Direction) != 0)
                    {
						// Filtered by this curator, so only replies to requests it dispatched with
						// replyAs = this reach ReplyHandler.
						dispatcher.Register(type, (Action<MessageCore>)ReplyHandler, this, HandlerPriority.Default, ChoreScheme.MultipleManaged, DispatchKind.Reply);
                    }
                }
            }
        }

        private void Unregister()
        {
            // Unregister must rebuild exactly the registrations Register made, with the same
            // arguments, for each one to be matched and removed.
            MessageDirection fwdDirection = (object)link.Client != (object)curCord ? MessageDirection.S2C : MessageDirection.C2S;
            MessageDirection bwdDirection = fwdDirection.ToOpposite();

            foreach (var pair in link.Protocol.IdToEntry)
            {
                MessageProtocol.Entry e = pair.Value;
                System.Type type = e.Type;
                object filter = (((e.Filter != null) && e.Filter.Equals(Filter.Override)) ? link.ProtocolFilter : e.Filter);

                if (e.IsRequest == false)
                {
                    if ((fwdDirection & e.Direction) != 0)
                    {
						dispatcher.Unregister(type, (Action<MessageCore>)MessageHandler, filter, HandlerPriority.Default, ChoreScheme.MultipleManaged, DispatchKind.Dispatch);
                    }
                }
                else
                {
                    if ((fwdDirection & e.Direction) != 0)
                    {
						dispatcher.Unregister(type, (Action<MessageCore>)RequestHandler, filter, HandlerPriority.Default, ChoreScheme.MultipleManaged, DispatchKind.Request);
                    }

                    if ((bwdDirection & e.Direction) != 0)
                    {
						dispatcher.Unregister(type, (Action<MessageCore>)ReplyHandler, this, HandlerPriority.Default, ChoreScheme.MultipleManaged, DispatchKind.Reply);
                    }
                }
            }
        }

        private void MessageHandler(MessageCore msg)
        {
            if (tracker.IsTracking(msg) == false)
            {
                counterQueue.EnqueueDispatch(link, null, msg as MessageBase, msg.Filter);
            }
        }

        private void RequestHandler(MessageCore msg)
        {
            RequestBase req = msg as RequestBase;

            // A tracked request came from the other side, so it is not sent back across the link.
            if (tracker.IsTracking(req) == false)
            {
                counterQueue.EnqueueRequest(link, req, req.ReplyAs, req.Filter);
            }
        }

        private void ReplyHandler(MessageCore msg)
        {
            RequestBase req = msg as RequestBase;

            // Only replies to requests that came over this link are returned. If EndOutTracking
            // finds no record, the reply is logged and dropped.
            if (tracker.IsTracking(req))
            {
                if (tracker.EndOutTracking(req) == false)
                {
                    Debug.LogError("LinkCurator.ReplyHandler(): No such request before: " + req);
                    return;
                }

                counterQueue.EnqueueReply(link, req);
            }
        }
    }
}
