namespace EvtaRel
{
	// 길드 채팅 항목: 길드 레벨 업 (올라간 뒤의 레벨)
	public class ChatItemLevelUp : GuildChatItem
	{
		public ChatItemLevelUp(ChatItem item) : base(item)
		{
		}

		public int LevelAfter
		{
			get { return RawItem.Get<int>("LevelAfter"); }
		}
	}
}
