namespace EvtaRel
{
	// 길드 채팅 항목: 길드원 알림: 가입, 탈퇴, 추방, 등급 변경 (SubType) 과 그 주체/대상 길드원
	public class ChatItemNotification : GuildChatItem
	{
		public ChatItemNotification(ChatItem item) : base(item)
		{
		}

		public string SubType
		{
			get { return RawItem.Get<string>("SubType"); }
		}

		public string FromUserName
		{
			get { return RawItem.Get<string>("FromUserName"); }
		}

		public string TargetUserName
		{
			get { return RawItem.Get<string>("TargetUserName"); }
		}
	}
}
