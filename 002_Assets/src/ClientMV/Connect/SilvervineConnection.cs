/*
 * Sends JSON requests over a DrasaBex.Connection, which the constructor creates and starts with
 * this object as its callback. Each request gets the next integer id, and its reply handler waits
 * in waitingReplies until an incoming message with that id arrives. A successful reply first
 * dispatches any userPatch as DocumentPatchReceived, then passes the converted result to the
 * caller. Messages without an id are server pushes: inbox messages go to the inbox delegate, and
 * resync messages become DocumentResyncReceived. Send blocks by pumping PerformIO itself, while
 * SendAsync relies on the caller pumping it. Handshake, kick and repair failures go to
 * errorNotifier with their numeric code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using ClientMV.Protocol;
using DrasaBex;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ClientMV.Connect
{
	// 게임 서버와의 연결: DrasaBex.Connection 위에서 요청(카테고리, 메서드, JSON 인자)을 보내고 답(JSON 또는 LogicError)을 받습니다.
	// 게임 로직 메시지의 payload 는 UTF-8 JSON 하나입니다.
	//   요청: {"id":1,"category":"Deck","method":"Rename","arg":{...}}
	//   답:   {"id":1,"ret":{...}} 또는 {"id":1,"error":{"msg":"..."}}
	//   서버가 먼저 보내는 것: {"inbox":{"type":0,"msg":"..."}}, {"resync":{"docId":1,"tables":["base64", ...]}}
	// DocumentPatch 와 DocumentTableResync 는 004 의 바이너리 형식을 base64 로 담습니다(Base64BinaryConverter).
	// Timestamp 은 RawValue(1970 년부터의 초) 숫자 하나로 담습니다(CustomStructFieldConverter).
	public class SilvervineConnection : ISilvervineConnection, IConnectionCallback
	{
		private readonly DrasaBex.Connection connection;
		private readonly ConnectionArgument arg;
		private readonly bool enableLog;
		private readonly ErrorNotifier errorNotifier;
		private readonly InboxMessageCallback inbox;
		/// <summary>
		/// One serializer handles both request arguments and reply conversion, so patches and table
		/// resyncs travel as base64 and Timestamp travels as a long.
		/// </summary>
		private readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new Base64BinaryConverter<DocumentPatch>(r => new DocumentPatch(r)), new Base64BinaryConverter<DocumentTableResync>(r => new DocumentTableResync(r)), new EvtaRel.CustomStructFieldConverter<Timestamp, long>() } });

		/// <summary>
		/// Pre-incremented before use, so the first request id is 1.
		/// </summary>
		private int lastRequestId;
		/// <summary>
		/// Holds one pending handler per request id; the receive path removes an entry before
		/// calling it.
		/// </summary>
		private readonly Dictionary<int, Action<JToken, JToken>> waitingReplies = new Dictionary<int, Action<JToken, JToken>>();

		public SilvervineConnection(ConnectionArgument arg, bool enableLog, ErrorNotifier errorNotifier, InboxMessageCallback inbox)
		{
			this.arg = arg;
			this.enableLog = enableLog;
			this.errorNotifier = errorNotifier;
			this.inbox = inbox;
			this.connection = new DrasaBex.Connection(arg, this);
			this.connection.Start();
		}

		public DrasaBex.Connection.State State
		{
			get { return connection.CurrentState; }
		}

		// 요청을 보낼 수 있거나 곧 보낼 수 있게 될 연결인가(실패, 킥, 폐기되지 않음)
		public bool IsValid
		{
			get
			{
				var state = connection.CurrentState;
				// Handshaking and SessionRepairStarted count as valid because requests queued in
				// those states can still be answered.
				return state == DrasaBex.Connection.State.Handshaking
					|| state == DrasaBex.Connection.State.ConnectionEstablished
					|| state == DrasaBex.Connection.State.SessionRepairStarted;
			}
		}

		public void PerformIO()
		{
			connection.PerformIO();
		}

		public void TrySessonRepair()
		{
			connection.RetrySessionRepair();
		}

		/// <summary>
		/// Waits by calling PerformIO and sleeping 1 ms per loop. It throws TimeoutException if the
		/// connection leaves a valid state or CommunicationTimeoutMS elapses first. A LogicError
		/// reply becomes an InvalidOperationException carrying its msg.
		/// </summary>
		public ResType Send<ReqType, ResType>(string category, string method, ReqType arg) where ResType : class
		{
			bool answered = false;
			ResType result = null;
			LogicError error = null;
			SendAsync<ReqType, ResType>(category, method, arg, ret => { answered = true; result = ret; }, err => { answered = true; error = err; });

			var watch = Stopwatch.StartNew();
			while (!answered)
			{
				if (!IsValid || watch.ElapsedMilliseconds > this.arg.CommunicationTimeoutMS)
				{
					throw new TimeoutException("No reply to " + category + "." + method + " (state = " + State + ")");
				}
				PerformIO();
				Thread.Sleep(1);
			}
			if (error != null)
			{
				throw new InvalidOperationException(category + "." + method + ": " + error.msg);
			}
			return result;
		}

		public void SendAsync<ReqType, ResType>(string category, string method, ReqType arg, Action<ResType> callback,
			Action<LogicError> errorCallback) where ResType : class
		{
			int id = ++lastRequestId;
			var request = new JObject();
			request["id"] = id;
			request["category"] = category;
			request["method"] = method;
			// A null argument is sent as an explicit JSON null, not left out.
			request["arg"] = arg == null ? JValue.CreateNull() : JToken.FromObject(arg, serializer);

			waitingReplies.Add(id, (ret, error) =>
			{
				// On error only errorCallback runs; userPatch and the success callback are
				// skipped.
				if (error != null)
				{
					if (errorCallback != null)
					{
						errorCallback(error.ToObject<LogicError>(serializer));
					}
					return;
				}
				// 답에 실린 유저 도큐먼트의 변경을 먼저 반영합니다.
				JObject retObject = ret as JObject;
				// Checks userPatch before the callback, so the document is updated by the time the
				// caller sees the result; a missing or null userPatch is ignored.
				if (retObject != null && retObject["userPatch"] != null && retObject["userPatch"].Type != JTokenType.Null)
				{
					new DocumentPatchReceived { Patch = retObject["userPatch"].ToObject<DocumentPatch>(serializer) }.Dispatch();
				}
				if (callback != null)
				{
					callback(ret.ToObject<ResType>(serializer));
				}
			});

			string text = request.ToString(Formatting.None);
			Log("Send " + text);
			connection.EnqueueGameLogicMessageToServer(Encoding.UTF8.GetBytes(text));
		}

		public void ReceivedGameLogicMessageFromServer(ArraySegment<byte> data)
		{
			string text = Encoding.UTF8.GetString(data.Array, data.Offset, data.Count);
			Log("Received " + text);
			JObject message = JObject.Parse(text);

			// Replies are tested first by id, then inbox, then resync; a message with an id is
			// never treated as a push.
			if (message["id"] != null)
			{
				int id = message["id"].Value<int>();
				Action<JToken, JToken> reply;
				// A reply with no matching handler, or a second reply with the same id, is logged
				// and dropped.
				if (!waitingReplies.TryGetValue(id, out reply))
				{
					UnityEngine.Debug.LogWarning("SilvervineConnection: reply to no request, id = " + id);
					return;
				}
				waitingReplies.Remove(id);
				reply(message["ret"], message["error"]);
			}
			else if (message["inbox"] != null)
			{
				if (inbox != null)
				{
					inbox(message["inbox"].ToObject<InboxMsg>(serializer));
				}
			}
			else if (message["resync"] != null)
			{
				var tables = new List<DocumentTableResync>();
				foreach (JToken table in (JArray)message["resync"]["tables"])
				{
					// Decodes each base64 table directly with BinaryReaderForCpp rather than
					// through the serializer's converter.
					tables.Add(new DocumentTableResync(new BinaryReaderForCpp(new MemoryStream(Convert.FromBase64String(table.Value<string>())))));
				}
				new DocumentResyncReceived { DocId = message["resync"]["docId"].Value<long>(), Tables = tables }.Dispatch();
			}
			else
			{
				UnityEngine.Debug.LogWarning("SilvervineConnection: unknown message " + text);
			}
		}

		public void HandshakeSucceeded(long sessionId)
		{
			Log("Handshake succeeded, session " + sessionId);
		}

		public void HandshakeFailed(HandshakeResultCode code)
		{
			// The enum code is passed as an int so one notifier signature serves every failure
			// kind.
			errorNotifier(ConnectionError.HandshakeFailed, (int)code);
		}

		public void KickedByServer(KickReason reason, Dictionary<string, string> detail)
		{
			errorNotifier(ConnectionError.KickedByServer, (int)reason);
		}

		public void SessionRepairStarted()
		{
			Log("Session repair started");
		}

		public void SessionRepairFailed(HandshakeResultCode code)
		{
			errorNotifier(ConnectionError.SessionRepairFailed, (int)code);
		}

		public void SessionRepairSucceeded(long newSessionId)
		{
			Log("Session repaired, session " + newSessionId);
		}

		public void DebugLog(LogLevel lv, string message)
		{
			// Warnings are always logged; every other level is logged only when enableLog is set.
			if (lv == LogLevel.Warning)
			{
				UnityEngine.Debug.LogWarning(message);
			}
			else
			{
				Log(message);
			}
		}

		private void Log(string message)
		{
			if (enableLog)
			{
				UnityEngine.Debug.Log("SilvervineConnection: " + message);
			}
		}
	}
}
