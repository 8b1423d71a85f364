using Newtonsoft.Json;

namespace EvtaRel
{
	// 클라이언트가 다루는 길드 채팅 항목: 서버의 ChatItem 을 감쌉니다 (GuildChatItemConverter 로 읽고 씀).
	[JsonConverter(typeof(GuildChatItemConverter))]
	public class GuildChatItem
	{
		public readonly ChatItem RawItem;

		private GuildChatItem(ChatItem item)
		{
			RawItem = item;
		}

		public long Index
		{
			get { return RawItem.Index; }
		}

		public static GuildChatItem Cast(ChatItem item)
		{
			return item == null ? null : new GuildChatItem(item);
		}
	}
}
