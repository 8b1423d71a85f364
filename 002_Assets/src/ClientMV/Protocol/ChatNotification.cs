namespace ClientMV.Protocol
{
	/// <summary>
	/// InboxType.Chat 로 오는 길드 채팅 알림 (msg 는 [ChatNotification] JSON 배열): 새 채팅의 순서 번호와, 기존 항목이 바뀌었는지.
	/// </summary>
	public class ChatNotification
	{
		public long ChatIndex;
		public bool Update;
	}
}
