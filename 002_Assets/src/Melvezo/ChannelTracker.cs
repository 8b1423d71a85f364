/*
 * Tracks requests that cross a channel. Each tracker takes a process-wide id from a shared static
 * table, where id 0 is reserved. Outgoing requests get their tracker id and ReplyAs saved, are
 * stamped with this tracker's Id, and get the saved values put back when tracking ends. Incoming
 * requests get a fresh request id that maps back to the request, so a reply carrying that id finds
 * its origin. On close, every request still pending is marked channel-closed and returned.
 */
using System.Collections.Generic;

namespace Melvezo
{
public class ChannelTracker
{
	// nested
	private struct Info
	{
		/// <summary>
		/// Snapshot of the two request fields that are overwritten while a request travels out.
		/// Restore writes them back.
		/// </summary>
		private int trackerId;
		private object replyAs;

		public static Info Reserve(RequestBase req)
		{
			return new Info { trackerId = req.FlagTrackerId, replyAs = req.ReplyAs };
		}

		public void Restore(RequestBase req)
		{
			req.FlagTrackerId = trackerId;
			req.ReplyAs = replyAs;
		}
	}

	// static
	private static readonly object trackerIdLock;
	private static readonly List<bool> trackerIdUsed;
	static ChannelTracker()
	{
		trackerIdLock = new object();

		trackerIdUsed = new List<bool>();
		// The table's Count bounds the ids AcquireTrackerId can hand out. Marking index 0 as used
		// keeps 0 free to mean "no id".
		trackerIdUsed.Fill(16);

		// first is unused
		trackerIdUsed[0] = true;
	}

	// fields
	private Dictionary<RequestBase, Info> outReqToInfo = new Dictionary<RequestBase, Info>();
	/// <summary>
	/// Maps each assigned request id to its incoming request, so EndInTracking can look it up by
	/// the id a reply carries.
	/// </summary>
	private BiDictionary<int, RequestBase> idToInReq = new BiDictionary<int, RequestBase>();
	private int lastRequestId = 0;

	// props
	public bool IsInitialized { get; private set; } = false;
	/// <summary>
	/// Stays 0 while uninitialized, or when every tracker id was already taken.
	/// </summary>
	public int Id { get; private set; } = 0;

	// life cycle
	public void Initialize()
	{
		if (IsInitialized)
			return;

		// If no id is free, AcquireTrackerId returns 0 and initialization still completes with Id
		// 0.
		Id = AcquireTrackerId();
		lastRequestId = 0;

		IsInitialized = true;
	}

	public void Cleanup()
	{
		if (!IsInitialized)
			return;

		// Outgoing entries are dropped without restoring their fields. Use SendBackAllOutRequests
		// first if those requests must be returned.
		outReqToInfo.Clear();

		ReleaseTrackerId(Id);
		Id = 0;

		IsInitialized = false;
	}

	// traking for this session
	public bool IsTracking(MessageCore msg)
	{
		// For example, with Id 3, a message whose FlagTrackerId is 3 returns true.
		return msg.FlagTrackerId == Id;
	}

	public void BeginOutTracking(RequestBase req)
	{
		// The snapshot is taken before the stamp, so the caller's own tracker id and ReplyAs can
		// be restored later.
		outReqToInfo[req] = Info.Reserve(req);
		req.FlagTrackerId = Id;
	}

	public bool EndOutTracking(RequestBase req)
	{
		Info info;
		// Returns false, and leaves the request as it is, if it was never begun or has already
		// ended.
		if (!outReqToInfo.TryGetValue(req, out info))
			return false;

		info.Restore(req);
		outReqToInfo.Remove(req);
		return true;
	}

	public void BeginInTracking(RequestBase req)
	{
		var newId = NewRequestId();
		req.FlagRequestId = newId;
		idToInReq.Add(newId, req);
	}

	public RequestBase EndInTracking(RequestBase req)
	{
		// Returns null for an unknown request id and removes the mapping only when it was found.
		var originReq = idToInReq.ToSecondOrDefault(req.FlagRequestId);
		if (originReq != null)
			idToInReq.RemoveFirst(req.FlagRequestId);
		return originReq;
	}

	public void SendBackAllOutRequests(MessageBridgeQueue queue, MessageBridge.Link link)
	{
		foreach (var pair in outReqToInfo)
		{
			var req = pair.Key;
			// The saved fields are restored before the request is marked closed and queued back
			// over the link, so the reply is routed to the original sender.
			pair.Value.Restore(req);
			req.SetChannelClosed();
			queue.EnqueueReply(link, req);
		}
		outReqToInfo.Clear();
	}

	public void SendBackAllInRequests()
	{
		foreach (var pair in idToInReq)
		{
			var req = pair.Value;
			req.SetChannelClosed();
			// Each pending incoming request is answered with closed status.
			req.Reply();
		}
		idToInReq.Clear();
	}

	// helpers
	private static int AcquireTrackerId()
	{
		lock (trackerIdLock)
		{
			// Linear scan from 1 that takes the first free slot.
			for (int i = 1; i < trackerIdUsed.Count; ++i)
			{
				if (!trackerIdUsed[i])
				{
					trackerIdUsed[i] = true;
					return i;
				}
			}
		}

		UnityEngine.Debug.LogError("ChannelTracker.AcquireTrackerId(): No more TrackerId available.");
		return 0;
	}

	private static void ReleaseTrackerId(int trackerId)
	{
		lock (trackerIdLock)
		{
			// Rejects 0, negative and out-of-range ids, and ids that are not currently marked
			// used.
			if (trackerId <= 0 || trackerIdUsed.Count <= trackerId)
			{
				UnityEngine.Debug.LogError($"ChannelTracker.ReleaseTrackerId(): Invalid TrackerId: {trackerId}");
				return;
			}

			if (!trackerIdUsed[trackerId])
			{
				UnityEngine.Debug.LogError($"ChannelTracker.ReleaseTrackerId(): TrackerId not acquired: {trackerId}");
				return;
			}

			trackerIdUsed[trackerId] = false;
		}
	}

	private int NewRequestId()
	{
		// Stores the new id as lastRequestId, so the next call continues from it.
		return lastRequestId = MessageCore.GetNextRequestId(lastRequestId);
	}
}
}
