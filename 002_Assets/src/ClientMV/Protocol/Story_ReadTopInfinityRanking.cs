/*
 * Payloads for reading top infinity rankers starting from a given value, returning a ranker list
 * and a user cache dictionary keyed by long.
 */
using System.Collections.Generic;
using DrasaBex;

namespace ClientMV.Protocol
{
	public class Story_ReadTopInfinityRanking
	{
		public class Arg : IJsonMessage
		{
			public int from;
			public Arg(int from)
			{
				this.from = from;
			}
		}

		public class Ret : IJsonMessage
		{
			public List<InfinityRanker> result;
			public Dictionary<long, UserCacheItem> userCaches;
			public Ret(List<InfinityRanker> result, Dictionary<long, UserCacheItem> userCaches)
			{
				this.result = result;
				this.userCaches = userCaches;
				// Only userCaches is asserted; result may be null.
				Assert.IsNotNull(userCaches, "must not be null: userCaches Dictionary<long, UserCacheItem>");
			}
		}
	}
}
