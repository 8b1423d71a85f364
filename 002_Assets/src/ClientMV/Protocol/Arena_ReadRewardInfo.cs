/*
 * Empty request, and a reply saying whether an arena reward is available, with an optional rank
 * and the season record row; the reply asserts none of them.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Silvervine.Core.NET;
using DrasaBex;
using EvtaRel;
using ClientMV;

namespace ClientMV.Protocol
{
	public class Arena_ReadRewardInfo
	{
		public class Arg : IJsonMessage
		{
			public Arg()
			{ 
			}
		};

		public class Ret : IJsonMessage
		{
			public bool available;
			public int? rank;
			public ArenaSeasonRecordRow record;

			public Ret(bool available, int? rank, ArenaSeasonRecordRow record)
			{
				this.available = available;
				this.rank = rank;
				this.record = record;
			}
		};


	}
}
