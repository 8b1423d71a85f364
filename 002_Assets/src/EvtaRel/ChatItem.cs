namespace EvtaRel
{
	// 길드 채팅 항목 하나의 서버 JSON (GuildChatRow.itemJson). 순서 번호 외의 내용은 항목 종류마다 다릅니다.
	public class ChatItem
	{
		public long Index;
	}
}
