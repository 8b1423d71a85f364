/*
 * Requests the event news with an empty Arg; Ret returns the news as a List of EventNewsItem,
 * which its constructor checks for null.
 */
using System.Collections.Generic;
using DrasaBex;

// イベントニュースを読む
namespace ClientMV.Protocol
{
	public class Account_ReadEventNews
	{
		public class Arg : IJsonMessage
		{

			public Arg()
			{
			}
		}

		public class Ret : IJsonMessage
		{
			// イベントニュースリスト
			public List<EventNewsItem> news;

			public Ret(List<EventNewsItem> news)
			{
				this.news = news;
				Assert.IsNotNull(news, "must not be null: news List<EventNewsItem>");
			}
		}
	}
}
