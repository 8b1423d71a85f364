namespace Melvezo
{
	/// <summary>
	/// 디스패처와 시리얼라이저가 다루는 모든 메시지의 바탕.
	/// </summary>
	public abstract class MessageCore
	{
		/// <summary>
		/// 마지막으로 Dispatch 할 때 쓴 filter. 요청이면 답을 받을 [ReplyHandler] 의 filter.
		/// </summary>
		public object Filter;

		// 스레드 사이 링크에서 이 메시지를 보낸 ChannelTracker 의 Id (0 이면 없음).
		public int FlagTrackerId;

		/// <summary>
		/// last 다음의 요청 번호. 0 은 건너뜁니다.
		/// </summary>
		public static int GetNextRequestId(int last)
		{
			return (last == int.MaxValue || last < 0) ? 1 : last + 1;
		}
	}
}
