/*
 * Wraps a server chat item in a subclass chosen from its Type string; Index reads through to the
 * wrapped item.
 */
using Newtonsoft.Json;

namespace EvtaRel
{
	// 클라이언트가 다루는 길드 채팅 항목: 서버의 ChatItem 을 감쌉니다 (GuildChatItemConverter 로 읽고 씀).
	[JsonConverter(typeof(GuildChatItemConverter))]
	public class GuildChatItem
	{
		public readonly ChatItem RawItem;

		protected GuildChatItem(ChatItem item)
		{
			RawItem = item;
		}

		public long Index
		{
			get { return RawItem.Index; }
		}

		public static GuildChatItem Cast(ChatItem item)
		{
			if (item == null)
			{
				return null;
			}

			// A null item gives null, and any Type not listed falls back to a plain GuildChatItem,
			// so unfamiliar types still load.
			switch (item.Type)
			{
				case "system":
					return new ChatItemSystem(item);
				case "notification":
					return new ChatItemNotification(item);
				case "message":
					return new ChatItemMessage(item);
				case "card_request":
					return new ChatItemCardRequest(item);
				case "level_up":
					return new ChatItemLevelUp(item);
				default:
					return new GuildChatItem(item);
			}
		}
	}
}
