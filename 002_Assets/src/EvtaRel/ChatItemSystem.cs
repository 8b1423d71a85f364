namespace EvtaRel
{
	// 길드 채팅 항목: 시스템 알림 (SubType: 알림 종류)
	public class ChatItemSystem : GuildChatItem
	{
		public ChatItemSystem(ChatItem item) : base(item)
		{
		}

		public string SubType
		{
			get { return RawItem.Get<string>("SubType"); }
		}
	}
}
