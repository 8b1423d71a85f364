/*
 * Reads a guild chat message's author, text and time from the raw item by key on each access; a
 * missing or null key yields the type's default.
 */
namespace EvtaRel
{
	// 길드 채팅 항목: 길드원의 채팅 글
	public class ChatItemMessage : GuildChatItem
	{
		public ChatItemMessage(ChatItem item) : base(item)
		{
		}

		public long UserId
		{
			get { return RawItem.Get<long>("UserId"); }
		}

		public string UserName
		{
			get { return RawItem.Get<string>("UserName"); }
		}

		public string Message
		{
			get { return RawItem.Get<string>("Message"); }
		}

		public DrasaBex.Timestamp Time
		{
			get { return RawItem.Get<DrasaBex.Timestamp>("Time"); }
		}
	}
}
