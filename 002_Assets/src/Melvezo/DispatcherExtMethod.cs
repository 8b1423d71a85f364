using System;

namespace Melvezo
{
	/// <summary>
	/// Dispatcher 의 요청/응답.
	/// </summary>
	public static class DispatcherExtMethod
	{
		/// <summary>
		/// 요청을 [RequestHandler] 로 디스패치합니다. 응답은 replyAs 의 [ReplyHandler] 로 갑니다.
		/// </summary>
		/// <returns>요청을 받은 핸들러가 있으면 true</returns>
		public static bool Request(this Dispatcher dispatcher, RequestBase req, object replyAs, object filter = null)
		{
			req.BeginRequest(dispatcher, replyAs, filter);
			return dispatcher.Dispatch(null, req, filter);
		}

		/// <summary>
		/// 요청을 디스패치하고, 응답을 replyHandler 로 받습니다.
		/// </summary>
		public static bool Request<T>(this Dispatcher dispatcher, T req, Action<T> replyHandler, object filter = null) where T : RequestBase
		{
			req.BeginRequest(dispatcher, null, filter);
			if (replyHandler != null)
			{
				req.AddReplyCallback(r => replyHandler((T)r));
			}
			return dispatcher.Dispatch(null, req, filter);
		}

		public static bool Reply(this Dispatcher dispatcher, RequestBase req)
		{
			return req.Reply();
		}
	}
}
