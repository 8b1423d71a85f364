namespace Melvezo
{
	/// <summary>
	/// 답을 받는 메시지. Request() 로 [RequestHandler] 에 보내고, 처리한 쪽이 [Reply] 필드를 채워 Reply() 하면
	/// 요청한 객체(replyAs)의 [ReplyHandler], 없으면 Filter 로 등록된 [ReplyHandler] 가 받습니다.
	/// </summary>
	public abstract class RequestBase : MessageBase
	{
		// 답을 받을 객체. Request() 때 정해집니다.
		public object ReplyAs { get; internal set; }

		/// <returns>받은 [RequestHandler] 가 있으면 true</returns>
		public bool Request(object replyAs, object filter = null)
		{
			return GameSystem.Dispatcher.Request(this, replyAs, filter);
		}

		/// <returns>답을 받은 [ReplyHandler] 가 있으면 true</returns>
		public bool Reply()
		{
			return GameSystem.Dispatcher.Reply(this);
		}

		// 채널 안에서 요청을 구분하는 번호 (ChannelTracker).
		public int FlagRequestId;

		// 답을 받기 전에 채널이 닫혀 돌려보낸 요청이면 true.
		public bool IsChannelClosed { get; private set; }

		public void SetChannelClosed()
		{
			IsChannelClosed = true;
		}
	}
}
