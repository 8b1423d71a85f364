using System;

namespace Melvezo
{
	/// <summary>
	/// 응답을 받는 메시지. [RequestHandler] 메서드가 받아 처리하고 Reply() 를 부르면, 요청한 쪽(ReplyAs)의 [ReplyHandler] 메서드와
	/// 요청 때 준 콜백, WaitFor.Reply() 로 기다리는 Chore 가 응답을 받습니다. [Reply] 필드가 응답으로 채워지는 값입니다.
	/// </summary>
	public abstract class RequestBase : MessageBase
	{
		// 응답을 받을 객체. 그 객체의 [ReplyHandler] 메서드로 응답이 갑니다.
		public object ReplyAs;

		// 요청을 디스패치한 filter.
		public object Filter;

		// 채널(ChannelTracker)이 오가는 요청을 추적하는 번호.
		public int FlagTrackerId;

		public int FlagRequestId;

		public bool IsReplied { get; private set; }

		// 채널이 닫혀 처리되지 못하고 돌아온 응답인지.
		public bool IsChannelClosed { get; private set; }

		private Dispatcher dispatcher;

		private Action<RequestBase> onReplied;

		/// <summary>
		/// GameSystem 으로 요청합니다. 받은 [RequestHandler] 가 있으면 true.
		/// </summary>
		public bool Request(object replyAs = null, object filter = null)
		{
			return GameSystem.Dispatcher.Request(this, replyAs, filter);
		}

		/// <summary>
		/// 요청한 쪽으로 응답합니다. 응답을 받은 곳이 있으면 true.
		/// </summary>
		public bool Reply()
		{
			IsReplied = true;

			bool handled = false;
			if (ReplyAs != null)
			{
				handled = (dispatcher ?? GameSystem.Dispatcher).Dispatch(ReplyAs, this, ReplyHandlerAttribute.ReplyFilter);
			}

			Action<RequestBase> callbacks = onReplied;
			onReplied = null;
			if (callbacks != null)
			{
				callbacks(this);
				handled = true;
			}
			return handled;
		}

		public void SetChannelClosed()
		{
			IsChannelClosed = true;
		}

		// Dispatcher.Request() 가 디스패치 직전에 부릅니다.
		internal void BeginRequest(Dispatcher dispatcher_, object replyAs, object filter)
		{
			dispatcher = dispatcher_;
			ReplyAs = replyAs;
			Filter = filter;
			IsReplied = false;
			IsChannelClosed = false;
		}

		// 응답 때 한 번 불릴 콜백.
		internal void AddReplyCallback(Action<RequestBase> callback)
		{
			onReplied += callback;
		}

		internal void RemoveReplyCallback(Action<RequestBase> callback)
		{
			onReplied -= callback;
		}
	}
}
