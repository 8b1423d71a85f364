/*
 * Message shapes for reading an arena ranking by season key, plus ArenaUserInfo, the per-player
 * row used both for the caller's own entry and for each ranking list. Ret groups the caller's
 * info, an optional total count, and three lists: top rankers, rankers near the caller and
 * friends. None of these constructors asserts its values, so myInfo, totalCount and each list may
 * be null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Silvervine.Core.NET;
using DrasaBex;
using EvtaRel;
using ClientMV;

namespace ClientMV.Protocol
{
	public class ArenaUserInfo
	{
		public long userId;
		public string userName;
		public int userLevel;
		public DeckInfo deck;
		public int score;
		public int rank;
		public int win;
		public string tier;

		public ArenaUserInfo(
			long userId,
			string userName,
			int userLevel,
			DeckInfo deck,
			int score,
			int rank,
			int win,
			string tier)
		{
			this.userId = userId;
			this.userName = userName;
			this.userLevel = userLevel;
			this.deck = deck;
			this.score = score;
			this.rank = rank;
			this.win = win;
			this.tier = tier;
		}
	}

	public class Arena_ReadRanking
	{
		public class Arg : IJsonMessage
		{
			public string seasonKey;
			public Arg(string seasonKey)
			{
				this.seasonKey = seasonKey;
			}
		};

		public class Ret : IJsonMessage
		{
			public ArenaUserInfo myInfo;
			public int? totalCount;
			public List<ArenaUserInfo> topRankers;
			public List<ArenaUserInfo> nearbyRankers;
			public List<ArenaUserInfo> friends;
			public Ret(
				ArenaUserInfo myInfo,
				int? totalCount,
				List<ArenaUserInfo> topRankers,
				List<ArenaUserInfo> nearbyRankers,
				List<ArenaUserInfo> friends)
			{
				this.myInfo = myInfo;
				this.totalCount = totalCount;
				this.topRankers = topRankers;
				this.nearbyRankers = nearbyRankers;
				this.friends = friends;
			}
		};
	}
}
