namespace EvtaRel
{
	// 길드 채팅 항목: 카드 요청: 요청한 길드원, 카드, 받은 수/최대 수, 끝나는 시각. Valid 가 아니면 취소되었거나 다 받은 요청
	public class ChatItemCardRequest : GuildChatItem
	{
		public ChatItemCardRequest(ChatItem item) : base(item)
		{
		}

		public bool Valid
		{
			get { return RawItem.Get<bool>("Valid"); }
		}

		public long UserId
		{
			get { return RawItem.Get<long>("UserId"); }
		}

		public string UserName
		{
			get { return RawItem.Get<string>("UserName"); }
		}

		public CardName CardName
		{
			get { return RawItem.Get<CardName>("CardName"); }
		}

		public int Count
		{
			get { return RawItem.Get<int>("Count"); }
		}

		public int MaxCount
		{
			get { return RawItem.Get<int>("MaxCount"); }
		}

		public DrasaBex.Timestamp Expire
		{
			get { return RawItem.Get<DrasaBex.Timestamp>("Expire"); }
		}
	}
}
